// Stand-in for Grasshopper's data types (Grasshopper.Kernel.Types) and GH_Convert
// (the real SDK is not served by any registry). Only the members that the product, its examples and tests call.
using System;
using System.Drawing;
using GH_IO.Serialization;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    public interface IGH_Goo
    {
        bool IsValid { get; }
        string TypeName { get; }
        string TypeDescription { get; }
        IGH_Goo Duplicate();
        bool CastFrom(object source);
        bool CastTo<Q>(out Q target);
        bool Read(GH_IReader reader);
        bool Write(GH_IWriter writer);
    }

    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected T m_value;
        protected GH_Goo() { }
        protected GH_Goo(T internal_data) { m_value = internal_data; }
        protected GH_Goo(GH_Goo<T> other) { if (other != null) m_value = other.m_value; }
        public virtual T Value { get { return m_value; } set { m_value = value; } }
        public abstract bool IsValid { get; }
        public abstract string TypeName { get; }
        public abstract string TypeDescription { get; }
        public abstract IGH_Goo Duplicate();
        public override string ToString() { return m_value == null ? "Null" : m_value.ToString(); }
        public virtual bool CastFrom(object source) { return false; }
        public virtual bool CastTo<Q>(ref Q target)
        {
            if (m_value is Q) { target = (Q)(object)m_value; return true; }
            return false;
        }
        bool IGH_Goo.CastTo<Q>(out Q target) { target = default(Q); return CastTo(ref target); }
        public virtual bool Read(GH_IReader reader) { return true; }
        public virtual bool Write(GH_IWriter writer) { return true; }
    }

    public interface IGH_GeometricGoo : IGH_Goo
    {
        BoundingBox Boundingbox { get; }
        BoundingBox GetBoundingBox(Transform xform);
        IGH_GeometricGoo DuplicateGeometry();
        IGH_GeometricGoo Transform(Transform xform);
        IGH_GeometricGoo Morph(SpaceMorph xmorph);
        Guid ReferenceID { get; set; }
        bool IsReferencedGeometry { get; }
        bool IsGeometryLoaded { get; }
        bool LoadGeometry();
        void ClearCaches();
    }

    public abstract class GH_GeometricGoo<T> : GH_Goo<T>, IGH_GeometricGoo
    {
        protected GH_GeometricGoo() { }
        protected GH_GeometricGoo(T internal_data) : base(internal_data) { }
        public abstract BoundingBox Boundingbox { get; }
        public abstract BoundingBox GetBoundingBox(Transform xform);
        public abstract IGH_GeometricGoo DuplicateGeometry();
        public abstract IGH_GeometricGoo Transform(Transform xform);
        public abstract IGH_GeometricGoo Morph(SpaceMorph xmorph);
        /// <summary>
        /// ReferenceID in this stub always reads Guid.Empty and drops any value that is set, so no
        /// geometry wrapped here can refer to a Rhino document object. Grasshopper's geometric goo
        /// keeps the id it is given.
        /// </summary>
        public virtual Guid ReferenceID { get { return Guid.Empty; } set { } }
        public virtual bool IsReferencedGeometry { get { return false; } }
        public virtual bool IsGeometryLoaded { get { return m_value != null; } }
        public virtual bool LoadGeometry() { return false; }
        public virtual bool LoadGeometry(Rhino.RhinoDoc doc) { return false; }
        public virtual void ClearCaches() { }
    }

    /// <summary>Plain values of the built-in types: conversions go through GH_Convert.</summary>
    public abstract class GH_Value<T> : GH_Goo<T>
    {
        protected GH_Value() { }
        protected GH_Value(T v) : base(v) { }
        public override bool IsValid { get { return m_value != null; } }
        public override string TypeName { get { return GetType().Name.Substring(3); } }
        public override string TypeDescription { get { return TypeName; } }
        public override bool CastFrom(object source)
        {
            T v = default(T);
            if (!GH_Convert.ToType(source, ref v)) return false;
            m_value = v; return true;
        }
        public override bool CastTo<Q>(ref Q target) { return base.CastTo(ref target) || GH_Convert.ToType(this, ref target); }
    }

    public abstract class GH_GeometryValue<T> : GH_GeometricGoo<T>
    {
        protected GH_GeometryValue() { }
        protected GH_GeometryValue(T v) : base(v) { }
        public override bool IsValid { get { return m_value != null; } }
        public override string TypeName { get { return GetType().Name.Substring(3); } }
        public override string TypeDescription { get { return TypeName; } }
        public override bool CastFrom(object source)
        {
            T v = default(T);
            if (!GH_Convert.ToType(source, ref v)) return false;
            m_value = v; return true;
        }
        public override bool CastTo<Q>(ref Q target) { return base.CastTo(ref target) || GH_Convert.ToType(this, ref target); }
        public override BoundingBox Boundingbox { get { return GetBoundingBox(Rhino.Geometry.Transform.Identity); } }
        /// <summary>
        /// Transform and Morph return null in this stub for every point, vector, plane, curve,
        /// mesh, brep and surface goo. Grasshopper's geometry types return a transformed or morphed
        /// goo instead.
        /// </summary>
        public override IGH_GeometricGoo Transform(Transform xform) { return null; }
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) { return null; }
        public override IGH_GeometricGoo DuplicateGeometry() { return (IGH_GeometricGoo)Duplicate(); }
    }

    public class GH_Integer : GH_Value<int>
    {
        public GH_Integer() { }
        public GH_Integer(int v) : base(v) { }
        public override IGH_Goo Duplicate() { return new GH_Integer(m_value); }
    }

    public class GH_Number : GH_Value<double>
    {
        public GH_Number() { }
        public GH_Number(double v) : base(v) { }
        public override IGH_Goo Duplicate() { return new GH_Number(m_value); }
    }

    public class GH_String : GH_Value<string>
    {
        public GH_String() : base("") { }
        public GH_String(string v) : base(v) { }
        public override IGH_Goo Duplicate() { return new GH_String(m_value); }
    }

    public class GH_Boolean : GH_Value<bool>
    {
        public GH_Boolean() { }
        public GH_Boolean(bool v) : base(v) { }
        public override IGH_Goo Duplicate() { return new GH_Boolean(m_value); }
    }

    public class GH_Colour : GH_Value<Color>
    {
        public GH_Colour() { }
        public GH_Colour(Color v) : base(v) { }
        public override IGH_Goo Duplicate() { return new GH_Colour(m_value); }
    }

    public class GH_Transform : GH_Value<Rhino.Geometry.Transform>
    {
        public GH_Transform() : base(Rhino.Geometry.Transform.Identity) { }
        public GH_Transform(Rhino.Geometry.Transform v) : base(v) { }
        public override IGH_Goo Duplicate() { return new GH_Transform(m_value); }
    }

    /// <summary>Wraps a value of no Grasshopper type.</summary>
    public class GH_ObjectWrapper : GH_Value<object>
    {
        public GH_ObjectWrapper() { }
        public GH_ObjectWrapper(object v) : base(v) { }
        public override IGH_Goo Duplicate() { return new GH_ObjectWrapper(m_value); }
    }

    public class GH_Point : GH_GeometryValue<Point3d>
    {
        public GH_Point() : base(Point3d.Unset) { }
        public GH_Point(Point3d v) : base(v) { }
        public override bool IsValid { get { return m_value.IsValid; } }
        public override IGH_Goo Duplicate() { return new GH_Point(m_value); }
        public override BoundingBox GetBoundingBox(Transform xform) { return new BoundingBox(new[] { xform * m_value }); }
    }

    public class GH_Vector : GH_GeometryValue<Vector3d>
    {
        public GH_Vector() { }
        public GH_Vector(Vector3d v) : base(v) { }
        public override bool IsValid { get { return m_value.IsValid; } }
        public override IGH_Goo Duplicate() { return new GH_Vector(m_value); }
        public override BoundingBox GetBoundingBox(Transform xform) { return BoundingBox.Empty; }
    }

    public class GH_Plane : GH_GeometryValue<Plane>
    {
        public GH_Plane() : base(Plane.WorldXY) { }
        public GH_Plane(Plane v) : base(v) { }
        public override bool IsValid { get { return m_value.IsValid; } }
        public override IGH_Goo Duplicate() { return new GH_Plane(m_value); }
        public override BoundingBox GetBoundingBox(Transform xform) { return new BoundingBox(new[] { xform * m_value.Origin }); }
    }

    public abstract class GH_GeometryBaseValue<T> : GH_GeometryValue<T> where T : GeometryBase
    {
        protected GH_GeometryBaseValue() { }
        protected GH_GeometryBaseValue(T v) : base(v) { }
        public override BoundingBox GetBoundingBox(Transform xform)
        {
            if (m_value == null) return BoundingBox.Empty;
            GeometryBase g = m_value.Duplicate(); g.Transform(xform); return g.GetBoundingBox(false);
        }
    }

    public class GH_Curve : GH_GeometryBaseValue<Curve>
    {
        public GH_Curve() { }
        public GH_Curve(Curve v) : base(v) { }
        public override IGH_Goo Duplicate() { return new GH_Curve(m_value); }
    }

    public class GH_Mesh : GH_GeometryBaseValue<Mesh>
    {
        public GH_Mesh() { }
        public GH_Mesh(Mesh v) : base(v) { }
        public override IGH_Goo Duplicate() { return new GH_Mesh(m_value); }
    }

    public class GH_Brep : GH_GeometryBaseValue<Brep>
    {
        public GH_Brep() { }
        public GH_Brep(Brep v) : base(v) { }
        public override IGH_Goo Duplicate() { return new GH_Brep(m_value); }
    }

    /// <summary>A surface, held as a single-face brep (as Grasshopper does).</summary>
    public class GH_Surface : GH_GeometryBaseValue<Brep>
    {
        public GH_Surface() { }
        public GH_Surface(Brep v) : base(v) { }
        public GH_Surface(Surface v) : base(v.ToBrep()) { }
        public override IGH_Goo Duplicate() { return new GH_Surface(m_value); }
    }

    public static class GH_TypeLib
    {
        public static readonly Type t_gh_point = typeof(GH_Point), t_rc_point3d = typeof(Point3d);
        public static readonly Type t_gh_int = typeof(GH_Integer), t_int32 = typeof(int);
        public static readonly Type t_gh_mesh = typeof(GH_Mesh), t_rc_mesh = typeof(Mesh);
        public static readonly Type t_gh_brep = typeof(GH_Brep), t_rc_brep = typeof(Brep);
        public static readonly Type t_gh_curve = typeof(GH_Curve), t_rc_curve = typeof(Curve);
        public static readonly Type t_gh_plane = typeof(GH_Plane), t_rc_plane = typeof(Plane);
    }
}

namespace Grasshopper.Kernel
{
    using Grasshopper.Kernel.Types;

    public enum GH_Conversion { Primary = 1, Secondary = 2, Both = 3 }

    /// <summary>Conversions between Grasshopper types, RhinoCommon types and plain values.</summary>
    public static class GH_Convert
    {
        /// <summary>The value inside a goo, or the object itself.</summary>
        static object Unwrap(object data)
        {
            if (data is GH_Integer) return ((GH_Integer)data).Value;
            if (data is GH_Number) return ((GH_Number)data).Value;
            if (data is GH_String) return ((GH_String)data).Value;
            if (data is GH_Boolean) return ((GH_Boolean)data).Value;
            if (data is GH_Colour) return ((GH_Colour)data).Value;
            if (data is GH_Transform) return ((GH_Transform)data).Value;
            if (data is GH_ObjectWrapper) return ((GH_ObjectWrapper)data).Value;
            if (data is GH_Point) return ((GH_Point)data).Value;
            if (data is GH_Vector) return ((GH_Vector)data).Value;
            if (data is GH_Plane) return ((GH_Plane)data).Value;
            if (data is GH_Curve) return ((GH_Curve)data).Value;
            if (data is GH_Mesh) return ((GH_Mesh)data).Value;
            if (data is GH_Brep) return ((GH_Brep)data).Value;
            if (data is GH_Surface) return ((GH_Surface)data).Value;
            return data;
        }

        /// <summary>Converts to any built-in Grasshopper type or its RhinoCommon/plain value type.</summary>
        internal static bool ToType<Q>(object data, ref Q target)
        {
            if (data == null) return false;
            object v = Unwrap(data);
            if (v is Q && !(data is IGH_Goo && typeof(Q) == typeof(object))) { target = (Q)v; return true; }
            Type q = typeof(Q);
            object r = null;
            if (q == typeof(double) || q == typeof(GH_Number)) { double d; if (ToDouble(v, out d)) r = q == typeof(double) ? (object)d : new GH_Number(d); }
            else if (q == typeof(int) || q == typeof(GH_Integer)) { int i; if (ToInt32(v, out i, GH_Conversion.Both)) r = q == typeof(int) ? (object)i : new GH_Integer(i); }
            else if (q == typeof(string) || q == typeof(GH_String)) { string s = ToText(v); if (s != null) r = q == typeof(string) ? (object)s : new GH_String(s); }
            else if (q == typeof(bool) || q == typeof(GH_Boolean)) { bool b; if (ToBool(v, out b)) r = q == typeof(bool) ? (object)b : new GH_Boolean(b); }
            else if (q == typeof(Point3d) || q == typeof(GH_Point)) { Point3d p = Point3d.Unset; if (ToPoint3d(v, ref p, GH_Conversion.Both)) r = q == typeof(Point3d) ? (object)p : new GH_Point(p); }
            else if (q == typeof(Vector3d) || q == typeof(GH_Vector)) { Vector3d p = Vector3d.Unset; if (ToVector3d(v, ref p, GH_Conversion.Both)) r = q == typeof(Vector3d) ? (object)p : new GH_Vector(p); }
            else if (q == typeof(Plane) || q == typeof(GH_Plane)) { if (v is Plane) r = q == typeof(Plane) ? v : new GH_Plane((Plane)v); }
            else if (q == typeof(Color) || q == typeof(GH_Colour)) { if (v is Color) r = q == typeof(Color) ? v : new GH_Colour((Color)v); }
            else if (q == typeof(Transform) || q == typeof(GH_Transform)) { if (v is Transform) r = q == typeof(Transform) ? v : new GH_Transform((Transform)v); }
            else if (typeof(Curve).IsAssignableFrom(q) || q == typeof(GH_Curve)) { Curve c = null; if (ToCurve(v, ref c, GH_Conversion.Both)) r = q == typeof(GH_Curve) ? (object)new GH_Curve(c) : c; }
            else if (q == typeof(Mesh) || q == typeof(GH_Mesh)) { if (v is Mesh) r = q == typeof(Mesh) ? v : new GH_Mesh((Mesh)v); }
            else if (q == typeof(Brep) || q == typeof(GH_Brep)) { Brep b = null; if (ToBrep(v, ref b, GH_Conversion.Both)) r = q == typeof(Brep) ? (object)b : new GH_Brep(b); }
            else if (q == typeof(GH_Surface)) { Brep b = null; if (ToBrep(v, ref b, GH_Conversion.Both) && b.Faces.Count == 1) r = new GH_Surface(b); }
            else if (q == typeof(IGH_Goo) || q == typeof(object)) r = data is IGH_Goo ? data : ToGoo(data);
            else if (q == typeof(IGH_GeometricGoo)) r = data as IGH_GeometricGoo ?? ToGoo(data) as IGH_GeometricGoo;
            if (r is Q) { target = (Q)r; return true; }
            return false;
        }

        /// <summary>Wraps a plain value into its Grasshopper type.</summary>
        public static IGH_Goo ToGoo(object data)
        {
            if (data == null) return null;
            if (data is IGH_Goo) return (IGH_Goo)data;
            if (data is int) return new GH_Integer((int)data);
            if (data is double) return new GH_Number((double)data);
            if (data is float) return new GH_Number((float)data);
            if (data is string) return new GH_String((string)data);
            if (data is bool) return new GH_Boolean((bool)data);
            if (data is Color) return new GH_Colour((Color)data);
            if (data is Point3d) return new GH_Point((Point3d)data);
            if (data is Vector3d) return new GH_Vector((Vector3d)data);
            if (data is Plane) return new GH_Plane((Plane)data);
            if (data is Transform) return new GH_Transform((Transform)data);
            if (data is Curve) return new GH_Curve((Curve)data);
            if (data is Mesh) return new GH_Mesh((Mesh)data);
            if (data is Brep) return new GH_Brep((Brep)data);
            if (data is Surface) return new GH_Surface((Surface)data);
            return new GH_ObjectWrapper(data);
        }

        static bool ToDouble(object v, out double d)
        {
            d = 0;
            if (v is double) { d = (double)v; return true; }
            if (v is int) { d = (int)v; return true; }
            if (v is bool) { d = (bool)v ? 1 : 0; return true; }
            if (v is string) return double.TryParse((string)v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d);
            return FromConvertible(v, ref d);
        }
        /// <summary>A value that implements IConvertible converts through it, as Grasshopper converts any IConvertible.</summary>
        static bool FromConvertible<T>(object v, ref T result)
        {
            if (!(v is IConvertible)) return false;
            try { result = (T)Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture); return true; }
            catch (InvalidCastException) { return false; }
        }
        static string ToText(object v)
        {
            if (v == null) return null;
            if (v is string) return (string)v;
            if (v is double) return ((double)v).ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (v is int || v is bool) return v.ToString();
            if (v is Point3d || v is Vector3d || v is Plane) return v.ToString();
            return null;
        }
        static bool ToBool(object v, out bool b)
        {
            b = false;
            if (v is bool) { b = (bool)v; return true; }
            if (v is int) { b = (int)v != 0; return true; }
            if (v is double) { b = (double)v != 0; return true; }
            if (v is string) return bool.TryParse((string)v, out b);
            return false;
        }

        public static bool ToInt32(object data, out int destination, GH_Conversion conversion_level)
        {
            destination = 0;
            IGH_Goo goo = data as IGH_Goo;
            if (goo != null && !(goo is GH_Integer || goo is GH_Number || goo is GH_String || goo is GH_Boolean))
            {
                int i = 0;
                if (goo.CastTo(out i)) { destination = i; return true; }
                return FromConvertible(goo, ref destination);
            }
            object v = Unwrap(data);
            if (v is int) { destination = (int)v; return true; }
            if (v is double) { double d = (double)v; if (d == Math.Round(d) || (conversion_level & GH_Conversion.Secondary) != 0) { destination = (int)Math.Round(d); return true; } return false; }
            if (v is bool) { destination = (bool)v ? 1 : 0; return true; }
            if (v is string) return int.TryParse((string)v, out destination);
            return false;
        }

        public static bool ToPoint3d(object data, ref Point3d destination, GH_Conversion conversion_level)
        {
            if ((conversion_level & GH_Conversion.Primary) != 0 && ToPoint3d_Primary(data, ref destination)) return true;
            return (conversion_level & GH_Conversion.Secondary) != 0 && ToPoint3d_Secondary(data, ref destination);
        }
        public static bool ToPoint3d_Primary(object data, ref Point3d destination)
        {
            object v = Unwrap(data);
            if (v is Point3d) { destination = (Point3d)v; return true; }
            IGH_Goo goo = data as IGH_Goo;
            if (goo != null && !(goo is GH_Point))
            {
                GH_Point p = null;
                if (goo.CastTo(out p) && p != null) { destination = p.Value; return true; }
                Point3d q = Point3d.Unset;
                if (goo.CastTo(out q)) { destination = q; return true; }
            }
            return false;
        }
        /// <summary>Secondary: text "x,y,z", a plane's origin, a point object's location.</summary>
        public static bool ToPoint3d_Secondary(object data, ref Point3d destination)
        {
            object v = Unwrap(data);
            if (v is Plane) { destination = ((Plane)v).Origin; return true; }
            if (v is Rhino.DocObjects.Point) { destination = ((Rhino.DocObjects.Point)v).Location; return true; }
            string s = v as string;
            if (s != null)
            {
                string[] parts = s.Trim('{', '}', '(', ')', ' ').Split(',');
                double x, y, z;
                var ci = System.Globalization.CultureInfo.InvariantCulture;
                if (parts.Length == 3 && double.TryParse(parts[0], System.Globalization.NumberStyles.Float, ci, out x)
                    && double.TryParse(parts[1], System.Globalization.NumberStyles.Float, ci, out y)
                    && double.TryParse(parts[2], System.Globalization.NumberStyles.Float, ci, out z))
                { destination = new Point3d(x, y, z); return true; }
            }
            return false;
        }
        public static bool ToGHPoint(object data, GH_Conversion conversion_level, ref GH_Point target)
        {
            Point3d p = Point3d.Unset;
            if (!ToPoint3d(data, ref p, conversion_level)) return false;
            target = new GH_Point(p); return true;
        }
        public static bool ToVector3d(object data, ref Vector3d destination, GH_Conversion conversion_level)
        {
            object v = Unwrap(data);
            if (v is Vector3d) { destination = (Vector3d)v; return true; }
            if ((conversion_level & GH_Conversion.Secondary) != 0)
            {
                if (v is Point3d) { destination = new Vector3d((Point3d)v); return true; }
                Point3d p = Point3d.Unset;
                if (v is string && ToPoint3d_Secondary(v, ref p)) { destination = new Vector3d(p); return true; }
            }
            return false;
        }
        public static bool ToCurve(object data, ref Curve destination, GH_Conversion conversion_level)
        {
            object v = Unwrap(data);
            if (v is Curve) { destination = ((Curve)v).DuplicateCurve(); return true; }
            if ((conversion_level & GH_Conversion.Secondary) != 0)
            {
                if (v is Line) { destination = new LineCurve((Line)v); return true; }
                if (v is Polyline) { destination = new PolylineCurve((Polyline)v); return true; }
            }
            IGH_Goo goo = data as IGH_Goo;
            if (goo != null && !(goo is GH_Curve))
            {
                Curve c = null;
                if (goo.CastTo(out c) && c != null) { destination = c; return true; }
            }
            return false;
        }
        public static bool ToGHCurve(object data, GH_Conversion conversion_level, ref GH_Curve target)
        {
            Curve c = null;
            if (!ToCurve(data, ref c, conversion_level)) return false;
            target = new GH_Curve(c); return true;
        }
        public static bool ToBrep(object data, ref Brep destination, GH_Conversion conversion_level)
        {
            object v = Unwrap(data);
            if (v is Brep) { destination = ((Brep)v).DuplicateBrep(); return true; }
            if (v is Surface) { destination = ((Surface)v).ToBrep(); return true; }
            IGH_Goo goo = data as IGH_Goo;
            if (goo != null && !(goo is GH_Brep || goo is GH_Surface))
            {
                Brep b = null;
                if (goo.CastTo(out b) && b != null) { destination = b; return true; }
            }
            return false;
        }
        /// <summary>
        /// In this stub, ToSurface ignores conversion_level and accepts only a Surface itself. A
        /// Brep gives false, and so does a GH_Surface, because Unwrap yields its Brep. Grasshopper
        /// instead converts a single-face brep to its surface.
        /// </summary>
        public static bool ToSurface(object data, ref Surface destination, GH_Conversion conversion_level)
        {
            object v = Unwrap(data);
            if (v is Surface) { destination = (Surface)v; return true; }
            return false;
        }
    }
}
