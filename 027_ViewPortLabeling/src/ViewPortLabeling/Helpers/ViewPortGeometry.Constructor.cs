/*
 * Builds the paper-space geometry of a viewport from its centre, width and height: corner and
 * edge-midpoint points, a closed rectangular boundary polyline, the four edges as segments, two
 * middle lines through the centre, and copies of those middle lines turned by the viewport's
 * twist. All of it is derived once in the constructor, and SetMinMax is called only after every
 * point and line is set.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.Geometry;

namespace ViewPortLabeling.Helpers
{
    public partial class ViewPortGeometry
    {
        /// <summary>
        /// Reads the viewport's paper-space rectangle. The middle lines run right to left and top
        /// to bottom, so their offsets in LabelingHelper.GetStartInfo step down and left.
        /// </summary>
        public ViewPortGeometry(ObjectId viewPortId)
        {
            using (var tr = viewPortId.Database.TransactionManager.StartOpenCloseTransaction())
            {
                viewport = (Viewport)tr.GetObject(viewPortId, OpenMode.ForRead);
            }
            // For a viewport centred at (100, 50) that is 80 wide and 40 high, halfWidth is 40 and
            // halfHeight 20, so the bottom-left corner is (60, 30) and the top-right is (140, 70).
            double halfWidth = viewport.Width / 2, halfHeight = viewport.Height / 2;
            MiddleX = viewport.CenterPoint.X;
            MiddleY = viewport.CenterPoint.Y;
            CenterPoint = new Point3d(MiddleX, MiddleY, 0);
            ButtomLeftInPS = new Point2d(MiddleX - halfWidth, MiddleY - halfHeight);
            ButtomRightInPS = new Point2d(MiddleX + halfWidth, MiddleY - halfHeight);
            TopLeftInPS = new Point2d(MiddleX - halfWidth, MiddleY + halfHeight);
            TopRightInPS = new Point2d(MiddleX + halfWidth, MiddleY + halfHeight);
            LeftLineMiddleInPS = new Point2d(MiddleX - halfWidth, MiddleY);
            RightLineMiddleInPS = new Point2d(MiddleX + halfWidth, MiddleY);
            ButtomLineMiddleInPS = new Point2d(MiddleX, MiddleY - halfHeight);
            TopLineMiddleInPS = new Point2d(MiddleX, MiddleY + halfHeight);

            Boundary = new Polyline();
            // The vertices go counter-clockwise: bottom-left, bottom-right, top-right, top-left.
            // Zero bulges keep the edges straight, and Closed adds the fourth edge back to the
            // start.
            Boundary.AddVertexAt(0, ButtomLeftInPS, 0, 0, 0);
            Boundary.AddVertexAt(1, ButtomRightInPS, 0, 0, 0);
            Boundary.AddVertexAt(2, TopRightInPS, 0, 0, 0);
            Boundary.AddVertexAt(3, TopLeftInPS, 0, 0, 0);
            Boundary.Closed = true;

            // Left and right edges run upward; top and bottom edges run left to right.
            LeftLine = new LineSegment3d(ButtomLeftInPS.To3d(), TopLeftInPS.To3d());
            RightLine = new LineSegment3d(ButtomRightInPS.To3d(), TopRightInPS.To3d());
            TopLine = new LineSegment3d(TopLeftInPS.To3d(), TopRightInPS.To3d());
            ButtomLine = new LineSegment3d(ButtomLeftInPS.To3d(), ButtomRightInPS.To3d());

            MiddleHLine = new Line(RightLineMiddleInPS.To3d(), LeftLineMiddleInPS.To3d());
            MiddleVLine = new Line(TopLineMiddleInPS.To3d(), ButtomLineMiddleInPS.To3d());
            // Twisted copies follow the model axes as the viewport shows them.
            MiddleHLineTwisted = new Line(MiddleHLine.StartPoint, MiddleHLine.EndPoint);
            // The twisted lines are separate copies, so MiddleHLine and MiddleVLine keep their
            // unturned positions. With a twist of 0 each copy lies on its original.
            Transformation.TransformEntity(MiddleHLineTwisted, CenterPoint, viewport.TwistAngle);
            MiddleVLineTwisted = new Line(MiddleVLine.StartPoint, MiddleVLine.EndPoint);
            Transformation.TransformEntity(MiddleVLineTwisted, CenterPoint, viewport.TwistAngle);

            SetMinMax();
        }
    }
}
