using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ProfileViewBandModifier.Helper
{
    public static class PolylineExtension
    {
        /// <summary>
        /// Tests containment by building a temporary MPolygon loop from the polyline;
        /// IsPointInsideMPolygon returns the indices of the loops that contain the point, and
        /// exactly one means inside.
        /// </summary>
        public static bool IsPointInside(this Polyline pline, Point3d point)
        {
            double tol = Tolerance.Global.EqualPoint;
            using (var polyg = new MPolygon())
            {
                polyg.AppendLoopFromBoundary(pline, true, tol);
                return polyg.IsPointInsideMPolygon(point, tol).Count == 1;
            }
        }
    }
}
