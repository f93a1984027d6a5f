/*
 * Holds a viewport's layout geometry: its corners and edge midpoints in paper space, a boundary
 * polyline, a centre point, middle lines, edge segments, and the extents of the viewport area in
 * both paper space and model space. SetMinMax fills both sets of extents from the four paper-space
 * corners, so viewport and those corners must be set before it runs.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.Geometry;

namespace ViewPortLabeling.Helpers
{
    public partial class ViewPortGeometry
    {
        public Point2d ButtomLeftInPS { get; set; }
        public Point2d ButtomRightInPS { get; set; }
        public Point2d TopLeftInPS { get; set; }
        public Point2d TopRightInPS { get; set; }
        public Point2d LeftLineMiddleInPS { get; set; }
        public Point2d RightLineMiddleInPS { get; set; }
        public Point2d ButtomLineMiddleInPS { get; set; }
        public Point2d TopLineMiddleInPS { get; set; }

        public Polyline Boundary { get; set; }

        public double MiddleX { get; set; }
        public double MiddleY { get; set; }

        public Point3d CenterPoint { get; set; }
        public Line MiddleHLineTwisted { get; set; }
        public Line MiddleVLineTwisted { get; set; }
        public Line MiddleHLine { get; set; }
        public Line MiddleVLine { get; set; }
        public LineSegment3d LeftLine { get; set; }
        public LineSegment3d RightLine { get; set; }
        public LineSegment3d TopLine { get; set; }
        public LineSegment3d ButtomLine { get; set; }

        public Viewport viewport { get; set; }

        public double MinimumX { get; set; }
        public double MinimumY { get; set; }
        public double MaximumX { get; set; }
        public double MaximumY { get; set; }

        public double MinimumXPS { get; set; }
        public double MinimumYPS { get; set; }
        public double MaximumXPS { get; set; }
        public double MaximumYPS { get; set; }
        private void SetMinMax()
        {
            // Each paper-space corner is mapped into model space; since the mapping can rotate the
            // rectangle, all four corners are compared rather than two opposite ones.
            var m = Transformation.GetMatrixFromPaperSpaceToModelSpace(viewport);
            var bottomLeft = ButtomLeftInPS.To3d().TransformBy(m);
            var bottomRight = ButtomRightInPS.To3d().TransformBy(m);
            var topRight = TopRightInPS.To3d().TransformBy(m);
            var topLeft = TopLeftInPS.To3d().TransformBy(m);
            List<Point3d> points = new List<Point3d>{ bottomLeft, bottomRight, topRight, topLeft };
            // Example: model-space corners (0,0), (4,3), (1,7) and (-3,4) give MinimumX -3,
            // MaximumX 4, MinimumY 0 and MaximumY 7.
            MinimumX = points.Min(p=>p.X);
            MinimumY = points.Min(p => p.Y);
            MaximumX = points.Max(p => p.X);
            MaximumY = points.Max(p => p.Y);
            List<Point2d> pointsPS = new List<Point2d> { ButtomLeftInPS, ButtomRightInPS, TopRightInPS, TopLeftInPS };
            // The paper-space extents come straight from the untransformed corners.
            MinimumXPS = pointsPS.Min(p => p.X);
            MinimumYPS = pointsPS.Min(p => p.Y);
            MaximumXPS = pointsPS.Max(p => p.X);
            MaximumYPS = pointsPS.Max(p => p.Y);
        }
    }
}
