using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;
using DALSALIO.DALSALIORhino;
using DALSALIO.Structure.Elements.StructElem;
using DALSALIO.Structure.Props;

namespace DALSALIO.Structure.Elements
{
    /// <summary>
    /// A frame between two nodes. Its axis is the straight line between the nodes, or a curve kept in metres;
    /// OrientZ is its local axis 2 (ETABS), the local z of its cross section.
    /// </summary>
    public class StructBeam : StructObj, IStructBeam
    {
        internal Curve mCurve;
        internal List<int> mHeldNodes = new List<int>();

        public int PropID { get; internal set; }
        public int NodeA { get; internal set; }
        public int NodeB { get; internal set; }
        public Vector3d OrientZ { get; internal set; }
        /// <summary>Rotation about the axis, degrees, already applied to OrientZ.</summary>
        public double Angle { get; internal set; }
        public StructCurveElemAtts Atts { get; internal set; }

        /// <summary>Axis curve in metres.</summary>
        public Curve CurveMetres
        {
            get
            {
                // A stored curve is copied, so callers may transform the result without changing
                // the frame.
                if (mCurve != null)
                    return mCurve.DuplicateCurve();
                // With no stored curve, the axis is the straight line between the node locations,
                // in metres.
                return new LineCurve(mModel.Nodes[NodeA].Location, mModel.Nodes[NodeB].Location);
            }
        }

        /// <summary>Axis curve in document units.</summary>
        public Curve Curve
        {
            get
            {
                Curve c = CurveMetres;
                // c is always a fresh curve, so scaling it into document units leaves mCurve
                // untouched.
                c.Transform(Transform.Scale(GGRhino.mScaleToCAD));
                return c;
            }
        }

        /// <summary>A closed box of the section's outer rectangle (D along local 2, B along local 3) between the frame's ends,
        /// in document units; null when the section has no sizes.</summary>
        public Mesh MeshRep
        {
            get
            {
                StructPropSec s = mModel.Sections[PropID];
                double d, b;
                // Both D and B must be present; a missing section or size gives no mesh.
                if (s == null || !s.Sizes.TryGetValue("D", out d) || !s.Sizes.TryGetValue("B", out b))
                    return null;
                Curve c = Curve;
                // z is half the depth along OrientZ, so OrientZ must be unit length for a true
                // depth; y is perpendicular to the axis and OrientZ, so OrientZ must not be
                // parallel to the axis.
                Vector3d z = OrientZ * d * GGRhino.mScaleToCAD / 2, y = Vector3d.CrossProduct(c.PointAtEnd - c.PointAtStart, OrientZ);
                y.Unitize();
                y *= b * GGRhino.mScaleToCAD / 2;
                Mesh m = new Mesh();
                // Vertices 0 to 3 are the rectangle at the start and 4 to 7 the same corners at
                // the end; the box is straight even when the axis is curved.
                foreach (Point3d p in new[] { c.PointAtStart, c.PointAtEnd })
                    foreach (Vector3d v in new[] { -y - z, y - z, y + z, z - y })
                        m.Vertices.Add(p + v);
                // Four side quads; (i + 1) % 4 wraps the last side back to corner 0.
                for (int i = 0; i < 4; i++)
                    m.Faces.AddFace(i, (i + 1) % 4, (i + 1) % 4 + 4, i + 4);
                // The two caps are wound in opposite order, so the closed mesh is consistently
                // oriented.
                m.Faces.AddFace(0, 3, 2, 1);
                m.Faces.AddFace(4, 5, 6, 7);
                return m;
            }
        }

        /// <summary>The default local axis 2: up for a frame that is not vertical, else global X.</summary>
        public static Vector3d defaultOrient(Vector3d axis)
        {
            Vector3d x = axis;
            x.Unitize();
            // A frame within about 2.6° of vertical (|x.Z| > 0.999) takes global X, since Z
            // projected onto it would be nearly zero.
            return Math.Abs(x.Z) > 1 - 1e-3 ? Vector3d.XAxis : perpendicular(Vector3d.ZAxis, x);
        }

        internal static Vector3d perpendicular(Vector3d v, Vector3d x)
        {
            // Removes v's component along x; x must be unit length. E.g. v = (0,0,1) and x =
            // (1,0,1)/√2 give (-0.5,0,0.5) before unitising.
            Vector3d p = v - x * (v * x);
            p.Unitize();
            return p;
        }

        /// <summary>Angle in degrees from the default local axis 2 to OrientZ, about the frame axis.</summary>
        public double etabsAngle()
        {
            Vector3d x = CurveMetres.PointAtEnd - CurveMetres.PointAtStart;
            x.Unitize();
            Vector3d d = defaultOrient(x), o = OrientZ;
            // Signed angle about the axis: the sine comes from the cross product along x, the
            // cosine from the dot product; the range is -180 to 180.
            double a = Math.Atan2(Vector3d.CrossProduct(d, o) * x, d * o) * 180 / Math.PI;
            // Rounds float noise to exactly 0.
            return Math.Abs(a) < 1e-9 ? 0 : a;
        }

        public StructBeam duplicate()
        {
            // Shallow copy: mCurve, mHeldNodes and Atts stay shared with the original.
            return (StructBeam)MemberwiseClone();
        }

        public override string ToString()
        {
            return "Frame " + ID + " (" + NodeA + "-" + NodeB + ") Prop " + PropID + (string.IsNullOrEmpty(Name) ? "" : " " + Name);
        }
    }

    /// <summary>A shell element on three or four nodes.</summary>
    public class StructFiniteElement : StructObj, IStructFiniteElement
    {
        internal List<int> mHeldNodes = new List<int>();

        public int PropID { get; internal set; }
        public string PropName { get; internal set; }
        public int NodeA { get; internal set; }
        public int NodeB { get; internal set; }
        public int NodeC { get; internal set; }
        /// <summary>0 for a triangle.</summary>
        public int NodeD { get; internal set; }
        public double Angle { get; internal set; }
        public Vector3d Orient { get; internal set; }

        public int[] NodeIDs
        {
            // A NodeD of 0 or less means a triangle, so node ID 0 can never be a fourth corner.
            get { return NodeD > 0 ? new[] { NodeA, NodeB, NodeC, NodeD } : new[] { NodeA, NodeB, NodeC }; }
        }

        /// <summary>The element's face in document units.</summary>
        public Mesh Face
        {
            get
            {
                Mesh m = new Mesh();
                foreach (int id in NodeIDs)
                    m.Vertices.Add(mModel.Nodes[id].Point);
                if (NodeD > 0) m.Faces.AddFace(0, 1, 2, 3);
                else m.Faces.AddFace(0, 1, 2);
                return m;
            }
        }

        public StructFiniteElement duplicate()
        {
            // Shallow copy: mHeldNodes stays shared with the original.
            return (StructFiniteElement)MemberwiseClone();
        }

        public override string ToString()
        {
            return "Element " + ID + " (" + string.Join("-", NodeIDs) + ") " + PropName;
        }
    }
}

namespace DALSALIO.Structure.SAP
{
    using DALSALIO.Structure.Elements;

    /// <summary>An area object bounded by a closed polygon of nodes.</summary>
    public class SAPArea : StructObj
    {
        internal List<int> mHeldNodes = new List<int>();

        public Struct2DProp Prop { get; internal set; }
        public List<int> Nodes { get; internal set; }
        public Vector3d Direction { get; internal set; }

        /// <summary>The planar face in metres.</summary>
        public Brep Brep
        {
            get
            {
                List<Point3d> pts = Nodes.Select(n => mModel.Nodes[n].Location).ToList();
                // Repeats the first point to close the polyline; only the first brep is used, and
                // the result is null when no planar brep forms within 1e-6.
                pts.Add(pts[0]);
                Brep[] b = Brep.CreatePlanarBreps(new PolylineCurve(pts), 1e-6);
                return b == null ? null : b[0];
            }
        }

        public override string ToString()
        {
            return "Area " + ID + " (" + string.Join("-", Nodes) + ") " + (Prop != null ? Prop.Name : "");
        }
    }
}

namespace DALSALIO.Structure.Elements.StructElem
{
    /// <summary>Attributes of a frame: name, releases, offsets (metres), low IDs and node tolerance.</summary>
    public class StructCurveElemAtts : IStructBeamAtts
    {
        public Guid mGlobalID = Guid.Empty;
        public int mGroup;
        internal int mLowID = 1;
        internal int mLowNodeID = 1;
        internal double mTolerance;

        public StructCurveElemAtts()
        {
            // Name is never null after either constructor.
            Name = "";
        }

        public StructCurveElemAtts(int lowID, string name, Color color, bool dummy, int lowNodeID,
            StructElementRelease releaseA, StructElementRelease releaseB, Vector3d offsetA, Vector3d offsetB, double tolerance)
        {
            mLowID = lowID;
            Name = name ?? "";
            Color = color;
            Dummy = dummy;
            mLowNodeID = lowNodeID;
            ReleaseA = releaseA;
            ReleaseB = releaseB;
            OffsetA = offsetA;
            OffsetB = offsetB;
            mTolerance = tolerance;
        }

        public string Name { get; set; }
        public int Group { get { return mGroup; } set { mGroup = value; } }
        public StructElementRelease ReleaseA { get; set; }
        public StructElementRelease ReleaseB { get; set; }
        public Vector3d OffsetA { get; set; }
        public Vector3d OffsetB { get; set; }
        public Color Color { get; set; }
        public bool Dummy { get; set; }
    }

    public class StructFiniteElemAtts
    {
    }
}

namespace DALSALIO.Structure.StructArea
{
    public class StructAreaAtts
    {
    }
}
