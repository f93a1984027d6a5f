// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.Geometry): Entity2d, Curve2d, PointOnCurve2d, LinearEntity2d, Line2d,
// LineSegment2d, CircularArc2d, written from the project's callers.
// Parameters: lines run p(t) = start + t·(end - start); arcs take the angle from the reference vector (clockwise arcs measure clockwise).
// Intersections that do not exist give an empty array.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.Geometry
{
    public abstract class Entity2d : IDisposable
    {
        /// <summary>
        /// Dispose does nothing in this stub, whereas in AutoCAD it releases the native geometry
        /// object that the managed entity wraps.
        /// </summary>
        public void Dispose() { }
    }

    public class PointOnCurve2d
    {
        internal PointOnCurve2d(Curve2d curve, double parameter)
        {
            Curve = curve;
            Parameter = parameter;
            Point = curve.EvaluatePoint(parameter);
        }

        public Curve2d Curve { get; }
        public double Parameter { get; }
        public Point2d Point { get; }
    }

    public abstract class Curve2d : Entity2d
    {
        public abstract Point2d EvaluatePoint(double parameter);
        internal abstract double ClosestParameter(Point2d point);
        internal abstract double StartParameter { get; }
        internal abstract double EndParameter { get; }

        public virtual Point2d StartPoint => EvaluatePoint(StartParameter);
        public virtual Point2d EndPoint => EvaluatePoint(EndParameter);

        public double GetParameterOf(Point2d point) => ClosestParameter(point);
        public PointOnCurve2d GetClosestPointTo(Point2d point) => new PointOnCurve2d(this, ClosestParameter(point));
        // The foot of the perpendicular from the point (the closest point for lines and arcs).
        public PointOnCurve2d GetNormalPoint(Point2d point) => GetClosestPointTo(point);
        public double GetDistanceTo(Point2d point) => point.DistanceTo(EvaluatePoint(ClosestParameter(point)));
        public abstract double GetLength(double fromParameter, double toParameter);

        internal abstract bool InRange(double parameter, Tolerance tol);

        /// <summary>
        /// When the curves do not meet, this stub returns an empty array, unlike AutoCAD, which
        /// returns null, so callers tested only here never meet the null case.
        /// </summary>
        public Point2d[] IntersectWith(Curve2d other) => IntersectWith(other, Tolerance.Global);
        private Point2d[] IntersectWith(Curve2d other, Tolerance tol)
        {
            switch (this, other)
            {
                case (LinearEntity2d a, LinearEntity2d b): return Intersect(a, b, tol);
                case (LinearEntity2d a, CircularArc2d b): return Intersect(b, a, tol);
                case (CircularArc2d a, LinearEntity2d b): return Intersect(a, b, tol);
                case (CircularArc2d a, CircularArc2d b): return Intersect(a, b, tol);
                default: throw new NotSupportedException("Curve2d.IntersectWith: " + GetType().Name + " with " + other.GetType().Name);
            }
        }

        private static Point2d[] Intersect(LinearEntity2d a, LinearEntity2d b, Tolerance tol)
        {
            var d1 = a.Vector; var d2 = b.Vector;
            double den = d1.X * d2.Y - d1.Y * d2.X;
            if (Math.Abs(den) <= tol.EqualVector * d1.Length * d2.Length) return new Point2d[0];
            var w = b.Origin - a.Origin;
            double s = (w.X * d2.Y - w.Y * d2.X) / den;
            double t = (w.X * d1.Y - w.Y * d1.X) / den;
            return a.InRange(s, tol) && b.InRange(t, tol) ? new[] { a.EvaluatePoint(s) } : new Point2d[0];
        }

        private static Point2d[] Intersect(CircularArc2d c, LinearEntity2d l, Tolerance tol)
        {
            var d = l.Vector;
            var w = l.Origin - c.Center;
            double a = d.LengthSqrd, b = 2 * w.DotProduct(d), k = w.LengthSqrd - c.Radius * c.Radius;
            double t0 = -b / (2 * a);
            var foot = l.EvaluatePoint(t0);
            double dist = foot.DistanceTo(c.Center);
            var ts = new List<double>();
            if (Math.Abs(dist - c.Radius) <= tol.EqualPoint) ts.Add(t0);
            else if (dist < c.Radius)
            {
                double h = Math.Sqrt(b * b - 4 * a * k);
                ts.Add((-b - h) / (2 * a));
                ts.Add((-b + h) / (2 * a));
            }
            return ts.Where(t => l.InRange(t, tol)).Select(t => l.EvaluatePoint(t))
                .Where(p => c.InRange(c.AngleOf(p), tol)).ToArray();
        }

        private static Point2d[] Intersect(CircularArc2d c1, CircularArc2d c2, Tolerance tol)
        {
            var dv = c2.Center - c1.Center;
            double d = dv.Length, r1 = c1.Radius, r2 = c2.Radius;
            var pts = new List<Point2d>();
            if (d > tol.EqualPoint && d <= r1 + r2 + tol.EqualPoint && d >= Math.Abs(r1 - r2) - tol.EqualPoint)
            {
                double a = (d * d + r1 * r1 - r2 * r2) / (2 * d);
                double h2 = r1 * r1 - a * a;
                var u = dv / d;
                var m = c1.Center + u * a;
                if (h2 <= tol.EqualPoint * tol.EqualPoint) pts.Add(m);
                else
                {
                    var w = u.GetPerpendicularVector() * Math.Sqrt(h2);
                    pts.Add(m + w);
                    pts.Add(m - w);
                }
            }
            return pts.Where(p => c1.InRange(c1.AngleOf(p), tol) && c2.InRange(c2.AngleOf(p), tol)).ToArray();
        }
    }

    public abstract class LinearEntity2d : Curve2d
    {
        // p(t) = _p + t·_d
        protected Point2d _p;
        protected Vector2d _d;

        protected LinearEntity2d(Point2d point, Vector2d vector) { _p = point; _d = vector; }

        internal Point2d Origin => _p;
        internal Vector2d Vector => _d;
        internal override bool InRange(double t, Tolerance tol) => true;
        internal virtual double Clamp(double t) => t;

        public Vector2d Direction => _d.GetNormal();

        public override Point2d EvaluatePoint(double t) => _p + _d * t;
        internal override double ClosestParameter(Point2d point) => Clamp((point - _p).DotProduct(_d) / _d.LengthSqrd);
        internal override double StartParameter => double.NegativeInfinity;
        internal override double EndParameter => double.PositiveInfinity;
        public override double GetLength(double fromParameter, double toParameter) => Math.Abs(toParameter - fromParameter) * _d.Length;
    }

    public class Line2d : LinearEntity2d
    {
        public Line2d() : base(Point2d.Origin, Vector2d.XAxis) { }
        public Line2d(Point2d point, Vector2d vector) : base(point, vector) { }
        public Line2d(Point2d point1, Point2d point2) : base(point1, point2 - point1) { }
    }

    public class LineSegment2d : LinearEntity2d
    {
        public LineSegment2d(Point2d startPoint, Point2d endPoint) : base(startPoint, endPoint - startPoint) { }

        internal override bool InRange(double t, Tolerance tol)
        {
            double e = tol.EqualPoint / Math.Max(_d.Length, 1e-300);
            return t >= -e && t <= 1 + e;
        }
        internal override double Clamp(double t) => Math.Max(0, Math.Min(1, t));
        internal override double StartParameter => 0;
        internal override double EndParameter => 1;

        public override Point2d StartPoint => _p;
        public override Point2d EndPoint => _p + _d;
        public double Length => _d.Length;
        public Line2d GetLine() => new Line2d(_p, _d);
    }

    public class CircularArc2d : Curve2d
    {
        private Point2d _center;
        private double _radius;
        private Vector2d _ref;
        private double _startAngle;
        private double _endAngle;
        private bool _clockwise;

        // A full counterclockwise circle starting on the X axis.
        public CircularArc2d(Point2d center, double radius) : this(center, radius, 0, 2 * Math.PI, Vector2d.XAxis, false) { }

        public CircularArc2d(Point2d center, double radius, double startAngle, double endAngle, Vector2d referenceVector, bool isClockWise)
        {
            _center = center;
            _radius = radius;
            _ref = referenceVector.GetNormal();
            _startAngle = startAngle;
            _endAngle = endAngle;
            _clockwise = isClockWise;
        }

        public Point2d Center => _center;
        public double Radius => _radius;
        public Vector2d ReferenceVector => _ref;
        public double StartAngle => _startAngle;
        public double EndAngle => _endAngle;
        public bool IsClockWise => _clockwise;

        internal override double StartParameter => _startAngle;
        internal override double EndParameter => _endAngle;

        // Angle from the reference vector in the arc's own turning sense, in [0, 2π).
        private double SweepTo(Vector2d v)
        {
            double a = Math.Atan2(_ref.X * v.Y - _ref.Y * v.X, _ref.DotProduct(v));
            if (_clockwise) a = -a;
            return a < 0 ? a + 2 * Math.PI : a;
        }

        internal double AngleOf(Point2d p)
        {
            double a = SweepTo(p - _center);
            while (a < _startAngle) a += 2 * Math.PI;
            while (a >= _startAngle + 2 * Math.PI) a -= 2 * Math.PI;
            return a;
        }

        internal override bool InRange(double angle, Tolerance tol)
        {
            double e = tol.EqualPoint / Math.Max(_radius, 1e-300);
            return angle <= _endAngle + e || angle >= _startAngle + 2 * Math.PI - e;
        }

        public override Point2d EvaluatePoint(double angle) => _center + _ref.RotateBy(_clockwise ? -angle : angle) * _radius;

        internal override double ClosestParameter(Point2d point)
        {
            if (point.DistanceTo(_center) <= 1e-300) return _startAngle;
            double a = AngleOf(point);
            if (a <= _endAngle) return a;
            return point.DistanceTo(StartPoint) <= point.DistanceTo(EndPoint) ? _startAngle : _endAngle;
        }

        public override double GetLength(double fromParameter, double toParameter) => Math.Abs(toParameter - fromParameter) * _radius;

        // The tangent line at the circle point nearest the given point, running in the arc's direction.
        public Line2d GetTangent(Point2d point)
        {
            var onCircle = _center + (point - _center).GetNormal() * _radius;
            var radial = onCircle - _center;
            var dir = _clockwise ? new Vector2d(radial.Y, -radial.X) : new Vector2d(-radial.Y, radial.X);
            return new Line2d(onCircle, dir.GetNormal());
        }
    }
}
