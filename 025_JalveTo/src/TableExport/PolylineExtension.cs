namespace TableExport
{
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;

    public static class PolylineExtension
    {
        /// <summary>
        /// Test if a point is in polyline or not by using mpolygon point inside class
        /// </summary>
        /// <param name="pline"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static bool IsPointInside(this Polyline pline, Point3d point)
        {
            // The global point tolerance is used both to build the loop and to test the point, so
            // a point lying on the border within that tolerance can still count.
            double tol = Tolerance.Global.EqualPoint;

            using (var mpg = new MPolygon())
            {
                mpg.AppendLoopFromBoundary(pline, true, tol);
                // A single hit means the point lies inside the one boundary loop.
                return mpg.IsPointInsideMPolygon(point, tol).Count == 1;
            }
        }
    }

   
}
