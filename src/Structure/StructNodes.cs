/*
 * Defines nodes, local axes and storeys whose geometry is kept in metres. Nodes and axes convert
 * to and from document units only in their Point and Axis accessors, through the GGRhino scale
 * factors, while Location and the stored fields stay in metres. A node's attributes are filled in
 * through apply, which overwrites only what the attribute set supplies.
 */
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;
using DALSALIO.DALSALIORhino;

namespace DALSALIO.Structure
{
    /// <summary>A node; its location is kept in metres, shown in document units.</summary>
    public class StructNode : StructObj, IStructNode
    {
        internal Point3d mPoint;

        public StructNode(Point3d metres)
        {
            mPoint = metres;
        }

        /// <summary>Location in document units.</summary>
        public Point3d Point
        {
            // Reading scales metres to document units; writing scales document units back to
            // metres.
            get { return mPoint * GGRhino.mScaleToCAD; }
            set { mPoint = value * GGRhino.mScaleFromCAD; }
        }

        /// <summary>Location in metres.</summary>
        public Point3d Location { get { return mPoint; } }

        public StructNodeRestraint Restraint { get; set; }
        public StructNodeSupport Spring { get; set; }
        /// <summary>Local axis, origin in metres; Plane.Unset when global.</summary>
        public Plane Axis { get; set; }
        public int Merge { get; set; }
        public Color Color { get; set; }

        public StructNode duplicate()
        {
            // MemberwiseClone is shallow, so the copy shares its Restraint and Spring objects with
            // the source.
            return (StructNode)MemberwiseClone();
        }

        internal void apply(IStructNodeAtts atts, Plane axis)
        {
            // Null attributes change nothing, and each later field is copied only when it is set.
            if (atts == null)
                return;
            if (!string.IsNullOrEmpty(atts.Name)) Name = atts.Name;
            if (atts.Restraint != null) Restraint = atts.Restraint.Duplicate();
            if (atts.SupportStiffness != null) Spring = atts.SupportStiffness.Duplicate();
            if (!atts.Color.IsEmpty) Color = atts.Color;
            // An invalid plane such as Plane.Unset keeps the current axis.
            if (axis.IsValid) Axis = axis;
        }

        public override string ToString()
        {
            // Coordinates are printed in metres.
            return "Node " + ID + " (" + E2K.num(mPoint.X) + "," + E2K.num(mPoint.Y) + "," + E2K.num(mPoint.Z) + ")";
        }
    }

    /// <summary>A local axis; its origin is kept in metres.</summary>
    public class StructAxis : StructObj, IStructAxis
    {
        internal Plane mPlane;

        public StructAxis(string name, Plane metres)
        {
            Name = name;
            mPlane = metres;
        }

        /// <summary>The axis plane in document units.</summary>
        public Plane Axis
        {
            get
            {
                // Plane is a struct, so the stored plane stays unchanged. Only its origin is
                // scaled, and the axis directions are kept.
                Plane p = mPlane;
                p.Origin = p.Origin * GGRhino.mScaleToCAD;
                return p;
            }
        }

        public override string ToString()
        {
            return "Axis " + ID + " " + Name;
        }
    }

    /// <summary>A named building storey at an elevation in metres.</summary>
    public class StructStorey : StructObj
    {
        public StructStorey(string name, double elevation)
        {
            Name = name;
            Elevation = elevation;
        }

        public double Elevation { get; set; }

        public override string ToString()
        {
            // The elevation is printed in metres.
            return "Storey " + Name + " " + E2K.num(Elevation);
        }
    }
}
