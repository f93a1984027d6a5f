using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EmbankmentHatches.Core
{
    /// <summary>
    /// Ordered List of connected lines
    /// </summary>
    public partial class LineChain : LinkedList<ObjectId<Curve>>
    {
        /// <summary>
        /// The Point where the Chain starts, this is always either
        /// -<see cref="Curve.StartPoint"/> and <see cref="Curve.EndPoint"/> of the first line of the Chain
        /// </summary>
        public Point3d StartPoint
        {
            get; private set;
        }
        /// <summary>
        /// The Point where the Chain ends, this is always either
        /// -<see cref="Curve.StartPoint"/> and <see cref="Curve.EndPoint"/> of the last line of the Chain
        /// </summary>
        public Point3d EndPoint { get; private set; }

        /// <summary>
        /// Returns whether this LineChain is a loop
        /// </summary>
        public bool IsLoop => StartPoint == EndPoint;

        /// <summary>
        /// Constructor to initialize a sorted <see cref="LineChain"/>
        /// </summary>
        /// <param name="unsortedIds"></param>
        public LineChain(IEnumerable<ObjectId<Curve>> unsortedIds)
        {
            // A null source is rejected; an empty one gives an empty chain with default end
            // points.
            if (unsortedIds == null)
                throw new ArgumentNullException(nameof(unsortedIds));

            if (!unsortedIds.Any())
                return;

            // The first curve sets the direction: the chain runs from its start point to its end
            // point.
            var first = unsortedIds.FirstOrDefault();
            AddFirst(first);
            StartPoint = first.Object.StartPoint;
            EndPoint = first.Object.EndPoint;

            // The remaining curves attach at either end in any orientation.
            AddSortedIds(unsortedIds.Skip(1));
        }

        /// <summary>
        /// Add all curves of <param name="idsToSort"/> at the end and start of this <see cref="LineChain"/>
        /// </summary>
        /// <param name="idsToSort"></param>
        public void AddSortedIds(IEnumerable<ObjectId<Curve>> idsToSort)
        {
            // Recursion ends here once every curve has been placed.
            if (!idsToSort.Any())
                return;

            // Curves that touch neither end yet; they are retried after this pass, since a later
            // curve may extend the chain toward them.
            var temp = new HashSet<ObjectId<Curve>>();
            foreach (var other in idsToSort)
            {
                var curve = other.Object;
                // Attaching to the start means the curve's far end becomes the new chain start,
                // and likewise for the other cases. Ends are compared with Point3d ==, which uses
                // the default tolerance.
                if (curve.StartPoint == StartPoint)
                {
                    AddFirst(other);
                    StartPoint = curve.EndPoint;
                }
                else if (curve.StartPoint == EndPoint)
                {
                    AddLast(other);
                    EndPoint = curve.EndPoint;
                }
                else if (curve.EndPoint == StartPoint)
                {
                    AddFirst(other);
                    StartPoint = curve.StartPoint;
                }
                else if (curve.EndPoint == EndPoint)
                {
                    AddLast(other);
                    EndPoint = curve.StartPoint;
                }
                else
                {
                    temp.Add(other);
                }
            }

            // Each pass must place at least one curve; if none fits, the rest are unconnected and
            // the call throws instead of recursing forever. Example: 5 curves with 3 left over
            // recurses on 3; 3 with 3 left over throws.
            if (temp.Count < idsToSort.Count())
            {
                AddSortedIds(temp);
            }
            else
                throw new ArgumentException("Nicht verbundene Linien ausgewählt!");
        }

        /// <summary>
        /// Returns the Area according to <see cref="ObjectId{T}.Object.Area"/>. Please note that hatches
        /// with unconnected loops might not return the expected results!
        /// </summary>
        /// <returns></returns>
        public double GetArea()
        {
            // Sum of the separate curve areas, not the area of the whole chain outline.
            var area = 0.0;
            foreach (var item in this)
            {
                area += item.Object.Area;
            }
            return area;
        }

        /// <summary>
        /// Returns the complete length of this <see cref="LineChain"/> according to <see cref="Curve.Length"/>
        /// </summary>
        /// <returns></returns>
        public double GetLength()
        {
            var length = 0.0;
            foreach (var piece in this)
            {
                // Types without a usable length count as 0, so the total may be less than the
                // drawn length.
                length += GetPartialLength(piece);
            }
            return length;
        }

        /// <summary>
        /// Returns the point and the directional vector at the given distance along this <see cref="LineChain"/>
        /// </summary>
        /// <returns></returns>
        public (Point3d point, Vector3d direction) GetPointAndDirectionAtDistance(double distance)
        {
            // Running length of the pieces already passed; distance minus this is the offset into
            // the current piece.
            var halfLength = 0.0;
            var current = StartPoint;
            foreach (var piece in this)
            {
                // A piece attached against the chain direction is measured from its own end, and
                // its direction is turned round.
                var reversed = piece.Object.StartPoint != current;
                var along = reversed ? GetPartialLength(piece) - (distance - halfLength) : distance - halfLength;
                // The first piece whose end reaches the distance wins, so a point exactly on a
                // joint falls on the earlier piece.
                if (GetPartialLength(piece) + halfLength >= distance)
                {
                    var point = piece.Object.GetPointAtDist(along);
                    Vector3d direction;
                    try
                    {
                        // The point overload is tried first; if it throws, the parameter overload
                        // is given the distance. That distance is a parameter only on curves whose
                        // parameter equals length.
                        direction = piece.Object.GetFirstDerivative(point);
                    }
                    catch
                    { 
                        direction = piece.Object.GetFirstDerivative(along);            
                    }
                    if (reversed)
                        direction = direction.Negate();
                    return (point, direction);
                }
                halfLength += GetPartialLength(piece);
                current = reversed ? piece.Object.StartPoint : piece.Object.EndPoint;
            }
            // Reached when the distance is past the chain end or the chain is empty.
            throw new InvalidOperationException("Punkt liegt außerhalb der ausgewählten Kante!");
        }

        /// <summary>
        /// Ellipse, Leader, Ray, Spline and Xline give 0, so point lookup skips them. Any other
        /// curve type throws.
        /// </summary>
        private double GetPartialLength(ObjectId<Curve> piece)
        {
            var curve = piece.Object;
            switch(curve)
            {
                case Arc arc:
                    return arc.Length;
                case Circle circle:
                    return circle.Circumference;
                case Ellipse ellipse:
                    return 0;
                case Leader leader:
                    return 0;
                case Line line:
                    return line.Length;
                case Polyline polyline:
                    return polyline.Length;
                case Polyline2d polyline2d:
                    return polyline2d.Length;
                case Polyline3d polyline3d:
                    return polyline3d.Length;
                case Autodesk.Civil.DatabaseServices.FeatureLine featureLine:
                    // Feature lines use their plan length, not their 3D length.
                    return featureLine.Length2D;
                case Ray ray:
                    return 0;
                case Spline spline:
                    return 0;
                case Xline xline:
                    return 0;
                default:
                    throw new ArgumentOutOfRangeException("Linientyp kann nicht erkannt werden: " + curve?.GetType().Name);
            }
        }

        /// <summary>
        /// Returns the first intersection point between <see cref="Curve"/> and <see cref="Plane"/> or null if there
        /// is no intersection
        /// </summary>
        /// <param name="other">The <see cref="Plane"/></param>
        /// <param name="referencePoint">The Point that is as close to the intersection point as possible, i.e.: 
        /// <example> 
        /// intersection points: (0, 0, 1), (0, 0, 2); reference point: (0, 0, 1) --> use (0, 0, 1)
        /// </example>
        /// </param> 
        /// <returns></returns>
        public Point3d? IntersectWith(Plane other, Point3d referencePoint)
        {
            var intersections = new Point3dCollection();
            foreach (var id in this)
            {
                foreach (Point3d p in IntersectWith(other, id.Object))
                {
                    intersections.Add(p);
                }
            }
            // get point as close to referencePoint as possible
            Point3d? pt = default;
            // Keeps the intersection nearest to referencePoint; on a tie the first one found is
            // kept; null if there is none.
            double dist = double.PositiveInfinity;
            foreach (Point3d p in intersections)
            {
                if (referencePoint.DistanceTo(p) < dist)
                {
                    dist = referencePoint.DistanceTo(p);
                    pt = p;
                }
            }
            return pt;
        }

        /// <summary>
        /// Projects the curve onto the plane and intersects it with its own projection, so the
        /// points are where the curve meets the plane.
        /// </summary>
        public static Point3dCollection IntersectWith(Plane plane, Curve curve)
        {
            var intersections = new Point3dCollection();
            if (curve.GetGeCurve().GetOrthoProjectEntity(plane) is Autodesk.AutoCAD.Geometry.Curve3d newcurve)
            {
                // The temporary curve is disposed after use and never added to the drawing.
                using var curve2 = Curve.CreateFromGeCurve(newcurve);
                curve.IntersectWith(curve2, Intersect.OnBothOperands, intersections, IntPtr.Zero, IntPtr.Zero);
            }
            return intersections;
        }
    }
}
