/*
 * Creates point loads on structural nodes from a load pattern, a force vector and a force unit.
 * SolveInstance converts the vector to the chosen unit. It then calls ggGHUtil.allocateLoadNode
 * with either a structural node list or a single node, and both calls return a list of loads. Each
 * load's ID goes into the inherited mExistData, which ClearData hands to ggGHUtil.clearLoads
 * before clearing.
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
    public class ssiLoadNode : ggGHComp
    {
        public ssiLoadNode()
          : base(ggGH.mPref + "LoadNode", ggGH.mAbrev + "NL", "Create Node Load", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.quarternary; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("LoadPattern", "P", "Load Pattern", GH_ParamAccess.item);
            // Item access means a node list arrives as one GH_List value, which is told apart from
            // a single GH_Node by casting.
            pManager.AddGenericParameter("Loaded Nodes", "N", "Loaded Nodes List or individual nodes", GH_ParamAccess.item);
            pManager.AddVectorParameter("Load Direction and Magnitude", "V", "Load Direction and Magnitude", GH_ParamAccess.item);
            ParamForceUnit paramUnit = new ParamForceUnit();
            paramUnit.SetPersistentData(new GH_ForceUnit());
            pManager.AddParameter(paramUnit, "Load Unit", "U", "Load Unit", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Node Loads", "S", "Node Loads", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {


            IGH_Goo goo = null;
            GH_LoadCase ghLoadCase = null;
            // Pattern, node input and force vector are required; if any one is missing, the solve
            // ends silently.
            if (DA.GetData(0, ref ghLoadCase) == false || DA.GetData(1, ref goo) == false)
            { return; }
            GH_Vector ghForce = null;
            if (DA.GetData(2, ref ghForce) == false)
            { return; }

            GH_ForceUnit ghUnit = new GH_ForceUnit();
            DA.GetData(3, ref ghUnit);

            //Convert to correct Unit
            Vector3d forceVector = ghForce.Value;
            // With unit None the vector is used unchanged; otherwise each component is divided by
            // the unit factor, so a factor of 2 turns (10, 0, -4) into (5, 0, -2). The beam
            // component multiplies by its factor instead.
            if (ghUnit.Value != Units.Force.None)
            {
                double factor = Units.getForceUnitFactor(ghUnit.Value);
                forceVector = new Vector3d(forceVector.X / factor, forceVector.Y / factor, forceVector.Z / factor);
            }


            GH_List loadedNodesList = goo as GH_List;
            if (loadedNodesList != null && loadedNodesList.Value != null)
            {
                // Lists of any other type, such as element lists, are rejected before anything is
                // allocated.
                if (loadedNodesList.Value.Type != StructLists.StructListType.NODE)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Structural List must comprise of nodes");
                    return;
                }

                List<StructLoad> newLoad = ggGHUtil.allocateLoadNode(loadedNodesList.Value, ghLoadCase.Value, forceVector);

                //Book keep
                List<GH_StructLoad> ghData = new List<GH_StructLoad>(newLoad.Count);
                // Records each ID for ClearData and wraps each load for output, in the same order.
                for (int i = 0; i < newLoad.Count; i++)
                {
                    mExistData.Add(newLoad[i].ID);
                    ghData.Add(new GH_StructLoad(newLoad[i]));
                }
                //Output
                DA.SetDataList(0, ghData);

                return;
            }

            //not a list

            GH_Node loadNode = goo as GH_Node;
            if (loadNode != null)
            {
                //Create Output
                List<StructLoad> newLoad = ggGHUtil.allocateLoadNode(loadNode.Value, ghLoadCase.Value, forceVector);

                //Book keep
                List<GH_StructLoad> ghData = new List<GH_StructLoad>(newLoad.Count);
                for (int i = 0; i < newLoad.Count; i++)
                {
                    mExistData.Add(newLoad[i].ID);
                    ghData.Add(new GH_StructLoad(newLoad[i]));
                }

                //Output
                DA.SetDataList(0, ghData);

                return;
            }

            // Reached when the input is neither a node list with a value nor a node.
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input must be a structural node or an list of nodes");
        }

        public override void ClearData()
        {
            ggGHUtil.clearLoads(mExistData);
            mExistData.Clear();
            base.ClearData();
        }

        public override Guid ComponentGuid
        {

            // Saved definitions find this component by its GUID, so it must stay unchanged.
            get { return new Guid("{2411b3b2-5202-4b02-8279-53b9c1ed1001}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return resourceLibrary.Properties.Resources.TributoryLoad; }
        }
    }

}
