/*
 * Turns a load pattern, one beam or a structural list of elements, an intensity and a direction
 * into uniform distributed loads on curve elements. SolveInstance scales the intensity by the
 * chosen force-per-length unit. It then calls the list or the single-beam overload of
 * ggGHUtil.allocateLoadBeamUDL, depending on what input E holds. The ID of every load created is
 * appended to the inherited mExistData. ClearData hands those IDs to ggGHUtil.clearLoads before
 * emptying the list, so loads made in one solution are passed back when the component is cleared.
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
    public class ssiLoadBeamUDL : ggGHComp
    {
        public ssiLoadBeamUDL()
          : base(ggGH.mPref + "LoadCrvUDL", ggGH.mAbrev + "CUDL", "Create Uniform Distributed Loads for Curve Elements", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
        {

        }

        public override GH_Exposure Exposure
        {
            // Places the component in the fifth ribbon group of its subcategory.
            get { return GH_Exposure.quinary; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

            pManager.AddGenericParameter("LoadPattern", "P", "Load Pattern", GH_ParamAccess.item);
            // Item access means a whole structural list arrives as one goo value, which
            // SolveInstance tells apart from a single beam by casting.
            pManager.AddGenericParameter("Loaded Elements", "E", "Loaded Element or List of Elements", GH_ParamAccess.item);
            pManager.AddNumberParameter("Load Intensity", "V", "Load Intensity", GH_ParamAccess.item);
            ParamDirection paramDir = new ParamDirection();
            // Persistent data makes the direction default to global Z when nothing is connected,
            // and SolveInstance also starts from Z.
            paramDir.SetPersistentData(new GH_Direction( DIRECTION.Z ));
            pManager.AddParameter(paramDir, "Direction", "D", "Direction", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Projected", "P", "Projected Loads", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Local Axis", "A", "Local Axis", GH_ParamAccess.item, false);
            ParamForcePerLength paramUnit = new ParamForcePerLength();
            paramUnit.SetPersistentData( new GH_ForcePerLength());
            pManager.AddParameter(paramUnit, "Load Units", "U", "Load Unit", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Curve Element Uniform Loads", "L", "Curve Element Uniform Loads", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo goo = null;
            GH_LoadCase ghLoadCase = null;
            // The pattern and element inputs are required; if either is missing, no loads are made
            // and no error is raised.
            if (DA.GetData(0, ref ghLoadCase) == false || DA.GetData(1, ref goo) == false)
            { return; }

            GH_Number ghMag = null;
            if (DA.GetData(2, ref ghMag) == false)
            { return; }

            GH_Direction ghDir = new GH_Direction(DIRECTION.Z);
            DA.GetData(3, ref ghDir);

            GH_Boolean ghProj = null;
            GH_Boolean ghLocal = null;
            DA.GetData(4, ref ghProj);
            DA.GetData(5, ref ghLocal);

            GH_ForcePerLength ghUnit = null;
            DA.GetData(6, ref ghUnit);

            double loadFactor = 1;
            // A unit of None leaves the factor at 1, so V is used as given; otherwise the
            // intensity is multiplied by the unit factor, so a factor of 2 turns V = 5 into 10.
            if (ghUnit.Value != Units.ForcePerLength.None)
            {
                loadFactor = Units.getForcePerLengthUnitFactor(ghUnit.Value);
            }

            GH_List elementList = goo as GH_List;
            if (elementList != null && elementList.Value != null)
            {
                // Lists of nodes or of other kinds are rejected here, before any load is
                // allocated, so nothing is recorded in mExistData.
                if (elementList.Value.Type != StructLists.StructListType.ELEMENT)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "List must comprise of elements");
                    return;
                }

                //Create Output
                List<StructLoad> newLoad = ggGHUtil.allocateLoadBeamUDL(elementList.Value, ghLoadCase.Value, ghLocal.Value ? AxisReference.LOCAL : AxisReference.GLOBAL, ghDir.Value, loadFactor * ghMag.Value, ghProj.Value);

                //Book keep
                List<GH_StructLoad> ghData = new List<GH_StructLoad>(newLoad.Count);
                // Each load's ID is kept so ClearData can pass it to clearLoads, and each load is
                // wrapped for output in the same order.
                for (int i = 0; i < newLoad.Count; i++)
                {
                    mExistData.Add(newLoad[i].ID);
                    ghData.Add(new GH_StructLoad(newLoad[i]));
                }

                //Output
                DA.SetDataList(0, ghData);

                return;
            }

            //Not a list
            GH_Beam elementBeam = goo as GH_Beam;
            // A beam that fails IsValid falls through to the error below, as does any input that
            // is neither a list nor a beam.
            if (elementBeam != null && elementBeam.IsValid == true)
            {
                //Create Output
                StructLoad newLoad = ggGHUtil.allocateLoadBeamUDL(elementBeam.Value, ghLoadCase.Value, ghLocal.Value ? AxisReference.LOCAL : AxisReference.GLOBAL, ghDir.Value, loadFactor * ghMag.Value, ghProj.Value);
                // A single beam gives one load, which is set as a single item on the list output.
                GH_StructLoad ghData = new GH_StructLoad(newLoad);

                mExistData.Add(newLoad.ID);

                //Output
                DA.SetData(0, ghData);

                return;
            }

            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input E  must be of type Element List or Element");
        }


        public override void ClearData()
        {
            ggGHUtil.clearLoads(mExistData);
            mExistData.Clear();
            base.ClearData();
        }



        public override Guid ComponentGuid
        {

            // Grasshopper matches saved components by this GUID, so changing it breaks existing
            // definitions.
            get { return new Guid("{FF60A3C6-1A8E-42D0-B1DB-38ABCD385D37}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return resourceLibrary.Properties.Resources.TributoryLoad; }
        }
    }

}
