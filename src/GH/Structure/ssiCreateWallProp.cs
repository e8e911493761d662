/*
 * Builds a thick-shell wall property from a name, a thickness, a material, a shell-type integer
 * and an optional color. The thickness is scaled from CAD to model units. It is used for both
 * thickness arguments of a SapShell, whose area type is then set to Thick. Each property is
 * registered through ggGHUtil.allocate2dProp and its handle is kept in mExistData. ClearData
 * releases these handles before the next solution, so properties from earlier runs are not kept.
 */
using System;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using DALSALIO.DALSALIORhino;
using System.Drawing;

using DALSALIO.GH;

//structure element
using DALSALIO.Structure;
using DALSALIO.Structure.SAP;
using DALSALIO.Structure.Elements;
using DALSALIO.Structure.Props;

//structure end
namespace DALSALIO.GH.Structure
{
    /// <summary>
    /// create wall property, thick shell
    /// </summary>
    public class ssiCreateWallProp : ggGHCompStructureAttribute
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ssiCreateWallProp() : base(ggGH.mPref + "Create Wall Prop", "ggWP", "Create Wall Prop")
        {
        }

        /// <summary>
        /// exposure
        /// </summary>
        public override GH_Exposure Exposure { get { return GH_Exposure.quinary; } }
        /// <summary>
        /// clear general data
        /// </summary>
        public override void ClearData()
        {
            // Releasing recorded handles before the base clear frees properties from earlier
            // solutions.
            for (int i = 0; i < mExistData.Count; i++) ggGHUtil.release2dProp(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }

        /// <summary>
        /// register inputs
        /// </summary>
        /// <param name="pManager"></param>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name of 2D Property", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thickness", "t", "Thickness of 2D Property", GH_ParamAccess.item);
            pManager.AddGenericParameter("Material", "M", "Material", GH_ParamAccess.item);
            // The ShellType names are used both in the input description and to set up the integer
            // parameter's named values.
            string[] sTypeName = Enum.GetNames(typeof(ShellType));
            // The integer input has a default of 2, so it still yields a value when unwired.
            pManager.AddIntegerParameter("Shell Type", "T", "Shell Type " + ggGHBasic.summarizeEnum(sTypeName, (int)ShellType.ShellThin), GH_ParamAccess.item, 2);
            ggGHBasic.setIntParameterWithEnum(pManager[3] as Param_Integer, sTypeName, (int)ShellType.ShellThin);
            pManager.AddGenericParameter("Color", "C", "Color", GH_ParamAccess.item);
            // Only the color input is optional.
            pManager[4].Optional = true;
        }
        /// <summary>
        /// register outputs
        /// </summary>
        /// <param name="pManager"></param>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("WallProperty", "P", "WallProperty", GH_ParamAccess.item);
        }

        /// <summary>
        /// calc
        /// </summary>
        /// <param name="DA"></param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //rough error check
            GH_String pName = null;
            // Missing name, thickness or material ends the solve before anything is allocated.
            if (!DA.GetData<GH_String>(0, ref pName)) return;

            double d = 0.0;
            if (!DA.GetData(1, ref d)) return;

            GH_StructMaterial pMat = null;
            if (!DA.GetData(2, ref pMat)) return;

            // Shell is the fallback when the integer matches no ShellType member; for example 99
            // keeps myShell as Shell.
            ShellType myShell = ShellType.Shell;
            int iShell = 0;
            if (DA.GetData(3, ref iShell))
            {
                try
                {
                    if (Enum.IsDefined(typeof(ShellType), iShell)) myShell = (ShellType)iShell;
                }
                catch (Exception)
                { }
            }

            Color c = Color.Empty;
            // An unwired color leaves Color.Empty.
            DA.GetData(4, ref c);

            // For example, d = 0.2 gives t = 0.2 times mScaleFromCAD, and that one value fills
            // both thickness arguments below.
            double t = d * GGRhino.mScaleFromCAD;

            SapShell sap = new SapShell(pName.Value, myShell, false, pMat.Value, 0.0, t, t, c, null);
            // The Thick area type is set after construction whatever shell type was chosen.
            sap.mAreaType = SapShell.AreaType.Thick;

            // The handle is recorded so ClearData can release it on the next recompute.
            mExistData.Add(ggGHUtil.allocate2dProp(sap, 1));

            //export
            GH_Struct2dProp gh2d = new GH_Struct2dProp(sap);
            DA.SetData(0, gh2d);
        }

        /// <summary>
        /// get guid
        /// </summary>
        public override Guid ComponentGuid
        {
            // The fixed GUID ties saved documents to this component.
            get { return new Guid("{F35297EB-3E84-4DE4-934D-A208F4BD0CEB}"); }
        }

        /// <summary>
        /// get icon
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return DALSALIO.Properties.Resources.acWall;
            }
        }
    }
}
