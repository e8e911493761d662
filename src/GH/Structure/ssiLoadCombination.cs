/*
 * Combines load cases, analysis cases and other combinations, each with an optional factor, into a
 * new named case combination. SolveInstance sorts each input by type into a case list or a combo
 * list, moving the factor at the same index along with it. It then calls
 * ggGHUtil.allocateCaseCombination with both pairs of lists. The new combination's ID is stored in
 * the inherited mExistData. ClearData passes each stored ID to ggGHUtil.releaseCaseCombination
 * before clearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using DALSALIO.Structure;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.GH.Structure
{
    public class ssiLoadCombination : ggGHComp
    {

        public ssiLoadCombination()
          : base(ggGH.mPref + "CaseCombination", ggGH.mAbrev + "CC", "Create Case Combination", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name", GH_ParamAccess.item);
            pManager.AddGenericParameter("Cases or Combinations", "C", "Cases or Combinations", GH_ParamAccess.list);
            pManager.AddNumberParameter("Factors", "F", "Optional Factors", GH_ParamAccess.list);
            // Index 2 is the Factors input; index 4 below is Notes, which also has an empty
            // default.
            pManager[2].Optional = true;

            ParamLoadComboType paramType = new ParamLoadComboType();
            paramType.SetPersistentData(new GH_LoadComboType());
            pManager.AddParameter(paramType, "Load Combo Type", "T", "Load Combo Type", GH_ParamAccess.item);
            pManager.AddTextParameter("Notes", "N", "Notes", GH_ParamAccess.item, "");
            pManager[4].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("CaseCombination", "C", "Struct Case Combination", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Get Inputs
            GH_String textString = null;
            // Name, cases and combo type are required; if one is missing, the solve stops with no
            // output.
            if (DA.GetData(0, ref textString) == false)
            { return; }

            List<IGH_Goo> inputs = new List<IGH_Goo>();                     //get input cases & combos
            if (DA.GetDataList<IGH_Goo>(1, inputs) == false)
            { return; }

            List<GH_Number> Factors = new List<GH_Number>();                //get factors
            // Factors may be absent, which leaves this list empty so no factors are forwarded.
            DA.GetDataList(2, Factors);

            GH_LoadComboType ghType = new GH_LoadComboType();                     //get type
            if (DA.GetData(3, ref ghType) == false)
            { return; }

            GH_String notesString = new GH_String();
            DA.GetData(4, ref notesString);

            //convert inputs to load cases and combos
            List<StructAnalysisCase> cases = new List<StructAnalysisCase>();
            List<StructLoadCaseCombination> combos = new List<StructLoadCaseCombination>();

            List<double> caseFactors = new List<double>();
            List<double> comboFactors = new List<double>();

            // Inputs are split by type while factors stay tied to input positions: with inputs
            // [case A, combo B, case C] and factors [1.2, 1.6, 0.9], the cases get [1.2, 0.9] and
            // the combos get [1.6].
            for (int i = 0; i < inputs.Count; i++)
            {
                GH_LoadCaseCombo tempCombo = inputs[i] as GH_LoadCaseCombo;

                if (tempCombo != null)
                {
                    combos.Add((StructLoadCaseCombination)tempCombo.Value);
                    // A factor is added only when F has an entry at this index, so when F is
                    // shorter than C the later inputs contribute no factor, and a factor list can
                    // end up shorter than its matching case or combo list.
                    if (i < Factors.Count)
                    {
                        comboFactors.Add(Factors[i].Value);
                    }
                }
                else
                {
                    // Analysis cases are tested before plain load cases, and both end up in the
                    // same cases list.
                    GH_AnalysisCase tempCase = inputs[i] as GH_AnalysisCase;
                    if (tempCase != null)
                    {
                        cases.Add((StructAnalysisCase)tempCase.Value);
                        if (i < Factors.Count)
                        {
                            caseFactors.Add(Factors[i].Value);
                        }
                    }
                    else if (inputs[i] is GH_LoadCase)
                    {
                        cases.Add(((GH_LoadCase)inputs[i]).Value);
                        if (i < Factors.Count) caseFactors.Add(Factors[i].Value);
                    }
                    else
                    {
                        // One unrecognized input aborts the whole solve, so no combination is
                        // allocated or recorded.
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input not recognized as a load case or combo!");
                        return;
                    }
                }
            }

            //Create Output
            StructLoadCaseCombination newLoadCombo = ggGHUtil.allocateCaseCombination(1, textString.Value, ghType.Value, cases, caseFactors, combos, comboFactors, notesString.Value);

            //Book Keep
            mExistData.Add(newLoadCombo.ID);
            
            //Output
            DA.SetData(0, new GH_LoadCaseCombo(newLoadCombo));

        }

        public override Guid ComponentGuid
        {

            get { return new Guid("{1504961C-9763-4DB8-B712-C1533768491B}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return resourceLibrary.Properties.Resources.TributoryLoad; }
        }

        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; i++)
            {
                ggGHUtil.releaseCaseCombination(mExistData[i]);
            }
            mExistData.Clear();
            base.ClearData();
        }
    }

}
