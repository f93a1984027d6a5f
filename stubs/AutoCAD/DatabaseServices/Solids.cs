// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): 3D solids and bodies. A solid here is a
// cross-section swept along a straight path; its volume is area times length. An extruded solid is a prism instead,
// an outline in a horizontal plane raised by a height: sliced by vertical planes (the outline clipped), its volume is
// the outline's area times the height.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct Solid3dMassProperties
    {
        internal Solid3dMassProperties(double volume) { Volume = volume; }
        internal Solid3dMassProperties(double volume, Point3d centroid) { Volume = volume; Centroid = centroid; }
        public double Volume { get; }
        public Point3d Centroid { get; }
    }

    public class Solid3d : Entity
    {
        private double _area;
        private double _length;
        private List<Point3d> _outline = new List<Point3d>();
        private double _height;

        public Solid3dMassProperties MassProperties => new Solid3dMassProperties(_outline.Count > 0 ? OutlineArea() * Math.Abs(_height) : _area * _length, Center());

        /// <summary>The middle of the solid's extents (the centroid of its prism); the origin when it has no extent.</summary>
        private Point3d Center()
        {
            try { var e = GeometricExtents; return e.MinPoint + (e.MaxPoint - e.MinPoint) * 0.5; }
            catch (Exception) { return Point3d.Origin; }
        }


        /// <summary>Moves and rotates keep the volume; the solid keeps no outline of its own.</summary>
        public override void TransformBy(Autodesk.AutoCAD.Geometry.Matrix3d transform) => AssertWriteEnabled();

        internal void SetSweep(double area, double length)
        {
            AssertWriteEnabled();
            _area = area;
            _length = length;
        }

        internal List<Point3d> Outline => _outline;
        internal double Height => _height;

        /// <summary>The region's outline swept straight up by the height (a prism).</summary>
        public void Extrude(Region region, double height, double taperAngle)
        {
            AssertWriteEnabled();
            _outline = new List<Point3d>(region.Outline);
            _height = height;
            SetSweep(Math.Abs(Twice(_outline)) / 2, Math.Abs(height));
        }

        private static double Twice(List<Point3d> outline)
        {
            double twice = 0;
            for (int i = 0; i < outline.Count; i++)
            {
                Point3d a = outline[i], b = outline[(i + 1) % outline.Count];
                twice += a.X * b.Y - b.X * a.Y;
            }
            return twice;
        }

        /// <summary>Surface area of an extruded solid: both caps and the sides.</summary>
        public double Area
        {
            get
            {
                double perimeter = 0;
                for (int i = 0; i < _outline.Count; i++) perimeter += _outline[i].DistanceTo(_outline[(i + 1) % _outline.Count]);
                return Math.Abs(Twice(_outline)) + perimeter * Math.Abs(_height);
            }
        }

        /// <summary>Subtract/intersect/unite consume the other solid (it is left empty), as in AutoCAD.</summary>
        public void BooleanOperation(BooleanOperationType operation, Solid3d solid)
        {
            AssertWriteEnabled();
            if (operation == BooleanOperationType.BoolUnite) _outline.AddRange(solid._outline);
            solid._outline = new List<Point3d>();
            solid._height = 0;
        }

        /// <summary>Keeps the part on the plane's normal side; returns the other part when asked (null if empty).</summary>
        public Solid3d Slice(Plane plane, bool getNegHalfToo)
        {
            AssertWriteEnabled();
            if (_outline.Count == 0 || Math.Abs(plane.Normal.Z) > 1e-9) throw new Exception(ErrorStatus.NotImplementedYet, "Only prisms are sliced, by vertical planes");
            var negative = Clip(plane, -1);
            _outline = Clip(plane, 1);
            if (!getNegHalfToo || negative.Count < 3) return null;
            var other = (Solid3d)Clone();
            other._outline = negative;
            return other;
        }

        private double OutlineArea()
        {
            double area = 0;
            for (int i = 0; i < _outline.Count; i++)
            {
                Point3d a = _outline[i], b = _outline[(i + 1) % _outline.Count];
                area += a.X * b.Y - b.X * a.Y;
            }
            return Math.Abs(area) / 2;
        }

        private List<Point3d> Clip(Plane plane, int sign)
        {
            var result = new List<Point3d>();
            Func<Point3d, double> side = p => sign * (p - plane.PointOnPlane).DotProduct(plane.Normal);
            for (int i = 0; i < _outline.Count; i++)
            {
                Point3d a = _outline[i], b = _outline[(i + 1) % _outline.Count];
                double da = side(a), db = side(b);
                if (da >= 0) result.Add(a);
                if (da * db < 0) result.Add(a + (b - a) * (da / (da - db)));
            }
            return result;
        }

        /// <summary>Two prisms interfere when their heights overlap and their outlines share area (an edge crosses the
        /// other outline or one outline holds a point of the other).</summary>
        public bool CheckInterference(Solid3d otherSolid)
        {
            if (_outline.Count < 3 || otherSolid._outline.Count < 3) return false;
            double low = Math.Min(_outline[0].Z, _outline[0].Z + _height), high = Math.Max(_outline[0].Z, _outline[0].Z + _height);
            double otherLow = Math.Min(otherSolid._outline[0].Z, otherSolid._outline[0].Z + otherSolid._height), otherHigh = Math.Max(otherSolid._outline[0].Z, otherSolid._outline[0].Z + otherSolid._height);
            if (Math.Min(high, otherHigh) - Math.Max(low, otherLow) <= 1e-9) return false;
            for (int i = 0; i < _outline.Count; i++)
                for (int j = 0; j < otherSolid._outline.Count; j++)
                    if (Crosses(_outline[i], _outline[(i + 1) % _outline.Count], otherSolid._outline[j], otherSolid._outline[(j + 1) % otherSolid._outline.Count])) return true;
            return Inside(_outline, Centre(otherSolid._outline)) || Inside(otherSolid._outline, Centre(_outline));
        }

        private static double Side(Point3d a, Point3d b, Point3d p) => (b.X - a.X) * (p.Y - a.Y) - (b.Y - a.Y) * (p.X - a.X);

        private static bool Crosses(Point3d a, Point3d b, Point3d c, Point3d d) =>
            Side(a, b, c) * Side(a, b, d) < -1e-12 && Side(c, d, a) * Side(c, d, b) < -1e-12;

        private static Point3d Centre(List<Point3d> outline) => new Point3d(outline.Average(p => p.X), outline.Average(p => p.Y), 0);

        private static bool Inside(List<Point3d> outline, Point3d p)
        {
            bool inside = false;
            for (int i = 0, j = outline.Count - 1; i < outline.Count; j = i++)
                if ((outline[i].Y > p.Y) != (outline[j].Y > p.Y) && p.X < (outline[j].X - outline[i].X) * (p.Y - outline[i].Y) / (outline[j].Y - outline[i].Y) + outline[i].X)
                    inside = !inside;
            return inside;
        }

        protected override IEnumerable<Point3d> BoundingPoints => _outline.Concat(_outline.Select(p => p + new Vector3d(0, 0, _height)));
    }

    public class Body : Entity { }
}
