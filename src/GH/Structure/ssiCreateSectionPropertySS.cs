/*
 * A hidden component that builds a section property from either a profile object or a profile
 * string, using a material given only by name and fixed section parameters, then outputs it
 * wrapped. The IDs of allocated sections are recorded in mExistData during SolveInstance and
 * released in ClearData before the next solve.
 */
using System;
using System.Drawing;
using DALSALIO.Structure.Props;
using DALSALIO.Structure.SAP;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

using GH_IO;

namespace DALSALIO.GH.Structure
{
    public class ssiCreateSectionPropertySS : ggGHCompStructureAttribute
    {
        public ssiCreateSectionPropertySS()
            : base(ggGH.mPref + "CreateSectionProp", "ggSP", "Create Structural Section Property")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }

        public override void ClearData()
        {
            // Each recorded ID is released before the list is cleared, and the base reset follows.
            for (int i = 0; i < mExistData.Count; i++)
            {
                ggGHUtil.releaseSectionProperty(mExistData[i]); //does not error for nonexsisting       
            }
            mExistData.Clear();
            base.ClearData();
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Profile", "P", "String, planar curve or surface defining property", GH_ParamAccess.item);
            pManager.Register_StringParam("Name", "N", "Name for Property");

            // The material arrives as a plain name rather than a material object, and it defaults
            // to A992Fy50.
            pManager.Register_StringParam("Material", "M", "Property Material", GH_ParamAccess.item, "A992Fy50");
            pManager.Register_IntegerParam("Low Prop ID", "PID", "Generated property id lowest number", GH_ParamAccess.item, 1);
            pManager[2].Optional = true;
        }



        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Structure Property Section", "P", "Structural Property Section", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo pProf = null;

            GH_String name = new GH_String("");

            GH_Integer id = new GH_Integer(1);
            // Without a profile, no other input is read and no output is set.
            if (DA.GetData(0, ref pProf))
            {
                DA.GetData(1, ref name);

                GH_String matname = new GH_String("A992Fy50");
                DA.GetData(2, ref matname);
                DA.GetData(3, ref id);   //+=2 for each added

                // The section parameters are fixed rather than wired: a null first argument, an
                // empty string, Guid.Empty, 0.01, no colour and the Middle9 cardinal point.
                StructPropSec.Parameters propparams = new StructPropSec.Parameters(null, "", Guid.Empty, 0.01,
                    Color.Empty, SAPSect.Cardinal.Middle9);

                StructPropSec S = null;
                DALSALIO.GH_StructProfile P = pProf as DALSALIO.GH_StructProfile;
                if (P != null)
                {
                    // The material passed is a SapMaterial that holds only the given name, with
                    // all numeric fields zero, and the catalogue file name is empty.
                    S = ggGHUtil.allocateSection(P.Value, name.Value, new SapMaterial(0, matname.Value, 0, 0, 0, 0, 0, 0), "", propparams);
                    if (S != null)
                    {
                        GH_StructPropSec pout = new GH_StructPropSec(S);
                        // Recording the ID lets ClearData release this section on the next
                        // recompute.
                        mExistData.Add(S.ID);
                        DA.SetData(0, pout);
                    }
                }
                else
                {
                    // Unlike ggCreateSectionProperty, there is no text-form attempt for other goo
                    // types and no error message; anything that is neither a profile nor a
                    // GH_String leaves the output empty.
                    GH_String pS = pProf as GH_String;
                    if (pS != null)
                    {
                        S = ggGHUtil.allocateSection(pS.Value, name.Value, new SapMaterial(0, matname.Value, 0, 0, 0, 0, 0, 0), "", propparams);
                        if (S != null)
                        {
                            GH_StructPropSec pout = new GH_StructPropSec(S);
                            mExistData.Add(S.ID);
                            DA.SetData(0, pout);
                        }
                    }
                }
            }
        }


        public override Guid ComponentGuid
        {
            get { return new Guid("{bd949620-e016-4ee7-8f2e-e91197f4b813}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return resourceLibrary.Properties.Resources.props; }
        }
    }
}
