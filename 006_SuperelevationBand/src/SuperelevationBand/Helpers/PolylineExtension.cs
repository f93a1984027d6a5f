/*
 * Tests whether a point lies inside a closed polyline by building a temporary MPolygon from its
 * boundary.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SuperelevationBand.Helpers
{
    public static class PolylineExtension
    {
        public static bool IsPointInside(this Polyline pline, Point3d point)
        {
            var tol = Tolerance.Global.EqualPoint;
            using (var path = new MPolygon())
            {
                path.AppendLoopFromBoundary(pline, true, tol);

                // The result lists the loops that contain the point. Since there is only one loop
                // here, a count of 1 means inside.
                int resPIn = path.IsPointInsideMPolygon(point, tol).Count;
                if (resPIn == 1)
                    return true;
                else
                    return false;
            }

        }
    }
}
