/*
 * Computes tributary area loads for a network of linear elements, using Breps that map load
 * intensity. SolveInstance gathers the patterns, elements, maximum face edge count, intensity
 * Breps, pressure unit, two reference planes, an optional direction and the projected-area flag.
 * It drops null entries and passes everything to ggGHUtil.tribAreaLoads. That call returns the
 * loads and also fills two lists passed in, areas and perimeter curves, which go to the second and
 * third outputs. Created load IDs are recorded in the inherited mExistData and handed to
 * ggGHUtil.clearLoads in ClearData.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino.Geometry;

using DALSALIO.Structure;
using DALSALIO.Structure.Elements;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.GH.Structure
{
    public class ssiLoadGridTribAreaNode : ggGHComp
    {
        public ssiLoadGridTribAreaNode()
          : base(ggGH.mPref + "LoadNetworkTribArea", ggGH.mAbrev + "TAL", "Create Tributory Area Loads for structure grid", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
        {
        }

        public override GH_Exposure Exposure
        {
            // Fourth ribbon group of the subcategory.
            get { return GH_Exposure.quarternary; }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return resourceLibrary.Properties.Resources.TributoryLoad; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("LoadPattern", "P", "Load Pattern", GH_ParamAccess.list);
            // Flattening merges any tree of patterns into one list, so all patterns reach a single
            // solve.
            pManager[0].DataMapping = GH_DataMapping.Flatten;
            pManager.AddGenericParameter("Elements", "E", "Linear Elements in Grid Network", GH_ParamAccess.list);
            // Passed to tribAreaLoads as the maximum edge count; it defaults to 10, both here and
            // in SolveInstance.
            pManager.AddIntegerParameter("FaceEdgeCountMax", "FEM", "Maximum edges acceptable per face, else edges are considered perimeter", GH_ParamAccess.item, 10);
            pManager.AddBrepParameter("Breps Representing Load Intensity Mapping", "B", "Brep Surfaces definining load intensity", GH_ParamAccess.list);
            ParamPressure paramLoadUnit = new ParamPressure();
            paramLoadUnit.SetPersistentData(new GH_Pressure());
            pManager.AddParameter(paramLoadUnit, "Pressure Unit", "U", "Pressure Unit", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Structure Reference Plane", "S", "Structure Reference/Mapping Plane", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddPlaneParameter("Loading Reference Plane", "L", "Loading Reference/Mapping Plane", GH_ParamAccess.item, Plane.WorldXY);
            // When V is not connected, SolveInstance passes Vector3d.Unset instead of a direction.
            pManager.AddVectorParameter("Optional Vector Load Direction", "V", "Vector defing load direction, orthogonal to local plane if not provided", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager[7].Optional = true;
            pManager.AddBooleanParameter("Projected Area", "PA", "Projected area orthogonal to load direction", GH_ParamAccess.item, false);

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Loads", "L", "Loads", GH_ParamAccess.list);
            pManager.AddNumberParameter("Computed Tributory Areas", "A", "Computed Tributory Area", GH_ParamAccess.list);
            pManager.Register_CurveParam("Computed Tributory Area Perimeters", "P", "Computed Tributory Area Perimeters", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Get Inputs
            List<GH_LoadCase> loadCases = new List<GH_LoadCase>();
            List<GH_Beam> ghBeams = new List<GH_Beam>();
            // Patterns and elements are both required as lists; if either is missing, the solve
            // ends with no outputs.
            if (DA.GetDataList(0, loadCases) == false || DA.GetDataList(1, ghBeams) == false) //Need to have a list as the output is for multiple elements.
            {
                return;
            }

            GH_Integer maxEdges = new GH_Integer(10);
            DA.GetData(2, ref maxEdges);

            List<GH_Brep> loadBreps = new List<GH_Brep>();
            // The Brep input must also be present; without it nothing is computed.
            if (DA.GetDataList(3, loadBreps) == false)
            {
                return;
            }

            GH_Pressure loadUnit = new GH_Pressure();
            DA.GetData(4, ref loadUnit);

            double loadFactor = 1;
            // A unit of None keeps the factor at 1; otherwise the reciprocal of the unit factor is
            // used, so a factor of 4 passes 0.25 to tribAreaLoads.
            if (loadUnit.Value != Units.Stress.None)
            {
                loadFactor = 1 / Units.GetPressureUnitFactor(loadUnit.Value);
            }

            GH_Plane ghStructRefPlane = null;
            GH_Plane ghLoadingRefPlane = null;
            DA.GetData(5, ref ghStructRefPlane);
            DA.GetData(6, ref ghLoadingRefPlane);

            // Stays Unset unless V supplies a vector, and is passed on as is either way.
            Vector3d optionalLoadDirection = Vector3d.Unset;
            GH_Vector ghLoadDir = null;
            if (DA.GetData(7, ref ghLoadDir) == true)
            {
                optionalLoadDirection = ghLoadDir.Value;
            }

            GH_Boolean projectedAreas = new GH_Boolean(false);
            DA.GetData(8, ref projectedAreas);

            //Convert from GH type
            List<IStructBeam> ggStructBeams = new List<IStructBeam>(ghBeams.Count);
            // Null entries are skipped, so each converted list can be shorter than its input, and
            // indices no longer match input positions.
            for (int i = 0; i < ghBeams.Count; i++)
            {
                if (ghBeams[i].Value != null)
                {
                    ggStructBeams.Add(ghBeams[i].Value);
                }
            }

            List<StructLoadCase> ggLoadCases = new List<StructLoadCase>(loadCases.Count);
            for (int i = 0; i < loadCases.Count; i++)
            {
                if (loadCases[i].Value != null)
                {
                    ggLoadCases.Add(loadCases[i].Value);
                }
            }

            List<Brep> allBreps = new List<Brep>();
            for (int i = 0; i < loadBreps.Count; i++)
            {
                if (loadBreps[i].Value != null)
                {
                    allBreps.Add(loadBreps[i].Value);
                }
            }

            //Create Output

            //for area outputs
            List<Curve> tribAreaCurves = new List<Curve>();
            // Both lists are filled by tribAreaLoads rather than returned, and they feed outputs A
            // and P.
            List<double> tribAreas = new List<double>();

            List<StructLoad> newLoad = ggGHUtil.tribAreaLoads(ggStructBeams, allBreps, ggLoadCases, ghStructRefPlane.Value, ghLoadingRefPlane.Value, maxEdges.Value, loadFactor, optionalLoadDirection, projectedAreas.Value, tribAreas, tribAreaCurves);

            //Book keep
            int numGGLoad = newLoad.Count;
            List<GH_StructLoad> ghData = new List<GH_StructLoad>(numGGLoad);
            // Each load is wrapped for output and its ID recorded, so ClearData can hand it to
            // clearLoads.
            for (int i = 0; i < numGGLoad; i++)
            {
                StructLoad tempLoad = newLoad[i];
                ghData.Add(new GH_StructLoad(tempLoad));
                mExistData.Add(tempLoad.ID);
            }
            //Output Loads
            DA.SetDataList(0, ghData);

            //Output Areas and Curves
            List<GH_Curve> tribAreaGHCurves = new List<GH_Curve>(tribAreaCurves.Count);
            for (int i = 0; i < tribAreaCurves.Count; i++)
            {
                Curve tempCurve = tribAreaCurves[i];
                // Null curves stay as null entries, so the perimeter output keeps one item per
                // entry in tribAreaCurves.
                if (tempCurve == null)
                {
                    tribAreaGHCurves.Add(null);
                }
                else
                {
                    tribAreaGHCurves.Add(new GH_Curve(tempCurve));
                }
            }

            DA.SetDataList(2, tribAreaGHCurves);
            DA.SetDataList(1, tribAreas);

        }

        public override Guid ComponentGuid
        {

            get { return new Guid("{3773444d-461a-4aab-9116-00ff57fe0285}"); }
        }

        public override void ClearData()
        {
            // Passes every recorded ID at once, then empties the list so the next solve starts
            // with none recorded.
            ggGHUtil.clearLoads(mExistData);
            mExistData.Clear();
            base.ClearData();
        }
    }
}
