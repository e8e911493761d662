/*
 * Hidden component that creates a structural beam from a section property id and either a
 * centreline curve or two end nodes. An optional orientation and angle can be added. It reads
 * inputs through a running index, resolves ends and a reference point at the middle of the
 * centreline, and derives an orientation point from a surface or brep normal, a node, an id or a
 * point. The beam is built by ggGHUtil.allocateBeam with fresh attributes in group 1. Created
 * element ids are kept in mExistData, and ClearData releases them before each new solution.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using DALSALIO.DALSALIORhino;

namespace DALSALIO.GH.Structure
{
    public class ggCreateBeamSS3 : ggGHCompStructureElement
    {
        public ggCreateBeamSS3()

            : base(ggGH.mPref + "CreateBeam", "ggBeam", "Create Structural Beam") { }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }
        /// <summary>
        /// Releases every element id recorded by the last solution before clearing the list and the
        /// base data, so each solution starts with no elements held.
        /// </summary>
        public override void ClearData()
        {
            //clear list of element ids used by this 
            for (int ii = 0; ii < mExistData.Count; ii++)
                ggGHUtil.releaseElement(this.mExistData[ii]);
            this.mExistData.Clear();
            base.ClearData();
        }
        /// <summary>
        /// The angle has no registered default here; SolveInstance substitutes 0 when it is
        /// missing.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddIntegerParameter("Prop", "P", "Model id of Section Property", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node/CL", "NCL", "First Node or Curve CL", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node 2", "N2", "Second Node", GH_ParamAccess.item);
            pManager.AddGenericParameter("Orient Node", "O", "Orientation Node or Surface Normal", GH_ParamAccess.item);
            pManager.AddNumberParameter("Angle", "A", "Section profile orientation Angle (Degrees)", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Structure Model Beam", "B", "Structural Model Beam", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // group is fixed at 1 and is written into the attributes of every beam this component
            // creates.
            GH_Integer sec = null; var group = new GH_Integer(1);
            GH_Number angle_off = null; IGH_Goo node1 = null; IGH_Goo node2 = null;
            IGH_Goo node3 = null; int node1_id = -1, node2_id = -2, node3_id = -3; Curve curve1 = null;
            Point3d pt1 = Point3d.Unset, pt2 = Point3d.Unset, pt3 = Point3d.Unset;
            if (DA.GetData(0, ref sec))
            {
                Point3d pt = default(Point3d);
                // next_input tracks the input position so that the node-2 slot can be skipped when
                // a curve is given.
                int next_input = 1;
                if (DA.GetData(next_input++, ref node1))
                {
                    // A curve takes priority; otherwise the first input must be an integer id, a
                    // GH_Node or a point, or the solution stops.
                    if (!GH_Convert.ToCurve(node1, ref curve1, GH_Conversion.Both))
                    {
                        if (node1 is GH_Integer)
                            node1_id = ((GH_Integer)node1).Value;
                        else if (node1 is GH_Node)
                            node1_id = ((GH_Node)node1).Value.ID;
                        else if (GH_Convert.ToPoint3d(node1, ref pt, GH_Conversion.Both))
                            pt1 = pt;
                        else
                            return;
                    }
                    Point3d midpt = default(Point3d);
                    if (curve1 == null)
                    {

                        if (DA.GetData(next_input++, ref node2))
                        {
                            if (node2 is GH_Integer)
                                node2_id = ((GH_Integer)node2).Value;
                            else if (node2 is GH_Node)
                                node2_id = ((GH_Node)node2).Value.ID;
                            else if (GH_Convert.ToPoint3d_Primary(node2, ref pt) ||
                                GH_Convert.ToPoint3d_Secondary(node2, ref pt))
                                pt2 = pt;
                            else
                                return;

                            // Ends given by id are resolved to points through ggGHUtil.nodePoint.
                            // If either is still Unset, midpt remains at the origin.
                            Point3d q1 = pt1 != Point3d.Unset ? pt1 : ggGHUtil.nodePoint(node1_id), q2 = pt2 != Point3d.Unset ? pt2 : ggGHUtil.nodePoint(node2_id);
                            if (q1 != Point3d.Unset && q2 != Point3d.Unset)
                                midpt = new Point3d((q1.X + q2.X) / 2, (q1.Y + q2.Y) / 2, (q1.Z + q2.Z) / 2);
                        }
                        else
                            return;
                    }
                    else
                    {
                        // Skips the node-2 input so that the orientation is still read from input
                        // 3 when a curve is given.
                        ++next_input;
                        // The reference point is at the middle of the curve's parameter domain.
                        midpt = curve1.PointAt(curve1.Domain.Mid);
                    }
                    if (DA.GetData(next_input++, ref node3))
                    {

                        // An integer on the orientation input is taken as a node id, not as a
                        // coordinate.
                        if (node3 is GH_Integer)
                            node3_id = ((GH_Integer)node3).Value;
                        else if (node3 is GH_Surface)
                        {
                            Brep b = ((GH_Surface)node3).Value;
                            Point3d ptOnBrep;
                            ComponentIndex ci;
                            double u, v;
                            Vector3d vec;
                            // Unlike ggCreateBeam, the normal is added to midpt as returned by
                            // ClosestPoint, with no unitizing or scaling. If ClosestPoint fails,
                            // pt3 stays Unset.
                            if (b.ClosestPoint(midpt, out ptOnBrep, out ci, out u, out v, 0, out vec))
                                pt3 = midpt + vec;

                        }
                        else if (node3 is GH_Brep)
                        {
                            Brep b = ((GH_Brep)node3).Value;
                            Point3d ptOnBrep;
                            ComponentIndex ci;
                            double u, v;
                            Vector3d vec;
                            if (b.ClosestPoint(midpt, out ptOnBrep, out ci, out u, out v, 0, out vec))
                                pt3 = midpt + vec;
                        }
                        else if (node3 is GH_Node)
                            node3_id = ((GH_Node)node3).Value.ID;
                        else
                        {
                            // Any other value must convert to a point, or the solution stops with
                            // no output.
                            if (GH_Convert.ToPoint3d_Primary(node3, ref pt) ||
                                GH_Convert.ToPoint3d_Secondary(node3, ref pt))
                                pt3 = pt;
                            else
                                return;
                        }
                    }
                    // A missing angle becomes 0 degrees.
                    if (!DA.GetData(next_input++, ref angle_off))
                        angle_off = new GH_Number(0.0);

                    //now lets create beam
                    DALSALIO.Structure.Elements.StructElem.StructCurveElemAtts att = new DALSALIO.Structure.Elements.StructElem.StructCurveElemAtts();
                    att.mGroup = group.Value;

                    // The curve is duplicated before it is passed on, so allocateBeam never
                    // receives the input's own curve object.
                    var structBeam = ggGHUtil.allocateBeam(att, sec.Value, node1_id, node2_id, pt1, pt2, curve1 != null ? curve1.DuplicateCurve() : null, node3_id, pt3, angle_off.Value);
                    var beam = new GH_Beam(structBeam);
                    if (beam.IsValid)
                    {
                        // Only valid beams are output and recorded for release by ClearData.
                        DA.SetData(0, beam); mExistData.Add(beam.Value.ID);
                    }
                }
            }
        }
        public override System.Guid ComponentGuid
        {
            get { return new Guid("{441E3314-73DC-44BC-8B1D-D30B8C4230EF}"); }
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
