// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.Geometry): Matrix3d, Matrix2d, CoordinateSystem3d, written from the project's callers.
// Matrices are row-major and act on column vectors: p' = M·p (the translation is the last column).
using System;
using System.Text;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Matrix3d
    {
        // 4x4, row-major; null (a default struct) reads as the identity.
        private readonly double[,] _m;

        private Matrix3d(double[,] m) { _m = m; }
        public Matrix3d(double[] data)
        {
            _m = new double[4, 4];
            for (int i = 0; i < 16; i++) _m[i / 4, i % 4] = data[i];
        }

        public double this[int row, int col] => _m == null ? (row == col ? 1.0 : 0.0) : _m[row, col];

        private static double[,] Id()
        {
            var m = new double[4, 4];
            for (int i = 0; i < 4; i++) m[i, i] = 1.0;
            return m;
        }

        public static Matrix3d Identity => new Matrix3d(Id());

        public static Matrix3d Displacement(Vector3d v)
        {
            var m = Id();
            m[0, 3] = v.X; m[1, 3] = v.Y; m[2, 3] = v.Z;
            return new Matrix3d(m);
        }

        public static Matrix3d Scaling(double factor, Point3d center)
        {
            var m = Id();
            for (int i = 0; i < 3; i++) { m[i, i] = factor; m[i, 3] = (1 - factor) * center[i]; }
            return new Matrix3d(m);
        }

        // Rotation by angle (radians, counterclockwise looking down the axis) about the axis through center.
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            var u = axis.GetNormal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            double x = u.X, y = u.Y, z = u.Z;
            var m = Id();
            m[0, 0] = t * x * x + c; m[0, 1] = t * x * y - s * z; m[0, 2] = t * x * z + s * y;
            m[1, 0] = t * x * y + s * z; m[1, 1] = t * y * y + c; m[1, 2] = t * y * z - s * x;
            m[2, 0] = t * x * z - s * y; m[2, 1] = t * y * z + s * x; m[2, 2] = t * z * z + c;
            for (int i = 0; i < 3; i++)
                m[i, 3] = center[i] - (m[i, 0] * center.X + m[i, 1] * center.Y + m[i, 2] * center.Z);
            return new Matrix3d(m);
        }

        // Reflection in a plane: p' = p - 2((p - o)·n)n.
        public static Matrix3d Mirroring(Plane plane)
        {
            var n = plane.Normal.GetNormal();
            var o = plane.PointOnPlane;
            double d = n.X * o.X + n.Y * o.Y + n.Z * o.Z;
            var m = Id();
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++) m[i, j] -= 2 * n[i] * n[j];
                m[i, 3] = 2 * d * n[i];
            }
            return new Matrix3d(m);
        }

        public static Matrix3d AlignCoordinateSystem(Point3d fromOrigin, Vector3d fromXAxis, Vector3d fromYAxis, Vector3d fromZAxis,
            Point3d toOrigin, Vector3d toXAxis, Vector3d toYAxis, Vector3d toZAxis)
            => FromAxes(toOrigin, toXAxis, toYAxis, toZAxis) * FromAxes(fromOrigin, fromXAxis, fromYAxis, fromZAxis).Inverse();

        // The matrix from a plane's own coordinates (origin at the world origin, axes by the arbitrary axis algorithm) to the world.
        public static Matrix3d PlaneToWorld(Vector3d normal)
        {
            var z = normal.GetNormal();
            var x = z.GetPerpendicularVector();
            return FromAxes(Point3d.Origin, x, z.CrossProduct(x).GetNormal(), z);
        }

        public static Matrix3d PlaneToWorld(Plane plane)
        {
            var cs = plane.GetCoordinateSystem();
            return FromAxes(cs.Origin, cs.Xaxis, cs.Yaxis, cs.Zaxis);
        }

        public static Matrix3d WorldToPlane(Vector3d normal) => PlaneToWorld(normal).Inverse();
        public static Matrix3d WorldToPlane(Plane plane) => PlaneToWorld(plane).Inverse();

        internal static Matrix3d FromAxes(Point3d origin, Vector3d x, Vector3d y, Vector3d z)
        {
            var m = Id();
            for (int i = 0; i < 3; i++) { m[i, 0] = x[i]; m[i, 1] = y[i]; m[i, 2] = z[i]; m[i, 3] = origin[i]; }
            return new Matrix3d(m);
        }

        public CoordinateSystem3d CoordinateSystem3d =>
            new CoordinateSystem3d(new Point3d(this[0, 3], this[1, 3], this[2, 3]),
                new Vector3d(this[0, 0], this[1, 0], this[2, 0]), new Vector3d(this[0, 1], this[1, 1], this[2, 1]));

        // Gauss-Jordan elimination with partial pivoting.
        public Matrix3d Inverse()
        {
            var a = new double[4, 4];
            for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) a[i, j] = this[i, j];
            var inv = Id();
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
                if (Math.Abs(a[p, c]) < 1e-300) throw new InvalidOperationException("Matrix3d is singular.");
                for (int k = 0; k < 4; k++)
                {
                    (a[c, k], a[p, k]) = (a[p, k], a[c, k]);
                    (inv[c, k], inv[p, k]) = (inv[p, k], inv[c, k]);
                }
                double d = a[c, c];
                for (int k = 0; k < 4; k++) { a[c, k] /= d; inv[c, k] /= d; }
                for (int r = 0; r < 4; r++)
                {
                    if (r == c) continue;
                    double f = a[r, c];
                    if (f == 0) continue;
                    for (int k = 0; k < 4; k++) { a[r, k] -= f * a[c, k]; inv[r, k] -= f * inv[c, k]; }
                }
            }
            return new Matrix3d(inv);
        }

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            var m = new double[4, 4];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    double s = 0;
                    for (int k = 0; k < 4; k++) s += a[i, k] * b[k, j];
                    m[i, j] = s;
                }
            return new Matrix3d(m);
        }

        internal Point3d Apply(Point3d p)
        {
            double w = this[3, 0] * p.X + this[3, 1] * p.Y + this[3, 2] * p.Z + this[3, 3];
            if (w == 0) w = 1;
            return new Point3d(
                (this[0, 0] * p.X + this[0, 1] * p.Y + this[0, 2] * p.Z + this[0, 3]) / w,
                (this[1, 0] * p.X + this[1, 1] * p.Y + this[1, 2] * p.Z + this[1, 3]) / w,
                (this[2, 0] * p.X + this[2, 1] * p.Y + this[2, 2] * p.Z + this[2, 3]) / w);
        }

        internal Vector3d Apply(Vector3d v) => new Vector3d(
            this[0, 0] * v.X + this[0, 1] * v.Y + this[0, 2] * v.Z,
            this[1, 0] * v.X + this[1, 1] * v.Y + this[1, 2] * v.Z,
            this[2, 0] * v.X + this[2, 1] * v.Y + this[2, 2] * v.Z);

        public double[] ToArray()
        {
            var r = new double[16];
            for (int i = 0; i < 16; i++) r[i] = this[i / 4, i % 4];
            return r;
        }

        public static bool operator ==(Matrix3d a, Matrix3d b)
        {
            for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) if (a[i, j] != b[i, j]) return false;
            return true;
        }
        public static bool operator !=(Matrix3d a, Matrix3d b) => !(a == b);
        public override bool Equals(object obj) => obj is Matrix3d m && this == m;
        public override int GetHashCode()
        {
            int h = 17;
            for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) h = unchecked(h * 31 + this[i, j].GetHashCode());
            return h;
        }
        public override string ToString()
        {
            var sb = new StringBuilder("(");
            for (int i = 0; i < 4; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append('(');
                for (int j = 0; j < 4; j++) { if (j > 0) sb.Append(','); sb.Append(Fmt.D(this[i, j])); }
                sb.Append(')');
            }
            return sb.Append(')').ToString();
        }
    }

    public struct Matrix2d
    {
        // 3x3, row-major; null (a default struct) reads as the identity.
        private readonly double[,] _m;

        private Matrix2d(double[,] m) { _m = m; }

        public double this[int row, int col] => _m == null ? (row == col ? 1.0 : 0.0) : _m[row, col];

        private static double[,] Id() => new double[3, 3] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };

        // Reflection in a line.
        public static Matrix2d Mirroring(Line2d line)
        {
            var d = line.Direction.GetNormal();
            var p = line.Origin;
            double a = d.X * d.X - d.Y * d.Y, b = 2 * d.X * d.Y;
            var m = Id();
            m[0, 0] = a; m[0, 1] = b; m[1, 0] = b; m[1, 1] = -a;
            m[0, 2] = p.X - (a * p.X + b * p.Y);
            m[1, 2] = p.Y - (b * p.X - a * p.Y);
            return new Matrix2d(m);
        }

        internal Point2d Apply(Point2d p) => new Point2d(
            this[0, 0] * p.X + this[0, 1] * p.Y + this[0, 2],
            this[1, 0] * p.X + this[1, 1] * p.Y + this[1, 2]);
    }

    public struct CoordinateSystem3d
    {
        private readonly Point3d _origin;
        private readonly Vector3d _xAxis;
        private readonly Vector3d _yAxis;

        public CoordinateSystem3d(Point3d origin, Vector3d xAxis, Vector3d yAxis)
        {
            _origin = origin; _xAxis = xAxis; _yAxis = yAxis;
        }

        public Point3d Origin => _origin;
        public Vector3d Xaxis => _xAxis;
        public Vector3d Yaxis => _yAxis;
        public Vector3d Zaxis => _xAxis.CrossProduct(_yAxis).GetNormal();
    }
}
