/*
 * Wraps an IStructAxis as Grasshopper data that can be cast to its plane or to its integer ID.
 * Casts are tried in order with plane targets first, so a request for object or IGH_Goo yields a
 * GH_Plane built from Value.Axis. GH_Integer and int targets get Value.ID.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI;

using Rhino.Display;
using GH_IO.Serialization;

using Rhino.Geometry;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;


using DALSALIO.Structure;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.GH.Structure
{
  public class GH_StructAxis : GH_Goo<IStructAxis>
  {

    /// <summary>
    /// There is no parameterless constructor, so every instance starts from an axis or from another
    /// wrapper.
    /// </summary>
    public GH_StructAxis(IStructAxis axis)
      : base(axis)
    {
    }

    public GH_StructAxis(GH_StructAxis axis)
      : base(axis)
    {
    }

    public override IGH_Goo Duplicate()
    {
      return new GH_StructAxis(this);
    }

    public override bool IsValid
    {
      get { return true; }
    }

    public override string ToString()
    {
      // A null axis prints as an empty string.
      if (Value != null) return Value.ToString();
      return "";
    }

    public override string TypeDescription
    {
      get { return "Structural Axis"; }
    }
    public override string TypeName
    {
      get { return "StrAxis"; }
    }

    public override bool CastTo<T>(ref T target)
    {
      if (typeof(T).IsAssignableFrom(GH_TypeLib.t_gh_plane))
      {
        object ptr = new GH_Plane(Value.Axis);
        target = (T)ptr;
        return true;
      }
      else if (typeof(T).IsAssignableFrom(GH_TypeLib.t_rc_plane))
      {
        object ptr = Value.Axis;
        target = (T)ptr;
        return true;
      }
      else if (typeof(T).IsAssignableFrom(GH_TypeLib.t_gh_int))
      {
        object ptr = new GH_Integer(Value.ID);
        target = (T)ptr;
        return true;
      }
      else if (typeof(T).IsAssignableFrom(GH_TypeLib.t_int32))
      {
        object ptr = Value.ID;
        target = (T)ptr;
        return true;
      }
      return false;
    }
    
  }
}
