/*
 * A hidden frame-property component that matches ggCreateSectionProperty, except that it has no
 * catalogue file input and always passes an empty file name. A profile object is allocated
 * directly. Anything else is first tried through its text form with the wired material, and a
 * GH_String is then retried with a name-only SapMaterial. Each allocated section's ID goes into
 * mExistData so that ClearData releases it before the next solve.
 */
using System;
using System.Drawing;

using DALSALIO;
using DALSALIO.Structure.Props;
using DALSALIO.Structure;
using DALSALIO.Structure.Props;
using DALSALIO.Structure.SAP;


using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace DALSALIO.GH.Structure
{
    public class ssiCreateSectionPropertySS3 : ggGHCompStructureAttribute
    {
        /// <summary>
        /// Shares its registered name and abbreviation with ggCreateSectionProperty; only the GUID
        /// and the hidden exposure distinguish it.
        /// </summary>
        public ssiCreateSectionPropertySS3()
           : base(ggGH.mPref + "CreateFrameProp", "ggFP", "Create Frame Property")
        {
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("FrameProperty ", "P", "Frame Property", GH_ParamAccess.item);
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }

        public override void ClearData()
        {
            // Release comes before Clear so that every recorded section is freed, and the base
            // reset follows.
            for (int i = 0; i < mExistData.Count; i++)
            {
                ggGHUtil.releaseSectionProperty(mExistData[i]); //does not error for nonexsisting       
            }
            mExistData.Clear();
            base.ClearData();
        }


        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Profile", "P", "String or profile for property", GH_ParamAccess.item);
            pManager.Register_StringParam("Name", "N", "Name for Property");
            pManager.AddGenericParameter("Material", "M", "Property Material", GH_ParamAccess.item);
            pManager.AddGenericParameter("Section Property Parameters", "P", "Section Property Parameters", GH_ParamAccess.item);

            // Only the section parameters input is flagged optional.
            pManager[3].Optional = true;
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo pProf = null;
            if (!DA.GetData(0, ref pProf))   //allow strings ie "W10X49"
                return;

            // With no name wired, the property takes the profile's text as its name.
            string strName = pProf.ToString();
            DA.GetData(1, ref strName);

            IGH_Goo goo = null;
            String strMatName = "";
            GH_StructMaterial goomat = null;
            StructMaterial mat = null;
            // A wired material that is not a GH_StructMaterial ends the solve with an error and no
            // output.
            if (DA.GetData(2, ref goo))
            {
                goomat = goo as GH_StructMaterial;
                if (goomat != null)
                {
                    mat = goomat.Value;
                    strMatName = mat.Name;
                }
                else
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid Material!");
                    return;
                }
            }

            //pass entire structure to support alternatives
            GH_StructPropSecParams secParams = new GH_StructPropSecParams(new StructPropSec.Parameters());

            // Default-constructed Parameters remain in place unless input 3 provides a
            // GH_StructPropSecParams.
            DA.GetData(3, ref secParams);

            //instead of parsing string see if value is the object;
            //handle profiles & strings

            StructPropSec s = null;
            DALSALIO.GH_StructProfile P = pProf as DALSALIO.GH_StructProfile;
            if (P != null)
            {
                // Profile objects skip both string paths; a null result leaves the output unset
                // with no message.
                s = ggGHUtil.allocateSection(P.Value, strName, mat, "", secParams.Value);
                if (s != null)
                {
                    GH_StructPropSec pout = new GH_StructPropSec(s);
                    mExistData.Add(s.ID);
                    DA.SetData(0, pout);
                }
            }
            else
            {
                // mat may be null here when no material was wired.
                s = ggGHUtil.allocateSection(pProf.ToString(), strName, mat, "", secParams.Value);

                if (s != null)
                {
                    GH_StructPropSec pout = new GH_StructPropSec(s);
                    //shouldn't delete pout, caller of ggSP2d is owner
                    mExistData.Add(s.ID);
                    DA.SetData(0, pout);
                    // Returning here stops the GH_String retry from allocating a second section.
                    return;
                }

                GH_String S = pProf as GH_String;
                if (S != null)
                {
                    // The retry's material carries only strMatName, with zero numeric fields; that
                    // name is empty if no material was wired.
                    s = ggGHUtil.allocateSection(S.Value, strName, new SapMaterial(0, strMatName, 0, 0, 0, 0, 0, 0), "", secParams.Value);
                    if (s != null)
                    {
                        GH_StructPropSec pout = new GH_StructPropSec(s);
                        mExistData.Add(s.ID);
                        DA.SetData(0, pout);
                    }
                }
                else
                {
                    // Reached when the input is neither a profile nor a string and the text-form
                    // attempt has also failed.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Unrecognized Profile!");
                    return;
                }
            }

        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{7CC8C9DF-4FA3-432A-AA28-C6D8B0E3823E}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return resourceLibrary.Properties.Resources.props; }
        }

    }
}
