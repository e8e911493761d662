/*
 * A Grasshopper component that creates patch loads on beam elements between two positions along
 * each element, each position with its own intensity. A position greater than zero is treated as a
 * distance and scaled by GGRhino.mScaleFromCAD. Zero or negative positions, which the input
 * description calls proportional, are passed unchanged. Both intensities are multiplied by the
 * force-per-length unit factor before being passed to ggGHUtil.allocateLoadBeamPatch. The element
 * input may be a GH_List of type ELEMENT or a single valid GH_Beam. Created load IDs go into
 * mExistData, which ClearData uses to clear those loads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using DALSALIO.Structure.StructLoads;
using DALSALIO.Structure;
using Rhino.Geometry;

using GH_IO;
using GH_IO.Serialization;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;

using resourceLibrary;
using DALSALIO.DALSALIORhino;

namespace DALSALIO.GH.Structure
{
    /// <summary>
    /// Line  Beam Load Component
    /// Loading an element or a list of elements
    /// To accommodate more input, if not set to optional, will generate to many effort
    /// </summary>
    public class ssiLoadBeamPatch : ggGHComp
    {
        public ssiLoadBeamPatch()
          : base(ggGH.mPref + "LoadCrvPatch", "ggCP",
            "Create Patch Loads for Curve Elements",
            ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
        {
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.quinary;
            }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return resourceLibrary.Properties.Resources.TributoryLoad;
            }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("LoadPattern", "P", "Load Pattern", GH_ParamAccess.item);
            pManager.AddGenericParameter("Loaded Elements", "E", "Loaded Element or List of Elements", GH_ParamAccess.item);

            // The defaults are 0 for Pos1 and -1 for Pos2. Both are non-positive, so they reach
            // the allocator without scaling.
            pManager.AddNumberParameter("Pos1", "A", "Position 1, -ve propotional, +ve distance from start rhino document units", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Load Intensity", "L", "Load Intensity at Position 1", GH_ParamAccess.item);
            pManager.AddNumberParameter("Pos2", "B", "Position 2, -ve propotional, +ve distance from start rhino document units", GH_ParamAccess.item, -1.0);
            // This second intensity input is index 5. It is made optional below, and in
            // SolveInstance it falls back to the first intensity.
            pManager.AddNumberParameter("Load Intensity", "L", "Load Intensity at position 2, defaults to load at 1", GH_ParamAccess.item);

            pManager[5].Optional = true;

            // Seeded with PROJ_GLOBAL_Z so an unwired Direction input still supplies a value.
            ParamDirection par_direct = new ParamDirection();
            par_direct.SetPersistentData(new GH_Direction(DIRECTION.PROJ_GLOBAL_Z));
            pManager.AddParameter(par_direct, "Direction", "D", "Direction", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Projected", "P", "Projected Loads", GH_ParamAccess.item, false);
            // The inputs at indices 6 to 9 are read in SolveInstance by an incrementing counter,
            // so their order here is significant.
            pManager.AddBooleanParameter("Local Axis", "A", "Local Axis", GH_ParamAccess.item, false);

            // The unit input gets a default GH_ForcePerLength so it always has data.
            ParamForcePerLength par_forceperlength = new ParamForcePerLength();
            par_forceperlength.SetPersistentData(new GH_ForcePerLength());
            pManager.AddParameter(par_forceperlength, "Load Units", "U", "Load Unit", GH_ParamAccess.item);
            
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Curve Element Patch Loads", "L",
              "Curve Element Patch Loads", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo input = null;
            GH_LoadCase ghLoadCase = null;

            double Pos1 = 0;
            // -1 matches the registered default for Pos2.
            double Pos2 = -1;

            double Intensity1 = 0;
            double Intensity2;

            if (DA.GetData<GH_LoadCase>(0, ref ghLoadCase) && DA.GetData<IGH_Goo>(1, ref input))
            {
                // The return value is ignored, so Pos1 keeps 0 if no value arrives.
                DA.GetData<double>(2, ref Pos1);

                // The first intensity is required. Without it the solve produces nothing.
                if (!DA.GetData<double>(3, ref Intensity1)) return;

                // Copied before index 5 is read, so an unconnected second intensity gives a
                // uniform patch equal to the first.
                Intensity2 = Intensity1;

                DA.GetData<double>(4, ref Pos2);
                DA.GetData<double>(5, ref Intensity2);

                // The counter walks through Direction, Projected, Local Axis and Load Units at
                // indices 6 to 9.
                int idx = 6;
                GH_Direction gh_dir = new GH_Direction(DIRECTION.PROJ_GLOBAL_Z);
                DA.GetData<GH_Direction>(idx++, ref gh_dir);

                bool projected = false;
                bool local_axis = false;

                DA.GetData<bool>(idx++, ref projected);
                DA.GetData<bool>(idx++, ref local_axis);

                GH_ForcePerLength lunit = null;
                DA.GetData<GH_ForcePerLength>(idx++, ref lunit);

                // Example: with a unit factor of 2, an Intensity1 of 3 is passed as 6. With
                // Units.ForcePerLength.None, the factor stays 1.
                double load_unit_factor = 1.0;
                if (lunit.Value != Units.ForcePerLength.None)
                {
                    load_unit_factor = Units.getForcePerLengthUnitFactor(lunit.Value);
                }

                GH_List eleList = input as GH_List;

                // A GH_List whose Value is null falls through to the single-beam branch, where it
                // fails the GH_Beam cast and is reported.
                if (eleList != null && eleList.Value != null)
                {
                    // Lists of anything other than elements are rejected before any load is
                    // allocated.
                    if (eleList.Value.Type != StructLists.StructListType.ELEMENT)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "List must comprise of elements");
                        return;
                    }

                    // Example: if mScaleFromCAD were 1000, a Pos1 of 2 would be passed as 2000,
                    // while a Pos1 of -0.5 would stay -0.5.
                    List<StructLoad> load = ggGHUtil.allocateLoadBeamPatch(eleList.Value, ghLoadCase.Value, local_axis ? AxisReference.LOCAL : AxisReference.GLOBAL,
                        gh_dir.Value, Pos1 > 0 ? GGRhino.mScaleFromCAD * Pos1 : Pos1, load_unit_factor * Intensity1,
                        Pos2 > 0 ? GGRhino.mScaleFromCAD * Pos2 : Pos2, load_unit_factor * Intensity2, projected);

                    // Every allocated load's ID is recorded so that ClearData can remove it later.
                    mExistData.AddRange(load.ConvertAll<int>(x => x.ID)); //Keep Track

                    DA.SetDataList(0, load.ConvertAll<GH_StructLoad>(x => new GH_StructLoad(x))); //output

                    return;
                }
                else
                {
                    GH_Beam eleBeam = input as GH_Beam;
                    if (eleBeam != null)
                    {
                        // An invalid beam gets the same error as a wrong input type.
                        if (eleBeam.IsValid)
                        {
                            StructLoad load = ggGHUtil.allocateLoadBeamPatch(eleBeam.Value, ghLoadCase.Value, local_axis ? AxisReference.LOCAL : AxisReference.GLOBAL,
                                gh_dir.Value, Pos1 > 0 ? GGRhino.mScaleFromCAD * Pos1 : Pos1, load_unit_factor * Intensity1,
                                Pos2 > 0 ? GGRhino.mScaleFromCAD * Pos2 : Pos2, load_unit_factor * Intensity2, projected);

                            GH_StructLoad ggLoad = new GH_StructLoad(load);

                            mExistData.Add(load.ID); //Keep Track

                            // A single load is written with SetData, while the list branch uses
                            // SetDataList.
                            DA.SetData(0, ggLoad); //output

                            return;
                        }
                        else
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input E  must be of type Element List or Element");
                        }
                    }
                    else AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input E  must be of type Element List or Element");
                }
            }
        }

        public override void ClearData()
        {
            // Removes the tracked loads through ggGHUtil.clearLoads, then forgets their IDs before
            // the base class clears.
            ggGHUtil.clearLoads(mExistData);
            mExistData.Clear();

            base.ClearData();
        }
        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("{8E681395-D9B9-4898-A161-4EC920901E01}");
            }
        }
    }
}
