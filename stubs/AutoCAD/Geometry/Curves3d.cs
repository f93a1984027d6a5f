// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.Geometry): Entity3d, PlanarEntity, Plane, Curve3d, PointOnCurve3d,
// LinearEntity3d, LineSegment3d, CircularArc3d, written from the project's callers.
// Parameters: lines run p(t) = start + t·(end - start); arcs take the angle from the reference vector about the normal.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.Geometry
{
    public abstract class Entity3d : IDisposable
    {
        /// <summary>
        /// Dispose does nothing in this stub, whereas in AutoCAD it releases the native geometry
        /// object that the managed entity wraps.
        /// </summary>
        public void Dispose() { }
        public virtual bool IsOn(Point3d point) => IsOn(point, Tolerance.Global);
        public virtual bool IsOn(Point3d point, Tolerance tol) => false;
    }

    public abstract class PlanarEntity : Entity3d
    {
        protected Point3d _origin;
        protected Vector3d _uAxis;
        protected Vector3d _vAxis;

        public Vector3d Normal => _uAxis.CrossProduct(_vAxis).GetNormal();
        public Point3d PointOnPlane => _origin;
        public CoordinateSystem3d GetCoordinateSystem() => new CoordinateSystem3d(_origin, _uAxis, _vAxis);

        protected void SetAxes(Point3d origin, Vector3d normal)
        {
            var n = normal.GetNormal();
            _origin = origin;
            _uAxis = n.GetPerpendicularVector();
            _vAxis = n.CrossProduct(_uAxis).GetNormal();
        }

        internal double SignedDistanceTo(Point3d point) => (point - _origin).DotProduct(Normal);
        internal double DistanceTo(Point3d point) => Math.Abs(SignedDistanceTo(point));
        internal Point3d ClosestPointTo(Point3d point) => point - Normal * SignedDistanceTo(point);
        public override bool IsOn(Point3d point, Tolerance tol) => DistanceTo(point) <= tol.EqualPoint;
    }

    public class Plane : PlanarEntity
    {
        public Plane() : this(Point3d.Origin, Vector3d.ZAxis) { }
        public Plane(Point3d origin, Vector3d normal) { SetAxes(origin, normal); }
        // AutoCAD's three-point plane: origin is the middle point, the axes run to the first and the last.
        public Plane(Point3d pointU, Point3d origin, Point3d pointV)
        {
            var u = origin.GetVectorTo(pointU);
            var v = origin.GetVectorTo(pointV);
            var n = u.CrossProduct(v).GetNormal();
            _origin = origin;
            _uAxis = u.GetNormal();
            _vAxis = n.CrossProduct(_uAxis).GetNormal();
        }
    }

    public class PointOnCurve3d
    {
        internal PointOnCurve3d(Curve3d curve, double parameter)
        {
            Curve = curve;
            Parameter = parameter;
            Point = curve.EvaluatePoint(parameter);
        }

        public Curve3d Curve { get; }
        public double Parameter { get; }
        public Point3d Point { get; }
    }

    public abstract class Curve3d : Entity3d
    {
        public abstract Point3d EvaluatePoint(double parameter);
        // The parameter of the curve point nearest the given point.
        internal abstract double ClosestParameter(Point3d point);
        internal abstract double StartParameter { get; }
        internal abstract double EndParameter { get; }

        public virtual Point3d StartPoint => EvaluatePoint(StartParameter);
        public virtual Point3d EndPoint => EvaluatePoint(EndParameter);

        public double GetParameterOf(Point3d point) => ClosestParameter(point);
        public PointOnCurve3d GetClosestPointTo(Point3d point) => new PointOnCurve3d(this, ClosestParameter(point));
        public double GetDistanceTo(Point3d point) => point.DistanceTo(EvaluatePoint(ClosestParameter(point)));
        public override bool IsOn(Point3d point, Tolerance tol) => GetDistanceTo(point) <= tol.EqualPoint;
        public abstract double GetLength(double fromParameter, double toParameter);

        public PointOnCurve3d[] GetSamplePoints(int numSample)
        {
            if (numSample < 2) numSample = 2;
            double a = StartParameter, b = EndParameter;
            return Enumerable.Range(0, numSample).Select(i => new PointOnCurve3d(this, a + (b - a) * i / (numSample - 1))).ToArray();
        }

        /// <summary>
        /// Curves without their own override throw here, whereas AutoCAD returns the curve's
        /// orthogonal projection onto the plane.
        /// </summary>
        public virtual Entity3d GetOrthoProjectEntity(Plane projectionPlane) => throw new NotSupportedException();
    }

    public abstract class LinearEntity3d : Curve3d
    {
        // p(t) = _p + t·_d
        protected Point3d _p;
        protected Vector3d _d;

        protected LinearEntity3d(Point3d point, Vector3d vector) { _p = point; _d = vector; }

        internal virtual double Clamp(double t) => t;

        public Vector3d Direction => _d.GetNormal();

        public override Point3d EvaluatePoint(double t) => _p + _d * t;
        internal override double ClosestParameter(Point3d point) => Clamp((point - _p).DotProduct(_d) / _d.LengthSqrd);
        internal override double StartParameter => double.NegativeInfinity;
        internal override double EndParameter => double.PositiveInfinity;
        public override double GetLength(double fromParameter, double toParameter) => Math.Abs(toParameter - fromParameter) * _d.Length;
    }

    public class LineSegment3d : LinearEntity3d
    {
        public LineSegment3d(Point3d startPoint, Point3d endPoint) : base(startPoint, endPoint - startPoint) { }

        internal override double Clamp(double t) => Math.Max(0, Math.Min(1, t));
        internal override double StartParameter => 0;
        internal override double EndParameter => 1;

        public override Point3d StartPoint => _p;
        public override Point3d EndPoint => _p + _d;
        public double Length => _d.Length;

        public override Entity3d GetOrthoProjectEntity(Plane projectionPlane) =>
            new LineSegment3d(projectionPlane.ClosestPointTo(StartPoint), projectionPlane.ClosestPointTo(EndPoint));
    }

    public class CircularArc3d : Curve3d
    {
        private Point3d _center;
        private Vector3d _normal;
        private Vector3d _ref;
        private double _radius;
        private double _startAngle;
        private double _endAngle;

        public CircularArc3d() : this(Point3d.Origin, Vector3d.ZAxis, 1.0) { }

        // A full circle; the reference vector follows the arbitrary axis algorithm.
        public CircularArc3d(Point3d center, Vector3d normal, double radius)
            : this(center, normal, normal.GetPerpendicularVector(), radius, 0, 2 * Math.PI) { }

        public CircularArc3d(Point3d center, Vector3d normal, Vector3d referenceVector, double radius, double startAngle, double endAngle)
        {
            _center = center;
            _normal = normal.GetNormal();
            _ref = referenceVector.OrthoProject(_normal).GetNormal();
            _radius = radius;
            _startAngle = startAngle;
            _endAngle = endAngle;
        }

        // The arc from startPoint through pnt to endPoint; it starts at angle 0.
        public CircularArc3d(Point3d startPoint, Point3d pnt, Point3d endPoint)
        {
            var a = pnt - startPoint;
            var b = endPoint - startPoint;
            var n = a.CrossProduct(b);
            if (n.Length <= Tolerance.Global.EqualVector * a.Length * b.Length)
                throw new ArgumentException("CircularArc3d: the three points are collinear.");
            // Circumcentre of the triangle, with a = pnt - startPoint, b = endPoint - startPoint, n = a × b.
            var c = startPoint + (b.CrossProduct(n) * a.LengthSqrd + n.CrossProduct(a) * b.LengthSqrd) / (2 * n.LengthSqrd);
            _center = c;
            _normal = n.GetNormal();
            _radius = c.DistanceTo(startPoint);
            _ref = (startPoint - c).GetNormal();
            _startAngle = 0;
            _endAngle = _ref.GetAngleTo(endPoint - c, _normal);
        }

        public Point3d Center => _center;
        public Vector3d Normal => _normal;
        public Vector3d ReferenceVector => _ref;
        public double Radius => _radius;
        public double StartAngle => _startAngle;
        public double EndAngle => _endAngle;

        internal override double StartParameter => _startAngle;
        internal override double EndParameter => _endAngle;

        public override Point3d EvaluatePoint(double angle) =>
            _center + (_ref * Math.Cos(angle) + _normal.CrossProduct(_ref) * Math.Sin(angle)) * _radius;

        // Angle of the point about the normal, taken into [start, start + 2π).
        private double AngleOf(Point3d point)
        {
            double a = _ref.GetAngleTo((point - _center).OrthoProject(_normal), _normal);
            while (a < _startAngle) a += 2 * Math.PI;
            while (a >= _startAngle + 2 * Math.PI) a -= 2 * Math.PI;
            return a;
        }

        private bool InRange(double angle, Tolerance tol)
        {
            double a = angle;
            while (a < _startAngle) a += 2 * Math.PI;
            while (a >= _startAngle + 2 * Math.PI) a -= 2 * Math.PI;
            double e = tol.EqualPoint / Math.Max(_radius, 1e-300);
            return a <= _endAngle + e || a >= _startAngle + 2 * Math.PI - e;
        }

        internal override double ClosestParameter(Point3d point)
        {
            var v = (point - _center).OrthoProject(_normal);
            if (v.Length <= 1e-300) return _startAngle;
            double a = AngleOf(point);
            if (a <= _endAngle) return a;
            return point.DistanceTo(StartPoint) <= point.DistanceTo(EndPoint) ? _startAngle : _endAngle;
        }

        public override double GetLength(double fromParameter, double toParameter) => Math.Abs(toParameter - fromParameter) * _radius;

        private IEnumerable<Point3d> Filter(IEnumerable<Point3d> points, Tolerance tol) =>
            points.Where(p => InRange(_ref.GetAngleTo(p - _center, _normal), tol));

        /// <summary>
        /// When the arcs do not meet, this stub returns an empty array, unlike AutoCAD, which
        /// returns null.
        /// </summary>
        public Point3d[] IntersectWith(CircularArc3d arc) => IntersectWith(arc, Tolerance.Global);
        public Point3d[] IntersectWith(CircularArc3d arc, Tolerance tol)
        {
            List<Point3d> pts;
            if (_normal.IsParallelTo(arc._normal, tol) && Math.Abs((arc._center - _center).DotProduct(_normal)) <= tol.EqualPoint)
            {
                // Coplanar circles: the radical line meets the line of centres at distance a from this centre.
                var dv = arc._center - _center;
                double d = dv.Length;
                pts = new List<Point3d>();
                if (d > tol.EqualPoint && d <= _radius + arc._radius + tol.EqualPoint && d >= Math.Abs(_radius - arc._radius) - tol.EqualPoint)
                {
                    double a = (d * d + _radius * _radius - arc._radius * arc._radius) / (2 * d);
                    double h2 = _radius * _radius - a * a;
                    var u = dv / d;
                    var m = _center + u * a;
                    if (h2 <= tol.EqualPoint * tol.EqualPoint) pts.Add(m);
                    else
                    {
                        var w = _normal.CrossProduct(u) * Math.Sqrt(h2);
                        pts.Add(m + w);
                        pts.Add(m - w);
                    }
                }
            }
            else
            {
                // This circle meets the other's plane; those points must also lie on the other circle.
                pts = CirclePlanePoints(arc._center, arc._normal, tol)
                    .Where(p => Math.Abs(p.DistanceTo(arc._center) - arc._radius) <= tol.EqualPoint).ToList();
            }
            return Filter(pts, tol).Where(p => arc.InRange(arc._ref.GetAngleTo(p - arc._center, arc._normal), tol)).ToArray();
        }

        private List<Point3d> CirclePlanePoints(Point3d origin, Vector3d normal, Tolerance tol)
        {
            var res = new List<Point3d>();
            var n = normal.GetNormal();
            var line = n.CrossProduct(_normal);
            if (line.Length <= tol.EqualVector) return res;
            // Point on both planes nearest this centre, then along the line of the two planes.
            var dirIn = line.CrossProduct(_normal).GetNormal(); // in this plane, across the line
            double den = dirIn.DotProduct(n);
            double s = (origin - _center).DotProduct(n) / den;
            var foot = _center + dirIn * s;
            double dist = Math.Abs(s);
            if (dist > _radius + tol.EqualPoint) return res;
            double h = Math.Sqrt(Math.Max(0, _radius * _radius - dist * dist));
            var l = line.GetNormal();
            if (h <= tol.EqualPoint) res.Add(foot);
            else { res.Add(foot + l * h); res.Add(foot - l * h); }
            return res;
        }

        // Onto a parallel plane the arc stays an arc; onto a perpendicular plane it flattens to a segment.
        public override Entity3d GetOrthoProjectEntity(Plane projectionPlane)
        {
            var n = projectionPlane.Normal;
            if (_normal.IsParallelTo(n))
                return new CircularArc3d(projectionPlane.ClosestPointTo(_center), _normal, _ref, _radius, _startAngle, _endAngle);
            if (_normal.IsPerpendicularTo(n))
            {
                // Along the segment's axis the arc point runs r(cos θ·ref + sin θ·y)·axis: extremes at θ* and θ* + π, else the ends.
                var axis = n.CrossProduct(_normal).GetNormal();
                var y = _normal.CrossProduct(_ref);
                double th = Math.Atan2(y.DotProduct(axis), _ref.DotProduct(axis));
                var cands = new List<double> { _startAngle, _endAngle };
                foreach (var t in new[] { th, th + Math.PI })
                    if (InRange(t, Tolerance.Global)) cands.Add(t);
                var pts = cands.Select(t => projectionPlane.ClosestPointTo(EvaluatePoint(t))).ToList();
                var lo = pts.OrderBy(p => (p - Point3d.Origin).DotProduct(axis)).First();
                var hi = pts.OrderBy(p => (p - Point3d.Origin).DotProduct(axis)).Last();
                return new LineSegment3d(lo, hi);
            }
            // An arc whose plane is neither parallel nor perpendicular to the projection plane
            // throws here, whereas AutoCAD returns the projected curve as an ellipse.
            throw new NotSupportedException("CircularArc3d: projection to an ellipse is not part of the stand-in.");
        }
    }
}
