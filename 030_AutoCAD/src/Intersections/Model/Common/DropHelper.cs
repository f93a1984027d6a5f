/*
 * Static geometry helpers that operate on AutoCAD entities and Civil 3D alignments inside a
 * caller's open transaction. The intersection wrappers at the top are the base layer: the fillet,
 * tangent, inversion and offset routines below call them to locate corners, tangent points and
 * circle centers. Many methods build two candidates (two offset sides, two complementary arcs, two
 * rotated copies, stations ahead of and behind a point) and keep the one nearer to or farther from
 * a reference point the caller passes in. Methods that create entities append them to a given
 * BlockTableRecord and register them with the transaction, so that record must be open for write.
 * Several methods also change their input entities, moving line end points or arc angles.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.Colors;
using Intersections.Model.ExtendedData;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;

namespace Intersections.Model.Common
{
    public partial class DropHelper
    {
        /// <summary>
        /// Returns the first point where E1 and E2 cross within their own extents
        /// (Intersect.OnBothOperands). When they do not meet, or IntersectWith throws, the result
        /// is Point3d.Origin, so callers receive the origin in both the no-crossing case and the
        /// failure case.
        /// </summary>
        public static Point3d GetIntersectionPoint(Entity E1, Entity E2)
        {
            try
            {
                Point3dCollection PointCollectionIntersectionPoints = new Point3dCollection();

                // The two zero IntPtr arguments are the graphics-system markers of the two
                // entities, left unset so the whole entities are intersected.
                E1.IntersectWith(E2, Intersect.OnBothOperands
                    , PointCollectionIntersectionPoints, new IntPtr(0), new IntPtr(0));
                if (PointCollectionIntersectionPoints.Count > 0)
                {
                    return PointCollectionIntersectionPoints[0];
                }
                else return Point3d.Origin;
            }
            catch
            {
                return Point3d.Origin;
            }
        }
        /// <summary>
        /// Same as GetIntersectionPoint but with Intersect.ExtendBoth, so lines are treated as
        /// unbounded and arcs as full circles. Two segments that stop short of their common corner
        /// still return that projected corner; the origin is still returned on a miss or an
        /// exception.
        /// </summary>
        public static Point3d GetIntersectionPointExtended(Entity E1, Entity E2)
        {
            try
            {
                Point3dCollection PointCollectionIntersectionPoints = new Point3dCollection();

                E1.IntersectWith(E2, Intersect.ExtendBoth
                    , PointCollectionIntersectionPoints, new IntPtr(0), new IntPtr(0));
                if (PointCollectionIntersectionPoints.Count > 0)
                {
                    return PointCollectionIntersectionPoints[0];
                }
                else return Point3d.Origin;
            }
            catch
            {
                return Point3d.Origin;
            }
         }
        /// <summary>
        /// Returns every crossing of the two extended entities. When there is none, or
        /// IntersectWith throws, a new empty collection is returned, so the result is never null
        /// and callers must check Count before indexing.
        /// </summary>
        public static Point3dCollection GetIntersectionPointsExtended(Entity E1, Entity E2)
        {
            Point3dCollection PointCollectionIntersectionPoints = new Point3dCollection();
            try
            {

                E1.IntersectWith(E2, Intersect.ExtendBoth
                    , PointCollectionIntersectionPoints, new IntPtr(0), new IntPtr(0));
                if (PointCollectionIntersectionPoints.Count > 0)
                {
                    return PointCollectionIntersectionPoints;
                }
                else return new Point3dCollection();
            }
            catch
            {
                return new Point3dCollection();
            }
        }
        /// <summary>
        /// Picks one crossing (within both extents) by distance to PointToCompare: the nearest when
        /// IsCloseTo is true, the farthest when false. Example: crossings (0,0,0) and (10,0,0) with
        /// PointToCompare (8,0,0) give distances 8 and 2, so true returns (10,0,0) and false
        /// returns (0,0,0). With no crossings, Min or Max throws on the empty sequence and the
        /// catch returns Point3d.Origin.
        /// </summary>
        public static Point3d GetIntersectionPoint(Entity E1, Entity E2, Point3d PointToCompare, bool IsCloseTo = true)
        {
            try
            {
                double Distance = 0.0;
                Point3dCollection PointCollectionIntersectionPoints = new Point3dCollection();
                E1.IntersectWith(E2, Intersect.OnBothOperands
                    , PointCollectionIntersectionPoints, new IntPtr(0), new IntPtr(0));
                List<Point3d> Lpoints = new List<Point3d>();
                foreach (Point3d p in PointCollectionIntersectionPoints)
                    Lpoints.Add(p);
                if (IsCloseTo)
                {
                    Distance = Lpoints.Select(i => i.DistanceTo(new Point3d(PointToCompare.X, PointToCompare.Y, PointToCompare.Z))).Min();
                }
                else if (!IsCloseTo)
                {
                    Distance = Lpoints.Select(i => i.DistanceTo(new Point3d(PointToCompare.X, PointToCompare.Y, PointToCompare.Z))).Max();

                }
                // The exact equality test matches because each distance is recomputed from the
                // same points in the same way; when two crossings tie, the one that IntersectWith
                // listed first is returned.
                return Lpoints.Where(i => i.DistanceTo (new Point3d(PointToCompare.X, PointToCompare.Y, PointToCompare.Z))== Distance).FirstOrDefault();
            }
            catch { return Point3d.Origin; }

        }


        /// <summary>
        /// Nearest or farthest crossing as in the overload above, but with both entities extended;
        /// the tie rule and the origin on an empty result are the same.
        /// </summary>
        public static Point3d GetIntersectionPointExtended(Entity E1, Entity E2, Point3d PointToCompare, bool IsCloseTo = true)
        {
            try
            {
                double Distance = 0.0;
                Point3dCollection PointCollectionIntersectionPoints = new Point3dCollection();
                E1.IntersectWith(E2, Intersect.ExtendBoth
                    , PointCollectionIntersectionPoints, new IntPtr(0), new IntPtr(0));
                List<Point3d> Lpoints = new List<Point3d>();
                foreach (Point3d p in PointCollectionIntersectionPoints)
                    Lpoints.Add(p);
                if (IsCloseTo)
                {
                    Distance = Lpoints.Select(i => i.DistanceTo(new Point3d(PointToCompare.X, PointToCompare.Y, PointToCompare.Z))).Min();
                }
                else if (!IsCloseTo)
                {
                    Distance = Lpoints.Select(i => i.DistanceTo(new Point3d(PointToCompare.X, PointToCompare.Y, PointToCompare.Z))).Max();

                }
                return Lpoints.Where(i => i.DistanceTo (new Point3d(PointToCompare.X, PointToCompare.Y, PointToCompare.Z))== Distance).FirstOrDefault();
            }
            catch { return Point3d.Origin; }

        }
        /// <summary>
        /// Builds a tangent fillet arc of FilletRadius between two lines. Each line is offset by
        /// the radius on both sides and the side whose start point is nearer ClosetPoint is kept.
        /// The two kept offsets cross at the fillet center, and a circle there gives the tangent
        /// points. L1 and L2 are changed in place, and the chosen arc is appended to Brecord and
        /// added to the transaction.
        /// </summary>
        public static Arc CreateFilletOFTwoLines(Transaction ta, BlockTableRecord Brecord, Line L1, Line L2, double FilletRadius, Point3d ClosetPoint)
        {
            Line LineToFillet1 = new Line();
            // GetOffsetCurves returns one curve per call for a line; indexing [0] expects that
            // curve to be a Line, otherwise the call throws and nothing is caught here.
            Line[] FirstOFFsetResault = L1.GetOffsetCurves(-FilletRadius).OfType<Line>().ToArray();
            Line[] SecondOFFsetResault = L1.GetOffsetCurves(FilletRadius).OfType<Line>().ToArray();
            // The side test uses the offset's start point only, so ClosetPoint should lie on the
            // side of each line where the fillet belongs.
            if (FirstOFFsetResault[0].StartPoint.DistanceTo(ClosetPoint) < SecondOFFsetResault[0].StartPoint.DistanceTo(ClosetPoint))
            {
                LineToFillet1 = FirstOFFsetResault[0];
            }
            else
            {
                LineToFillet1 = SecondOFFsetResault[0];
            }

            Line LineToFillet2 = new Line();
            Line[] FirstOFFsetResaultl2 = L2.GetOffsetCurves(-FilletRadius).OfType<Line>().ToArray();
            Line[] SecondOFFsetResaultl2 = L2.GetOffsetCurves(FilletRadius).OfType<Line>().ToArray();
            if (FirstOFFsetResaultl2[0].StartPoint.DistanceTo(ClosetPoint) <
                SecondOFFsetResaultl2[0].StartPoint.DistanceTo(ClosetPoint))
            {
                LineToFillet2 = FirstOFFsetResaultl2[0];
            }
            else
            {
                LineToFillet2 = SecondOFFsetResaultl2[0];
            }

            // The offsets are intersected within their lengths; if they do not overlap there, the
            // center falls back to Point3d.Origin and the rest of the construction is built around
            // the origin.
            var intersection = GetIntersectionPoint(LineToFillet1, LineToFillet2);
            var cir = new Circle();
            cir.Center = intersection;
            cir.Radius = FilletRadius;


            // The circle of FilletRadius around the center touches each line at its tangent point.
            // Only EndPoint is moved, so each input line's end point should be the end at the
            // corner; the start points are kept.
            L1.EndPoint = GetIntersectionPoint(cir, L1);
            L2.EndPoint = GetIntersectionPoint(cir, L2);


            Point2d ACenterPoint1T1 = new Point2d(intersection.X, intersection.Y);
            // Angles are taken in the XY plane from the fillet center to each new line end,
            // matching the default Z normal of the Arc constructor used below.
            double startingangleT1 = ACenterPoint1T1.GetVectorTo(new Point2d(L1.EndPoint.X, L1.EndPoint.Y)).Angle;

            Point2d ACenterPoint1T2 = new Point2d(intersection.X, intersection.Y);
            double startingangleT2 = ACenterPoint1T2.GetVectorTo(new Point2d(L2.EndPoint.X, L2.EndPoint.Y)).Angle;
            // An Arc runs counterclockwise from start angle to end angle, so swapping the angles
            // gives the two complementary pieces of the same circle; together they make the full
            // circle and only one of them joins the lines as a fillet.
            Arc _arc = new Arc(intersection, FilletRadius, startingangleT2, startingangleT1);
            Arc _arc2 = new Arc(intersection, FilletRadius, startingangleT1, startingangleT2);
            var arc1MidDistance = _arc.GetPointAtDist(_arc.Length / 2).DistanceTo(ClosetPoint);
            var arc2MidDistance = _arc2.GetPointAtDist(_arc2.Length / 2).DistanceTo(ClosetPoint);
            Arc _ArcToReturn = new Arc();
            // Keeps the arc whose midpoint is farther from ClosetPoint; when both midpoints are
            // equally far, _arc2 is kept.
            if (arc1MidDistance > arc2MidDistance)
                _ArcToReturn = _arc;
            else _ArcToReturn = _arc2;
            // The arc must be appended to the block record before AddNewlyCreatedDBObject
            // registers it with the transaction.
            Brecord.AppendEntity(_ArcToReturn);


            ta.AddNewlyCreatedDBObject(_ArcToReturn, true);
            return _ArcToReturn;
        }

        /// <summary>
        /// Same fillet construction as CreateFilletOFTwoLines, but the offset crossing and both
        /// circle-line crossings use extended intersections. This still finds a center and tangent
        /// points when the offsets stop short of each other or a tangent point lies beyond a line's
        /// current end; L1 and L2 are still changed in place.
        /// </summary>
        public static Arc CreateFilletOFTwoLinesExtended(Transaction ta, BlockTableRecord Brecord, Line L1, Line L2
            , double FilletRadius, Point3d ClosetPoint)
        {
            Line LineToFillet1 = new Line();
            Line[] FirstOFFsetResault = L1.GetOffsetCurves(-FilletRadius).OfType<Line>().ToArray();
            Line[] SecondOFFsetResault = L1.GetOffsetCurves(FilletRadius).OfType<Line>().ToArray();
            if (FirstOFFsetResault[0].StartPoint.DistanceTo(ClosetPoint) < SecondOFFsetResault[0].StartPoint.DistanceTo(ClosetPoint))
            {
                LineToFillet1 = FirstOFFsetResault[0];
            }
            else
            {
                LineToFillet1 = SecondOFFsetResault[0];
            }

            Line LineToFillet2 = new Line();
            Line[] FirstOFFsetResaultl2 = L2.GetOffsetCurves(-FilletRadius).OfType<Line>().ToArray();
            Line[] SecondOFFsetResaultl2 = L2.GetOffsetCurves(FilletRadius).OfType<Line>().ToArray();
            if (FirstOFFsetResaultl2[0].StartPoint.DistanceTo(ClosetPoint) <
                SecondOFFsetResaultl2[0].StartPoint.DistanceTo(ClosetPoint))
            {
                LineToFillet2 = FirstOFFsetResaultl2[0];
            }
            else
            {
                LineToFillet2 = SecondOFFsetResaultl2[0];
            }

            var intersection = GetIntersectionPointExtended(LineToFillet1, LineToFillet2);
            var cir = new Circle();
            cir.Center = intersection;
            cir.Radius = FilletRadius;


            L1.EndPoint = GetIntersectionPointExtended(cir, L1);
            L2.EndPoint = GetIntersectionPointExtended(cir, L2);

            Point2d ACenterPoint1T1 = new Point2d(intersection.X, intersection.Y);
            double startingangleT1 = ACenterPoint1T1.GetVectorTo(new Point2d(L1.EndPoint.X, L1.EndPoint.Y)).Angle;

            Point2d ACenterPoint1T2 = new Point2d(intersection.X, intersection.Y);
            double startingangleT2 = ACenterPoint1T2.GetVectorTo(new Point2d(L2.EndPoint.X, L2.EndPoint.Y)).Angle;
            Arc _arc = new Arc(intersection, FilletRadius, startingangleT2, startingangleT1);
            Arc _arc2 = new Arc(intersection, FilletRadius, startingangleT1, startingangleT2);
            var arc1MidDistance = _arc.GetPointAtDist(_arc.Length / 2).DistanceTo(ClosetPoint);
            var arc2MidDistance = _arc2.GetPointAtDist(_arc2.Length / 2).DistanceTo(ClosetPoint);
            Arc _ArcToReturn = new Arc();
            if (arc1MidDistance > arc2MidDistance)
                _ArcToReturn = _arc;
            else _ArcToReturn = _arc2;
            Brecord.AppendEntity(_ArcToReturn);


            ta.AddNewlyCreatedDBObject(_ArcToReturn, true);
            return _ArcToReturn;
        }


        /// <summary>
        /// Builds a fillet arc of FilletRadius that touches two arcs from inside. circleA1 and
        /// circleA2 are used only to find the tangent points; A1 and A2 get one end moved onto
        /// those points. The chosen fillet arc is appended to Brecord and added to the transaction.
        /// </summary>
        public static Arc CreateFilletOfTwoArcs(Transaction ta, BlockTableRecord Brecord, Circle circleA1, Arc A1,
            Circle circleA2, Arc A2,
            double FilletRadius, Point3d ClosestPoint
            )
        {
            // A fillet circle of radius r inside an arc of radius R is tangent to it when its
            // center lies R - r from the arc center, so the fillet center must lie on both
            // shrunken concentric circles.
            Circle c1 = new Circle(A1.Center, A1.Normal, A1.Radius - FilletRadius);
            Circle c2 = new Circle(A2.Center, A2.Normal, A2.Radius - FilletRadius);

            // Of the two crossings of the shrunken circles, the one farther from ClosestPoint is
            // taken as the center; with no crossing the center is Point3d.Origin.
            Point3d FilletCenter = GetIntersectionPoint(c1, c2, ClosestPoint, false);
            Circle finalF = new Circle(FilletCenter, c1.Normal, FilletRadius);

            // Intersecting a circle with a circle it touches tangentially returns the touching
            // point; if the computed intersection is empty, the tangent point becomes
            // Point3d.Origin.
            Point3d p1 = GetIntersectionPoint(circleA1, finalF);
            Point3d p2 = GetIntersectionPoint(circleA2, finalF);

            var a1 = A1.StartPoint.DistanceTo(ClosestPoint);
            var a2 = A1.EndPoint.DistanceTo(ClosestPoint);


            // Whichever end of A1 lies farther from ClosestPoint is moved to the tangent point:
            // when the start is farther its StartAngle is reset, otherwise its EndAngle. The end
            // nearer ClosestPoint is kept.
            if (a1 > a2)
            {
                double FilletEndAngle = new Point2d(A1.Center.X, A1.Center.Y)
                    .GetVectorTo(new Point2d(p1.X, p1.Y)).Angle;
                A1.StartAngle = FilletEndAngle;
            }
            else
            {
                double FilletEndAngle = new Point2d(A1.Center.X, A1.Center.Y)
                    .GetVectorTo(new Point2d(p1.X, p1.Y)).Angle;
                A1.EndAngle = FilletEndAngle;

            }
            // The same rule trims A2 at the second tangent point.
            var a3 = A2.StartPoint.DistanceTo(ClosestPoint);
            var a4 = A2.EndPoint.DistanceTo(ClosestPoint);


            if (a3 > a4)
            {
                double FilletEndAngle2 = new Point2d(A2.Center.X, A2.Center.Y)
                    .GetVectorTo(new Point2d(p2.X, p2.Y)).Angle;
                A2.StartAngle = FilletEndAngle2;
            }
            else
            {
                double FilletEndAngle2 = new Point2d(A2.Center.X, A2.Center.Y)
                    .GetVectorTo(new Point2d(p2.X, p2.Y)).Angle;
                A2.EndAngle = FilletEndAngle2;


            }

            // Angles from the fillet center to both tangent points, measured in the XY plane, are
            // the bounds of the two complementary fillet arcs.
            double FilletStartAngle1 = new Point2d(FilletCenter.X, FilletCenter.Y)
                .GetVectorTo(new Point2d(p1.X, p1.Y)).Angle;

            double FilletStartAngle2 = new Point2d(FilletCenter.X, FilletCenter.Y)
                .GetVectorTo(new Point2d(p2.X, p2.Y)).Angle;
            Arc FilletArc1 = new Arc(FilletCenter, FilletRadius, FilletStartAngle2, FilletStartAngle1);
            Arc FilletArc2 = new Arc(FilletCenter, FilletRadius, FilletStartAngle1, FilletStartAngle2);
            var d1 = FilletArc1.GetPointAtDist(FilletArc1.Length / 2).DistanceTo(ClosestPoint);
            var d2 = FilletArc2.GetPointAtDist(FilletArc2.Length / 2).DistanceTo(ClosestPoint);
            Arc ArcToCreate = new Arc();
            // Keeps the fillet arc whose midpoint is farther from ClosestPoint; on a tie
            // FilletArc2 is kept.
            if (d1 > d2)
                ArcToCreate = FilletArc1;
            else ArcToCreate = FilletArc2;
            Brecord.AppendEntity(ArcToCreate);
            ta.AddNewlyCreatedDBObject(ArcToCreate, true);
            return ArcToCreate;
        }


        /// <summary>
        /// Draws a line from OutSidePoint to the tangent point on circle c that is nearer
        /// ClosestPoint, and moves one end of arc A onto that tangent point. The line is appended
        /// to Brecord and added to the transaction; A is changed in place.
        /// </summary>
        public static Line TangentsToCircle(Transaction ta, BlockTableRecord Brecord, Circle c,
            Point3d OutSidePoint, Arc A, Point3d ClosestPoint)
        {
            // Any point T where the helper circle on diameter OutSidePoint–center meets c sees
            // that diameter at a right angle, so the line from OutSidePoint to T is tangent.
            // Example: center (0,0), radius 3, outside point (10,0) gives a helper circle at (5,0)
            // with radius 5, and the tangent points are (0.9, ±2.862). Two points are read, so
            // OutSidePoint must lie outside c.
            var v = (OutSidePoint.GetVectorTo(c.Center)) / 2.0;
            var _pRadius = v.Length;

            CircularArc3d Circle1 = new CircularArc3d(c.Center, c.Normal, c.Radius);

            CircularArc3d Temporaryarc = new CircularArc3d(OutSidePoint + v, c.Normal, _pRadius);
            var ArrayToIntersect = Circle1.IntersectWith(Temporaryarc);
            var r1 = ArrayToIntersect[0].DistanceTo(ClosestPoint);
            var r2 = ArrayToIntersect[1].DistanceTo(ClosestPoint);

            // The tangent point nearest ClosestPoint is chosen by an exact distance match; on a
            // tie the first returned point wins.
            var MinDistace = ArrayToIntersect.Select(i =>
                    i.DistanceTo(new Point3d(ClosestPoint.X, ClosestPoint.Y, ClosestPoint.Z))).Min();

            var PointToAttach = ArrayToIntersect.Where(i =>
                    i.DistanceTo(new Point3d(ClosestPoint.X, ClosestPoint.Y, ClosestPoint.Z)) == MinDistace)
                .FirstOrDefault();

            var a1 = PointToAttach.DistanceTo(A.StartPoint);
            var a2 = PointToAttach.DistanceTo(A.EndPoint);

            // The end of A nearer the tangent point is the one moved: when the point is farther
            // from the start, EndAngle is reset, otherwise StartAngle.
            if (a1 > a2)
            {
                double angle = new Point2d(A.Center.X, A.Center.Y)
                    .GetVectorTo(new Point2d(PointToAttach.X, PointToAttach.Y)).Angle;
                A.EndAngle = angle;
            }
            else
            {
                double angle = new Point2d(A.Center.X, A.Center.Y)
                    .GetVectorTo(new Point2d(PointToAttach.X, PointToAttach.Y)).Angle;
                A.StartAngle = angle;
            }

            Line ToReturn = new Line(PointToAttach, OutSidePoint);

            Brecord.AppendEntity(ToReturn);
            ta.AddNewlyCreatedDBObject(ToReturn, true);
            return ToReturn;
        }

        /// <summary>
        /// Finds the point on the alignment centerline that lies distance ahead of or behind
        /// BasePoint's station, and keeps the one nearer ClosestTo. Example: BasePoint at station
        /// 100 and distance 10 give candidates at stations 110 and 90.
        /// </summary>
        public static Point3d GetPointAtDistance(Alignment Alignment, Point3d BasePoint, double distance,
            Point3d ClosestTo)
        {
            double STA = double.NaN;
            double OFF = double.NaN;
            // StationOffset is outside the try blocks, so any exception it raises reaches the
            // caller.
            Alignment.StationOffset(BasePoint.X, BasePoint.Y, ref STA, ref OFF);

            double point1x = double.NaN, point1y = double.NaN;

            try
            {
                // A station beyond the alignment's range makes PointLocation throw; the catch
                // leaves the coordinates NaN, and that NaN marks the candidate as missing.
                Alignment.PointLocation(STA + distance, 0, ref point1x, ref point1y);
            }
            catch
            {
            }

            Point3d Point1 = new Point3d(point1x, point1y, 0);

            double point2x = double.NaN, point2y = double.NaN;
            try
            {
                Alignment.PointLocation(STA - distance, 0, ref point2x, ref point2y);
            }
            catch
            {
            }

            Point3d Point2 = new Point3d(point2x, point2y, 0);
            // A missing candidate is skipped in favour of the other. When both are missing, Point2
            // is returned with NaN coordinates.
            if (double.IsNaN(point1x) || double.IsNaN(point1y))
            {
                return Point2;
            }

            if (double.IsNaN(point2x) || double.IsNaN(point2y))
            {
                return Point1;
            }

            // When both candidates exist, a tie in distance returns Point2.
            if (Point1.DistanceTo(ClosestTo) < Point2.DistanceTo(ClosestTo))
            {
                return Point1;
            }
            else
            {
                return Point2;
            }
        }

        /// <summary>
        /// Same as GetPointAtDistance, except that when both candidates exist it keeps the one
        /// farther from FarTo; a tie still returns Point2, and both missing still gives NaN
        /// coordinates.
        /// </summary>
        public static Point3d GetPointAtDistanceFAR(Alignment Alignment, Point3d BasePoint, double distance, Point3d FarTo)
        {
            double STA = double.NaN;
            double OFF = double.NaN;
            Alignment.StationOffset(BasePoint.X, BasePoint.Y, ref STA, ref OFF);

            double point1x = double.NaN, point1y = double.NaN;

            try
            {
                Alignment.PointLocation(STA + distance, 0, ref point1x, ref point1y);
            }
            catch
            {
            }

            Point3d Point1 = new Point3d(point1x, point1y, 0);

            double point2x = double.NaN, point2y = double.NaN;
            try
            {
                Alignment.PointLocation(STA - distance, 0, ref point2x, ref point2y);
            }
            catch
            {
            }

            Point3d Point2 = new Point3d(point2x, point2y, 0);
            if (double.IsNaN(point1x) || double.IsNaN(point1y))
            {
                return Point2;
            }

            if (double.IsNaN(point2x) || double.IsNaN(point2y))
            {
                return Point1;
            }

            if (Point1.DistanceTo(FarTo) > Point2.DistanceTo(FarTo))
            {
                return Point1;
            }
            else
            {
                return Point2;
            }
        }

        /// <summary>
        /// Offsets AlignmentFrom by distance on the side nearer ClosestTo (IsFarFrom is false),
        /// then returns the crossing of that offset with AlignmentTo nearest ClosestTo, or
        /// Point3d.Origin when they do not cross. A distance of 0 works on a clone of
        /// AlignmentFrom.
        /// </summary>
        public static Point3d GetPointAtDistanceWithOffset(Transaction ta, Alignment AlignmentFrom,
            Alignment AlignmentTo,
            double distance, Point3d ClosestTo)
        {
            Alignment OfssetLane = CreateOffsetLane(ta, AlignmentFrom, ClosestTo, distance,false);
            var PointToAttach =GetIntersectionPoint(OfssetLane, AlignmentTo, ClosestTo);
            // The offset alignment exists only to find this crossing, so it is erased before
            // returning within the caller's transaction.
            OfssetLane.Erase();
            return PointToAttach;
        }

        /// <summary>
        /// Opens the alignment with the given id and takes the point at half its length. Adding the
        /// vector from the intersection's location to that midpoint back onto the location lands
        /// exactly on the midpoint, so the returned point is the alignment's mid-length point.
        /// </summary>
        public static Point3d GetPointIntheRegion(Transaction ta, ObjectId CurbReturnAlignmentId,
            Intersection intersection)
        {
            var rstt = (Alignment)ta.GetObject(CurbReturnAlignmentId, OpenMode.ForRead);
            var mid = rstt.GetPointAtDist(rstt.Length / 2.0);
            var vector = intersection.Location.GetVectorTo(mid);
            return intersection.Location.Add(vector);
        }

        /// <summary>
        /// Projects a point onto the alignment centerline: StationOffset gives its station, and
        /// PointLocation at that station with offset 0 returns the foot point with Z set to 0.
        /// Exceptions from either call are not caught.
        /// </summary>
        public static Point3d GetClosestPointTo(Alignment align, Point3d PointInTheRegion)
        {
            double sta = double.NaN, off = double.NaN;
            align.StationOffset(PointInTheRegion.X, PointInTheRegion.Y, ref sta, ref off);
            double pointx = double.NaN, pointy = double.NaN;
            align.PointLocation(sta, 0, ref pointx, ref pointy);
            return new Point3d(pointx, pointy, 0);
        }

        /// <summary>
        /// Returns the id of whichever alignment has its centerline foot point nearer
        /// PointInTheRegion; a tie returns Right.
        /// </summary>
        public static ObjectId GetMainOffsetAlignmet(Alignment Left, Alignment Right, Point3d PointInTheRegion)
        {
            var ClosestPointL = GetClosestPointTo(Left, PointInTheRegion);
            var ClosestPointR = GetClosestPointTo(Right, PointInTheRegion);
            if (ClosestPointL.DistanceTo(PointInTheRegion) < ClosestPointR.DistanceTo(PointInTheRegion))
            {
                return Left.ObjectId;
            }
            return Right.ObjectId;
        }

        /// <summary>
        /// Returns an alignment offset from AlignmentToOffset by Offset on one side, erasing the
        /// candidate on the other side. IsFarFrom chooses the side whose centerline lies farther
        /// from PointToCompare; false chooses the nearer side. The returned alignment is owned by
        /// the database and must be erased by callers that only need it temporarily.
        /// </summary>
        public static Alignment CreateOffsetLane(Transaction ta, Alignment AlignmentToOffset
            ,Point3d PointToCompare, double Offset, bool IsFarFrom = true)
        {
            // With a zero offset both sides would coincide, so a clone of the alignment is
            // appended to the model space of the working database instead, and PointToCompare and
            // IsFarFrom are not used.
            if (Offset == 0)
            {
                Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
                BlockTable bt = ta.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = 
                    ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                var baseAlignmentName = Alignment.GetNextUniqueName(AlignmentToOffset
                    .Name
                    + "_offset_" + -1);

                var clone = (Alignment)AlignmentToOffset.Clone();
                btr.AppendEntity(clone);
                ta.AddNewlyCreatedDBObject(clone, true);
                
                return clone;
            }
            // CreateOffsetAlignment adds a new alignment to the database and returns its id. Two
            // candidates are created, one at -Offset and one at +Offset, the second limited to the
            // source's starting and ending stations; GetNextUniqueName keeps their names distinct
            // from existing alignments.
            var baseAlignmentId = Alignment.CreateOffsetAlignment(Alignment.GetNextUniqueName(AlignmentToOffset
                    .Name
                    + "_left_" + -1),
                AlignmentToOffset.Id, (-Offset), AlignmentToOffset.StyleId);
            var baseAlignment = (Alignment)ta.GetObject(baseAlignmentId, OpenMode.ForWrite);

            // Each candidate is judged by the foot point of PointToCompare on its centerline.
            double sta1 = double.NaN;
            double off1 = double.NaN;
            baseAlignment.StationOffset(PointToCompare.X, PointToCompare.Y, ref sta1, ref off1);
            double x1 = double.NaN;
            double y1 = double.NaN;
            baseAlignment.PointLocation(sta1, 0, ref x1, ref y1);

            var bAlignmentId = Alignment.CreateOffsetAlignment(Alignment.GetNextUniqueName(AlignmentToOffset
                    .Name
                    + "_left_" + -2),
                AlignmentToOffset.Id, Offset, AlignmentToOffset.StyleId
                , AlignmentToOffset.StartingStation, AlignmentToOffset.EndingStation);
            var bAlignment = (Alignment)ta.GetObject(bAlignmentId, OpenMode.ForWrite);

            double sta2 = double.NaN;
            double off2 = double.NaN;
            bAlignment.StationOffset(PointToCompare.X, PointToCompare.Y, ref sta2, ref off2);
            double x2 = double.NaN;
            double y2 = double.NaN;
            bAlignment.PointLocation(sta2, 0, ref x2, ref y2);

            Point3d LeftOffsetPoint = new Point3d(x1, y1, 0.0);
            Point3d RightOffsetPoint = new Point3d(x2, y2, 0.0);

            // In both modes a tie keeps bAlignment, the +Offset candidate, and erases
            // baseAlignment.
            if (IsFarFrom == true)
            {
                if (LeftOffsetPoint.DistanceTo(PointToCompare) >
                    RightOffsetPoint.DistanceTo(PointToCompare))
                {
                    bAlignment.Erase();
                    return baseAlignment;
                }
                else
                {
                    baseAlignment.Erase();
                    return bAlignment;
                }
            }
            else
            {


                if (LeftOffsetPoint.DistanceTo(PointToCompare) <
                    RightOffsetPoint.DistanceTo(PointToCompare))
                {
                    bAlignment.Erase();
                    return baseAlignment;
                }
                else
                {
                    baseAlignment.Erase();
                    return bAlignment;
                }
            }
        }

        /// <summary>
        /// Returns one of the two complementary arcs between startAngle and endAngle: the one whose
        /// midpoint is nearer ClosestPointToMidPoint, or arc2 on a tie. The arc is not added to any
        /// database.
        /// </summary>
        public static Arc CreateArc(Point3d CentrePoint, Vector3d Normal, double Radius, double startAngle,
            double endAngle, Point3d ClosestPointToMidPoint)
        {
            Arc arc = new Arc(CentrePoint, Normal, Radius, startAngle, endAngle);
            Arc arc2 = new Arc(CentrePoint, Normal, Radius, endAngle, startAngle);
            if (arc.GetPointAtDist(arc.Length / 2).DistanceTo(ClosestPointToMidPoint) <
                arc2.GetPointAtDist(arc2.Length / 2).DistanceTo(ClosestPointToMidPoint))
                return arc;
            else
                return arc2;
        }

        /// <summary>
        /// Clones SRoad twice, rotates the clones by the same angle in opposite directions about
        /// PointAt10m, and keeps the one whose foot point for IntersectionLocation lies farther
        /// from PointToCompare. Both clones are appended to Brecord before one is erased, so
        /// Brecord must be open for write. The active document is read for its current UCS.
        /// </summary>
        public static Alignment CreateDropAlignment(Transaction ta, BlockTableRecord Brecord,
            Alignment SRoad, Point3d PointAt10m, Point3d IntersectionLocation,
            Point3d PointToCompare)
        {
            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Alignment SmallDropAlignment = SRoad.Clone() as Alignment;
            SmallDropAlignment.Name = Alignment.GetNextUniqueName("Drop_Alignment");


            Brecord.AppendEntity(SmallDropAlignment);
            ta.AddNewlyCreatedDBObject(SmallDropAlignment, true);


            // The rotation axis is the Z axis of the editor's current UCS, so both rotations stay
            // in the UCS plane.
            Matrix3d ucs = document.Editor.CurrentUserCoordinateSystem;
            CoordinateSystem3d outvalue = ucs.CoordinateSystem3d;

            // Matrix3d.Rotation takes its angle in radians; rotating about -Z here and about +Z
            // below turns the two clones to opposite sides of SRoad.
            SmallDropAlignment.TransformBy(Matrix3d.Rotation(0.0942478, -outvalue.Zaxis, PointAt10m));

            Alignment BigDropAlignment =
                SRoad.Clone() as Alignment;
            BigDropAlignment.Name = Alignment.GetNextUniqueName("Drop_Alignment");
            Brecord.AppendEntity(BigDropAlignment);
            ta.AddNewlyCreatedDBObject(BigDropAlignment, true);
            BigDropAlignment
                .TransformBy(Matrix3d.Rotation(0.0942478,
                    outvalue.Zaxis, PointAt10m));


            //findBigdropPoint

            double FirstBigdropstation = double.NaN;
            double FirstBigdropoffset = double.NaN;
            // IntersectionLocation is projected onto each rotated clone's centerline, and those
            // foot points are compared.
            SmallDropAlignment.StationOffset(IntersectionLocation.X, IntersectionLocation.Y,
                ref FirstBigdropstation, ref FirstBigdropoffset);

            double firstDroptox = double.NaN;
            double firstDroptoy = double.NaN;
            SmallDropAlignment.PointLocation(FirstBigdropstation, 0,
                ref firstDroptox, ref firstDroptoy);

            Point3d firstOffsetPoint = new Point3d(firstDroptox, firstDroptoy, 0.0);


            double SeconddropBigStation = double.NaN;
            double SeconddropBigOffset = double.NaN;
            BigDropAlignment.StationOffset(IntersectionLocation.X, IntersectionLocation.Y,
                ref SeconddropBigStation, ref SeconddropBigOffset);

            double SecondGropTox = double.NaN;
            double SecondGropToy = double.NaN;
            BigDropAlignment.PointLocation(SeconddropBigStation, 0,
                ref SecondGropTox, ref SecondGropToy);

            Point3d SecondOffsetpoint = new Point3d(SecondGropTox, SecondGropToy, 0.0);


            // On a tie the second clone is kept and the first erased.
            if (firstOffsetPoint.DistanceTo(PointToCompare) >
                SecondOffsetpoint.DistanceTo(PointToCompare))
            {
                BigDropAlignment.Erase();
                return SmallDropAlignment;
            }
            else
            {
                SmallDropAlignment.Erase();
                return BigDropAlignment;
            }
        }

        /// <summary>
        /// Moves L1 and L2 so they meet d off the alignment, then shifts L2's end one unit across
        /// the alignment toward PointToCompare and returns that end point. BasePoint's station
        /// gives points d to either side of A. L1 is shifted toward the side nearer PointToCompare
        /// and L2 toward the other, and the shifted copies are intersected. L1 and L2 are changed
        /// in place.
        /// </summary>
        public static Point3d FindThePointAtSpecificDistanceFromAlignmentAndOffsetL2(Transaction ta,
            BlockTableRecord Brecord, Alignment A,
            Line L1, Line L2, double d,
            Point3d BasePoint, Point3d PointToCompare)
        {
            Point3d Point = new Point3d();
            Vector3d Vector1 = new Vector3d();
            Vector3d Vector2 = new Vector3d();

            double Station = double.NaN;
            double Offset = double.NaN;
            // StationOffset is not in a try block, so a BasePoint A cannot project onto raises its
            // exception to the caller.
            A.StationOffset(BasePoint.X, BasePoint.Y, ref Station, ref Offset);

            double PointAtStationOffsetx = double.NaN;
            double PointAtStationOffsety = double.NaN;
            A.PointLocation(Station, d, ref PointAtStationOffsetx, ref PointAtStationOffsety);
            Point3d PointAtStationOffset = new Point3d(PointAtStationOffsetx, PointAtStationOffsety, 0.0);

            double PointAtStationOffsetx2 = double.NaN;
            double PointAtStationOffsety2 = double.NaN;
            A.PointLocation(Station, -d,
                ref PointAtStationOffsetx2, ref PointAtStationOffsety2);
            Point3d PointAtStationOffsettwo = new Point3d(PointAtStationOffsetx2, PointAtStationOffsety2, 0.0);


            var distance1 = PointAtStationOffset.DistanceTo(PointToCompare);
            var distance2 = PointAtStationOffsettwo.DistanceTo(PointToCompare);
            // Vector1 always points from BasePoint to the offset point nearer PointToCompare and
            // Vector2 to the farther one; on a tie Vector1 takes the +d point.
            if (distance1 > distance2)
            {
                Vector1 = BasePoint.GetVectorTo(PointAtStationOffsettwo);
                Vector2 = BasePoint.GetVectorTo(PointAtStationOffset);
            }
            else
            {
                Vector1 = BasePoint.GetVectorTo(PointAtStationOffset);
                Vector2 = BasePoint.GetVectorTo(PointAtStationOffsettwo);
            }


            // The displaced lines are new copies, so L1 and L2 keep their positions until their
            // end points are reset below.
            var Lineone = new Line(L1.StartPoint, L1.EndPoint);
            var LineTwo = new Line(L2.StartPoint, L2.EndPoint);


            Lineone.TransformBy(Matrix3d.Displacement(Vector1));
            LineTwo.TransformBy(Matrix3d.Displacement(Vector2));


            // The copies are intersected within their lengths, so if they do not overlap the
            // corner point is Point3d.Origin.
            var PointToAttch = GetIntersectionPoint(Lineone, LineTwo);

            // GetClosestPointTo with a direction projects the corner back onto each original line
            // along that line's own shift vector, and the false flag keeps the result within the
            // line's extent.
            L1.EndPoint = L1.GetClosestPointTo(PointToAttch, Vector1, false);
            L2.EndPoint = L2.GetClosestPointTo(PointToAttch, Vector2, false);

            double Station2 = double.NaN;
            double Offset2 = double.NaN;
            // The corner point is projected onto A again to find its station, and points at
            // offsets 0, +1 and -1 there give a one-unit step across the alignment.
            A.StationOffset(PointToAttch.X, PointToAttch.Y, ref Station2, ref Offset2);

            double PointAtOffsetx = double.NaN, PointAtOffsety = double.NaN;
            A.PointLocation(Station2, 0, ref PointAtOffsetx, ref PointAtOffsety);
            Point3d PointAtStationoffsetCenter = new Point3d(PointAtOffsetx, PointAtOffsety, 0);


            double PointAtOffsetPlusOnex = double.NaN;
            double PointAtOffsetPlusOney = double.NaN;
            A.PointLocation(Station2, 1, ref PointAtOffsetPlusOnex, ref PointAtOffsetPlusOney);
            Point3d PointAtStationoffsetCenterPlus = new Point3d(PointAtOffsetPlusOnex, PointAtOffsetPlusOney, 0);


            double PointAtOffsetMinusOnex = double.NaN;
            double PointAtOffsetMinusOney = double.NaN;
            A.PointLocation(Station2, -1, ref PointAtOffsetMinusOnex, ref PointAtOffsetMinusOney);
            Point3d PointAtStationoffsetCenterMinus = new Point3d(PointAtOffsetMinusOnex, PointAtOffsetMinusOney, 0);

            var distanceFromPlus = PointAtStationoffsetCenterPlus.DistanceTo(PointToCompare);
            var distanceFromMinus = PointAtStationoffsetCenterMinus.DistanceTo(PointToCompare);

            // Vector2 is reused as the one-unit step toward whichever side is nearer
            // PointToCompare; on a tie it steps to the +1 side.
            if (distanceFromPlus > distanceFromMinus)
            {
                Vector2 = PointAtStationoffsetCenter.GetVectorTo(PointAtStationoffsetCenterMinus);
            }
            else
            {
                Vector2 = PointAtStationoffsetCenter.GetVectorTo(PointAtStationoffsetCenterPlus);
            }

            Point3d StartPoint = L2.EndPoint;
            // L2's new end point is moved by that step, so the returned point lies one unit from
            // the corner found above.
            Point = StartPoint.TransformBy(Matrix3d.Displacement(Vector2));

            L2.EndPoint = Point;

            return Point;
        }


        /// <summary>
        /// Returns the inverse of Point in InversionCircle, the point P' on the ray from the center
        /// through Point with |OP|·|OP'| = r². Outside the circle, P' is where the chord through
        /// the two tangent points crosses the line from the center. Example: center (0,0), r = 3,
        /// Point (10,0) gives tangent points at x = 0.9, so P' = (0.9,0) and 10 × 0.9 = 9.
        /// </summary>
        public static Point3d GetInversionPoint(Circle InversionCircle, Point3d Point)
        {
            Point3d tPoint = new Point3d();
            if (Point.DistanceTo(InversionCircle.Center) > InversionCircle.Radius)
            {
                try
                {
                    // If no pair of tangent points is found or an intersection throws, tPoint
                    // keeps its default value, the origin.
                    var temparray = TangentsToCircle(InversionCircle, Point);
                    if (temparray.Length == 2)
                    {
                        Line LineFromCenter = new Line(InversionCircle.Center, Point);
                        Line LineBetweenTangents = new Line(temparray[0], temparray[1]);

                        tPoint = GetIntersectionPoint(LineFromCenter, LineBetweenTangents);
                    }
                }
                catch
                {

                }
            }

            else
            {
                // On or inside the circle the construction runs the other way: the chord
                // perpendicular to the center line through Point meets the circle at a[0], and the
                // tangent at a[0] crosses the center line at the inverse. Example: r = 3, Point
                // (0.9,0) gives a[0] = (0.9, 2.862), whose tangent meets the x axis at (10,0).
                // This branch is outside the try block.
                Line LineFromCenter = new Line(InversionCircle.Center, Point);
                Vector3d vector = LineFromCenter.GetFirstDerivative(Point);
                vector = vector.RotateBy(Math.PI / 2, LineFromCenter.Normal);
                vector = vector.MultiplyBy(InversionCircle.Radius);
                var gah = LineFromCenter.EndPoint.TransformBy(Matrix3d.Displacement(vector));
                // The helper line only sets a direction, because the extended intersection treats
                // it as unbounded; its length from scaling by the radius does not matter.
                var a = GetIntersectionPointsExtended(new Line(LineFromCenter.EndPoint, gah), InversionCircle);
                Vector3d perpendicular = InversionCircle.Center.GetVectorTo(a[0]);
                perpendicular = perpendicular.RotateBy(Math.PI / 2, LineFromCenter.Normal);
                tPoint =
                    GetIntersectionPointExtended(new Line(a[0].TransformBy(Matrix3d.Displacement(perpendicular)), a[0])
                        , LineFromCenter);
            }


            return tPoint;
        }

        /// <summary>
        /// Returns the tangent points from OutSidePoint to c using the same diameter-circle
        /// construction as the overload above, without choosing one or changing anything. Callers
        /// must check the result for a point that is not outside c.
        /// </summary>
        public static Point3d[] TangentsToCircle(Circle c, Point3d OutSidePoint)
        {
            var v = (OutSidePoint.GetVectorTo(c.Center)) / 2.0;
            var _pRadius = v.Length;

            CircularArc3d Temporaryarc = new CircularArc3d(OutSidePoint + v, c.Normal, _pRadius);
            CircularArc3d Circle1 = new CircularArc3d(c.Center, c.Normal, c.Radius);
            return Circle1.IntersectWith(Temporaryarc);
        }
        /// <summary>
        /// Constructs a circle tangent to line LM and to circles B and C by inversion. B and C are
        /// grown by half the gap between B and LM, so the grown B and a line parallel to LM pass
        /// through the gap's midpoint. Inverting about that midpoint turns them into two parallel
        /// lines, and the solution's image is a circle between those lines that touches the image
        /// of the grown C. Inverting that image back gives the result's center. Any exception
        /// leaves an empty Circle that is not in the database.
        /// </summary>
        public static Circle GetArcTangentToALineAndTwoCircles(Transaction ta, BlockTableRecord acBlkTblRec,
            Line LM, Circle B, Circle C,bool IsBiger = true)
        {
            Arc CircleToReturn = new Arc();
            Circle finalCircle = new Circle();
            try
            {
                // p is the foot of the perpendicular from B's center to LM treated as unbounded,
                // so line A runs from B's center straight toward LM.
                Point3d p = LM.GetClosestPointTo(B.Center, true);
                Line A = new Line(B.Center, p);
                var nn = GetIntersectionPointExtended(A, B, p);


                // The segment runs from B's point facing the line to p, and its midpoint
                // CenterMidPoint is halfway across the gap; this becomes the inversion center.
                Line LineBetweenFirstCircleCenterAndThirdlineClosestPoint =
                    new Line(GetIntersectionPointExtended(A, B, p), p);
                var CenterMidPoint =
                    LineBetweenFirstCircleCenterAndThirdlineClosestPoint.GetPointAtDist(
                        LineBetweenFirstCircleCenterAndThirdlineClosestPoint.Length / 2);
                var LM_E_Radius = p.DistanceTo(CenterMidPoint);
                // LM_E_ is LM shifted by half the gap toward B, so it passes through
                // CenterMidPoint, and LM_E is B grown to reach that point.
                Line LM_E_ = GetOffsetLine(LM, LM_E_Radius, CenterMidPoint);
                var Radious2 = B.Center.DistanceTo(CenterMidPoint);
                Circle LM_E = new Circle(B.Center, B.Normal, Radious2);
                var dif = LM_E.Radius - B.Radius;
                // C is grown by the same amount dif that B grew, which keeps tangency when every
                // circle in the problem is changed by the same distance.
                Circle P_2 = new Circle(C.Center, C.Normal, Math.Abs(dif + C.Radius));
                var ddf = P_2.Radius;
                var ffd = C.Radius;

                // The inversion circle has radius 3 about CenterMidPoint; its size only scales the
                // inverted picture.
                Circle CenterMid = new Circle(CenterMidPoint, LM_E.Normal, 3);
                var trdd = GetIntersectionPointsExtended(LM_E, CenterMid);
                // LM_E passes through the inversion center, so its image is a line, namely the
                // chord through the two points it shares with the inversion circle, which stay
                // fixed under inversion.
                Line CC_E = new Line(trdd[0], trdd[1]);

                Line FirstPointsCLine = new Line(CenterMidPoint, C.Center);
                // FPB1 and FPB2 are the near and far points of the grown C on the line through the
                // inversion center and C's center; their inverses are the ends of a diameter of
                // C's image, so their midpoint and half-length give that image's center and
                // radius.
                Point3d FPB1 = GetIntersectionPointExtended(FirstPointsCLine, P_2, CenterMidPoint);
                Point3d FPB2 = GetIntersectionPointExtended(FirstPointsCLine, P_2, CenterMidPoint, false);
                Line FirstLineTemp = new Line(FPB1, FPB2);

                Point3d invertedPoint1 = GetInversionPoint(CenterMid, FPB2);
                Point3d invertedPoint2 = GetInversionPoint(CenterMid, FPB1);

                Line IBD = new Line(invertedPoint1, invertedPoint2);

                Point3d IBD_C = IBD.GetPointAtDist(IBD.Length / 2);
                var TempIBD_C = new Circle(IBD_C, C.Normal, IBD.Length / 2);

                // CC_E and LM_E_ are both perpendicular to A, so the image of the sought circle
                // lies between these parallel lines, centered on the midway line TempSecondLine,
                // with radius equal to half their spacing.
                Point3d CE_LM_IN = GetIntersectionPointExtended(A, CC_E);
                Point3d CE_FPB_IN = GetIntersectionPointExtended(A, LM_E_);
                Line TempSecondLineH = new Line(CE_LM_IN, CE_FPB_IN);
                Point3d TempSecondLineHMidPoint = TempSecondLineH.GetPointAtDist(TempSecondLineH.Length / 2);
                var TempSecondLineMidToPointRadius = CE_FPB_IN.DistanceTo(TempSecondLineHMidPoint);
                Line TempSecondLine =
                    GetOffsetLine(LM_E_, TempSecondLineMidToPointRadius, TempSecondLineHMidPoint);
                var distanceFromFirstCircle = CenterMidPoint.DistanceTo(TempSecondLineHMidPoint);
                // A circle touching the image of C from outside has its center at the image radius
                // plus its own radius from the image center, so the candidate centers are where
                // this circle meets the midway line.
                var Radius31 = TempIBD_C.Radius + distanceFromFirstCircle;
                Circle AcircleOnTempLINE = new Circle(IBD_C, C.Normal, Radius31);


                Point3d thirdCircleCenter = new Point3d();

                // IsBiger takes the candidate nearest the midpoint on A; otherwise the candidate
                // nearest FPB2 is used, which selects the other solution.
                if (IsBiger == true)
                {
                    thirdCircleCenter = GetIntersectionPoint(AcircleOnTempLINE, TempSecondLine, TempSecondLineHMidPoint);
                }
                else
                {
                    thirdCircleCenter = GetIntersectionPoint(AcircleOnTempLINE, TempSecondLine, FPB2);
                }

                Circle thirdCircleCC;
                thirdCircleCC = new Circle(thirdCircleCenter, C.Normal, distanceFromFirstCircle);


                // The segment is never added to the database, so its color has no visible effect;
                // it only carries the line through the inversion center used to find the image
                // circle's diameter ends.
                Line segment = new Line(CenterMidPoint, thirdCircleCenter);

                segment.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByLayer, 160);
                Point3d int1 = GetIntersectionPointExtended(segment, thirdCircleCC, CenterMidPoint, false);
                Point3d int2 = GetIntersectionPointExtended(segment, thirdCircleCC, CenterMidPoint, true);

                Line linep = new Line(int1, int2);

                // Inverting those diameter ends back gives a diameter of the solution circle,
                // whose midpoint is the final center.
                Point3d des = GetInversionPoint(CenterMid, int1);
                Point3d des2 = GetInversionPoint(CenterMid, int2);

                Line l444 = new Line(des, des2);

                Point3d mid444 = l444.GetPointAtDist(l444.Length / 2);
                // The radius is chosen so the final circle touches C: the center's distance to C's
                // center minus C's radius, taken as an absolute value.
                var radius444 = Math.Abs(mid444.DistanceTo(C.Center) - C.Radius);


                Circle final = new Circle(mid444, B.Normal, radius444);

                finalCircle = final;

                // The circle is appended and registered only when every step succeeds; the empty
                // catch then leaves finalCircle as a default Circle outside the database.
                acBlkTblRec.AppendEntity(finalCircle);

                ta.AddNewlyCreatedDBObject(finalCircle, true);
            }
            catch
            {

            }

            return finalCircle;
        }

        /// <summary>
        /// Offsets L1 by OffsetDistance on both sides and returns the copy whose unbounded
        /// extension passes nearer ClosestTo; on a tie the +OffsetDistance copy is returned.
        /// Neither copy is added to the database.
        /// </summary>
        public static Line GetOffsetLine(Line L1, double OffsetDistance, Point3d ClosestTo)
        {
            Line Fdf1 = new Line();
            Line[] FirstOFFsetResault = L1.GetOffsetCurves(OffsetDistance).OfType<Line>().ToArray();
            var Point1 = FirstOFFsetResault[0].GetClosestPointTo(ClosestTo, true);
            var Distance1 = Point1.DistanceTo(ClosestTo);
            Line Fdf2 = new Line();
            Line[] FirstOFFsetResault2 = L1.GetOffsetCurves(-OffsetDistance).OfType<Line>().ToArray();
            var Point2 = FirstOFFsetResault2[0].GetClosestPointTo(ClosestTo, true);
            var Distance2 = Point2.DistanceTo(ClosestTo);
            if (Distance2 < Distance1)
                return FirstOFFsetResault2[0];
            else
                return FirstOFFsetResault[0];
        }



        /// <summary>
        /// Returns the absolute perpendicular offset of Point from the alignment, so the result
        /// does not say which side it lies on.
        /// </summary>
        public static double GetDistanceFromTheAlignment(Alignment A, Point3d Point)
        {
            double sta = double.NaN, off = double.NaN;
            A.StationOffset(Point.X, Point.Y, ref sta, ref off);
            return Math.Abs(off);
        }

        /// <summary>
        /// Finds the station of PointOnMainAlignment on MainAlignment, then asks
        /// DistanceToAlignment for the distance from that station to OtherAlignment, returned as an
        /// absolute value; the paired station it reports is not used.
        /// </summary>
        public static double GetDistanceFromTheOtherAlignment(Alignment MainAlignment, Alignment OtherAlignment,
            Point3d PointOnMainAlignment)
        {
            double sta = double.NaN, off = double.NaN;
            MainAlignment.StationOffset(PointOnMainAlignment.X, PointOnMainAlignment.Y, ref sta,
                ref off);

            double dist = double.NaN, pairedStation = double.NaN;
            MainAlignment.DistanceToAlignment(sta, OtherAlignment, ref dist, ref pairedStation);
            return Math.Abs(dist);
        }
    }
}
