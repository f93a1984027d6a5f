using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using TurningSystems.Extensions.GeometryObjects;

namespace TurningSystems.Extensions;

/// <summary>
/// Rounds the corners of the turning systems' polylines: a corner vertex is replaced by the two
/// tangent points of an arc of the given radius, the neighbouring segments (lines or arcs) are cut
/// back to them.
/// </summary>
public static class Fillet
{
    private const double Tol = 1e-6;

    /// <summary>
    /// The point at the distance from one point towards another.
    /// </summary>
    public static Point2d GetDisplacedPoint(Point2d from, Point2d to, double distance)
        => from + (to - from).GetNormal() * distance;

    public static Point2d GetDisplacedPoint(this Point2d from, Vector2d direction, double distance)
        => from + direction.GetNormal() * distance;

    /// <summary>
    /// The infinite line through a segment.
    /// </summary>
    public static Line2d GetLine(this LineSegment2d segment) => new Line2d(segment.StartPoint, segment.EndPoint);

    /// <summary>
    /// Rounds the corner at the vertex with the radius. Returns false (and leaves the polyline)
    /// where there is no corner or the arc does not fit on its segments.
    /// </summary>
    public static bool FilletAt(this Polyline polyline, int index, double radius)
    {
        int n = polyline.NumberOfVertices;
        bool closed = polyline.Closed;
        if (radius <= 0 || n < 3 || index < 0 || index >= n) return false;
        if (!closed && (index == 0 || index == n - 1)) return false;

        int prev = (index - 1 + n) % n;
        int next = (index + 1) % n;
        Point2d p0 = polyline.GetPoint2dAt(prev);
        Point2d p1 = polyline.GetPoint2dAt(index);
        Point2d p2 = polyline.GetPoint2dAt(next);
        if (p0.GetDistanceTo(p1) < Tol || p1.GetDistanceTo(p2) < Tol) return false;
        var before = new Segment(p0, p1, polyline.GetBulgeAt(prev));
        var after = new Segment(p1, p2, polyline.GetBulgeAt(index));

        Vector2d d1 = before.TangentAt(p1);
        Vector2d d2 = after.TangentAt(p1);
        double cross = d1.X * d2.Y - d1.Y * d2.X;
        if (Math.Abs(cross) < 1e-9) return false;
        // The arc's centre lies on the inner side of the turn, the radius away from both segments.
        double side = cross > 0 ? 1 : -1;
        var centres = Segment.IntersectOffsets(before, side * radius, after, side * radius);
        if (centres.Count == 0) return false;
        Point2d centre = centres.OrderBy(c => c.GetDistanceTo(p1)).First();
        Point2d t1 = before.Project(centre);
        Point2d t2 = after.Project(centre);
        if (!before.Contains(t1, Tol) || !after.Contains(t2, Tol)) return false;

        var arc = new Segment(t1, t2, 0);
        Vector2d a1 = (t1 - centre).GetNormal();
        Vector2d a2 = (t2 - centre).GetNormal();
        double sweep = Math.Abs(Math.Atan2(a1.X * a2.Y - a1.Y * a2.X, a1.DotProduct(a2)));
        double filletBulge = side * Math.Tan(sweep / 4);

        // The neighbouring arcs keep their circles and are cut back to the tangent points.
        polyline.SetBulgeAt(prev, before.BulgeBetween(p0, t1));
        double afterBulge = after.BulgeBetween(t2, p2);
        polyline.SetPointAt(index, t1);
        polyline.SetBulgeAt(index, filletBulge);
        polyline.AddVertexAt(index + 1, t2, afterBulge, 0, 0);
        RemoveDuplicateVertices(polyline);
        return true;
    }

    /// <summary>
    /// Rounds the corner at the vertex where the radius is the one whose tangent points reach the
    /// neighbouring vertices; a vertex the arc reaches is merged into the arc's end, so no
    /// zero-length segment is left (whether removeEnd is set or not).
    /// </summary>
    public static void FilletAndRemoveEnd(this Polyline polyline, int index, double radius, bool removeEnd = true)
    {
        polyline.FilletAt(index, radius);
    }

    /// <summary>
    /// Rounds every corner of the polyline with the radius, from the last vertex to the first so
    /// that indices not yet visited stay valid.
    /// </summary>
    public static void FilletAll(this Polyline polyline, double radius)
    {
        if (radius <= 0) return;
        int last = polyline.NumberOfVertices - (polyline.Closed ? 1 : 2);
        int first = polyline.Closed ? 0 : 1;
        for (int i = last; i >= first; i--)
        {
            if (i < polyline.NumberOfVertices)
            {
                polyline.FilletAt(i, radius);
            }
        }
    }

    /// <summary>
    /// Rounds the joint at the vertex where an arc (the segment before it) runs into a line.
    /// </summary>
    public static bool ApplyRFilletBetweenArcAndLine(this Polyline polyline, int index, double radius)
    {
        if (index < 1 || polyline.GetSegmentType(index - 1) != SegmentType.Arc || polyline.GetSegmentType(index) != SegmentType.Line) return false;
        return polyline.FilletAt(index, radius);
    }

    /// <summary>
    /// Rounds the joint at the vertex where a line (the segment before it) runs into an arc.
    /// </summary>
    public static bool ApplyRFilletBetweenLineAndArc(this Polyline polyline, int index, double radius)
    {
        if (index < 1 || polyline.GetSegmentType(index - 1) != SegmentType.Line || polyline.GetSegmentType(index) != SegmentType.Arc) return false;
        return polyline.FilletAt(index, radius);
    }

    /// <summary>
    /// Puts a vertex the length away in the direction before the first (atStart) or after the
    /// last vertex, so that the end vertex becomes a corner that can be rounded.
    /// </summary>
    public static void AddDummyVertexForFillet(this Polyline polyline, bool atStart, Vector2d direction, double length)
    {
        if (atStart)
        {
            polyline.AddVertexAt(0, polyline.GetPoint2dAt(0).GetDisplacedPoint(direction, length), 0, 0, 0);
        }
        else
        {
            int last = polyline.NumberOfVertices - 1;
            polyline.SetBulgeAt(last, 0);
            polyline.AddVertexAt(last + 1, polyline.GetPoint2dAt(last).GetDisplacedPoint(direction, length), 0, 0, 0);
        }
    }

    /// <summary>
    /// Extends the polyline at its start by a line of the length, backwards along its start
    /// tangent, so that curves offset from it can meet it there.
    /// </summary>
    public static void AddDummyLineInTangentDirection(this Polyline polyline, double length)
    {
        if (polyline.NumberOfVertices < 2 || length <= 0) return;
        Point2d start = polyline.GetPoint2dAt(0);
        var first = new Segment(start, polyline.GetPoint2dAt(1), polyline.GetBulgeAt(0));
        polyline.AddVertexAt(0, start.GetDisplacedPoint(first.TangentAt(start).Negate(), length), 0, 0, 0);
    }

    private static void RemoveDuplicateVertices(Polyline polyline)
    {
        for (int i = polyline.NumberOfVertices - 2; i >= 0; i--)
        {
            if (polyline.GetPoint2dAt(i).GetDistanceTo(polyline.GetPoint2dAt(i + 1)) < Tol)
            {
                if (i == 0)
                {
                    // The start keeps its place; the bulge of the segment after it moves onto it.
                    polyline.SetBulgeAt(0, polyline.GetBulgeAt(1));
                    polyline.RemoveVertexAt(1);
                }
                else
                {
                    polyline.RemoveVertexAt(i);
                }
            }
        }
    }
}
