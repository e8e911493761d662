/*
 * Grasshopper component that packages a node tolerance and a quad flag into a FiniteElementOptions
 * value for the Options input of ggFEConvMesh. The tolerance is entered in model units and stored
 * scaled by GGRhino.mScaleFromCAD. The two values named for nodes and elements are fixed at 1.
 */
namespace DALSALIO.GH.Structure
{
    using System;
    using DALSALIO.DALSALIORhino;
    using DALSALIO.Structure.Elements;
    using Grasshopper.Kernel.Types;
    #region [Class] ggFEGenOptions
    public class ggFEGenOptions : ggGHCompStructureAttribute
    {
        /// <summary>
        /// Hidden turns off the viewport preview for this component.
        /// </summary>
        public ggFEGenOptions() : base(ggGH.mPref + "FiniteElementGenerationOption", "ggFEO", "Options for generation of Finite Element") { base.Hidden = true; }
        public override Grasshopper.Kernel.GH_Exposure Exposure { get { return Grasshopper.Kernel.GH_Exposure.quinary; } }
        protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
        {
            // The -1 default stays negative after scaling as long as the scale is positive, so
            // ggFEConvMesh then uses the Rhino document tolerance.
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance for locating nodes, negative denotes use Rhino Plugin value", Grasshopper.Kernel.GH_ParamAccess.item, -1.0);
            pManager.AddBooleanParameter("Quads", "Q", "Triangulate Quads with warping or aspect ratios, set to False if you wish to ignore, particularly for membrane form finding", Grasshopper.Kernel.GH_ParamAccess.item, true);
        }
        protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Finite Element generation options", "O", "Finite Element generation options", Grasshopper.Kernel.GH_ParamAccess.item);
        }
        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            #region [IO]
            GH_Number mTolerance = null;
            DA.GetData(0, ref mTolerance);
            GH_Boolean mMerge = new GH_Boolean(false);
            GH_Boolean mQuads = null;
            DA.GetData(1, ref mQuads);
            GH_Integer mLNodes = new GH_Integer(1);
            GH_Integer mLElem = new GH_Integer(1);
            #endregion
            // The tolerance is multiplied by mScaleFromCAD before storing; with a scale of 0.001,
            // an entry of 10 would be stored as 0.01. ggFEConvMesh later multiplies it by
            // mScaleToCAD.
            GH_FiniteElemOptions mOut = new GH_FiniteElemOptions(new FiniteElementOptions(mQuads.Value,
                                                                                          mTolerance.Value * GGRhino.mScaleFromCAD,
                                                                                                 mLNodes.Value, mLElem.Value));
            DA.SetData(0, mOut);
        }
        /// <summary>
        /// Fixed identity Grasshopper uses to match saved instances of this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{b6f57c5d-f575-4924-b650-7c4de8f41ff5}");
        protected override System.Drawing.Bitmap Icon => ggGH.mGenFE;
    }
    #endregion
}
