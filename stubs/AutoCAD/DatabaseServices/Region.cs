// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): Region, one per closed curve; its area
// properties are computed from the outline (arcs subdivided) projected onto the plane given by origin and axes.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct RegionAreaProperties
    {
        public Point2d Centroid { get; internal set; }
    }

    public class Region : Entity
    {
        private List<Point3d> _outline = new List<Point3d>();
        internal IReadOnlyList<Point3d> Outline => _outline;

        public static DBObjectCollection CreateFromCurves(DBObjectCollection curveSegments)
        {
            var regions = new DBObjectCollection();
            foreach (DBObject obj in curveSegments)
            {
                if (!(obj is Curve curve) || !curve.Closed) continue;
                var region = new Region();
                foreach (var piece in curve.Pieces)
                {
                    int steps = piece.IsArc ? 32 : 1;
                    for (int i = 0; i < steps; i++) region._outline.Add(piece.At((double)i / steps));
                }
                regions.Add(region);
            }
            return regions;
        }

        public RegionAreaProperties AreaProperties(ref Point3d origin, ref Vector3d xAxis, ref Vector3d yAxis)
        {
            double area = 0, cx = 0, cy = 0;
            for (int i = 0; i < _outline.Count; i++)
            {
                Vector3d a = _outline[i] - origin, b = _outline[(i + 1) % _outline.Count] - origin;
                double ax = a.DotProduct(xAxis), ay = a.DotProduct(yAxis), bx = b.DotProduct(xAxis), by = b.DotProduct(yAxis);
                double cross = ax * by - bx * ay;
                area += cross;
                cx += (ax + bx) * cross;
                cy += (ay + by) * cross;
            }
            return new RegionAreaProperties { Centroid = new Point2d(cx / (3 * area), cy / (3 * area)) };
        }
    }
}
