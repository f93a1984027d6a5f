// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.BoundaryRepresentation): the boundary of an extruded Solid3d,
// its edges (outline at the bottom and top, vertical edges) and point containment (inside the outline and height).
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Geometry
{
    public enum PointContainment { Inside = 0, Outside = 1, OnBoundary = 2 }
}

namespace Autodesk.AutoCAD.BoundaryRepresentation
{
    public class Edge
    {
        internal Edge(Point3d a, Point3d b) { Curve = new LineSegment3d(a, b); }
        public Curve3d Curve { get; }
    }

    public class BrepEntity : IDisposable
    {
        public void Dispose() { }
    }

    public class Brep : BrepEntity
    {
        private readonly List<Point3d> _outline;
        private readonly double _height;

        /// <summary>
        /// Only the solid's outline and height are read, so every solid behaves as a straight
        /// prism. AutoCAD's Brep follows the solid's real faces.
        /// </summary>
        public Brep(FullSubentityPath path)
        {
            var solid = (Solid3d)path.GetObjectIds()[0].GetObject(OpenMode.ForRead);
            _outline = solid.Outline;
            _height = solid.Height;
        }

        public IEnumerable<Edge> Edges
        {
            get
            {
                var up = new Vector3d(0, 0, _height);
                for (int i = 0; i < _outline.Count; i++)
                {
                    Point3d a = _outline[i], b = _outline[(i + 1) % _outline.Count];
                    yield return new Edge(a, b);
                    yield return new Edge(a + up, b + up);
                    yield return new Edge(a, a + up);
                }
            }
        }

        /// <summary>
        /// This stub always returns a new, empty BrepEntity and sets only the out value. AutoCAD
        /// returns the face, edge or vertex that holds the point.
        /// </summary>
        public BrepEntity GetPointContainment(Point3d point, out PointContainment containment)
        {
            containment = PointContainment.Outside;
            if (_outline.Count == 0) return new BrepEntity();
            double z0 = Math.Min(_outline[0].Z, _outline[0].Z + _height), z1 = Math.Max(_outline[0].Z, _outline[0].Z + _height);
            bool inside = false, onEdge = false;
            for (int i = 0, j = _outline.Count - 1; i < _outline.Count; j = i++)
            {
                Point3d a = _outline[i], b = _outline[j];
                if (new LineSegment3d(new Point3d(a.X, a.Y, 0), new Point3d(b.X, b.Y, 0)).IsOn(new Point3d(point.X, point.Y, 0))) onEdge = true;
                if ((a.Y > point.Y) != (b.Y > point.Y) && point.X < (b.X - a.X) * (point.Y - a.Y) / (b.Y - a.Y) + a.X) inside = !inside;
            }
            if (point.Z < z0 - Tolerance.Global.EqualPoint || point.Z > z1 + Tolerance.Global.EqualPoint) return new BrepEntity();
            bool onCap = Math.Abs(point.Z - z0) <= Tolerance.Global.EqualPoint || Math.Abs(point.Z - z1) <= Tolerance.Global.EqualPoint;
            if (onEdge || (inside && onCap)) containment = PointContainment.OnBoundary;
            else if (inside) containment = PointContainment.Inside;
            return new BrepEntity();
        }
    }
}
