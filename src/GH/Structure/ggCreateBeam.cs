/*
 * Creates a structural frame, cable or link from a section property id and a centreline. The
 * centreline is either a curve or two end nodes, each given as a node id, a node or a point. An
 * optional orientation comes from a surface or brep normal, a vector, a node, a point or an id.
 * Optional attributes from ggBeamAtts are applied. Before orientation is resolved, a reference
 * point at the middle of the centreline is found, and surface or vector directions are placed
 * relative to it. ggGHUtil.allocateBeam builds the element. The id of each created element is kept
 * in mExistData so that ClearData can release it before the next solution.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using DALSALIO.DALSALIORhino;

namespace DALSALIO.GH.Structure
{
    public class ggCreateBeam : ggGHCompStructureElement
    {
        /// <summary>
        /// Shared label that ggBeamAtts and ggBeamRelease also use to build their names and
        /// descriptions.
        /// </summary>
        static internal string mLabel = "Frame";

        public ggCreateBeam()

            : base(ggGH.mPref + "Create" + ggCreateBeam.mLabel, "gg" + ggCreateBeam.mLabel, "Create Structural Frame, Cable or Link") { }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.quarternary; }
        }

        /// <summary>
        /// Releases every element this component allocated in the previous solution, then empties
        /// the list before the base clears its outputs, so repeated solutions do not keep elements
        /// from earlier runs.
        /// </summary>
        public override void ClearData()
        {
            //clear ext data
            for (int ii = 0; ii < mExistData.Count; ii++)
                ggGHUtil.releaseElement(this.mExistData[ii]);
            this.mExistData.Clear();
            base.ClearData();
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Inputs are read by position in SolveInstance, so their order here must not change.
            // Prop and Node/CL are required; the rest are optional.
            pManager.AddIntegerParameter("Prop", "P", "Model id of Section Property", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node/CL", "NCL", "First Node or Curve CL", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node 2", "N2", "Second Node", GH_ParamAccess.item);
            pManager.AddGenericParameter("Orientation", "O", "Orientation Vector or Surface Normal", GH_ParamAccess.item);
            pManager[2].Optional = pManager[3].Optional = true;
            pManager.AddNumberParameter("Angle", "A", "Section profile orientation Angle (Degrees)", GH_ParamAccess.item, 0);
            pManager.AddGenericParameter(mLabel + " Atts", "A", "Attributes of " + mLabel, GH_ParamAccess.item);
            pManager[4].Optional = pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("StructureFrame", "F", "Structural Frame, Cable or Link", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double angle_off = 0.0; IGH_Goo node1 = null; IGH_Goo node2 = null;
            // Ids start at different negative values (-1, -2, -3) to mark an end or orientation
            // that is not given by id. Points start Unset for the same reason.
            IGH_Goo node3 = null; Point3d p1 = Point3d.Unset, p2 = Point3d.Unset, pn3 = Point3d.Unset; int id1 = -1, id2 = -2, node3_id = -3;
            Curve c1 = null;
            int propID = 0;
            // No output is produced without a section property id.
            if (DA.GetData(0, ref propID))
            {
                Point3d pt = default(Point3d);
                if (DA.GetData(1, ref node1))
                {
                    // A curve takes priority on the first input. Only if the input does not
                    // convert to a curve is it read as an integer id, a GH_Node's id, or a point;
                    // any other type stops the solution.
                    if (!GH_Convert.ToCurve(node1, ref c1, GH_Conversion.Both))
                    {
                        if (node1 is GH_Integer)
                            id1 = ((GH_Integer)node1).Value;
                        else if (node1 is GH_Node)
                            id1 = ((GH_Node)node1).Value.ID;
                        else if (GH_Convert.ToPoint3d(node1, ref pt, GH_Conversion.Both))
                            p1 = pt;
                        else
                            return;
                    }
                    Point3d pm = default(Point3d);
                    if (c1 == null)
                    {
                        // Without a curve the second node is required: a missing or unconvertible
                        // value stops the solution.
                        if (DA.GetData(2, ref node2))
                        {
                            if (node2 is GH_Integer)
                                id2 = ((GH_Integer)node2).Value;
                            else if (node2 is GH_Node)
                                id2 = ((GH_Node)node2).Value.ID;
                            else if (GH_Convert.ToPoint3d(node2, ref pt, GH_Conversion.Both))
                                p2 = pt;
                            else
                                return;
                            // Ends given by id are looked up with ggGHUtil.nodePoint. If either
                            // end has no valid point, pm stays at its default (the origin) and is
                            // still used as the reference for orientation.
                            Point3d q1 = p1.IsValid ? p1 : ggGHUtil.nodePoint(id1), q2 = p2.IsValid ? p2 : ggGHUtil.nodePoint(id2);
                            if (q1.IsValid && q2.IsValid)
                                pm = new Point3d((q1.X + q2.X) / 2, (q1.Y + q2.Y) / 2, (q1.Z + q2.Z) / 2);
                        }
                        else
                            return;
                    }
                    else
                    {
                        // With a curve, the reference point is taken at the middle of the curve's
                        // parameter domain, which need not be halfway along its length.
                        pm = c1.PointAt(c1.Domain.Mid);
                    }
                    if (DA.GetData(3, ref node3))
                    {
                        Brep b = null; Surface s = null;
                        // A brep is tried first, then a surface converted to a brep. Either way
                        // the normal at the closest point to pm sets the orientation.
                        if (!GH_Convert.ToBrep(node3, ref b, GH_Conversion.Both))
                        {
                            if (GH_Convert.ToSurface(node3, ref s, GH_Conversion.Both))
                                b = s.ToBrep();
                        }
                        if (b != null)
                        {
                            Point3d ptb; ComponentIndex ci; double v1, v2; Vector3d ndir;
                            // The normal is multiplied by GGRhino.mScaleToCAD, so the orientation
                            // point lies that far from pm along the normal.
                            if (b.ClosestPoint(pm, out ptb, out ci, out v1, out v2, 0, out ndir))
                                pn3 = pm + ndir * GGRhino.mScaleToCAD;
                            else
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Unable to detect orientation point!");
                        }
                        else if (node3 is GH_Node)
                            node3_id = ((GH_Node)node3).Value.ID;
                        else
                        {
                            //vector
                            var v3 = Vector3d.XAxis;
                            if (GH_Convert.ToVector3d(node3, ref v3, GH_Conversion.Both))
                            {
                                if (v3.IsValid)
                                {
                                    // A vector is made unit length first. For example, (0,0,5)
                                    // becomes (0,0,1), and the orientation point is pm plus that
                                    // direction times mScaleToCAD, regardless of the input length.
                                    v3.Unitize();
                                    pn3 = pm + v3 * GGRhino.mScaleToCAD;
                                }
                            }
                            else
                            {
                                // If the value is not a vector, point conversions are tried and
                                // then an integer id; if none succeeds the solution stops with no
                                // output.
                                if (GH_Convert.ToPoint3d_Primary(node3, ref pt) ||
                                    GH_Convert.ToPoint3d_Secondary(node3, ref pt) ||
                                    GH_Convert.ToInt32(node3, out node3_id, GH_Conversion.Both))
                                    pn3 = pt;
                                else
                                    return;
                            }
                        }
                    }
                    // The angle keeps its default of 0 when not supplied; it is given in degrees.
                    DA.GetData(4, ref angle_off);
                    GH_BeamAtts ga = new GH_BeamAtts();
                    // If no attributes are connected, the default GH_BeamAtts is used. Its global
                    // id is then overwritten with this component's id.
                    DA.GetData(5, ref ga);
                    ga.Value.mGlobalID = getGuid();
                    // When a curve is given, the node ids and points of unused ends keep their
                    // sentinel values, and allocateBeam receives all of them with the curve.
                    var structBeam = ggGHUtil.allocateBeam(ga.Value, propID, id1, id2, p1, p2, c1, node3_id, pn3, angle_off);
                    var beam = new GH_Beam(structBeam);
                    if (beam.IsValid)
                    {
                        // Only a valid element is output, and only its id is recorded for release
                        // in ClearData.
                        DA.SetData(0, beam); mExistData.Add(beam.Value.ID);
                    }
                }
            }
        }
        public override System.Guid ComponentGuid
        {
            get { return new Guid("{A82DCEB6-3C72-4BB1-A6B9-4D6294D62777}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return ggGH.mAddBeam;
            }
        }
    }
}
