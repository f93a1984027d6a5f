using Autodesk.AutoCAD.Geometry;

namespace TurningSystems.Extensions.GeometryObjects;

/// <summary>
/// One segment of a polyline as plane geometry: a line (start and direction) or a circular arc
/// (centre, radius, sense). Fillets are found by offsetting two segments and intersecting them.
/// </summary>
public readonly struct Segment
{
    public readonly Point2d Start;
    public readonly Point2d End;
    public readonly bool IsArc;
    public readonly Point2d Center;
    public readonly double Radius;
    /// <summary>
    /// True when the arc runs counter-clockwise (positive bulge).
    /// </summary>
    public readonly bool IsCounterClockwise;

    public Segment(Point2d start, Point2d end, double bulge)
    {
        Start = start;
        End = end;
        IsArc = Math.Abs(bulge) > 1e-12;
        IsCounterClockwise = bulge > 0;
        Center = default;
        Radius = 0;
        if (IsArc)
        {
            double chord = start.GetDistanceTo(end);
            double angle = 4 * Math.Atan(Math.Abs(bulge));
            Radius = chord / (2 * Math.Sin(angle / 2));
            // The centre lies on the chord's normal, left of the chord for a counter-clockwise arc
            // of less than a half circle (h turns negative beyond it).
            Vector2d dir = (end - start).GetNormal();
            Vector2d left = new Vector2d(-dir.Y, dir.X);
            double h = Radius * Math.Cos(angle / 2);
            Point2d mid = new Point2d((start.X + end.X) / 2, (start.Y + end.Y) / 2);
            double side = IsCounterClockwise ? 1 : -1;
            Center = mid + left * (h * side);
        }
    }

    /// <summary>
    /// Unit tangent in the running direction at a point of the segment.
    /// </summary>
    public Vector2d TangentAt(Point2d point)
    {
        if (!IsArc)
        {
            return (End - Start).GetNormal();
        }

        Vector2d radial = (point - Center).GetNormal();
        return IsCounterClockwise ? new Vector2d(-radial.Y, radial.X) : new Vector2d(radial.Y, -radial.X);
    }

    /// <summary>
    /// Bulge of the part of this arc between two of its points (0 for a line).
    /// </summary>
    public double BulgeBetween(Point2d from, Point2d to)
    {
        if (!IsArc)
        {
            return 0;
        }

        double a = SweepAngle(from, to);
        return Math.Tan(a / 4) * (IsCounterClockwise ? 1 : -1);
    }

    /// <summary>
    /// Positive angle swept along the arc's sense from one point to another.
    /// </summary>
    public double SweepAngle(Point2d from, Point2d to)
    {
        double a1 = Math.Atan2(from.Y - Center.Y, from.X - Center.X);
        double a2 = Math.Atan2(to.Y - Center.Y, to.X - Center.X);
        double a = IsCounterClockwise ? a2 - a1 : a1 - a2;
        while (a < 0) a += 2 * Math.PI;
        while (a >= 2 * Math.PI) a -= 2 * Math.PI;
        return a;
    }

    /// <summary>
    /// Whether a point of the segment's line or circle lies between its ends.
    /// </summary>
    public bool Contains(Point2d point, double tolerance)
    {
        if (!IsArc)
        {
            double length = Start.GetDistanceTo(End);
            double t = (point - Start).DotProduct((End - Start).GetNormal());
            return t >= -tolerance && t <= length + tolerance;
        }

        double total = SweepAngle(Start, End);
        double part = SweepAngle(Start, point);
        return part <= total + tolerance / Radius || 2 * Math.PI - part <= tolerance / Radius;
    }

    /// <summary>
    /// The point of the segment's line or circle nearest to a point.
    /// </summary>
    public Point2d Project(Point2d point)
    {
        if (!IsArc)
        {
            Vector2d dir = (End - Start).GetNormal();
            return Start + dir * (point - Start).DotProduct(dir);
        }

        return Center + (point - Center).GetNormal() * Radius;
    }

    /// <summary>
    /// Points at the distance from the segment's line or circle on the given side (+1 left of the
    /// running direction, -1 right) that also lie on the other offset segment.
    /// </summary>
    public static List<Point2d> IntersectOffsets(Segment a, double offsetA, Segment b, double offsetB)
    {
        var result = new List<Point2d>();
        if (!a.IsArc && !b.IsArc)
        {
            Point2d pa = a.Start + a.LeftNormal() * offsetA;
            Point2d pb = b.Start + b.LeftNormal() * offsetB;
            Vector2d da = (a.End - a.Start).GetNormal();
            Vector2d db = (b.End - b.Start).GetNormal();
            double cross = da.X * db.Y - da.Y * db.X;
            if (Math.Abs(cross) < 1e-12) return result;
            Vector2d w = pb - pa;
            double t = (w.X * db.Y - w.Y * db.X) / cross;
            result.Add(pa + da * t);
            return result;
        }

        if (a.IsArc && b.IsArc)
        {
            return CircleCircle(a.Center, a.OffsetRadius(offsetA), b.Center, b.OffsetRadius(offsetB));
        }

        Segment line = a.IsArc ? b : a;
        Segment arc = a.IsArc ? a : b;
        double lineOffset = a.IsArc ? offsetB : offsetA;
        double arcOffset = a.IsArc ? offsetA : offsetB;
        Point2d p = line.Start + line.LeftNormal() * lineOffset;
        Vector2d d = (line.End - line.Start).GetNormal();
        double r = arc.OffsetRadius(arcOffset);
        Vector2d f = p - arc.Center;
        double bq = f.DotProduct(d);
        double c = f.DotProduct(f) - r * r;
        double disc = bq * bq - c;
        if (disc < 0) return result;
        double s = Math.Sqrt(disc);
        result.Add(p + d * (-bq - s));
        result.Add(p + d * (-bq + s));
        return result;
    }

    private Vector2d LeftNormal()
    {
        Vector2d dir = (End - Start).GetNormal();
        return new Vector2d(-dir.Y, dir.X);
    }

    /// <summary>
    /// Radius of the circle at the given distance left of the arc's running direction.
    /// </summary>
    private double OffsetRadius(double offset) => IsCounterClockwise ? Radius - offset : Radius + offset;

    private static List<Point2d> CircleCircle(Point2d c1, double r1, Point2d c2, double r2)
    {
        var result = new List<Point2d>();
        double d = c1.GetDistanceTo(c2);
        if (d < 1e-12 || d > r1 + r2 || d < Math.Abs(r1 - r2)) return result;
        double a = (r1 * r1 - r2 * r2 + d * d) / (2 * d);
        double h = Math.Sqrt(Math.Max(0, r1 * r1 - a * a));
        Vector2d u = (c2 - c1) / d;
        Point2d m = c1 + u * a;
        Vector2d n = new Vector2d(-u.Y, u.X);
        result.Add(m + n * h);
        result.Add(m - n * h);
        return result;
    }
}
