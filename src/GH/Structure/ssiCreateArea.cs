/*
 * Builds a structural area element from a 2D property, a polyline perimeter and an optional
 * orientation direction. The perimeter is checked, moved into model units and passed to
 * ggGHUtil.allocateArea. That call returns the area and the nodes it produced. The area ID is
 * recorded in mExistData so ClearData can release every area made in earlier solutions before the
 * next one runs. The area goes to the first output and its nodes to the second as a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using Rhino.Geometry;
using DALSALIO.DALSALIORhino;

using DALSALIO.GH;

//structure element
using DALSALIO.Structure;
using DALSALIO.Structure.Props;
using DALSALIO.Structure.Elements;
using DALSALIO.Structure.SAP;
//structure end

namespace DALSALIO.GH.Structure
{
    /// <summary>
    /// create area
    /// </summary>
    public class ssiCreateArea : ggGHCompStructureElement
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ssiCreateArea() : base(ggGH.mPref + "CreateArea", "ggCA", "Create Area") { }
        /// <summary>
        /// exposure
        /// </summary>
        public override GH_Exposure Exposure { get { return GH_Exposure.quinary; } }

        //register inputs
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Prop", "P", "Struct 2D Property", GH_ParamAccess.item);
            pManager.AddCurveParameter("Perimeter", "R", "Perimeter", GH_ParamAccess.item);
            pManager.AddVectorParameter("Direction", "D", "Orientation Direction", GH_ParamAccess.item);

            // Only the direction input is optional; property and perimeter are required.
            pManager[2].Optional = true;
        }

        //register outputs
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Structure Area Property", "A", "Structural Area Property", GH_ParamAccess.item);
            pManager.AddGeometryParameter("Structure Model Nodes", "N", "Structural Model Nodes", GH_ParamAccess.list);
        }

        //solve instance
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //in
            GH_Struct2dProp pProp = null;
            // A missing property or perimeter ends the solve with no output and nothing recorded.
            if (!DA.GetData(0, ref pProp)) return;

            GH_Curve _rGeom = null;
            if (!DA.GetData(1, ref _rGeom)) return;

            Polyline pl = new Polyline();
            // Only curves that convert to a polyline are accepted; arcs and smooth curves are
            // rejected here.
            if (!_rGeom.Value.TryGetPolyline(out pl))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Perimeter must be polyline!"); return;
            }
            // The count includes the repeated closing point of a closed polyline, so a closed
            // triangle has 4 points and a two-point line is refused.
            if (pl.Count < 3)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Polyline perimeter must have 3 or more vertex"); return;
            }

            // With no direction input, Vector3d.Unset is handed to allocateArea unchanged.
            Vector3d d = Vector3d.Unset;
            GH_Vector _d = null;
            if (DA.GetData(2, ref _d)) d = _d.Value;

            //primary
            pl.Transform(GGRhino.mXformFromCAD);
            List<IStructNode> rNode;
            // The cast assumes the wrapped value is a Struct2DProp; rNode receives the generated
            // nodes.
            SAPArea p = ggGHUtil.allocateArea((Struct2DProp)pProp.Value, pl, d, out rNode);
            // A null result means allocateArea refused the perimeter, so nothing is output or
            // recorded.
            if (p == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid perimeter!");
                return;
            }

            //out
            //primary
            DA.SetData(0, new GH_SAPArea(p));

            //secondary
            List<GH_Node> gg = new List<GH_Node>(rNode.Count);
            // Each generated node is wrapped as GH_Node so the list can go to the geometry output.
            for (int i = 0; i < rNode.Count; i++) gg.Add(new GH_Node(rNode[i]));

            DA.SetDataList(1, gg);

            // The ID is recorded only after a successful allocation, so ClearData releases exactly
            // the areas that were created.
            mExistData.Add(p.ID);
        }

        /// <summary>
        /// need to clear all persistent data
        /// </summary>
        public override void ClearData()
        {
            // Releasing every recorded area before base.ClearData stops areas from earlier
            // solutions from being kept when the component recomputes.
            for (int i = 0; i < mExistData.Count; i++) ggGHUtil.releaseFE(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }
        public override bool Write(GH_IWriter writer)
        {
            return base.Write(writer);
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("{811FD59C-51CC-4BF7-B6FF-912ACB6DE7D4}"); }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return DALSALIO.Properties.Resources.Area;
            }
        }
    }
}
