// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): angular dimensions (three-point and
// two-line) with the dimension variables the code sets; their extents are their defining points.
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class Dimension : Entity
    {
        public ObjectId DimensionStyle { get; set; }
        public double Dimtxt { get; set; } = 2.5;
        public double Dimscale { get; set; } = 1;
        public bool Dimse1 { get; set; }
        public bool Dimse2 { get; set; }
        /// <summary>Angle unit: 0 decimal degrees, 1 degrees/minutes/seconds, 2 gradians, 3 radians.</summary>
        public int Dimaunit { get; set; }
        public string DimensionText { get; set; } = string.Empty;
    }

    public class Point3AngularDimension : Dimension
    {
        public Point3d CenterPoint { get; set; }
        public Point3d XLine1Point { get; set; }
        public Point3d XLine2Point { get; set; }
        public Point3d ArcPoint { get; set; }
        /// <summary>The measured angle between the two extension lines, in radians (0 to π).</summary>
        public double Measurement => CenterPoint.GetVectorTo(XLine1Point).GetAngleTo(CenterPoint.GetVectorTo(XLine2Point));
        protected override IEnumerable<Point3d> BoundingPoints => new[] { CenterPoint, XLine1Point, XLine2Point, ArcPoint };
        public override void TransformBy(Matrix3d m)
        {
            AssertWriteEnabled();
            CenterPoint = CenterPoint.TransformBy(m); XLine1Point = XLine1Point.TransformBy(m);
            XLine2Point = XLine2Point.TransformBy(m); ArcPoint = ArcPoint.TransformBy(m);
        }
    }

    public class LineAngularDimension2 : Dimension
    {
        public Point3d XLine1Start { get; set; }
        public Point3d XLine1End { get; set; }
        public Point3d XLine2Start { get; set; }
        public Point3d XLine2End { get; set; }
        public Point3d ArcPoint { get; set; }
        protected override IEnumerable<Point3d> BoundingPoints => new[] { XLine1Start, XLine1End, XLine2Start, XLine2End, ArcPoint };
        public override void TransformBy(Matrix3d m)
        {
            AssertWriteEnabled();
            XLine1Start = XLine1Start.TransformBy(m); XLine1End = XLine1End.TransformBy(m);
            XLine2Start = XLine2Start.TransformBy(m); XLine2End = XLine2End.TransformBy(m); ArcPoint = ArcPoint.TransformBy(m);
        }
    }
}
