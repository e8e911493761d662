/*
 * A hidden variant that derives from ggCreateSectionProperty but replaces its inputs, outputs and
 * solve logic. Every profile is allocated through its text form, with an optional material object
 * and fixed section parameters. It shares the mExistData bookkeeping, recording each allocated ID
 * so that ClearData can release it.
 */
using System;
using System.Drawing;
using DALSALIO.Structure.Props;
using DALSALIO.Structure.SAP;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using GH_IO.Serialization;
using GH_IO;

namespace DALSALIO.GH.Structure
{
    public class ssiCreateSectionPropertySS2 : ggCreateSectionProperty
    {
        /// <summary>
        /// Uses the three-string base constructor so the inherited component takes these names
        /// instead of CreateFrameProp.
        /// </summary>
        public ssiCreateSectionPropertySS2()
            : base(ggGH.mPref + "CreateSectionProp", "ggSP", "Create Structural Section Property")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }

        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; i++)
            {
                ggGHUtil.releaseSectionProperty(mExistData[i]); //does not error for nonexsisting       
            }
            mExistData.Clear();
            // The base here is ggCreateSectionProperty. Its own release loop then runs over a list
            // that is already empty, so it does nothing before reaching the framework reset.
            base.ClearData();
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Profile", "P", "String, planar curve or surface defining property", GH_ParamAccess.item);
            pManager.Register_StringParam("Name", "N", "Name for Property");

            pManager.AddGenericParameter("Material", "M", "Property Material", GH_ParamAccess.item);
            // No input here is flagged optional, unlike the parameters and file inputs of the base
            // class.
            pManager.Register_IntegerParam("Low Prop ID", "I", "Generated property id lowest number", GH_ParamAccess.item, 1);
            
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
             pManager.AddGenericParameter("Structure Section Property ", "P", "Structural Section Property", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo pProf = null;
            // This 0.01 becomes the Parameters value held in tolerance; it is never read from an
            // input.
            GH_Number tolerance = new GH_Number(0.01);

            GH_Integer id = new GH_Integer(1);
            if (DA.GetData(0, ref pProf))
            {
                // The name defaults to the profile's text and is overwritten if input 1 supplies
                // one.
                GH_String name = new GH_String(pProf.ToString());
                DA.GetData(1, ref name);
                IGH_Goo goo = null;
                GH_StructMaterial goomat = null;
                DALSALIO.Structure.StructMaterial mat = null;
                // A wired material must be a GH_StructMaterial, or the solve stops with an error;
                // an unwired material leaves mat null for allocateSection.
                if (DA.GetData(2, ref goo))
                {
                    goomat = goo as GH_StructMaterial;
                    if (goomat != null)
                    {
                        mat = goomat.Value;
                        String name_ = mat.Name;
                    }
                    else
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid Material");
                        return;
                    }
                }

                DA.GetData(3, ref id);   //+=2 for each added
                Color c = System.Drawing.Color.Empty;
                GH_Colour gc = new GH_Colour();

                StructPropSec.PROP_SEC_MOD pmod = null;
                DALSALIO.Structure.Props.StructPropSec S = null;
                DALSALIO.Structure.Props.StructPropSec.Parameters secParams = new StructPropSec.
                    Parameters(pmod, "", Guid.Empty, tolerance.Value, c,
                    SAPSect.Cardinal.Middle9);

                // Even a GH_StructProfile is reduced to its ToString text here, so allocation
                // works from that text rather than from the profile object.
                S = ggGHUtil.allocateSection(pProf.ToString(), name.Value, mat, "", secParams);


                // A null result sets no output and reports nothing.
                if (S != null)
                {
                    GH_StructPropSec pout = new GH_StructPropSec(S);
                    mExistData.Add(S.ID);
                    DA.SetData(0, pout);
                }
            }
        }


        public override Guid ComponentGuid
        {
            get { return new Guid("{1E527315-FF08-4E96-A8EB-D96F25BC6E16}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return resourceLibrary.Properties.Resources.props; }
        }
    }
}
