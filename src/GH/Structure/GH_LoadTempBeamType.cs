/*
 * Wraps the StructLoadBeamTemp.TYPE enum as Grasshopper data through GH_SSIEnum; a new instance
 * starts at TYPE.L when no value is given, otherwise at the value passed in.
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
using DALSALIO.Structure.StructLists;

namespace DALSALIO.GH.Structure
{
  //BEAM TEMP LOAD STUFF
  
  public class GH_LoadTempBeamType : GH_SSIEnum<StructLoadBeamTemp.TYPE>
  {
    public GH_LoadTempBeamType()
      : base(StructLoadBeamTemp.TYPE.L)
    {
    }

    public GH_LoadTempBeamType(StructLoadBeamTemp.TYPE v)
      : base(v)
    {
    }
  }
}
