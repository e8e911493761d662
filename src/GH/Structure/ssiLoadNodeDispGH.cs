/*
 * A Grasshopper component that creates displacement loads on nodes from a vector whose direction
 * and length give the displacement. The vector is transformed by GGRhino.mXformFromCAD before use.
 * A GH_List input and a single GH_Node input both go to ggGHUtil.allocateLoadNodeDisplacement,
 * which returns a list of loads in both cases. Each returned load is output and has its ID
 * recorded in mExistData. ClearData passes those IDs to ggGHUtil.clearLoads and empties the
 * record.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using DALSALIO.Structure.StructLoads;
using DALSALIO.Structure;

using resourceLibrary;

using GH_IO;
using GH_IO.Serialization;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;
using DALSALIO.DALSALIORhino;

namespace DALSALIO.GH.Structure
{
    public class ssiLoadNodeDisp : ggGHComp
    {
        public ssiLoadNodeDisp()
          : base(ggGH.mPref + "LoadPointDisplacment", "ggPDL",
           "Create Point Displacement Load, use settlement if node has restraint in applied direction",
           ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
        {
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.quarternary;
            }
        }

        protected override Bitmap Icon
        {
            get
            {
                return resourceLibrary.Properties.Resources.TributoryLoad;
            }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Input positions 0 to 2 are read by index in SolveInstance.
            pManager.AddGenericParameter("LoadCase", "C", "Load case or load case ID", GH_ParamAccess.item);
            pManager.AddGenericParameter("Point or List of Points", "P", "Point or List of Points", GH_ParamAccess.item);
            // The vector's direction is the displacement direction and its length is the
            // magnitude.
            pManager.AddVectorParameter("Vector representing Displacement Direction and Magnitude", 
                "D", "Vector Displacement Direction and Magnitude", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Displacement Loads",
              "D", "Displacement Loads", GH_ParamAccess.list); 
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo input = null;
            GH_LoadCase ghLoadCase = null; // Load Case Input

            // Both a load case and a point input must be present. Otherwise nothing is output.
            if (DA.GetData<GH_LoadCase>(0, ref ghLoadCase) && DA.GetData<IGH_Goo>(1, ref input))
            {
                GH_Vector gDisp = null;
                // The displacement vector has no default. A missing vector ends the solve.
                if (!DA.GetData<GH_Vector>(2, ref gDisp)) return;

                Vector3d vDisp = gDisp.Value; //direction * magnitude
                // Vector3d is a value type, so transforming this local copy leaves the value held
                // by gDisp unchanged.
                vDisp.Transform(GGRhino.mXformFromCAD);

                GH_List ptList = input as GH_List;

                if (ptList != null)
                {
                    // The list branch passes the whole GH_List value straight to the allocator.
                    List<StructLoad> lLoads = ggGHUtil.allocateLoadNodeDisplacement(ptList.Value, ghLoadCase.Value, vDisp);
                    int loadCount = lLoads.Count;

                    List<GH_StructLoad> outLoads = new List<GH_StructLoad>(loadCount);

                    for (int i = 0; i < loadCount; i++)
                    {
                        mExistData.Add(lLoads[i].ID);
                        outLoads.Add(new GH_StructLoad(lLoads[i]));
                    }

                    DA.SetDataList(0, outLoads);
                    return;
                }
                else
                {
                    GH_Node node = input as GH_Node;
                    if (node != null)
                    {
                        // Even a single node can yield several loads, so the count comes from the
                        // returned list.
                        List<StructLoad> lLoads = ggGHUtil.allocateLoadNodeDisplacement(node.Value, ghLoadCase.Value, vDisp);
                        int loadCount = lLoads.Count;

                        List<GH_StructLoad> outLoads = new List<GH_StructLoad>(loadCount);

                        for (int i = 0; i < loadCount; i++)
                        {
                            // Each ID is stored so ClearData can later remove the load.
                            mExistData.Add(lLoads[i].ID);
                            outLoads.Add(new GH_StructLoad(lLoads[i]));
                        }

                        DA.SetDataList(0, outLoads);
                        return;
                    }

                    // Reached only when the input is neither a GH_List nor a GH_Node.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input must be a node or list of nodes");
                }                
            }
        }

        public override void ClearData()
        {
            // Removes the previously created displacement loads, then clears the ID record before
            // the base class resets.
            ggGHUtil.clearLoads(mExistData);
            mExistData.Clear();

            base.ClearData();
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("{1f179e27-b435-4e5e-887b-d611e536554d}");
            }
        }
    }
}
