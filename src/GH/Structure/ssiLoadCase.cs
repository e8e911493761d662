/*
 * Builds a named SAP load pattern from a name, a pattern type and a self-weight multiplier,
 * outputs it and registers it through ggGHUtil.allocateLoadCase. The pattern's ID is stored in the
 * inherited mExistData. ClearData releases each stored ID with ggGHUtil.releaseLoadCase, then
 * clears the list and the base data.
 */
using System;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using DALSALIO.Structure;
using DALSALIO.Structure.StructLoads;
using DALSALIO.Structure.Elements;
using DALSALIO.Structure.SAP;



namespace DALSALIO.GH.Structure
{
    public class ssiLoadCase : ggGHComp
    {
        /// <summary>
        /// Shared by the constructor and the output parameter to build names; with these values the
        /// output is called LoadPattern, with nickname P.
        /// </summary>
        internal static string mName = "Pattern";   
        internal static string mAbrev = "P";

        public ssiLoadCase()
          : base(ggGH.mPref + "Load" + ssiLoadCase.mName, ggGH.mAbrev + "L" + ssiLoadCase.mAbrev, "Create Load " + ssiLoadCase.mName, ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
        {

        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

            pManager.AddTextParameter("Name", "N", "Name", GH_ParamAccess.item);

            ParamLoadCaseType paramType = new ParamLoadCaseType();
            paramType.SetPersistentData(new GH_LoadCaseType());
            pManager.AddParameter(paramType, "Load Pattern Type", "T", "Load Pattern Type", GH_ParamAccess.item);

            pManager.AddNumberParameter("Self Weight Multiplier", "W", "Self Weight Multiplier", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Load" + ssiLoadCase.mName, ssiLoadCase.mAbrev, "Structural Load " + ssiLoadCase.mName, GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Get Inputs
            GH_String textString = null;
            // Name is the only required input; without it nothing is created or allocated.
            if (DA.GetData(0, ref textString) == false)
            { return; }
            // The index passed to the pattern is always 0 here.
            GH_Integer loadIndex = new GH_Integer(0);

            GH_LoadCaseType ghType = new GH_LoadCaseType();                     //get type
            DA.GetData(1, ref ghType);

            GH_Number selfWeightMultiplier = new GH_Number(0);
            // The multiplier defaults to 0, both here and at registration.
            DA.GetData(2, ref selfWeightMultiplier);

            //Create Output
            SAPLoadPattern newloadPattern = new SAPLoadPattern(loadIndex.Value, textString.Value, ghType.Value, selfWeightMultiplier.Value);
            GH_LoadCase newloadCase = new GH_LoadCase(newloadPattern);

            //Output
            DA.SetData(0, newloadCase);

            //Allocate
            ggGHUtil.allocateLoadCase(newloadPattern);
            // The ID is recorded only after allocation, so every recorded ID belongs to an
            // allocated pattern.
            mExistData.Add(newloadPattern.ID);
        }

        public override Guid ComponentGuid
        {

            get { return new Guid("{c55a3f40-19f6-4260-806d-579d588607e5}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return resourceLibrary.Properties.Resources.TributoryLoad; }
        }

        public override void ClearData()
        {
            // Releases IDs one at a time, unlike the load components, which pass the whole list to
            // clearLoads.
            for (int i = 0; i < mExistData.Count; i++)
            {
                ggGHUtil.releaseLoadCase(mExistData[i]);
            }
            mExistData.Clear();
            base.ClearData();
        }
    }
}
