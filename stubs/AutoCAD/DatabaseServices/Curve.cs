// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): Curve, the base of lines, arcs and polylines.
// A curve is a chain of pieces (straight or circular in the XY plane, Z taken linearly); the queries walk that chain.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class Curve : Entity
    {
        /// <summary>One straight or circular piece; for an arc, Sweep is signed (positive = counter-clockwise).</summary>
        protected internal struct Piece
        {
            public Point3d Start, End, Center;
            public bool IsArc;
            public double Radius, StartAngle, Sweep;

            public static Piece Line(Point3d a, Point3d b) => new Piece { Start = a, End = b };

            public static Piece Arc(Point3d center, double radius, double startAngle, double sweep, double z0, double z1)
            {
                var s = new Point3d(center.X + radius * Math.Cos(startAngle), center.Y + radius * Math.Sin(startAngle), z0);
                var e = new Point3d(center.X + radius * Math.Cos(startAngle + sweep), center.Y + radius * Math.Sin(startAngle + sweep), z1);
                return new Piece { Start = s, End = e, Center = center, IsArc = true, Radius = radius, StartAngle = startAngle, Sweep = sweep };
            }

            /// <summary>An arc from a to b with the polyline bulge (tan of a quarter of the included angle).</summary>
            public static Piece Bulge(Point3d a, Point3d b, double bulge)
            {
                if (Math.Abs(bulge) < 1e-12) return Line(a, b);
                double sweep = 4 * Math.Atan(bulge);
                double chord = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
                double radius = chord / (2 * Math.Sin(Math.Abs(sweep) / 2));
                double mx = (a.X + b.X) / 2, my = (a.Y + b.Y) / 2;
                double h = Math.Sign(sweep) * radius * Math.Cos(sweep / 2); // distance from the chord's middle to the centre, signed (left of the chord for a counter-clockwise arc)
                double ux = (b.X - a.X) / chord, uy = (b.Y - a.Y) / chord;
                var center = new Point3d(mx - uy * h, my + ux * h, a.Z);
                double start = Math.Atan2(a.Y - center.Y, a.X - center.X);
                var p = Arc(center, radius, start, sweep, a.Z, b.Z);
                p.Start = a; p.End = b;
                return p;
            }

            public double Length => IsArc ? Math.Abs(Sweep) * Radius : Start.DistanceTo(End);

            public Point3d At(double t)
            {
                if (!IsArc) return Start + (End - Start) * t;
                double ang = StartAngle + Sweep * t;
                return new Point3d(Center.X + Radius * Math.Cos(ang), Center.Y + Radius * Math.Sin(ang), Start.Z + (End.Z - Start.Z) * t);
            }

            public Vector3d Tangent(double t)
            {
                if (!IsArc) return End - Start;
                double ang = StartAngle + Sweep * t;
                return new Vector3d(-Math.Sin(ang) * Sweep * Radius, Math.Cos(ang) * Sweep * Radius, End.Z - Start.Z);
            }

            /// <summary>The fraction (unclamped for lines, within the full circle for arcs) of the nearest point.</summary>
            public double Project(Point3d p, bool clamp)
            {
                double t;
                if (!IsArc)
                {
                    var d = End - Start;
                    double len2 = d.X * d.X + d.Y * d.Y + d.Z * d.Z;
                    t = len2 == 0 ? 0 : ((p.X - Start.X) * d.X + (p.Y - Start.Y) * d.Y + (p.Z - Start.Z) * d.Z) / len2;
                    return clamp ? Math.Max(0, Math.Min(1, t)) : t;
                }
                double ang = Math.Atan2(p.Y - Center.Y, p.X - Center.X) - StartAngle;
                t = NormalizeFraction(ang);
                if (clamp && (t < 0 || t > 1))
                {
                    t = p.DistanceTo(At(0)) <= p.DistanceTo(At(1)) ? 0 : 1;
                }
                return t;
            }

            /// <summary>The fraction of an angle (from the start angle) on this arc, in [0,1] when on the arc.</summary>
            public double NormalizeFraction(double ang)
            {
                double twoPi = 2 * Math.PI;
                if (Sweep >= 0) { ang %= twoPi; if (ang < 0) ang += twoPi; }
                else { ang %= twoPi; if (ang > 0) ang -= twoPi; }
                double t = ang / Sweep;
                if (t > 1 + 1e-9)
                {
                    // beyond the arc's end: nearer fraction below zero when it is closer to the start
                    double back = (ang - Math.Sign(Sweep) * twoPi) / Sweep;
                    if (Math.Abs(back) < t - 1) t = back;
                }
                return t;
            }
        }

        protected internal abstract IList<Piece> Pieces { get; }

        public virtual bool Closed => Pieces.Count > 0 && Pieces[0].Start.IsEqualTo(Pieces[Pieces.Count - 1].End);
        public virtual bool IsPeriodic => false;
        public virtual Point3d StartPoint { get => Pieces[0].Start; set => throw new Exception(ErrorStatus.NotApplicable); }
        public virtual Point3d EndPoint { get => Pieces[Pieces.Count - 1].End; set => throw new Exception(ErrorStatus.NotApplicable); }
        public virtual double StartParam => ParamOf(0, 0);
        public virtual double EndParam => ParamOf(Pieces.Count - 1, 1);
        public double CurveLength => Pieces.Sum(p => p.Length);
        public virtual double Area => Math.Abs(SignedArea());

        protected override IEnumerable<Point3d> BoundingPoints
        {
            get
            {
                foreach (var p in Pieces)
                {
                    yield return p.Start;
                    yield return p.End;
                    if (!p.IsArc) continue;
                    for (int k = -4; k <= 4; k++)
                    {
                        double t = p.NormalizeFraction(k * Math.PI / 2 - p.StartAngle);
                        if (t >= 0 && t <= 1) yield return p.At(t);
                    }
                }
            }
        }

        /// <summary>Parameter of a fraction of a piece: by default the piece's index plus the fraction, as on polylines.</summary>
        protected virtual double ParamOf(int piece, double fraction) => piece + fraction;

        protected virtual void PieceOf(double param, out int piece, out double fraction)
        {
            piece = Math.Max(0, Math.Min(Pieces.Count - 1, (int)Math.Floor(param)));
            fraction = param - piece;
        }

        private double SignedArea()
        {
            double a = 0;
            foreach (var p in Pieces)
            {
                a += (p.Start.X * p.End.Y - p.End.X * p.Start.Y) / 2;
                if (p.IsArc) a += Math.Sign(p.Sweep) * p.Radius * p.Radius * (Math.Abs(p.Sweep) - Math.Sin(Math.Abs(p.Sweep))) / 2;
            }
            return a;
        }

        public virtual Point3d GetPointAtParameter(double value)
        {
            PieceOf(value, out int i, out double f);
            // A parameter outside StartParam..EndParam is extrapolated along the first or last
            // piece in this stub, because PieceOf clamps only the piece index; on a three-piece
            // polyline, 3.5 gives fraction 1.5 of piece 2. AutoCAD throws eInvalidInput instead.
            return Pieces[i].At(f);
        }

        /// <summary>
        /// A point off the curve gives the parameter of its nearest point in this stub, whereas
        /// AutoCAD throws eInvalidInput for a point that is not on the curve.
        /// </summary>
        public virtual double GetParameterAtPoint(Point3d point)
        {
            Nearest(point, false, out int i, out double f, out _);
            return ParamOf(i, f);
        }

        /// <summary>
        /// An out-of-range parameter is extrapolated here, giving a negative distance or one beyond
        /// CurveLength, rather than throwing eInvalidInput as AutoCAD does.
        /// </summary>
        public virtual double GetDistanceAtParameter(double value)
        {
            PieceOf(value, out int i, out double f);
            return Pieces.Take(i).Sum(p => p.Length) + Pieces[i].Length * f;
        }

        /// <summary>
        /// A distance below zero or beyond CurveLength gives a parameter outside the curve's range
        /// here (a fraction below 0 of the first piece, or above 1 of the last piece) rather than
        /// an error as in AutoCAD.
        /// </summary>
        public virtual double GetParameterAtDistance(double dist)
        {
            var pieces = Pieces;
            double total = 0;
            for (int i = 0; i < pieces.Count; i++)
            {
                double len = pieces[i].Length;
                if (dist <= total + len + 1e-9 || i == pieces.Count - 1)
                    return ParamOf(i, len == 0 ? 0 : (dist - total) / len);
                total += len;
            }
            return EndParam;
        }

        public virtual double GetDistAtPoint(Point3d point) => GetDistanceAtParameter(GetParameterAtPoint(point));

        public virtual Point3d GetPointAtDist(double value)
        {
            if (value < -1e-9 || value > CurveLength + 1e-9) throw new Exception(ErrorStatus.InvalidInput, "eInvalidInput");
            return GetPointAtParameter(GetParameterAtDistance(value));
        }

        public virtual Point3d GetClosestPointTo(Point3d givenPoint, bool extend)
        {
            Nearest(givenPoint, extend, out _, out _, out var best);
            return best;
        }

        /// <summary>
        /// The direction argument is ignored in this stub, so the result is the plain nearest
        /// point. AutoCAD instead finds the closest point as seen along that direction.
        /// </summary>
        public virtual Point3d GetClosestPointTo(Point3d givenPoint, Vector3d direction, bool extend) => GetClosestPointTo(givenPoint, extend);

        public virtual Vector3d GetFirstDerivative(double value)
        {
            PieceOf(value, out int i, out double f);
            return Pieces[i].Tangent(f);
        }

        public virtual Vector3d GetFirstDerivative(Point3d point) => GetFirstDerivative(GetParameterAtPoint(point));

        public virtual Vector3d GetSecondDerivative(double value)
        {
            PieceOf(value, out int i, out double f);
            var p = Pieces[i];
            if (!p.IsArc) return new Vector3d(0, 0, 0);
            var at = p.At(f);
            return (p.Center - at).GetNormal() * (p.Sweep * p.Sweep * p.Radius);
        }

        private void Nearest(Point3d point, bool extend, out int piece, out double fraction, out Point3d best)
        {
            var pieces = Pieces;
            piece = 0; fraction = 0; best = pieces[0].Start;
            double bestDist = double.MaxValue;
            for (int i = 0; i < pieces.Count; i++)
            {
                bool ext = extend && !Closed && ((i == 0) || (i == pieces.Count - 1));
                double t = pieces[i].Project(point, !ext);
                if (ext && !pieces[i].IsArc) { if (i == 0 && t > 1 && pieces.Count > 1) t = 1; if (i == pieces.Count - 1 && t < 0 && pieces.Count > 1) t = 0; }
                var q = pieces[i].At(t);
                double d = q.DistanceTo(point);
                if (d < bestDist - 1e-12) { bestDist = d; piece = i; fraction = t; best = q; }
            }
        }

        public virtual void ReverseCurve() => throw new Exception(ErrorStatus.NotImplementedYet, "ReverseCurve is not available for " + GetType().Name);

        public virtual DBObjectCollection GetOffsetCurves(double offsetDist) => throw new Exception(ErrorStatus.NotImplementedYet, "GetOffsetCurves is not available for " + GetType().Name);

        internal virtual DBObjectCollection SplitAt(IEnumerable<double> parameters) => throw new Exception(ErrorStatus.NotImplementedYet, "GetSplitCurves is not available for " + GetType().Name);

        public virtual DBObjectCollection GetSplitCurves(Point3dCollection points)
        {
            var pars = new List<double>();
            foreach (Point3d p in points) pars.Add(GetParameterAtPoint(p));
            return SplitAt(pars);
        }

        /// <summary>Intersection points of two curves in the XY plane (Z from the first curve).</summary>
        internal static List<Point3d> Intersections(Curve a, Curve b, Intersect mode)
        {
            var result = new List<Point3d>();
            var pa = a.Pieces; var pb = b.Pieces;
            for (int i = 0; i < pa.Count; i++)
                for (int j = 0; j < pb.Count; j++)
                {
                    bool extA = (mode == Intersect.ExtendThis || mode == Intersect.ExtendBoth) && !a.Closed && (i == 0 || i == pa.Count - 1);
                    bool extB = (mode == Intersect.ExtendArgument || mode == Intersect.ExtendBoth) && !b.Closed && (j == 0 || j == pb.Count - 1);
                    foreach (var p in PieceIntersections(pa[i], pb[j], extA, extB))
                        if (!result.Any(q => Math.Abs(q.X - p.X) < 1e-8 && Math.Abs(q.Y - p.Y) < 1e-8)) result.Add(p);
                }
            return result;
        }

        private static IEnumerable<Point3d> PieceIntersections(Piece a, Piece b, bool extA, bool extB)
        {
            foreach (var xy in Candidates(a, b))
            {
                double ta = a.Project(new Point3d(xy.X, xy.Y, a.Start.Z), false);
                double tb = b.Project(new Point3d(xy.X, xy.Y, b.Start.Z), false);
                const double eps = 1e-9;
                if (!extA && (ta < -eps || ta > 1 + eps)) continue;
                if (!extB && (tb < -eps || tb > 1 + eps)) continue;
                yield return new Point3d(xy.X, xy.Y, a.IsArc || (ta >= 0 && ta <= 1) ? a.At(Math.Max(0, Math.Min(1, ta))).Z : a.Start.Z);
            }
        }

        private static IEnumerable<Point2d> Candidates(Piece a, Piece b)
        {
            if (!a.IsArc && !b.IsArc)
            {
                double x1 = a.Start.X, y1 = a.Start.Y, x2 = a.End.X, y2 = a.End.Y, x3 = b.Start.X, y3 = b.Start.Y, x4 = b.End.X, y4 = b.End.Y;
                double den = (x1 - x2) * (y3 - y4) - (y1 - y2) * (x3 - x4);
                if (Math.Abs(den) < 1e-12) yield break;
                double t = ((x1 - x3) * (y3 - y4) - (y1 - y3) * (x3 - x4)) / den;
                yield return new Point2d(x1 + t * (x2 - x1), y1 + t * (y2 - y1));
            }
            else if (a.IsArc && b.IsArc)
            {
                double dx = b.Center.X - a.Center.X, dy = b.Center.Y - a.Center.Y, d = Math.Sqrt(dx * dx + dy * dy);
                if (d < 1e-12 || d > a.Radius + b.Radius + 1e-9 || d < Math.Abs(a.Radius - b.Radius) - 1e-9) yield break;
                double l = (a.Radius * a.Radius - b.Radius * b.Radius + d * d) / (2 * d);
                double h = Math.Sqrt(Math.Max(0, a.Radius * a.Radius - l * l));
                double mx = a.Center.X + l * dx / d, my = a.Center.Y + l * dy / d;
                yield return new Point2d(mx - h * dy / d, my + h * dx / d);
                if (h > 1e-9) yield return new Point2d(mx + h * dy / d, my - h * dx / d);
            }
            else
            {
                var line = a.IsArc ? b : a; var arc = a.IsArc ? a : b;
                double dx = line.End.X - line.Start.X, dy = line.End.Y - line.Start.Y;
                double fx = line.Start.X - arc.Center.X, fy = line.Start.Y - arc.Center.Y;
                double qa = dx * dx + dy * dy, qb = 2 * (fx * dx + fy * dy), qc = fx * fx + fy * fy - arc.Radius * arc.Radius;
                double disc = qb * qb - 4 * qa * qc;
                if (qa < 1e-18 || disc < -1e-12) yield break;
                disc = Math.Sqrt(Math.Max(0, disc));
                double t1 = (-qb - disc) / (2 * qa), t2 = (-qb + disc) / (2 * qa);
                yield return new Point2d(line.Start.X + t1 * dx, line.Start.Y + t1 * dy);
                if (disc > 1e-12) yield return new Point2d(line.Start.X + t2 * dx, line.Start.Y + t2 * dy);
            }
        }
    }
}
