/*
 * Wraps structural lists and loads as Grasshopper data. GH_List manages the list it holds: setList
 * releases the previous list by ID through ggGHUtil.releaseList, then asks ggGHUtil.allocateList
 * for a new one of the type fixed at construction. GH_StructLoad, GH_DistLoad and GH_PointLoad
 * wrap load objects and pass the same Value into every duplicate.
 */
using Grasshopper;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI;

using System.Drawing;
using Rhino.Display;
using GH_IO.Serialization;

using Rhino.Geometry;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;


using DALSALIO.Structure;
using DALSALIO.Structure.StructLoads;
using DALSALIO.Structure.StructLists;

namespace DALSALIO.GH.Structure
{
  public class GH_List: GH_Goo<IStructList>
  {
    /// <summary>
    /// Only the StructListType constructor sets this field; the other constructors leave it at the
    /// enum's default value, which setList then uses.
    /// </summary>
    private StructListType mType;

    public GH_List() { }
    public GH_List(StructListType type)
    {
      mType = type;
    }

    internal GH_List(StructList list): base(list) {  }

    internal void setList(string name, int loID, List<int> ids, SAPListOptions slo, Color col)
    {
      // Releases the held list by its ID before allocating, and only when a list is held; on the
      // first call Value is null and nothing is released.
      if(Value != null)
        ggGHUtil.releaseList(Value.ID);

      // The new list takes its type from mType and the caller's name, loID, member IDs, options
      // and colour.
      Value = ggGHUtil.allocateList(mType, loID, name, ids, slo, col);
    }

    public override string ToString() { if(Value != null) return Value.ToString(); else return ""; }
    /// <summary>
    /// Returns this same instance, so a duplicate shares the wrapper and the list with the
    /// original, and a later setList through either one affects both.
    /// </summary>
    public override IGH_Goo Duplicate() { return this; }
    public override bool IsValid { get { return true; } }
    public override string TypeDescription { get { return "Structural List"; } }
    public override string TypeName { get { return "StrList"; } }
  }

  public class GH_StructLoad : GH_Goo<StructLoad>
  {
    public GH_StructLoad(StructLoad load)
      : base(load)
    {

    }

    /// <summary>
    /// The new wrapper receives the source's Value object, so both refer to the same load.
    /// </summary>
    public GH_StructLoad(GH_StructLoad load)
      : base(load.Value)
    {
    }

    public GH_StructLoad DuplicateStructLoad()
    {
      return new GH_StructLoad(this);
    }

    public override IGH_Goo Duplicate()
    {
      return DuplicateStructLoad();
    }
    public override bool IsValid
    {
      get { return true; }
    }


    public override string ToString()
    {
      if (Value != null) return Value.ToString();
      return "";
    }

    public override string TypeDescription
    {
      get { return "Structural Load"; }
    }
    public override string TypeName
    {
      get { return "StrLoad"; }
    }
  }

  public class GH_DistLoad : GH_Goo<IStructDistributedLoad>
  {
    public GH_DistLoad(IStructDistributedLoad load)
      : base(load)
    {

    }

    public GH_DistLoad(GH_DistLoad load)
      : base(load.Value)
    {
    }

    public GH_DistLoad DuplicateDistLoad()
    {
      return new GH_DistLoad(this);
    }

    public override IGH_Goo Duplicate()
    {
      return DuplicateDistLoad();
    }
    public override bool IsValid
    {
      get { return true; }
    }

    public override string ToString()
    {
      if (Value != null) return Value.ToString();
      return "";
    }

    public override string TypeDescription
    {
      get { return "Structural Line Load"; }
    }
    public override string TypeName
    {
      get { return "StrLineLoad"; }
    }
  }

  public class GH_PointLoad : GH_Goo<IStructPointLoad>
  {
    /// <summary>
    /// Sets Value directly rather than through a base constructor; the copy constructor below does
    /// the same with the source's Value.
    /// </summary>
    public GH_PointLoad(IStructPointLoad pl)
    {
      Value = pl;
    }

    public GH_PointLoad(GH_PointLoad pl)
    {
      Value = pl.Value;
    }

    public GH_PointLoad DuplicatePointLoad()
    {
      return new GH_PointLoad(this);
    }

    public override IGH_Goo Duplicate()
    {
      return DuplicatePointLoad();
    }
    public override bool IsValid
    {
      get { return true; }
    }

    public override string ToString()
    {
      if (Value != null) return Value.ToString();
      return "";
    }

    public override string TypeDescription
    {
      get { return "Structural List"; }
    }
    public override string TypeName
    {
      get { return "StrList"; }
    }
  }
}
