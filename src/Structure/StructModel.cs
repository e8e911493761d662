/*
 * Holds a structural model as twelve tables and builds frames, shell elements and area objects on
 * nodes that it finds by distance or creates. Holding a node means an allocate or share call on
 * Nodes that a later Nodes.release must match. Each object that uses nodes keeps the IDs it holds
 * in its own held list, and its release method passes that list to releaseHeld. holdNode records
 * every hold as it is taken, so a build that fails partway can undo them before it returns null.
 * Quads can be checked against the static shape limits and split into two triangles before they
 * are stored in Areas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using DALSALIO.Structure.Elements;
using DALSALIO.Structure.Elements.StructElem;
using DALSALIO.Structure.Props;
using DALSALIO.Structure.SAP;
using DALSALIO.Structure.StructLists;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.Structure
{
    /// <summary>
    /// A structural model, SI inside (metres, newtons, pascals, kilograms). Each kind of object is numbered apart.
    /// Objects that hold nodes (frames, elements, areas) release them when they are released.
    /// </summary>
    public class StructModel
    {
        public StructTable<StructNode> Nodes { get; private set; }
        public StructTable<StructBeam> Frames { get; private set; }
        /// <summary>Shell elements (StructFiniteElement) and area objects (SAPArea).</summary>
        public StructTable<StructObj> Areas { get; private set; }
        public StructTable<StructAxis> Axes { get; private set; }
        public StructTable<StructStorey> Storeys { get; private set; }
        public StructTable<StructMaterial> Materials { get; private set; }
        public StructTable<StructPropSec> Sections { get; private set; }
        public StructTable<Struct2DProp> Props2D { get; private set; }
        public StructTable<StructLoadCase> Patterns { get; private set; }
        public StructTable<StructLoadCaseCombination> Combos { get; private set; }
        public StructTable<StructLoad> Loads { get; private set; }
        public StructTable<StructList> Lists { get; private set; }

        /// <summary>Largest interior-angle deviation and out-of-plane ratio a quad may have before it breaches the shape checks.</summary>
        public static double mMinQuadAngle = 10, mMaxQuadAngle = 170, mMaxWarp = 0.01, mMaxAspect = 10;

        /// <summary>
        /// Each table is given the owning model.
        /// </summary>
        public StructModel()
        {
            Nodes = new StructTable<StructNode>(this);
            Frames = new StructTable<StructBeam>(this);
            Areas = new StructTable<StructObj>(this);
            Axes = new StructTable<StructAxis>(this);
            Storeys = new StructTable<StructStorey>(this);
            Materials = new StructTable<StructMaterial>(this);
            Sections = new StructTable<StructPropSec>(this);
            Props2D = new StructTable<Struct2DProp>(this);
            Patterns = new StructTable<StructLoadCase>(this);
            Combos = new StructTable<StructLoadCaseCombination>(this);
            Loads = new StructTable<StructLoad>(this);
            Lists = new StructTable<StructList>(this);
        }

        /// <summary>
        /// clear and remove visit the tables in this order.
        /// </summary>
        IEnumerable<IStructTable> tables()
        {
            return new IStructTable[] { Nodes, Frames, Areas, Axes, Storeys, Materials, Sections, Props2D, Patterns, Combos, Loads, Lists };
        }

        /// <summary>
        /// Empties the twelve tables one after another.
        /// </summary>
        public void clear()
        {
            foreach (IStructTable t in tables())
                t.clear();
        }

        internal bool remove(StructObj obj)
        {
            // Any stops at the first table whose remove returns true, so at most one table removes
            // the object; the result is false when no table does.
            return tables().Any(t => t.remove(obj));
        }

        #region nodes

        /// <summary>The nearest node within the tolerance (metres) with the same merge number, else null.</summary>
        public StructNode findNode(Point3d p, double tolerance, int merge)
        {
            // d starts at the tolerance and shrinks to each closer match, so the closest matching
            // node wins. With tolerance 0.01 and matching nodes at 0.008 and then 0.003, d drops
            // to 0.008 and then to 0.003, and the second node is returned. Because the test is <=,
            // an equal distance lets the later node in Items win. A negative tolerance matches
            // nothing.
            StructNode best = null;
            double d = tolerance;
            foreach (StructNode n in Nodes.Items)
            {
                double dn = n.Location.DistanceTo(p);
                // Nodes with another merge number are never returned, however close they are.
                if (n.Merge == merge && dn <= d)
                {
                    best = n;
                    d = dn;
                }
            }
            return best;
        }

        /// <summary>
        /// Finds the node at the point (metres) within the tolerance, or creates it; a negative tolerance always creates.
        /// Either way the caller holds the node until it releases it. Attributes are applied to the node.
        /// </summary>
        public StructNode allocateNode(Point3d p, IStructNodeAtts atts, Plane axis, int lowID, int merge, double tolerance)
        {
            // A negative tolerance skips the search, so a new node is made even on top of an
            // existing one.
            StructNode n = tolerance < 0 ? null : findNode(p, tolerance, merge);
            if (n != null)
                Nodes.share(n.ID);
            else
            {
                // A new node starts with the given merge number and a global axis; lowID is passed
                // on as the lowest ID it may take.
                n = new StructNode(p) { Merge = merge, Axis = Plane.Unset };
                Nodes.allocate(n, lowID);
            }
            // Attributes are applied to found nodes as well, so a shared node's name, restraint,
            // spring, colour and axis can be overwritten. Null attributes leave the node as it is.
            n.apply(atts, axis);
            return n;
        }

        public void releaseNode(int id)
        {
            Nodes.release(id);
        }

        /// <summary>
        /// A positive id is tried first through share. If that yields null, a valid point allocates
        /// a node with merge 0 and no attributes. Every node that is obtained goes into held so the
        /// caller can undo the hold; the result is null when neither the id nor the point gives a
        /// node.
        /// </summary>
        StructNode holdNode(int id, Point3d p, int lowID, double tolerance, List<int> held)
        {
            StructNode n = id > 0 ? Nodes.share(id) : null;
            if (n == null && p.IsValid)
                n = allocateNode(p, null, Plane.Unset, lowID, 0, tolerance);
            if (n != null)
                held.Add(n.ID);
            return n;
        }

        void releaseHeld(List<int> held)
        {
            // Each entry releases once, so an ID listed twice is released twice.
            foreach (int id in held)
                Nodes.release(id);
            // The list is emptied, so calling this again releases nothing more.
            held.Clear();
        }

        #endregion

        #region frames

        /// <summary>
        /// A frame from two node IDs or points (metres), or along a curve (metres); its end nodes are found or created.
        /// The orientation (local axis 2) points to the orientation node or point from the frame's middle, else the default,
        /// rotated by the angle (degrees) about the axis.
        /// </summary>
        public StructBeam allocateBeam(StructCurveElemAtts atts, int propID, int idA, int idB, Point3d pA, Point3d pB, Curve curve,
            int orientNode, Point3d orientPoint, double angle, double tolerance)
        {
            // With null attributes a default set is used, which supplies the low IDs, name and end
            // data.
            if (atts == null)
                atts = new StructCurveElemAtts();
            if (curve != null)
            {
                pA = curve.PointAtStart;
                pB = curve.PointAtEnd;
                // A curve overrides both the IDs and the points: its ends become the points, and
                // IDs of -1 make holdNode work from those points.
                idA = idB = -1;
            }
            List<int> held = new List<int>();
            StructNode a = holdNode(idA, pA, atts.mLowNodeID, tolerance, held);
            StructNode b = holdNode(idB, pB, atts.mLowNodeID, tolerance, held);
            // a == b happens when both ends resolve to one node, for example two points within the
            // tolerance. Such a zero-length frame is refused after the holds taken so far are
            // released.
            if (a == null || b == null || a == b)
            {
                releaseHeld(held);
                return null;
            }
            Vector3d x = b.Location - a.Location;
            // For a curve, the middle is the point at the middle of its parameter domain, which is
            // not always the middle of its length.
            Point3d mid = curve != null ? curve.PointAt(curve.Domain.Mid) : (a.Location + b.Location) * 0.5;
            Vector3d orient = Vector3d.Unset;
            // The indexer takes no hold, so the orientation node is not held by the frame.
            StructNode o = orientNode > 0 ? Nodes[orientNode] : null;
            if (o != null)
                orient = o.Location - mid;
            else if (orientPoint.IsValid)
                orient = orientPoint - mid;
            Vector3d z = orient.IsValid ? StructBeam.perpendicular(orient, x / x.Length) : Vector3d.Unset;
            // Falls back to StructBeam.defaultOrient when no orientation is given or when the
            // perpendicular result is invalid or shorter than 1e-9.
            if (!z.IsValid || z.IsTiny(1e-9))
                z = StructBeam.defaultOrient(x);
            // Degrees are turned into radians for the rotation about the frame axis: 90 becomes
            // π/2.
            if (angle != 0)
                z.Rotate(angle * Math.PI / 180, x);
            // The beam takes over the held list, and releaseFrame releases the end nodes from it.
            StructBeam beam = new StructBeam
            {
                PropID = propID,
                NodeA = a.ID,
                NodeB = b.ID,
                mCurve = curve,
                OrientZ = z,
                Angle = angle,
                Atts = atts,
                Name = atts.Name,
                Dummy = atts.Dummy,
                mHeldNodes = held
            };
            // An empty Guid leaves the beam's Uuid as the beam has set it.
            if (atts.mGlobalID != Guid.Empty)
                beam.Uuid = atts.mGlobalID;
            Frames.allocate(beam, atts.mLowID);
            return beam;
        }

        public void releaseFrame(int id)
        {
            // Release returns the removed beam or null; only a removed beam's end nodes are
            // released.
            StructBeam b = Frames.release(id);
            if (b != null)
                releaseHeld(b.mHeldNodes);
        }

        /// <summary>A transformed copy of a frame (transform in metres), with new IDs at or above the lows given.</summary>
        public StructBeam transformBeam(int id, int lowElem, int lowNode, Transform xform, double tolerance)
        {
            StructBeam src = Frames[id];
            if (src == null)
                return null;
            Curve c = src.CurveMetres;
            c.Transform(xform);
            Point3d mid = c.PointAt(c.Domain.Mid);
            // Vector3d is a struct, so transforming z leaves the source's OrientZ unchanged.
            Vector3d z = src.OrientZ;
            z.Transform(xform);
            // The copy keeps the name, colour, dummy flag, releases and offsets, but takes new IDs
            // at or above lowElem and lowNode.
            StructCurveElemAtts atts = new StructCurveElemAtts(lowElem, src.Name, src.Atts.Color, src.Dummy, lowNode,
                src.Atts.ReleaseA, src.Atts.ReleaseB, src.Atts.OffsetA, src.Atts.OffsetB, tolerance);
            // IDs of -1 make the ends come from the transformed points. The orientation is passed
            // as the point mid + z, so allocateBeam rebuilds it from that point. The angle is 0
            // because the transformed z already holds the source's rotation. A curve is passed on
            // only when the source had one.
            return allocateBeam(atts, src.PropID, -1, -1, c.PointAtStart, c.PointAtEnd, src.mCurve != null ? c : null, -1, mid + z, 0, tolerance);
        }

        #endregion

        #region elements and areas

        static double interiorAngle(Point3d prev, Point3d p, Point3d next)
        {
            // Gives the angle at p between its two edges in degrees, from 0 to 180.
            return Vector3d.VectorAngle(prev - p, next - p) * 180 / Math.PI;
        }

        /// <summary>True when a quad (metres) is warped or badly shaped.</summary>
        public static bool breachesShapeChecks(Point3d[] q)
        {
            // The mean diagonal scales the warp limit. With diagonals of 2 and 2 m, diag is 2 and
            // the fourth corner may lie at most 0.02 m from the plane of the first three.
            double diag = 0.5 * (q[0].DistanceTo(q[2]) + q[1].DistanceTo(q[3]));
            Plane pl = new Plane(q[0], q[1], q[2]);
            // The plane is invalid when the first three corners are collinear or coincide, and
            // that counts as a breach.
            if (!pl.IsValid || Math.Abs(pl.DistanceTo(q[3])) > mMaxWarp * diag)
                return true;
            // The cross product of the diagonals gives a reference normal for testing the winding
            // of each corner.
            Vector3d n = Vector3d.CrossProduct(q[2] - q[0], q[3] - q[1]);
            double angles = 0, minEdge = double.MaxValue, maxEdge = 0;
            for (int i = 0; i < 4; i++)
            {
                Point3d prev = q[(i + 3) % 4], p = q[i], next = q[(i + 1) % 4];
                double a = interiorAngle(prev, p, next);
                // A corner breaches when its angle is outside 10 to 170 degrees or when its cross
                // product points against n, which marks a reflex corner.
                if (a < mMinQuadAngle || a > mMaxQuadAngle || Vector3d.CrossProduct(next - p, prev - p) * n < 0)
                    return true;
                angles += a;
                minEdge = Math.Min(minEdge, p.DistanceTo(next));
                maxEdge = Math.Max(maxEdge, p.DistanceTo(next));
            }
            // The longest edge may be at most ten times the shortest: a 1 by 12 m rectangle
            // breaches. The angles must also sum to 360 within 1 degree.
            return maxEdge > mMaxAspect * minEdge || Math.Abs(angles - 360) > 1;
        }

        StructFiniteElement newElement(string propName, int[] nodes, int lowElem, double angle, Vector3d orient, List<int> held)
        {
            // The property is looked up by name and the last match wins. With no match PropID is
            // 0, but the name is still stored.
            Struct2DProp prop = Props2D.Items.LastOrDefault(p => p.Name == propName);
            StructFiniteElement fe = new StructFiniteElement
            {
                PropName = propName,
                PropID = prop != null ? prop.ID : 0,
                NodeA = nodes[0],
                NodeB = nodes[1],
                NodeC = nodes[2],
                NodeD = nodes.Length > 3 ? nodes[3] : 0,
                Angle = angle,
                Orient = orient,
                mHeldNodes = held
            };
            Areas.allocate(fe, lowElem);
            return fe;
        }

        /// <summary>
        /// A shell element on three or four corners given as node IDs or points (metres). With correction, a quad that
        /// breaches the shape checks is split along its shorter diagonal and the second triangle is returned in second.
        /// </summary>
        public StructFiniteElement allocateFE(string propName, int[] ids, Point3d[] pts, double angle, Vector3d orient,
            out StructFiniteElement second, int lowNode, int lowElem, bool correction, double tolerance)
        {
            second = null;
            List<int> held = new List<int>();
            List<StructNode> corners = new List<StructNode>();
            // ids and pts must have at least four entries. A missing fourth corner gives a
            // triangle, and a missing corner among the first three aborts the build after its
            // holds are released.
            for (int i = 0; i < 4; i++)
            {
                StructNode n = holdNode(ids[i], pts[i], lowNode, tolerance, held);
                if (n != null)
                    corners.Add(n);
                else if (i < 3)
                {
                    releaseHeld(held);
                    return null;
                }
            }
            // Repeated corners, such as two points merged within the tolerance, give null after
            // the holds are released.
            if (corners.Select(n => n.ID).Distinct().Count() != corners.Count)
            {
                releaseHeld(held);
                return null;
            }
            int[] c = corners.Select(n => n.ID).ToArray();
            // Only quads are checked, and only when correction is asked for.
            if (c.Length == 4 && correction && breachesShapeChecks(corners.Select(n => n.Location).ToArray()))
            {
                // ac is true when diagonal 0–2 is not longer than 1–3, so the quad splits along
                // the shorter one. With 0–2 = 3 m and 1–3 = 4 m the triangles are {0,1,2} and
                // {0,2,3}.
                bool ac = corners[0].Location.DistanceTo(corners[2].Location) <= corners[1].Location.DistanceTo(corners[3].Location);
                int[] t1 = ac ? new[] { c[0], c[1], c[2] } : new[] { c[0], c[1], c[3] };
                int[] t2 = ac ? new[] { c[0], c[2], c[3] } : new[] { c[1], c[2], c[3] };
                List<int> held2 = new List<int>();
                // The second triangle takes its own hold on each of its three nodes. The first
                // keeps all four original holds, including the corner that is not in its triangle,
                // so releasing both elements balances every hold.
                foreach (int id in t2)
                {
                    Nodes.share(id);
                    held2.Add(id);
                }
                StructFiniteElement first = newElement(propName, t1, lowElem, angle, orient, held);
                second = newElement(propName, t2, lowElem, angle, orient, held2);
                return first;
            }
            return newElement(propName, c, lowElem, angle, orient, held);
        }

        /// <summary>
        /// An element per mesh face (mesh in metres), the nodes shared between faces within the tolerance.
        /// Faces that breach the shape checks go to failed; with correction such quads are split.
        /// Properties, orientation vectors and angles are taken per face, the last repeating.
        /// </summary>
        public List<StructFiniteElement> meshElements(List<string> props, Mesh mesh, int lowNode, int lowElem, double tolerance,
            out List<StructNode> nodes, bool correction, List<Vector3d> orients, List<double> angles, out Mesh failed)
        {
            List<StructFiniteElement> res = new List<StructFiniteElement>();
            failed = new Mesh();
            nodes = new List<StructNode>();
            // Every face becomes one or two elements. Faces that breach the checks are also copied
            // into failed, but they are still allocated, and they are split only with correction.
            for (int f = 0; f < mesh.Faces.Count; f++)
            {
                MeshFace mf = mesh.Faces[f];
                int n = mf.IsQuad ? 4 : 3;
                Point3d[] pts = new Point3d[4];
                for (int i = 0; i < 4; i++)
                    pts[i] = i < n ? (Point3d)mesh.Vertices[mf[i]] : Point3d.Unset;
                if (n == 4 && breachesShapeChecks(pts))
                {
                    int v = failed.Vertices.Count;
                    for (int i = 0; i < 4; i++)
                        failed.Vertices.Add(pts[i]);
                    failed.Faces.AddFace(v, v + 1, v + 2, v + 3);
                }
                // The index is clamped to the last entry: with props {"A","B"}, face 5 gets "B".
                // An empty list gives "", an unset vector or 0.
                string prop = props.Count == 0 ? "" : props[Math.Min(f, props.Count - 1)];
                Vector3d orient = orients.Count == 0 ? Vector3d.Unset : orients[Math.Min(f, orients.Count - 1)];
                double angle = angles.Count == 0 ? 0 : angles[Math.Min(f, angles.Count - 1)];
                StructFiniteElement second;
                // Negative IDs make every corner come from its point, so faces share nodes within
                // the tolerance at merge 0.
                StructFiniteElement fe = allocateFE(prop, new[] { -1, -2, -3, -4 }, pts, angle, orient, out second, lowNode, lowElem, correction, tolerance);
                foreach (StructFiniteElement e in new[] { fe, second })
                    if (e != null)
                    {
                        res.Add(e);
                        // nodes gathers each distinct node once, by a linear search over the list.
                        foreach (int id in e.NodeIDs)
                            if (!nodes.Any(x => x.ID == id))
                                nodes.Add(Nodes[id]);
                    }
            }
            return res;
        }

        /// <summary>A plane per element: origin at its first node (metres), x along its first edge or orientation vector, rotated by its angle.</summary>
        public Plane orientation(StructFiniteElement fe)
        {
            // Every node ID of the element must still exist in Nodes.
            Point3d[] p = fe.NodeIDs.Select(id => Nodes[id].Location).ToArray();
            // A quad's normal comes from its diagonals, a triangle's from its first two edges.
            Vector3d n = p.Length == 4 ? Vector3d.CrossProduct(p[2] - p[0], p[3] - p[1]) : Vector3d.CrossProduct(p[1] - p[0], p[2] - p[0]);
            n.Unitize();
            // x comes from the element's orientation vector when that is valid and not tiny, else
            // from the first edge, in both cases through StructBeam.perpendicular with the normal.
            Vector3d x = fe.Orient.IsValid && !fe.Orient.IsTiny(1e-12) ? StructBeam.perpendicular(fe.Orient, n) : StructBeam.perpendicular(p[1] - p[0], n);
            if (fe.Angle != 0)
                x.Rotate(fe.Angle * Math.PI / 180, n);
            // y is n × x, so the plane's normal follows n.
            return new Plane(p[0], x, Vector3d.CrossProduct(n, x));
        }

        /// <summary>An area object from a closed polyline (metres); null when it has fewer than three distinct corners or is not closed.</summary>
        public SAPArea allocateArea(Struct2DProp prop, Polyline pl, Vector3d direction, out List<StructNode> nodes, double tolerance)
        {
            nodes = new List<StructNode>();
            // A closed polyline repeats its first point at the end, so fewer than four points
            // means fewer than three corners. The ends must meet within the tolerance, or within
            // 1e-9 when the tolerance is smaller.
            if (pl == null || pl.Count < 4 || pl[0].DistanceTo(pl[pl.Count - 1]) > Math.Max(tolerance, 1e-9))
                return null;
            List<int> held = new List<int>();
            // The last point is skipped as the repeat of the first.
            for (int i = 0; i + 1 < pl.Count; i++)
            {
                // Every point takes a hold, so a node hit twice is held twice but listed once in
                // nodes.
                StructNode n = allocateNode(pl[i], null, Plane.Unset, 1, 0, tolerance);
                held.Add(n.ID);
                if (!nodes.Contains(n))
                    nodes.Add(n);
            }
            if (nodes.Count < 3)
            {
                releaseHeld(held);
                nodes.Clear();
                return null;
            }
            // The corner IDs are stored in polyline order, and the area takes over the held list.
            SAPArea a = new SAPArea { Prop = prop, Nodes = nodes.Select(n => n.ID).ToList(), Direction = direction, mHeldNodes = held };
            Areas.allocate(a, 1);
            return a;
        }

        /// <summary>The corner nodes of an element or area object.</summary>
        public static List<int> cornerNodes(StructObj area)
        {
            // Any StructObj other than SAPArea is cast to StructFiniteElement, and any other type
            // makes the cast throw.
            return area is SAPArea ? ((SAPArea)area).Nodes : ((StructFiniteElement)area).NodeIDs.ToList();
        }

        /// <summary>Releases an element or area object and the nodes it holds.</summary>
        public void releaseArea(int id)
        {
            StructObj o = Areas.release(id);
            if (o is StructFiniteElement)
                releaseHeld(((StructFiniteElement)o).mHeldNodes);
            else if (o is SAPArea)
                releaseHeld(((SAPArea)o).mHeldNodes);
        }

        #endregion

        #region properties and loads

        public StructPropSec findSection(string name)
        {
            // The last section with the name wins; null when there is none.
            return Sections.Items.LastOrDefault(s => s.Name == name);
        }

        /// <summary>A combination of cases and other combinations; a missing factor is 1.</summary>
        public StructLoadCaseCombination allocateCombination(int lowID, string name, StructLoadCaseCombination.Type type,
            List<StructAnalysisCase> cases, List<double> caseFactors, List<StructLoadCaseCombination> combos, List<double> comboFactors, string notes)
        {
            StructLoadCaseCombination c = new StructLoadCaseCombination { Name = name, ComboType = type, Notes = notes };
            // Factors are matched to entries by index. With three cases and factors {1.2, 1.5},
            // the third case gets 1.
            for (int i = 0; i < cases.Count; i++)
                c.Cases.Add(new KeyValuePair<StructAnalysisCase, double>(cases[i], i < caseFactors.Count ? caseFactors[i] : 1));
            for (int i = 0; i < combos.Count; i++)
                c.Combos.Add(new KeyValuePair<StructLoadCaseCombination, double>(combos[i], i < comboFactors.Count ? comboFactors[i] : 1));
            Combos.allocate(c, lowID);
            return c;
        }

        /// <summary>
        /// Sets the case and target on the given instance, stores it with a lowest ID of 1 and
        /// returns the same instance.
        /// </summary>
        public T allocateLoad<T>(T load, StructLoadCase loadCase, int target) where T : StructLoad
        {
            load.Case = loadCase;
            load.Target = target;
            Loads.allocate(load, 1);
            return load;
        }

        #endregion
    }
}
