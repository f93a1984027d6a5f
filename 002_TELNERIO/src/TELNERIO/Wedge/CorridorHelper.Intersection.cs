/*
 * Finds where a straight segment crosses one line or arc of an alignment, working in plan only.
 * Every point is flattened to z = 0, and Point3d.Origin stands for no crossing.
 */
using System;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;

namespace TELNERIO.Wedge
{
    public partial class CorridorHelper
    {
        private Point2d _pickpoint2D;

        /// <summary>
        /// Intersection of the segment rStartE-rEndE with a line or arc entity of an alignment (the one
        /// nearer rStartE for an arc); Point3d.Origin when they do not meet.
        /// </summary>
        public static Point3d GetIntersection(AlignmentEntity pAlignmentEntity, Point3d rStartE, Point3d rEndE)
        {
            Vector3d d = rStartE.GetVectorTo(rEndE);
            if (pAlignmentEntity is AlignmentLine line)
            {
                Point3d a = new Point3d(line.StartPoint.X, line.StartPoint.Y, 0), b = new Point3d(line.EndPoint.X, line.EndPoint.Y, 0);
                Vector3d e = a.GetVectorTo(b);
                // den is the 2D cross product of the two directions; near zero, the line is
                // parallel to the segment or one of them has no length.
                double den = d.X * e.Y - d.Y * e.X;
                if (Math.Abs(den) < 1e-12)
                    return Point3d.Origin;
                // t is the position along rStartE→rEndE (0 at the start, 1 at the end), so values
                // outside 0..1 lie beyond the segment.
                double t = ((a.X - rStartE.X) * e.Y - (a.Y - rStartE.Y) * e.X) / den;
                Point3d p = new Point3d(rStartE.X + d.X * t, rStartE.Y + d.Y * t, 0);
                return t >= 0 && t <= 1 && IsOnLineLine(p, a, b) ? p : Point3d.Origin;
            }
            if (pAlignmentEntity is AlignmentArc arc)
            {
                Point3d c = new Point3d(arc.CenterPoint.X, arc.CenterPoint.Y, 0);
                double fx = rStartE.X - c.X, fy = rStartE.Y - c.Y;
                // Solves |rStartE + t·d − c|² = r². Example: for segment (0,0)→(10,0), centre
                // (5,0) and radius 2, qa is 100, qb −100, qc 21 and disc 1600, giving t 0.3 and
                // 0.7, the points (3,0) and (7,0).
                double qa = d.X * d.X + d.Y * d.Y, qb = 2 * (fx * d.X + fy * d.Y), qc = fx * fx + fy * fy - arc.Radius * arc.Radius;
                double disc = qb * qb - 4 * qa * qc;
                if (qa < 1e-12 || disc < 0)
                    return Point3d.Origin;
                // The smaller t is tried first, so the crossing nearer rStartE that also lies on
                // the arc wins.
                foreach (double t in new[] { (-qb - Math.Sqrt(disc)) / (2 * qa), (-qb + Math.Sqrt(disc)) / (2 * qa) })
                {
                    Point3d p = new Point3d(rStartE.X + d.X * t, rStartE.Y + d.Y * t, 0);
                    if (t >= 0 && t <= 1 && IsOnLineArc(p, new Point3d(arc.StartPoint.X, arc.StartPoint.Y, 0), new Point3d(arc.EndPoint.X, arc.EndPoint.Y, 0), c, arc.Clockwise))
                        return p;
                }
            }
            return Point3d.Origin;
        }
    }
}
