/*
 * Wraps a StructAreaAtts object as Grasshopper data so area attributes can pass between
 * components. Every constructor hands a StructAreaAtts to the GH_Goo base. The parameterless one
 * creates a fresh instance, and IsValid accepts any value.
 */
using Grasshopper;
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

using DALSALIO.Structure.StructArea;

namespace DALSALIO.GH.Structure
{
  public class GH_AreaAtts: GH_Goo<StructAreaAtts>
  {
    public GH_AreaAtts()
      : base(new StructAreaAtts())
    {
    }

    /// <summary>
    /// Passes the source's Value object into the new wrapper instead of building a new
    /// StructAreaAtts.
    /// </summary>
    public GH_AreaAtts(GH_AreaAtts atts)
      : base(atts.Value)
    {
    }

    public GH_AreaAtts(StructAreaAtts atts)
      : base(atts)
    {

    }

    public override string ToString()
    {
      // Returns a fixed label; the text does not include any attribute values.
      return "MelmeBex Area Atts";
    }

    public override IGH_Goo Duplicate()
    {
      return new GH_AreaAtts(this);
    }

    public override bool IsValid
    {
      get { return true; }
    }

    public override string TypeDescription
    {
      get { return "Structural Area Attributes"; }
    }

    public override string TypeName
    {
      get { return "StrAreaAtts"; }
    }
  }
}
