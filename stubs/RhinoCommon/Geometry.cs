// Stand-in for RhinoCommon's Rhino.Geometry (the real SDK is not served by any registry).
// Only the members that the product, its examples and tests call; the math is real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhino
{
    public static class RhinoMath
    {
        public const double UnsetValue = -1.23432101234321e+308;
        public const double ZeroTolerance = 2.3283064365386963e-10;
        public static bool IsValidDouble(double x) { return x != UnsetValue && !double.IsNaN(x) && !double.IsInfinity(x); }
    }
}

namespace Rhino.Geometry
{
    public struct Point3d : IEquatable<Point3d>
    {
        public double X, Y, Z;
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Point3d(Vector3d v) { X = v.X; Y = v.Y; Z = v.Z; }
        public static Point3d Origin { get { return new Point3d(0, 0, 0); } }
        public static Point3d Unset { get { return new Point3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue); } }
        public bool IsValid { get { return RhinoMath.IsValidDouble(X) && RhinoMath.IsValidDouble(Y) && RhinoMath.IsValidDouble(Z); } }
        public double DistanceTo(Point3d other) { return (this - other).Length; }
        public void Transform(Transform xform) { this = xform * this; }
        public static Point3d operator +(Point3d p, Vector3d v) { return new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z); }
        public static Point3d operator +(Point3d p, Point3d q) { return new Point3d(p.X + q.X, p.Y + q.Y, p.Z + q.Z); }
        public static Point3d operator -(Point3d p, Vector3d v) { return new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z); }
        public static Vector3d operator -(Point3d p, Point3d q) { return new Vector3d(p.X - q.X, p.Y - q.Y, p.Z - q.Z); }
        public static Point3d operator *(Point3d p, double s) { return new Point3d(p.X * s, p.Y * s, p.Z * s); }
        public static Point3d operator *(double s, Point3d p) { return p * s; }
        public static Point3d operator /(Point3d p, double s) { return new Point3d(p.X / s, p.Y / s, p.Z / s); }
        public static bool operator ==(Point3d a, Point3d b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Point3d a, Point3d b) { return !(a == b); }
        public static explicit operator Vector3d(Point3d p) { return new Vector3d(p.X, p.Y, p.Z); }
        public bool Equals(Point3d other) { return this == other; }
        public override bool Equals(object obj) { return obj is Point3d && this == (Point3d)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919); }
        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z); }
    }

    public struct Point3f
    {
        public float X, Y, Z;
        public Point3f(float x, float y, float z) { X = x; Y = y; Z = z; }
        public static implicit operator Point3d(Point3f p) { return new Point3d(p.X, p.Y, p.Z); }
    }

    public struct Vector3d : IEquatable<Vector3d>
    {
        public double X, Y, Z;
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Vector3d(Point3d p) { X = p.X; Y = p.Y; Z = p.Z; }
        public static Vector3d XAxis { get { return new Vector3d(1, 0, 0); } }
        public static Vector3d YAxis { get { return new Vector3d(0, 1, 0); } }
        public static Vector3d ZAxis { get { return new Vector3d(0, 0, 1); } }
        public static Vector3d Zero { get { return new Vector3d(0, 0, 0); } }
        public static Vector3d Unset { get { return new Vector3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue); } }
        public bool IsValid { get { return RhinoMath.IsValidDouble(X) && RhinoMath.IsValidDouble(Y) && RhinoMath.IsValidDouble(Z); } }
        public double Length { get { return Math.Sqrt(X * X + Y * Y + Z * Z); } }
        public bool IsZero { get { return X == 0 && Y == 0 && Z == 0; } }
        public bool IsTiny(double tol = RhinoMath.ZeroTolerance) { return Math.Abs(X) <= tol && Math.Abs(Y) <= tol && Math.Abs(Z) <= tol; }
        public bool Unitize()
        {
            double l = Length;
            if (!IsValid || l <= RhinoMath.ZeroTolerance) return false;
            X /= l; Y /= l; Z /= l; return true;
        }
        public void Transform(Transform xform) { this = xform * this; }
        public bool Rotate(double angleRadians, Vector3d axis)
        {
            Transform(Geometry.Transform.Rotation(angleRadians, axis, Point3d.Origin)); return true;
        }
        public bool PerpendicularTo(Vector3d other)
        {
            Vector3d v = Math.Abs(other.Z) < 0.9 * other.Length ? CrossProduct(ZAxis, other) : CrossProduct(XAxis, other);
            if (!v.Unitize()) return false;
            this = v; return true;
        }
        public static Vector3d CrossProduct(Vector3d a, Vector3d b)
        {
            return new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }
        public static double VectorAngle(Vector3d a, Vector3d b)
        {
            double la = a.Length, lb = b.Length;
            if (la <= 0 || lb <= 0) return RhinoMath.UnsetValue;
            double c = (a * b) / (la * lb);
            return Math.Acos(Math.Max(-1, Math.Min(1, c)));
        }
        public static Vector3d operator +(Vector3d a, Vector3d b) { return new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3d operator -(Vector3d a, Vector3d b) { return new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3d operator -(Vector3d a) { return new Vector3d(-a.X, -a.Y, -a.Z); }
        public static Vector3d operator *(Vector3d a, double s) { return new Vector3d(a.X * s, a.Y * s, a.Z * s); }
        public static Vector3d operator *(double s, Vector3d a) { return a * s; }
        public static Vector3d operator /(Vector3d a, double s) { return new Vector3d(a.X / s, a.Y / s, a.Z / s); }
        public static double operator *(Vector3d a, Vector3d b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
        public static bool operator ==(Vector3d a, Vector3d b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Vector3d a, Vector3d b) { return !(a == b); }
        public bool Equals(Vector3d other) { return this == other; }
        public override bool Equals(object obj) { return obj is Vector3d && this == (Vector3d)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919); }
        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z); }
    }

    public struct Interval
    {
        public double T0, T1;
        public Interval(double t0, double t1) { T0 = t0; T1 = t1; }
        public double Mid { get { return 0.5 * (T0 + T1); } }
        public double Length { get { return T1 - T0; } }
        public double Min { get { return Math.Min(T0, T1); } }
        public double Max { get { return Math.Max(T0, T1); } }
    }

    public struct Plane
    {
        public Point3d Origin;
        public Vector3d XAxis, YAxis, ZAxis;
        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            Origin = origin;
            Vector3d x = xDirection; x.Unitize();
            Vector3d z = Vector3d.CrossProduct(xDirection, yDirection); z.Unitize();
            Vector3d y = Vector3d.CrossProduct(z, x); y.Unitize();
            XAxis = x; YAxis = y; ZAxis = z;
        }
        public Plane(Point3d origin, Vector3d normal)
        {
            Origin = origin;
            Vector3d z = normal; z.Unitize();
            Vector3d x = new Vector3d(); x.PerpendicularTo(z);
            XAxis = x; ZAxis = z; YAxis = Vector3d.CrossProduct(z, x);
        }
        public Plane(Point3d origin, Point3d xPoint, Point3d yPoint) : this(origin, xPoint - origin, yPoint - origin) { }
        public static Plane WorldXY { get { return new Plane(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis); } }
        public static Plane Unset { get { return new Plane { Origin = Point3d.Unset, XAxis = Vector3d.Unset, YAxis = Vector3d.Unset, ZAxis = Vector3d.Unset }; } }
        public Vector3d Normal { get { return ZAxis; } }
        public bool IsValid
        {
            get
            {
                return Origin.IsValid && XAxis.IsValid && YAxis.IsValid && ZAxis.IsValid
                    && Math.Abs(XAxis.Length - 1) < 1e-6 && Math.Abs(YAxis.Length - 1) < 1e-6 && Math.Abs(ZAxis.Length - 1) < 1e-6;
            }
        }
        public Point3d PointAt(double u, double v) { return Origin + XAxis * u + YAxis * v; }
        public Point3d PointAt(double u, double v, double w) { return Origin + XAxis * u + YAxis * v + ZAxis * w; }
        public bool ClosestParameter(Point3d testPoint, out double s, out double t)
        {
            Vector3d d = testPoint - Origin; s = d * XAxis; t = d * YAxis; return true;
        }
        public Point3d ClosestPoint(Point3d testPoint)
        {
            double s, t; ClosestParameter(testPoint, out s, out t); return PointAt(s, t);
        }
        public double DistanceTo(Point3d testPoint) { return (testPoint - Origin) * ZAxis; }
        public bool Rotate(double angle, Vector3d axis)
        {
            Transform x = Geometry.Transform.Rotation(angle, axis, Origin);
            XAxis.Transform(x); YAxis.Transform(x); ZAxis.Transform(x); return true;
        }
        public bool Transform(Transform xform)
        {
            Point3d o = xform * Origin, px = xform * (Origin + XAxis), py = xform * (Origin + YAxis);
            this = new Plane(o, px - o, py - o); return true;
        }
        public override string ToString() { return "Origin=" + Origin + " XAxis=" + XAxis + " YAxis=" + YAxis + " ZAxis=" + ZAxis; }
    }

    public struct Transform
    {
        public double M00, M01, M02, M03, M10, M11, M12, M13, M20, M21, M22, M23, M30, M31, M32, M33;
        public Transform(double diagonal) : this()
        {
            M00 = M11 = M22 = M33 = diagonal;
        }
        public static Transform Identity { get { return new Transform(1.0); } }
        public static Transform Unset
        {
            get
            {
                Transform t = new Transform();
                for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) t[i, j] = RhinoMath.UnsetValue;
                return t;
            }
        }
        public double this[int row, int column]
        {
            get
            {
                switch (row * 4 + column)
                {
                    case 0: return M00; case 1: return M01; case 2: return M02; case 3: return M03;
                    case 4: return M10; case 5: return M11; case 6: return M12; case 7: return M13;
                    case 8: return M20; case 9: return M21; case 10: return M22; case 11: return M23;
                    case 12: return M30; case 13: return M31; case 14: return M32; default: return M33;
                }
            }
            set
            {
                switch (row * 4 + column)
                {
                    case 0: M00 = value; break; case 1: M01 = value; break; case 2: M02 = value; break; case 3: M03 = value; break;
                    case 4: M10 = value; break; case 5: M11 = value; break; case 6: M12 = value; break; case 7: M13 = value; break;
                    case 8: M20 = value; break; case 9: M21 = value; break; case 10: M22 = value; break; case 11: M23 = value; break;
                    case 12: M30 = value; break; case 13: M31 = value; break; case 14: M32 = value; break; default: M33 = value; break;
                }
            }
        }
        public bool IsValid
        {
            get
            {
                for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) if (!RhinoMath.IsValidDouble(this[i, j])) return false;
                return true;
            }
        }
        public static Transform Scale(double scaleFactor) { return Scale(Point3d.Origin, scaleFactor); }
        public static Transform Scale(Point3d anchor, double scaleFactor)
        {
            Transform t = Identity;
            t.M00 = t.M11 = t.M22 = scaleFactor;
            t.M03 = anchor.X * (1 - scaleFactor); t.M13 = anchor.Y * (1 - scaleFactor); t.M23 = anchor.Z * (1 - scaleFactor);
            return t;
        }
        public static Transform Translation(Vector3d motion) { return Translation(motion.X, motion.Y, motion.Z); }
        public static Transform Translation(double dx, double dy, double dz)
        {
            Transform t = Identity; t.M03 = dx; t.M13 = dy; t.M23 = dz; return t;
        }
        public static Transform Rotation(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
        {
            Vector3d a = rotationAxis; a.Unitize();
            double c = Math.Cos(angleRadians), s = Math.Sin(angleRadians), C = 1 - c;
            Transform r = Identity;
            r.M00 = c + a.X * a.X * C; r.M01 = a.X * a.Y * C - a.Z * s; r.M02 = a.X * a.Z * C + a.Y * s;
            r.M10 = a.Y * a.X * C + a.Z * s; r.M11 = c + a.Y * a.Y * C; r.M12 = a.Y * a.Z * C - a.X * s;
            r.M20 = a.Z * a.X * C - a.Y * s; r.M21 = a.Z * a.Y * C + a.X * s; r.M22 = c + a.Z * a.Z * C;
            return Translation((Vector3d)rotationCenter) * r * Translation(-(Vector3d)rotationCenter);
        }
        /// <summary>Maps plane0 onto plane1.</summary>
        public static Transform PlaneToPlane(Plane plane0, Plane plane1)
        {
            Transform f = Identity, g = Identity;
            // world from plane1 basis, plane0 basis to world (inverse = transpose of rotation)
            f.M00 = plane0.XAxis.X; f.M01 = plane0.XAxis.Y; f.M02 = plane0.XAxis.Z;
            f.M10 = plane0.YAxis.X; f.M11 = plane0.YAxis.Y; f.M12 = plane0.YAxis.Z;
            f.M20 = plane0.ZAxis.X; f.M21 = plane0.ZAxis.Y; f.M22 = plane0.ZAxis.Z;
            g.M00 = plane1.XAxis.X; g.M10 = plane1.XAxis.Y; g.M20 = plane1.XAxis.Z;
            g.M01 = plane1.YAxis.X; g.M11 = plane1.YAxis.Y; g.M21 = plane1.YAxis.Z;
            g.M02 = plane1.ZAxis.X; g.M12 = plane1.ZAxis.Y; g.M22 = plane1.ZAxis.Z;
            return Translation((Vector3d)plane1.Origin) * g * f * Translation(-(Vector3d)plane0.Origin);
        }
        public static Transform operator *(Transform a, Transform b)
        {
            Transform r = new Transform();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    double s = 0;
                    for (int k = 0; k < 4; k++) s += a[i, k] * b[k, j];
                    r[i, j] = s;
                }
            return r;
        }
        public static Point3d operator *(Transform m, Point3d p)
        {
            double w = m.M30 * p.X + m.M31 * p.Y + m.M32 * p.Z + m.M33;
            if (w == 0) w = 1;
            return new Point3d((m.M00 * p.X + m.M01 * p.Y + m.M02 * p.Z + m.M03) / w,
                               (m.M10 * p.X + m.M11 * p.Y + m.M12 * p.Z + m.M13) / w,
                               (m.M20 * p.X + m.M21 * p.Y + m.M22 * p.Z + m.M23) / w);
        }
        public static Vector3d operator *(Transform m, Vector3d v)
        {
            return new Vector3d(m.M00 * v.X + m.M01 * v.Y + m.M02 * v.Z,
                                m.M10 * v.X + m.M11 * v.Y + m.M12 * v.Z,
                                m.M20 * v.X + m.M21 * v.Y + m.M22 * v.Z);
        }
    }

    public struct BoundingBox
    {
        public Point3d Min, Max;
        public BoundingBox(Point3d min, Point3d max) { Min = min; Max = max; }
        public BoundingBox(IEnumerable<Point3d> points)
        {
            this = Empty;
            foreach (Point3d p in points) Union(p);
        }
        public static BoundingBox Empty { get { return new BoundingBox(new Point3d(1, 0, 0), new Point3d(-1, 0, 0)); } }
        public static BoundingBox Unset { get { return new BoundingBox(Point3d.Unset, Point3d.Unset); } }
        public bool IsValid { get { return Min.IsValid && Max.IsValid && Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z; } }
        public Point3d Center { get { return (Min + Max) * 0.5; } }
        public Vector3d Diagonal { get { return Max - Min; } }
        public bool MakeValid()
        {
            if (!Min.IsValid || !Max.IsValid) return false;
            Point3d a = Min, b = Max;
            Min = new Point3d(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
            Max = new Point3d(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
            return true;
        }
        public void Union(Point3d p)
        {
            if (!IsValid) { Min = Max = p; return; }
            Min = new Point3d(Math.Min(Min.X, p.X), Math.Min(Min.Y, p.Y), Math.Min(Min.Z, p.Z));
            Max = new Point3d(Math.Max(Max.X, p.X), Math.Max(Max.Y, p.Y), Math.Max(Max.Z, p.Z));
        }
        public void Union(BoundingBox other)
        {
            if (!other.IsValid) return;
            Union(other.Min); Union(other.Max);
        }
        public bool Contains(Point3d p)
        {
            return IsValid && p.X >= Min.X && p.X <= Max.X && p.Y >= Min.Y && p.Y <= Max.Y && p.Z >= Min.Z && p.Z <= Max.Z;
        }
        public override string ToString() { return Min + " - " + Max; }
    }

    public struct Line
    {
        public Point3d From, To;
        public Line(Point3d from, Point3d to) { From = from; To = to; }
        public double Length { get { return From.DistanceTo(To); } }
        public Vector3d Direction { get { return To - From; } }
        public Point3d PointAt(double t) { return From + (To - From) * t; }
        public double ClosestParameter(Point3d testPoint)
        {
            Vector3d d = To - From; double l2 = d * d;
            return l2 <= 0 ? 0 : ((testPoint - From) * d) / l2;
        }
        public Point3d ClosestPoint(Point3d testPoint, bool limitToFiniteSegment)
        {
            double t = ClosestParameter(testPoint);
            if (limitToFiniteSegment) t = Math.Max(0, Math.Min(1, t));
            return PointAt(t);
        }
        public double DistanceTo(Point3d testPoint, bool limitToFiniteSegment) { return ClosestPoint(testPoint, limitToFiniteSegment).DistanceTo(testPoint); }
    }

    /// <summary>An ordered list of points.</summary>
    public class Polyline : List<Point3d>
    {
        public Polyline() { }
        public Polyline(IEnumerable<Point3d> points) : base(points) { }
        public bool IsValid { get { return Count >= 2; } }
        public bool IsClosed { get { return Count > 2 && this[0].DistanceTo(this[Count - 1]) <= RhinoMath.ZeroTolerance; } }
        public double Length { get { double l = 0; for (int i = 1; i < Count; i++) l += this[i - 1].DistanceTo(this[i]); return l; } }
        public Line SegmentAt(int index) { return new Line(this[index], this[index + 1]); }
        public void Transform(Transform xform) { for (int i = 0; i < Count; i++) this[i] = xform * this[i]; }
        public PolylineCurve ToPolylineCurve() { return new PolylineCurve(this); }
        public Polyline Duplicate() { return new Polyline(this); }
    }

    public struct ComponentIndex
    {
        public int Index;
        public ComponentIndex(int index) { Index = index; }
    }

    public abstract class SpaceMorph
    {
    }

    public abstract class GeometryBase
    {
        public abstract bool Transform(Transform xform);
        public abstract BoundingBox GetBoundingBox(bool accurate);
        public bool Scale(double scaleFactor) { return Transform(Geometry.Transform.Scale(scaleFactor)); }
        public bool Rotate(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
        {
            return Transform(Geometry.Transform.Rotation(angleRadians, rotationAxis, rotationCenter));
        }
        public virtual bool IsValid { get { return true; } }
        public abstract GeometryBase Duplicate();
    }

    /// <summary>Curves: lines, polylines and the polyline-based NurbsCurve stand-in.</summary>
    public abstract class Curve : GeometryBase
    {
        public abstract Interval Domain { get; }
        public abstract Point3d PointAt(double t);
        public abstract Vector3d TangentAt(double t);
        public abstract Curve DuplicateCurve();
        public override GeometryBase Duplicate() { return DuplicateCurve(); }
        public Point3d PointAtStart { get { return PointAt(Domain.T0); } }
        public Point3d PointAtEnd { get { return PointAt(Domain.T1); } }
        public Vector3d TangentAtStart { get { return TangentAt(Domain.T0); } }
        public bool IsClosed { get { return PointAtStart.DistanceTo(PointAtEnd) <= RhinoMath.ZeroTolerance && GetLength() > 0; } }
        public virtual bool TryGetPolyline(out Polyline polyline) { polyline = null; return false; }
        /// <summary>Vertices of the curve (its control polygon for the stand-in curve types).</summary>
        internal abstract Polyline Points { get; }
        public double GetLength() { return Points.Length; }
        public bool IsLinear() { return IsLinear(RhinoMath.ZeroTolerance); }
        public bool IsLinear(double tolerance)
        {
            Polyline p = Points;
            Line l = new Line(p[0], p[p.Count - 1]);
            if (l.Length <= tolerance) return false;
            for (int i = 1; i < p.Count - 1; i++) if (l.DistanceTo(p[i], true) > tolerance) return false;
            return true;
        }
        public bool ClosestPoint(Point3d testPoint, out double t)
        {
            Polyline p = Points;
            double best = double.MaxValue; t = Domain.T0;
            double acc = 0, total = p.Length;
            for (int i = 0; i + 1 < p.Count; i++)
            {
                Line s = p.SegmentAt(i);
                double u = Math.Max(0, Math.Min(1, s.ClosestParameter(testPoint)));
                double d = s.PointAt(u).DistanceTo(testPoint);
                if (d < best) { best = d; t = ParameterAtLength(acc + u * s.Length, total); }
                acc += s.Length;
            }
            return true;
        }
        internal abstract double ParameterAtLength(double length, double total);
        public Curve[] Split(IEnumerable<double> t)
        {
            List<double> ts = t.Where(x => x > Domain.T0 && x < Domain.T1).Distinct().OrderBy(x => x).ToList();
            ts.Insert(0, Domain.T0); ts.Add(Domain.T1);
            List<Curve> parts = new List<Curve>();
            for (int i = 0; i + 1 < ts.Count; i++)
            {
                Curve c = Trim(ts[i], ts[i + 1]);
                if (c != null) parts.Add(c);
            }
            return parts.ToArray();
        }
        public Curve[] Split(double t) { return Split(new[] { t }); }
        public abstract Curve Trim(double t0, double t1);
        public override BoundingBox GetBoundingBox(bool accurate) { return new BoundingBox(Points); }
    }

    public class LineCurve : Curve
    {
        public Line Line;
        public LineCurve(Line line) { Line = line; }
        public LineCurve(Point3d from, Point3d to) { Line = new Line(from, to); }
        public override Interval Domain { get { return new Interval(0, Line.Length); } }
        public override Point3d PointAt(double t) { double l = Line.Length; return Line.PointAt(l == 0 ? 0 : t / l); }
        public override Vector3d TangentAt(double t) { Vector3d d = Line.Direction; d.Unitize(); return d; }
        public override Curve DuplicateCurve() { return new LineCurve(Line); }
        public override bool Transform(Transform xform) { Line = new Line(xform * Line.From, xform * Line.To); return true; }
        public override bool TryGetPolyline(out Polyline polyline) { polyline = new Polyline { Line.From, Line.To }; return true; }
        internal override Polyline Points { get { return new Polyline { Line.From, Line.To }; } }
        internal override double ParameterAtLength(double length, double total) { return length; }
        public override Curve Trim(double t0, double t1) { return new LineCurve(PointAt(t0), PointAt(t1)); }
    }

    /// <summary>Parameterised by vertex index, as in Rhino.</summary>
    public class PolylineCurve : Curve
    {
        internal Polyline mPoints;
        public PolylineCurve(IEnumerable<Point3d> points) { mPoints = new Polyline(points); }
        public Point3d Point(int index) { return mPoints[index]; }
        public override Interval Domain { get { return new Interval(0, mPoints.Count - 1); } }
        public override Point3d PointAt(double t)
        {
            int n = mPoints.Count - 1;
            if (n <= 0) return mPoints.Count == 1 ? mPoints[0] : Point3d.Unset;
            t = Math.Max(0, Math.Min(n, t));
            int i = Math.Min((int)Math.Floor(t), n - 1);
            return mPoints.SegmentAt(i).PointAt(t - i);
        }
        public override Vector3d TangentAt(double t)
        {
            int n = mPoints.Count - 1;
            int i = Math.Max(0, Math.Min((int)Math.Floor(t), n - 1));
            Vector3d d = mPoints.SegmentAt(i).Direction; d.Unitize(); return d;
        }
        public override Curve DuplicateCurve() { return new PolylineCurve(mPoints); }
        public override bool Transform(Transform xform) { mPoints.Transform(xform); return true; }
        public override bool TryGetPolyline(out Polyline polyline) { polyline = new Polyline(mPoints); return true; }
        internal override Polyline Points { get { return mPoints; } }
        internal override double ParameterAtLength(double length, double total)
        {
            double acc = 0;
            for (int i = 0; i + 1 < mPoints.Count; i++)
            {
                double l = mPoints[i].DistanceTo(mPoints[i + 1]);
                if (acc + l >= length) return i + (l == 0 ? 0 : (length - acc) / l);
                acc += l;
            }
            return mPoints.Count - 1;
        }
        public override Curve Trim(double t0, double t1)
        {
            Polyline p = new Polyline { PointAt(t0) };
            for (int i = (int)Math.Floor(t0) + 1; i < t1; i++) p.Add(mPoints[i]);
            p.Add(PointAt(t1));
            return new PolylineCurve(p);
        }
    }

    /// <summary>Stand-in NURBS curve: a degree-1 curve through its control points, parameterised by length.</summary>
    public class NurbsCurve : Curve
    {
        internal Polyline mPoints;
        public NurbsCurve(IEnumerable<Point3d> controlPoints) { mPoints = new Polyline(controlPoints); }
        public override Interval Domain { get { return new Interval(0, mPoints.Length); } }
        public override Point3d PointAt(double t) { return new PolylineCurve(mPoints).PointAt(new PolylineCurve(mPoints).ParameterAtLength(t, mPoints.Length)); }
        public override Vector3d TangentAt(double t) { var p = new PolylineCurve(mPoints); return p.TangentAt(p.ParameterAtLength(t, mPoints.Length)); }
        public override Curve DuplicateCurve() { return new NurbsCurve(mPoints); }
        public override bool Transform(Transform xform) { mPoints.Transform(xform); return true; }
        /// <summary>
        /// TryGetPolyline is not overridden here, so it gives false and CreatePlanarBreps returns
        /// null for this curve. In RhinoCommon a degree-1 NURBS curve is recognised as a polyline.
        /// </summary>
        internal override Polyline Points { get { return mPoints; } }
        internal override double ParameterAtLength(double length, double total) { return length; }
        public override Curve Trim(double t0, double t1)
        {
            PolylineCurve p = new PolylineCurve(mPoints);
            double a = p.ParameterAtLength(t0, mPoints.Length), b = p.ParameterAtLength(t1, mPoints.Length);
            return new NurbsCurve(((PolylineCurve)p.Trim(a, b)).mPoints);
        }
    }

    public struct MeshFace
    {
        public int A, B, C, D;
        public MeshFace(int a, int b, int c) { A = a; B = b; C = c; D = c; }
        public MeshFace(int a, int b, int c, int d) { A = a; B = b; C = c; D = d; }
        public bool IsQuad { get { return C != D; } }
        public int this[int index] { get { return index == 0 ? A : index == 1 ? B : index == 2 ? C : D; } }
    }

    public class MeshVertexList : IEnumerable<Point3f>
    {
        internal List<Point3d> mList = new List<Point3d>();
        public int Count { get { return mList.Count; } }
        public Point3f this[int index]
        {
            get { Point3d p = mList[index]; return new Point3f((float)p.X, (float)p.Y, (float)p.Z); }
            set { mList[index] = value; }
        }
        public int Add(Point3d vertex) { mList.Add(vertex); return mList.Count - 1; }
        public IEnumerator<Point3f> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class MeshFaceList : IEnumerable<MeshFace>
    {
        internal List<MeshFace> mList = new List<MeshFace>();
        public int Count { get { return mList.Count; } }
        public MeshFace this[int index] { get { return mList[index]; } }
        public int AddFace(int a, int b, int c) { mList.Add(new MeshFace(a, b, c)); return mList.Count - 1; }
        public int AddFace(int a, int b, int c, int d) { mList.Add(new MeshFace(a, b, c, d)); return mList.Count - 1; }
        public IEnumerator<MeshFace> GetEnumerator() { return mList.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class MeshingParameters
    {
        /// <summary>
        /// Minimal and Default give the same empty settings in this stub, while in RhinoCommon they
        /// mesh differently.
        /// </summary>
        public static MeshingParameters Minimal { get { return new MeshingParameters(); } }
        public static MeshingParameters Default { get { return new MeshingParameters(); } }
    }

    public class Mesh : GeometryBase
    {
        public MeshVertexList Vertices { get; private set; }
        public MeshFaceList Faces { get; private set; }
        public Mesh() { Vertices = new MeshVertexList(); Faces = new MeshFaceList(); }
        public Mesh DuplicateMesh()
        {
            Mesh m = new Mesh();
            m.Vertices.mList.AddRange(Vertices.mList);
            m.Faces.mList.AddRange(Faces.mList);
            return m;
        }
        public override GeometryBase Duplicate() { return DuplicateMesh(); }
        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < Vertices.Count; i++) Vertices.mList[i] = xform * Vertices.mList[i];
            return true;
        }
        public override BoundingBox GetBoundingBox(bool accurate) { return new BoundingBox(Vertices.mList); }
        public override bool IsValid { get { return Vertices.Count > 0 && Faces.Count > 0; } }
        public void Append(Mesh other)
        {
            int n = Vertices.Count;
            Vertices.mList.AddRange(other.Vertices.mList);
            foreach (MeshFace f in other.Faces) Faces.AddFace(f.A + n, f.B + n, f.C + n, f.D + n);
        }
        /// <summary>One mesh per brep face, each face triangulated.</summary>
        public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters meshingParameters)
        {
            // meshingParameters is never read in this stub, so every face is ear-clipped the same
            // way. In RhinoCommon the parameters set the mesh density.
            List<Mesh> meshes = new List<Mesh>();
            foreach (BrepFace f in brep.Faces)
            {
                Mesh m = new Mesh();
                Polyline loop = f.OuterLoop;
                int n = loop.IsClosed ? loop.Count - 1 : loop.Count;
                for (int i = 0; i < n; i++) m.Vertices.Add(loop[i]);
                foreach (int[] tri in Triangulate(f.Plane, loop, n)) m.Faces.AddFace(tri[0], tri[1], tri[2]);
                meshes.Add(m);
            }
            return meshes.ToArray();
        }
        // ear clipping in the face's plane
        static IEnumerable<int[]> Triangulate(Plane plane, Polyline loop, int n)
        {
            List<double[]> uv = new List<double[]>();
            for (int i = 0; i < n; i++) { double s, t; plane.ClosestParameter(loop[i], out s, out t); uv.Add(new[] { s, t }); }
            double area = 0;
            for (int i = 0; i < n; i++) { var a = uv[i]; var b = uv[(i + 1) % n]; area += a[0] * b[1] - b[0] * a[1]; }
            List<int> idx = Enumerable.Range(0, n).ToList();
            if (area < 0) idx.Reverse();
            int guard = 0;
            while (idx.Count > 3 && guard++ < 10000)
            {
                bool clipped = false;
                for (int k = 0; k < idx.Count; k++)
                {
                    int i0 = idx[(k + idx.Count - 1) % idx.Count], i1 = idx[k], i2 = idx[(k + 1) % idx.Count];
                    double[] a = uv[i0], b = uv[i1], c = uv[i2];
                    double cross = (b[0] - a[0]) * (c[1] - a[1]) - (b[1] - a[1]) * (c[0] - a[0]);
                    if (cross <= 0) continue;
                    bool inside = false;
                    foreach (int j in idx)
                    {
                        if (j == i0 || j == i1 || j == i2) continue;
                        if (InTriangle(uv[j], a, b, c)) { inside = true; break; }
                    }
                    if (inside) continue;
                    yield return area < 0 ? new[] { i2, i1, i0 } : new[] { i0, i1, i2 };
                    idx.RemoveAt(k); clipped = true; break;
                }
                if (!clipped) break;
            }
            if (idx.Count == 3) yield return area < 0 ? new[] { idx[2], idx[1], idx[0] } : new[] { idx[0], idx[1], idx[2] };
        }
        static bool InTriangle(double[] p, double[] a, double[] b, double[] c)
        {
            double d1 = (p[0] - b[0]) * (a[1] - b[1]) - (a[0] - b[0]) * (p[1] - b[1]);
            double d2 = (p[0] - c[0]) * (b[1] - c[1]) - (b[0] - c[0]) * (p[1] - c[1]);
            double d3 = (p[0] - a[0]) * (c[1] - a[1]) - (c[0] - a[0]) * (p[1] - a[1]);
            bool neg = d1 < 0 || d2 < 0 || d3 < 0, pos = d1 > 0 || d2 > 0 || d3 > 0;
            return !(neg && pos);
        }
    }

    /// <summary>A planar face bounded by a closed polygon.</summary>
    public class BrepFace
    {
        public Polyline OuterLoop { get; internal set; }
        public Plane Plane { get; internal set; }
        internal BrepFace(Polyline loop)
        {
            Polyline p = new Polyline(loop);
            if (!p.IsClosed) p.Add(p[0]);
            OuterLoop = p;
            Plane = FitPlane(p);
        }
        internal static Plane FitPlane(Polyline p)
        {
            // Newell's method
            Vector3d n = Vector3d.Zero; Point3d c = Point3d.Origin; int m = p.Count - 1;
            for (int i = 0; i < m; i++)
            {
                Point3d a = p[i], b = p[i + 1];
                n += new Vector3d((a.Y - b.Y) * (a.Z + b.Z), (a.Z - b.Z) * (a.X + b.X), (a.X - b.X) * (a.Y + b.Y));
                c += (Vector3d)a;
            }
            c = c / Math.Max(1, m);
            Vector3d x = p[1] - p[0];
            Vector3d y = Vector3d.CrossProduct(n, x);
            return new Plane(c, x, y);
        }
        public double Area
        {
            get
            {
                double a = 0; Plane pl = Plane;
                for (int i = 0; i + 1 < OuterLoop.Count; i++)
                {
                    double s0, t0, s1, t1;
                    pl.ClosestParameter(OuterLoop[i], out s0, out t0); pl.ClosestParameter(OuterLoop[i + 1], out s1, out t1);
                    a += s0 * t1 - s1 * t0;
                }
                return Math.Abs(a) / 2;
            }
        }
    }

    public class Brep : GeometryBase
    {
        public List<BrepFace> Faces { get; private set; }
        public Brep() { Faces = new List<BrepFace>(); }
        public Brep DuplicateBrep()
        {
            Brep b = new Brep();
            foreach (BrepFace f in Faces) b.Faces.Add(new BrepFace(f.OuterLoop));
            return b;
        }
        public override GeometryBase Duplicate() { return DuplicateBrep(); }
        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < Faces.Count; i++)
            {
                Polyline p = new Polyline(Faces[i].OuterLoop); p.Transform(xform);
                Faces[i] = new BrepFace(p);
            }
            return true;
        }
        public override BoundingBox GetBoundingBox(bool accurate)
        {
            BoundingBox bb = BoundingBox.Empty;
            foreach (BrepFace f in Faces) bb.Union(new BoundingBox(f.OuterLoop));
            return bb;
        }
        public override bool IsValid { get { return Faces.Count > 0; } }
        public static Brep[] CreatePlanarBreps(Curve inputLoop, double tolerance)
        {
            Polyline p;
            if (inputLoop == null || !inputLoop.TryGetPolyline(out p) || p.Count < 3) return null;
            BrepFace f = new BrepFace(p);
            if (p.Any(q => Math.Abs(f.Plane.DistanceTo(q)) > tolerance)) return null;
            Brep b = new Brep(); b.Faces.Add(f);
            return new[] { b };
        }
        /// <summary>Closest point on the faces; the normal is that of the face found.</summary>
        public bool ClosestPoint(Point3d testPoint, out Point3d closestPoint, out ComponentIndex ci, out double s, out double t,
            double maximumDistance, out Vector3d normal)
        {
            closestPoint = Point3d.Unset; ci = new ComponentIndex(-1); s = t = 0; normal = Vector3d.Unset;
            double best = double.MaxValue;
            for (int i = 0; i < Faces.Count; i++)
            {
                BrepFace f = Faces[i];
                Point3d cp = f.Plane.ClosestPoint(testPoint);
                if (!InsideLoop(f, cp))
                {
                    double bd = double.MaxValue;
                    for (int k = 0; k + 1 < f.OuterLoop.Count; k++)
                    {
                        Point3d q = f.OuterLoop.SegmentAt(k).ClosestPoint(testPoint, true);
                        if (q.DistanceTo(testPoint) < bd) { bd = q.DistanceTo(testPoint); cp = q; }
                    }
                }
                double d = cp.DistanceTo(testPoint);
                if (d < best)
                {
                    best = d; closestPoint = cp; ci = new ComponentIndex(i); normal = f.Plane.ZAxis;
                    f.Plane.ClosestParameter(cp, out s, out t);
                }
            }
            return Faces.Count > 0 && (maximumDistance <= 0 || best <= maximumDistance);
        }
        internal static bool InsideLoop(BrepFace f, Point3d p)
        {
            double ps, pt; f.Plane.ClosestParameter(p, out ps, out pt);
            bool inside = false; Polyline l = f.OuterLoop;
            for (int i = 0, j = l.Count - 2; i < l.Count - 1; j = i++)
            {
                double si, ti, sj, tj;
                f.Plane.ClosestParameter(l[i], out si, out ti); f.Plane.ClosestParameter(l[j], out sj, out tj);
                if ((ti > pt) != (tj > pt) && ps < (sj - si) * (pt - ti) / (tj - ti) + si) inside = !inside;
            }
            return inside;
        }
    }

    public abstract class Surface : GeometryBase
    {
        public abstract Brep ToBrep();
    }

    public class PlaneSurface : Surface
    {
        Plane mPlane; Interval mU, mV;
        public PlaneSurface(Plane plane, Interval xExtents, Interval yExtents) { mPlane = plane; mU = xExtents; mV = yExtents; }
        public override Brep ToBrep()
        {
            Brep b = new Brep();
            b.Faces.Add(new BrepFace(new Polyline { mPlane.PointAt(mU.T0, mV.T0), mPlane.PointAt(mU.T1, mV.T0), mPlane.PointAt(mU.T1, mV.T1), mPlane.PointAt(mU.T0, mV.T1) }));
            return b;
        }
        public override bool Transform(Transform xform) { mPlane.Transform(xform); return true; }
        public override BoundingBox GetBoundingBox(bool accurate) { return ToBrep().GetBoundingBox(accurate); }
        public override GeometryBase Duplicate() { return new PlaneSurface(mPlane, mU, mV); }
    }
}

namespace Rhino.Geometry.Intersect
{
    public class IntersectionEvent
    {
        public Point3d PointA { get; internal set; }
        public double ParameterA { get; internal set; }
    }

    public class CurveIntersections : List<IntersectionEvent>
    {
    }

    public static class Intersection
    {
        /// <summary>Where two (polyline-based) curves cross within the tolerance.</summary>
        public static CurveIntersections CurveCurve(Curve curveA, Curve curveB, double tolerance, double overlapTolerance)
        {
            // overlapTolerance is ignored in this stub. An overlap comes out as point events at
            // least tolerance apart, whereas RhinoCommon reports it as one overlap event.
            CurveIntersections res = new CurveIntersections();
            Polyline a = curveA.Points, b = curveB.Points;
            for (int i = 0; i + 1 < a.Count; i++)
                for (int j = 0; j + 1 < b.Count; j++)
                {
                    Point3d pa, pb;
                    if (!closest(a.SegmentAt(i), b.SegmentAt(j), out pa, out pb) || pa.DistanceTo(pb) > tolerance) continue;
                    if (res.Any(e => e.PointA.DistanceTo(pa) <= tolerance)) continue;
                    double ta;
                    curveA.ClosestPoint(pa, out ta);
                    res.Add(new IntersectionEvent { PointA = pa, ParameterA = ta });
                }
            return res;
        }

        static bool closest(Line p, Line q, out Point3d pa, out Point3d pb)
        {
            Vector3d d1 = p.Direction, d2 = q.Direction, r = p.From - q.From;
            double a = d1 * d1, e = d2 * d2, f = d2 * r, c = d1 * r, b = d1 * d2, den = a * e - b * b;
            double s = den > 1e-12 ? Math.Max(0, Math.Min(1, (b * f - c * e) / den)) : 0;
            double t = e > 0 ? (b * s + f) / e : 0;
            if (t < 0) { t = 0; s = a > 0 ? Math.Max(0, Math.Min(1, -c / a)) : 0; }
            else if (t > 1) { t = 1; s = a > 0 ? Math.Max(0, Math.Min(1, (b - c) / a)) : 0; }
            pa = p.PointAt(s); pb = q.PointAt(t);
            return true;
        }

        /// <summary>Points where a (polyline-based) curve crosses the planar faces of a brep.</summary>
        public static bool CurveBrep(Curve curve, Brep brep, double tolerance, out Curve[] overlapCurves, out Point3d[] intersectionPoints)
        {
            // overlapCurves is always empty in this stub and the method always returns true.
            // RhinoCommon returns the parts of the curve lying on the brep as overlap curves.
            overlapCurves = new Curve[0];
            List<Point3d> hits = new List<Point3d>();
            Polyline p = curve.Points;
            foreach (BrepFace f in brep.Faces)
                for (int i = 0; i + 1 < p.Count; i++)
                {
                    double d0 = f.Plane.DistanceTo(p[i]), d1 = f.Plane.DistanceTo(p[i + 1]);
                    if ((d0 > tolerance && d1 > tolerance) || (d0 < -tolerance && d1 < -tolerance) || d0 == d1) continue;
                    Point3d x = p[i] + (p[i + 1] - p[i]) * (d0 / (d0 - d1));
                    if (Brep.InsideLoop(f, x)) hits.Add(x);
                }
            intersectionPoints = hits.ToArray();
            return true;
        }
    }
}
