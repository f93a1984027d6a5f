// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices, as in AutoCAD): Extents3d, written from the project's callers.
// A default Extents3d (both corners at the origin) counts as empty: the first point or extents added replaces it.
using System;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct Extents3d
    {
        private Point3d _min;
        private Point3d _max;

        public Extents3d(Point3d min, Point3d max) { _min = min; _max = max; }

        public Point3d MinPoint => _min;
        public Point3d MaxPoint => _max;

        private bool IsDefault => _min == Point3d.Origin && _max == Point3d.Origin;

        public void Set(Point3d min, Point3d max) { _min = min; _max = max; }

        public void AddPoint(Point3d p)
        {
            if (IsDefault) { _min = p; _max = p; return; }
            _min = new Point3d(Math.Min(_min.X, p.X), Math.Min(_min.Y, p.Y), Math.Min(_min.Z, p.Z));
            _max = new Point3d(Math.Max(_max.X, p.X), Math.Max(_max.Y, p.Y), Math.Max(_max.Z, p.Z));
        }

        public void AddExtents(Extents3d e)
        {
            if (e.IsDefault) return;
            if (IsDefault) { _min = e._min; _max = e._max; return; }
            AddPoint(e._min);
            AddPoint(e._max);
        }

        public void ExpandBy(Vector3d v)
        {
            AddPoint(_min + v);
            AddPoint(_max + v);
        }

        // The box around the eight transformed corners.
        public void TransformBy(Matrix3d m)
        {
            var a = _min; var b = _max;
            var first = true;
            for (int i = 0; i < 8; i++)
            {
                var c = m * new Point3d((i & 1) == 0 ? a.X : b.X, (i & 2) == 0 ? a.Y : b.Y, (i & 4) == 0 ? a.Z : b.Z);
                if (first) { _min = c; _max = c; first = false; }
                else
                {
                    _min = new Point3d(Math.Min(_min.X, c.X), Math.Min(_min.Y, c.Y), Math.Min(_min.Z, c.Z));
                    _max = new Point3d(Math.Max(_max.X, c.X), Math.Max(_max.Y, c.Y), Math.Max(_max.Z, c.Z));
                }
            }
        }

        public bool IsEqualTo(Extents3d e) => IsEqualTo(e, Tolerance.Global);
        public bool IsEqualTo(Extents3d e, Tolerance tol) => _min.IsEqualTo(e._min, tol) && _max.IsEqualTo(e._max, tol);

        public static bool operator ==(Extents3d a, Extents3d b) => a._min == b._min && a._max == b._max;
        public static bool operator !=(Extents3d a, Extents3d b) => !(a == b);
        public override bool Equals(object obj) => obj is Extents3d e && this == e;
        public override int GetHashCode() => unchecked(_min.GetHashCode() * 397 ^ _max.GetHashCode());
        public override string ToString() => "(" + _min + "," + _max + ")";
    }
}
