// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.Geometry): Point2d, Point3d, Scale3d, written from the project's callers.
using System;
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
    internal static class Fmt
    {
        public static string D(double v) => v.ToString(CultureInfo.InvariantCulture);
        public static string D(double v, IFormatProvider p) => v.ToString(p);
        public static int Hash(double a, double b) => unchecked(a.GetHashCode() * 397 ^ b.GetHashCode());
        public static int Hash(double a, double b, double c) => unchecked((a.GetHashCode() * 397 ^ b.GetHashCode()) * 397 ^ c.GetHashCode());
    }

    public struct Point2d : IFormattable
    {
        private readonly double _x;
        private readonly double _y;

        public Point2d(double x, double y) { _x = x; _y = y; }
        public Point2d(double[] xy) { _x = xy[0]; _y = xy[1]; }

        public static Point2d Origin => new Point2d(0, 0);
        public double X => _x;
        public double Y => _y;
        public double this[int i] => i switch { 0 => _x, 1 => _y, _ => throw new ArgumentOutOfRangeException(nameof(i)) };

        public Point2d Add(Vector2d v) => new Point2d(_x + v.X, _y + v.Y);
        public Point2d Subtract(Vector2d v) => new Point2d(_x - v.X, _y - v.Y);
        public Point2d MultiplyBy(double f) => new Point2d(_x * f, _y * f);
        public Point2d DivideBy(double f) => new Point2d(_x / f, _y / f);
        public double DistanceTo(Point2d p) => Math.Sqrt((p._x - _x) * (p._x - _x) + (p._y - _y) * (p._y - _y));
        public double GetDistanceTo(Point2d p) => DistanceTo(p);
        public Vector2d GetVectorTo(Point2d p) => new Vector2d(p._x - _x, p._y - _y);
        public Vector2d GetAsVector() => new Vector2d(_x, _y);
        public Point2d TransformBy(Matrix2d m) => m.Apply(this);
        public Point2d RotateBy(double angle, Point2d center)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle), dx = _x - center._x, dy = _y - center._y;
            return new Point2d(center._x + c * dx - s * dy, center._y + s * dx + c * dy);
        }
        public bool IsEqualTo(Point2d p) => IsEqualTo(p, Tolerance.Global);
        public bool IsEqualTo(Point2d p, Tolerance tol) => DistanceTo(p) <= tol.EqualPoint;
        public double[] ToArray() => new[] { _x, _y };

        public static Point2d operator +(Point2d p, Vector2d v) => p.Add(v);
        public static Point2d operator -(Point2d p, Vector2d v) => p.Subtract(v);
        public static Vector2d operator -(Point2d a, Point2d b) => new Vector2d(a._x - b._x, a._y - b._y);
        public static Point2d operator *(double f, Point2d p) => p.MultiplyBy(f);
        public static Point2d operator *(Point2d p, double f) => p.MultiplyBy(f);
        /// <summary>
        /// Exact comparison of both coordinates here, unlike AutoCAD, where Point2d == compares
        /// within the global tolerance as Point3d == does below; points 1e-11 apart are unequal
        /// here but equal in AutoCAD.
        /// </summary>
        public static bool operator ==(Point2d a, Point2d b) => a._x == b._x && a._y == b._y;
        public static bool operator !=(Point2d a, Point2d b) => !(a == b);
        public override bool Equals(object obj) => obj is Point2d p && this == p;
        public override int GetHashCode() => Fmt.Hash(_x, _y);
        public override string ToString() => "(" + Fmt.D(_x) + "," + Fmt.D(_y) + ")";
        public string ToString(IFormatProvider provider) => "(" + Fmt.D(_x, provider) + "," + Fmt.D(_y, provider) + ")";
        public string ToString(string format, IFormatProvider provider) => "(" + _x.ToString(format, provider) + "," + _y.ToString(format, provider) + ")";
    }

    public struct Point3d : IFormattable
    {
        private readonly double _x;
        private readonly double _y;
        private readonly double _z;

        public Point3d(double x, double y, double z) { _x = x; _y = y; _z = z; }
        public Point3d(double[] xyz) { _x = xyz[0]; _y = xyz[1]; _z = xyz.Length > 2 ? xyz[2] : 0.0; }
        public Point3d(PlanarEntity plane, Point2d p)
        {
            var cs = plane.GetCoordinateSystem();
            var q = cs.Origin + cs.Xaxis * p.X + cs.Yaxis * p.Y;
            _x = q._x; _y = q._y; _z = q._z;
        }

        public static Point3d Origin => new Point3d(0, 0, 0);
        public double X => _x;
        public double Y => _y;
        public double Z => _z;
        public double this[int i] => i switch { 0 => _x, 1 => _y, 2 => _z, _ => throw new ArgumentOutOfRangeException(nameof(i)) };
        public double Coordinate(int i) => this[i];

        public Point3d Add(Vector3d v) => new Point3d(_x + v.X, _y + v.Y, _z + v.Z);
        public Point3d Subtract(Vector3d v) => new Point3d(_x - v.X, _y - v.Y, _z - v.Z);
        public Point3d MultiplyBy(double f) => new Point3d(_x * f, _y * f, _z * f);
        public Point3d DivideBy(double f) => new Point3d(_x / f, _y / f, _z / f);
        public double DistanceTo(Point3d p) => GetVectorTo(p).Length;
        public Vector3d GetVectorTo(Point3d p) => new Vector3d(p._x - _x, p._y - _y, p._z - _z);
        public Vector3d GetAsVector() => new Vector3d(_x, _y, _z);
        public Point3d TransformBy(Matrix3d m) => m * this;
        public Point3d RotateBy(double angle, Vector3d axis, Point3d center) => Matrix3d.Rotation(angle, axis, center) * this;
        public Point2d Convert2d(PlanarEntity plane)
        {
            var cs = plane.GetCoordinateSystem();
            var v = this - cs.Origin;
            return new Point2d(v.DotProduct(cs.Xaxis), v.DotProduct(cs.Yaxis));
        }
        public bool IsEqualTo(Point3d p) => IsEqualTo(p, Tolerance.Global);
        public bool IsEqualTo(Point3d p, Tolerance tol) => DistanceTo(p) <= tol.EqualPoint;
        public double[] ToArray() => new[] { _x, _y, _z };

        public static Point3d operator +(Point3d p, Vector3d v) => p.Add(v);
        public static Point3d operator -(Point3d p, Vector3d v) => p.Subtract(v);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a._x - b._x, a._y - b._y, a._z - b._z);
        public static Point3d operator *(double f, Point3d p) => p.MultiplyBy(f);
        public static Point3d operator *(Point3d p, double f) => p.MultiplyBy(f);
        public static Point3d operator *(Matrix3d m, Point3d p) => m.Apply(p);
        // As in AutoCAD, == compares within the global tolerance; Equals stays exact (it goes with GetHashCode).
        public static bool operator ==(Point3d a, Point3d b) => a.IsEqualTo(b);
        public static bool operator !=(Point3d a, Point3d b) => !(a == b);
        public override bool Equals(object obj) => obj is Point3d p && _x == p._x && _y == p._y && _z == p._z;
        public override int GetHashCode() => Fmt.Hash(_x, _y, _z);
        public override string ToString() => "(" + Fmt.D(_x) + "," + Fmt.D(_y) + "," + Fmt.D(_z) + ")";
        public string ToString(IFormatProvider provider) => "(" + Fmt.D(_x, provider) + "," + Fmt.D(_y, provider) + "," + Fmt.D(_z, provider) + ")";
        public string ToString(string format, IFormatProvider provider) => "(" + _x.ToString(format, provider) + "," + _y.ToString(format, provider) + "," + _z.ToString(format, provider) + ")";
    }

    public struct Scale3d
    {
        private readonly double _x;
        private readonly double _y;
        private readonly double _z;

        public Scale3d(double factor) : this(factor, factor, factor) { }
        public Scale3d(double x, double y, double z) { _x = x; _y = y; _z = z; }

        public double X => _x;
        public double Y => _y;
        public double Z => _z;
        public double[] ToArray() => new[] { _x, _y, _z };
        public static bool operator ==(Scale3d a, Scale3d b) => a._x == b._x && a._y == b._y && a._z == b._z;
        public static bool operator !=(Scale3d a, Scale3d b) => !(a == b);
        public override bool Equals(object obj) => obj is Scale3d s && this == s;
        public override int GetHashCode() => Fmt.Hash(_x, _y, _z);
        public override string ToString() => "(" + Fmt.D(_x) + "," + Fmt.D(_y) + "," + Fmt.D(_z) + ")";
    }
}
