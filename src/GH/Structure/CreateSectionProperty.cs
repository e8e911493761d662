/*
 * Builds a frame section property from a profile object or a profile string, with an optional
 * material, section parameters and catalogue file name, and outputs it wrapped for downstream
 * components. Each section allocated in SolveInstance has its ID recorded in mExistData. ClearData
 * releases every recorded ID before the next solve, so allocation and release stay paired across
 * recomputes. The three-string constructor lets ssiCreateSectionPropertySS2 reuse this class as
 * its base while supplying its own names.
 */
using System;
using System.Drawing;
using DALSALIO.Structure;
using DALSALIO.Structure.Props;
using DALSALIO.Structure.SAP;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

using GH_IO;

namespace DALSALIO.GH.Structure
{
    public class ggCreateSectionProperty : ggGHCompStructureAttribute
    {
        /// <summary>
        /// Registers under the same name and abbreviation as ssiCreateSectionPropertySS3; the
        /// component GUID is what tells the two apart.
        /// </summary>
        public ggCreateSectionProperty()
          : base(ggGH.mPref + "CreateFrameProp", "ggFP", "Create Frame Property")
        {
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("FrameProperty ", "P", "Frame Property", GH_ParamAccess.item);
        }

        /// <summary>
        /// Used by ssiCreateSectionPropertySS2, which replaces the inputs, outputs and solve logic
        /// but inherits this ClearData through its own override.
        /// </summary>
        public ggCreateSectionProperty(string sName, string sAbbreviation, string sDescription)
            : base(sName, sAbbreviation, sDescription)
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.quarternary; }
        }

        public override void ClearData()
        {
            // Release runs before Clear so that no recorded ID is dropped without being freed, and
            // base.ClearData comes last so the framework resets only after the sections are gone.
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
            // With the empty default, allocateSection receives an empty file name unless one is
            // wired.
            pManager.Register_StringParam("FileName", "F", "Optional FileName to search for catalogue profile ie Sections8.pro", GH_ParamAccess.item, "");
            pManager[3].Optional = true;
            pManager[4].Optional = true;
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo pProf = null;
            if (!DA.GetData(0, ref pProf))
                return;

            // The name defaults to the profile's text, so an unwired name on the profile string
            // "W10X49" yields a property named "W10X49".
            string strName = pProf.ToString();
            string strFile = "";
            DA.GetData(1, ref strName);

            IGH_Goo goo = null;
            String strMatName = "";
            GH_StructMaterial goomat = null;
            StructMaterial mat = null;
            // A material is optional here, but when present it must be a GH_StructMaterial;
            // anything else stops the solve with an error and no output. Without one, mat stays
            // null and strMatName stays empty.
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

            // Default-constructed parameters are used unless input 3 supplies its own.
            DA.GetData(3, ref secParams);

            DA.GetData(4, ref strFile);
            //instead of parsing string see if value is the object;
            //handle profiles & strings

            StructPropSec s = null;
            // A GH_StructProfile is allocated from its profile value; if allocation returns null,
            // the output stays empty and no message is raised.
            DALSALIO.GH_StructProfile P = pProf as DALSALIO.GH_StructProfile;
            if (P != null)
            {
                s = ggGHUtil.allocateSection(P.Value, strName, mat, strFile, secParams.Value);
                if (s != null)
                {
                    GH_StructPropSec pout = new GH_StructPropSec(s);
                    // Recording the ID lets ClearData release this section before the next solve.
                    mExistData.Add(s.ID);
                    DA.SetData(0, pout);
                }
            }
            else
            {
                // Any input that is not a profile is first tried through its text form with the
                // supplied material, which may be null.
                s = ggGHUtil.allocateSection(pProf.ToString(), strName, mat, strFile, secParams.Value);

                if (s != null)
                {
                    GH_StructPropSec pout = new GH_StructPropSec(s);
                    //shouldn't delete pout, caller of ggSP2d is owner
                    mExistData.Add(s.ID);
                    DA.SetData(0, pout);
                    // Returning here skips the GH_String retry below once the first attempt has
                    // produced a section.
                    return;
                }

                GH_String S = pProf as GH_String;
                if (S != null)
                {
                    // The retry for plain strings builds a SapMaterial that carries only the
                    // material name, with zero numeric fields; if no material was wired, that name
                    // is empty.
                    s = ggGHUtil.allocateSection(S.Value, strName, new SapMaterial(0, strMatName, 0, 0, 0, 0, 0, 0), strFile, secParams.Value);
                    if (s != null)
                    {
                        GH_StructPropSec pout = new GH_StructPropSec(s);
                        mExistData.Add(s.ID);
                        DA.SetData(0, pout);
                    }
                }
                else
                {
                    // Reached for input that is neither a profile nor a string, after the
                    // text-form attempt has already failed.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Unrecognized Profile!");
                    return;
                }
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{3F180538-38CE-4111-8C08-2654C5A7893C}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return resourceLibrary.Properties.Resources.props; }
        }
    }
}
