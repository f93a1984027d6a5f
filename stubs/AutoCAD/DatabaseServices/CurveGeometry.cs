// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): a curve as a geometry curve and back
// (Curve.GetGeCurve, Curve.CreateFromGeCurve), for curves of one straight or circular piece.
using System;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class Curve
    {
        /// <summary>The curve as a line segment or circular arc (in the XY plane; a clockwise arc runs about -Z).</summary>
        public Curve3d GetGeCurve()
        {
            var pieces = Pieces;
            if (pieces.Count != 1)
                throw new NotSupportedException("Curve.GetGeCurve: only a curve of one line or arc is part of the stand-in.");
            var p = pieces[0];
            if (!p.IsArc) return new LineSegment3d(p.Start, p.End);
            if (p.Sweep < 0) return new CircularArc3d(p.Center, Vector3d.ZAxis.Negate(), Vector3d.XAxis, p.Radius, -p.StartAngle, -p.StartAngle - p.Sweep);
            return new CircularArc3d(p.Center, Vector3d.ZAxis, Vector3d.XAxis, p.Radius, p.StartAngle, p.StartAngle + p.Sweep);
        }

        /// <summary>A database curve (not in a drawing) for a line segment or an arc in a plane parallel to XY.</summary>
        public static Curve CreateFromGeCurve(Curve3d geCurve)
        {
            switch (geCurve)
            {
                case LineSegment3d segment:
                    return new Line(segment.StartPoint, segment.EndPoint);
                case CircularArc3d arc when arc.Normal.IsParallelTo(Vector3d.ZAxis):
                    // database arcs run counter-clockwise about +Z: an arc about -Z is the same arc from its end
                    double Angle(Point3d p) => Math.Atan2(p.Y - arc.Center.Y, p.X - arc.Center.X);
                    return arc.Normal.Z > 0
                        ? new Arc(arc.Center, arc.Radius, Angle(arc.StartPoint), Angle(arc.EndPoint))
                        : new Arc(arc.Center, arc.Radius, Angle(arc.EndPoint), Angle(arc.StartPoint));
                default:
                    throw new NotSupportedException("Curve.CreateFromGeCurve: only line segments and arcs parallel to XY are part of the stand-in.");
            }
        }
    }
}
