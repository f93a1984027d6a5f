// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.Geometry): Vector2d, Vector3d, written from the project's callers.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Vector2d : IFormattable
    {
        private readonly double _x;
        private readonly double _y;

        public Vector2d(double x, double y) { _x = x; _y = y; }
        public Vector2d(double[] xy) { _x = xy[0]; _y = xy[1]; }

        public static Vector2d XAxis => new Vector2d(1, 0);
        public static Vector2d YAxis => new Vector2d(0, 1);
        public double X => _x;
        public double Y => _y;

        public double Length => Math.Sqrt(_x * _x + _y * _y);
        public double LengthSqrd => _x * _x + _y * _y;
        // Angle from the X axis, counterclockwise, in [0, 2π).
        public double Angle
        {
            get
            {
                double a = Math.Atan2(_y, _x);
                return a < 0 ? a + 2 * Math.PI : a;
            }
        }

        public Vector2d Add(Vector2d v) => new Vector2d(_x + v._x, _y + v._y);
        public Vector2d Subtract(Vector2d v) => new Vector2d(_x - v._x, _y - v._y);
        public Vector2d MultiplyBy(double f) => new Vector2d(_x * f, _y * f);
        public Vector2d DivideBy(double f) => new Vector2d(_x / f, _y / f);
        public Vector2d Negate() => new Vector2d(-_x, -_y);
        public double DotProduct(Vector2d v) => _x * v._x + _y * v._y;
        public Vector2d GetNormal() => GetNormal(Tolerance.Global);
        public Vector2d GetNormal(Tolerance tol)
        {
            double l = Length;
            return l <= tol.EqualVector ? this : new Vector2d(_x / l, _y / l);
        }
        public Vector2d GetPerpendicularVector() => new Vector2d(-_y, _x);
        // Unsigned angle between the two vectors, in [0, π].
        public double GetAngleTo(Vector2d v) => Math.Abs(Math.Atan2(_x * v._y - _y * v._x, DotProduct(v)));
        public Vector2d RotateBy(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new Vector2d(c * _x - s * _y, s * _x + c * _y);
        }
        public bool IsZeroLength() => IsZeroLength(Tolerance.Global);
        public bool IsZeroLength(Tolerance tol) => Length <= tol.EqualVector;
        public bool IsEqualTo(Vector2d v) => IsEqualTo(v, Tolerance.Global);
        public bool IsEqualTo(Vector2d v, Tolerance tol) => Subtract(v).Length <= tol.EqualVector;
        public double[] ToArray() => new[] { _x, _y };

        public static Vector2d operator +(Vector2d a, Vector2d b) => a.Add(b);
        public static Vector2d operator -(Vector2d a, Vector2d b) => a.Subtract(b);
        public static Vector2d operator -(Vector2d a) => a.Negate();
        public static Vector2d operator *(double f, Vector2d v) => v.MultiplyBy(f);
        public static Vector2d operator *(Vector2d v, double f) => v.MultiplyBy(f);
        public static Vector2d operator /(Vector2d v, double f) => v.DivideBy(f);
        /// <summary>
        /// Exact comparison here, unlike AutoCAD, where Vector2d == compares within the global
        /// tolerance, as IsEqualTo does.
        /// </summary>
        public static bool operator ==(Vector2d a, Vector2d b) => a._x == b._x && a._y == b._y;
        public static bool operator !=(Vector2d a, Vector2d b) => !(a == b);
        public override bool Equals(object obj) => obj is Vector2d v && this == v;
        public override int GetHashCode() => Fmt.Hash(_x, _y);
        public override string ToString() => "(" + Fmt.D(_x) + "," + Fmt.D(_y) + ")";
        public string ToString(IFormatProvider provider) => "(" + Fmt.D(_x, provider) + "," + Fmt.D(_y, provider) + ")";
        public string ToString(string format, IFormatProvider provider) => "(" + _x.ToString(format, provider) + "," + _y.ToString(format, provider) + ")";
    }

    public struct Vector3d : IFormattable
    {
        private readonly double _x;
        private readonly double _y;
        private readonly double _z;

        public Vector3d(double x, double y, double z) { _x = x; _y = y; _z = z; }
        public Vector3d(double[] xyz) { _x = xyz[0]; _y = xyz[1]; _z = xyz.Length > 2 ? xyz[2] : 0.0; }

        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public double X => _x;
        public double Y => _y;
        public double Z => _z;
        public double this[int i] => i switch { 0 => _x, 1 => _y, 2 => _z, _ => throw new ArgumentOutOfRangeException(nameof(i)) };

        public double Length => Math.Sqrt(_x * _x + _y * _y + _z * _z);
        public double LengthSqrd => _x * _x + _y * _y + _z * _z;

        public Vector3d Add(Vector3d v) => new Vector3d(_x + v._x, _y + v._y, _z + v._z);
        public Vector3d Subtract(Vector3d v) => new Vector3d(_x - v._x, _y - v._y, _z - v._z);
        public Vector3d MultiplyBy(double f) => new Vector3d(_x * f, _y * f, _z * f);
        public Vector3d DivideBy(double f) => new Vector3d(_x / f, _y / f, _z / f);
        public Vector3d Negate() => new Vector3d(-_x, -_y, -_z);
        public double DotProduct(Vector3d v) => _x * v._x + _y * v._y + _z * v._z;
        public Vector3d CrossProduct(Vector3d v) => new Vector3d(_y * v._z - _z * v._y, _z * v._x - _x * v._z, _x * v._y - _y * v._x);
        public Vector3d GetNormal() => GetNormal(Tolerance.Global);
        public Vector3d GetNormal(Tolerance tol)
        {
            double l = Length;
            return l <= tol.EqualVector ? this : new Vector3d(_x / l, _y / l, _z / l);
        }
        // A unit vector perpendicular to this one, by AutoCAD's arbitrary axis algorithm.
        public Vector3d GetPerpendicularVector()
        {
            var n = GetNormal();
            var a = Math.Abs(n._x) < 1.0 / 64 && Math.Abs(n._y) < 1.0 / 64 ? YAxis.CrossProduct(n) : ZAxis.CrossProduct(n);
            return a.GetNormal();
        }
        // Unsigned angle between the two vectors, in [0, π].
        public double GetAngleTo(Vector3d v) => Math.Atan2(CrossProduct(v).Length, DotProduct(v));
        // Angle from this vector to v, counterclockwise about the reference vector, in [0, 2π).
        public double GetAngleTo(Vector3d v, Vector3d reference)
        {
            var c = CrossProduct(v);
            double a = Math.Atan2(c.Length, DotProduct(v));
            return c.DotProduct(reference) < 0 ? 2 * Math.PI - a : a;
        }
        // Angle of the vector's projection on the plane, from the plane's X axis, in [0, 2π).
        public double AngleOnPlane(PlanarEntity plane)
        {
            var cs = plane.GetCoordinateSystem();
            double a = Math.Atan2(DotProduct(cs.Yaxis), DotProduct(cs.Xaxis));
            return a < 0 ? a + 2 * Math.PI : a;
        }
        public Vector3d RotateBy(double angle, Vector3d axis) => Matrix3d.Rotation(angle, axis, Point3d.Origin) * this;
        public Vector3d TransformBy(Matrix3d m) => m * this;
        public Vector3d OrthoProject(Vector3d planeNormal)
        {
            var n = planeNormal.GetNormal();
            return Subtract(n * DotProduct(n));
        }
        public Vector2d Convert2d(PlanarEntity plane)
        {
            var cs = plane.GetCoordinateSystem();
            return new Vector2d(DotProduct(cs.Xaxis), DotProduct(cs.Yaxis));
        }
        public bool IsZeroLength() => IsZeroLength(Tolerance.Global);
        public bool IsZeroLength(Tolerance tol) => Length <= tol.EqualVector;
        public bool IsParallelTo(Vector3d v) => IsParallelTo(v, Tolerance.Global);
        public bool IsParallelTo(Vector3d v, Tolerance tol)
        {
            double la = Length, lb = v.Length;
            if (la <= tol.EqualVector || lb <= tol.EqualVector) return false;
            return CrossProduct(v).Length / (la * lb) <= tol.EqualVector;
        }
        public bool IsPerpendicularTo(Vector3d v) => IsPerpendicularTo(v, Tolerance.Global);
        public bool IsPerpendicularTo(Vector3d v, Tolerance tol)
        {
            double la = Length, lb = v.Length;
            if (la <= tol.EqualVector || lb <= tol.EqualVector) return false;
            return Math.Abs(DotProduct(v) / (la * lb)) <= tol.EqualVector;
        }
        public bool IsEqualTo(Vector3d v) => IsEqualTo(v, Tolerance.Global);
        public bool IsEqualTo(Vector3d v, Tolerance tol) => Subtract(v).Length <= tol.EqualVector;
        public double[] ToArray() => new[] { _x, _y, _z };

        public static Vector3d operator +(Vector3d a, Vector3d b) => a.Add(b);
        public static Vector3d operator -(Vector3d a, Vector3d b) => a.Subtract(b);
        public static Vector3d operator -(Vector3d a) => a.Negate();
        public static Vector3d operator *(double f, Vector3d v) => v.MultiplyBy(f);
        public static Vector3d operator *(Vector3d v, double f) => v.MultiplyBy(f);
        public static Vector3d operator /(Vector3d v, double f) => v.DivideBy(f);
        public static Vector3d operator *(Matrix3d m, Vector3d v) => m.Apply(v);
        /// <summary>
        /// Exact comparison here, unlike AutoCAD, where Vector3d == compares within the global
        /// tolerance, as IsEqualTo does.
        /// </summary>
        public static bool operator ==(Vector3d a, Vector3d b) => a._x == b._x && a._y == b._y && a._z == b._z;
        public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);
        public override bool Equals(object obj) => obj is Vector3d v && this == v;
        public override int GetHashCode() => Fmt.Hash(_x, _y, _z);
        public override string ToString() => "(" + Fmt.D(_x) + "," + Fmt.D(_y) + "," + Fmt.D(_z) + ")";
        public string ToString(IFormatProvider provider) => "(" + Fmt.D(_x, provider) + "," + Fmt.D(_y, provider) + "," + Fmt.D(_z, provider) + ")";
        public string ToString(string format, IFormatProvider provider) => "(" + _x.ToString(format, provider) + "," + _y.ToString(format, provider) + "," + _z.ToString(format, provider) + ")";
    }
}
