// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): the curve types that code only tells apart
// by type (ellipse, leader, ray, spline, xline) and the old-style 2D / 3D polylines (straight pieces through their points).
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Ellipse : Curve { protected internal override IList<Piece> Pieces => new Piece[0]; }
    public class Leader : Curve { protected internal override IList<Piece> Pieces => new Piece[0]; }
    public class Ray : Curve { protected internal override IList<Piece> Pieces => new Piece[0]; }
    public class Spline : Curve { protected internal override IList<Piece> Pieces => new Piece[0]; }
    public class Xline : Curve { protected internal override IList<Piece> Pieces => new Piece[0]; }

    public partial class Polyline2d : Curve
    {
        internal List<Point3d> _points = new List<Point3d>();
        protected internal override IList<Piece> Pieces => PolylinePieces.Through(_points);
        public double Length => CurveLength;
    }

    public partial class Polyline3d : Curve
    {
        internal List<Point3d> _points = new List<Point3d>();
        protected internal override IList<Piece> Pieces => PolylinePieces.Through(_points);
        public double Length => CurveLength;
    }

    internal static class PolylinePieces
    {
        internal static IList<Curve.Piece> Through(List<Point3d> points)
        {
            var pieces = new List<Curve.Piece>();
            for (int i = 1; i < points.Count; i++) pieces.Add(Curve.Piece.Line(points[i - 1], points[i]));
            return pieces;
        }
    }
}
