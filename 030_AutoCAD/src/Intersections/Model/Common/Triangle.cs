/*
 * Builds a small triangular island near an intersection as a feature line on a surface, drawing
 * construction geometry into Record and erasing it once the feature line exists. Both methods
 * follow the same path. They move the region point outward and build helper circles and offset
 * alignments from the curb arc A1 and line L1. They then locate a tip point and round it with a
 * 0.5 circle, draw two edges perpendicular to radii through the tip out to MRoadOffset, add a
 * closing edge, fillet the two far corners and hand six curves to CivilHelper.CreateFeatureLine.
 * Every entity is appended and registered in the caller's transaction ta, which must stay open and
 * be committed by the caller.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Intersections.Model.Settings;
using System;
using System.Collections.Generic;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;

namespace Intersections.Model.Common
{
    public class Triangle
    {

        /// <summary>
        /// Yüzey oluşturmak için nesneler
        /// </summary>
        /// <param name="MRoadOffset"></param>
        /// <param name="intersection"></param>
        /// <param name="A1"></param>
        /// <param name="L1"></param>
        /// <param name="PointInTheRegion"></param>
        /// <param name="ta"></param>
        /// <param name="Record"></param>
        public static ObjectId CreateTriangle(IntersectionSettings _Settings, Alignment MRoadOffset, Intersection intersection, Arc A1, Line L1, Point3d PointInTheRegion, Transaction ta, BlockTableRecord Record, bool IsAddNew, ObjectId OldTriangleID)
        {
            // Holds the default (null) ObjectId until CreateFeatureLine returns; if anything
            // throws before that call, the catch block returns it unchanged.
            ObjectId retVal = new ObjectId();

            var MainRoad = (Alignment)ta.GetObject(_Settings.MainAlignment, OpenMode.ForRead);

            // Declared outside the try so the catch block can erase whatever was created before a
            // failure; any still unassigned are passed to EraseEntites as null.
            Circle C1 = null;
            Circle C2 = null;
            Circle C3 = null;
            Alignment O1 = null;
            Alignment O2 = null;
            Arc A3 = null;
            Arc A4 = null;
            Arc A5 = null;
            Arc A6 = null;
            Line L2 = null;
            Line L3 = null;
            Line L4 = null;
            try
            {
                var InterSectionPoint = intersection.Location;

                var InterSectionPoint2 = intersection.Location;
                var Vector12 = InterSectionPoint2.GetVectorTo(PointInTheRegion);
                // Moves PointInTheRegion to twice its distance from the intersection along the
                // same direction, e.g. intersection (0,0) and point (3,4) give (6,8); every later
                // helper call receives this moved point.
                PointInTheRegion = InterSectionPoint.TransformBy(Matrix3d.Displacement(Vector12.MultiplyBy(2)));

                // Pist merkez çemberi
                C2 = new Circle(A1.Center, A1.Normal, A1.Radius + 6.5);
                Record.AppendEntity(C2);
                ta.AddNewlyCreatedDBObject(C2, true);

                // Sağa kıvrılınca iniş ankrajı
                C3 = new Circle(L1.EndPoint, L1.Normal, 5.5);
                Record.AppendEntity(C3);
                ta.AddNewlyCreatedDBObject(C3, true);

                // Offsets
                O1 = DropHelper.CreateOffsetLane(ta, MRoadOffset, PointInTheRegion, 3.25);
                O2 = DropHelper.CreateOffsetLane(ta, O1, PointInTheRegion, 25);

                // ZTemp noktası için
                var ztemp_circle = new Circle(C3.Center, C3.Normal, C3.Radius + 25);
                var ztemp = DropHelper.GetIntersectionPointExtended(O2, ztemp_circle, PointInTheRegion, true);

                // Gerçek Z noktası
                var Z_Inside = new Circle(ztemp, C3.Normal, 25);
                // Z1 and Z2 are where that circle meets O1 and C3, and A3 is the radius 25 arc
                // between them around ztemp.
                var Z1 = DropHelper.GetIntersectionPointExtended(Z_Inside, O1, PointInTheRegion, true);
                var Z2 = DropHelper.GetIntersectionPointExtended(Z_Inside, C3, ztemp, true);

                A3 = CivilHelper.CreateArc(ta, Record, Z1, Z2, ztemp, 25, PointInTheRegion);

                //Çoklama
                var C2_X = DropHelper.GetIntersectionPointExtended(new Circle(A3.Center, A3.Normal, A3.Radius + 6), C2, PointInTheRegion, true);
                C1 = new Circle(C2_X, C2.Normal, 0.5);
                Record.AppendEntity(C1);
                ta.AddNewlyCreatedDBObject(C1, true);

                // L0 is the radius of A1 through the tip. Its crossing with C1 is 0.5 from C2_X,
                // and turning that 0.5 vector by 90 degrees gives a point 0.5 along the tangent,
                // so L2 starts on C1 perpendicular to the radius.
                var L0 = new Line(C2.Center, C2_X);
                var L0_L1_FIRST_POINT = DropHelper.GetIntersectionPoint(L0, C1);
                var vector_L0L1 = L0_L1_FIRST_POINT.GetVectorTo(C2_X);
                var Vector_L0_L1_Rotated = vector_L0L1.RotateBy(Math.PI / 2, L0.Normal);
                var rotated_L0_L1_Point1 = L0_L1_FIRST_POINT.TransformBy(Matrix3d.Displacement(Vector_L0_L1_Rotated));

                L2 = new Line(L0_L1_FIRST_POINT, rotated_L0_L1_Point1);
                var rotated_L0_L1_Point1_IN = DropHelper.GetIntersectionPointExtended(L2, MRoadOffset, PointInTheRegion, true);
                // Replaces L2's end with its extended crossing of MRoadOffset so the side edge
                // reaches the road offset.
                L2.EndPoint = rotated_L0_L1_Point1_IN;
                Record.AppendEntity(L2);
                ta.AddNewlyCreatedDBObject(L2, true);

                // Same construction for the second side edge, using the radius from A3's center
                // through the tip instead of A1's.
                var L1_L1_SECOND_POINT = DropHelper.GetIntersectionPoint(new Line(A3.Center, C2_X), C1);
                var Vector_L1L1 = L1_L1_SECOND_POINT.GetVectorTo(C2_X);
                var Vector_L1_L1_Rotated = Vector_L1L1.RotateBy(Math.PI / 2, L0.Normal);
                var rotated_L1_L1_Point1 = L1_L1_SECOND_POINT.TransformBy(Matrix3d.Displacement(Vector_L1_L1_Rotated));

                L3 = new Line(L1_L1_SECOND_POINT, rotated_L1_L1_Point1);
                Record.AppendEntity(L3);
                ta.AddNewlyCreatedDBObject(L3, true);

                // L3 is already in the database, so its end is changed on the registered entity.
                var rotated_L1_L1_Point1_OUT = DropHelper.GetIntersectionPointExtended(L3, MRoadOffset, PointInTheRegion, true);
                L3.EndPoint = rotated_L1_L1_Point1_OUT;

                // Straight closing edge between the points where L2 and L3 meet MRoadOffset; it
                // shares their endpoints, so the fillets can join them.
                L4 = new Line(rotated_L0_L1_Point1_IN, rotated_L1_L1_Point1_OUT);
                Record.AppendEntity(L4);
                ta.AddNewlyCreatedDBObject(L4, true);


                // Fillets the two far corners with radius 0.5, passing C2_X as the reference
                // point; L4's start and end are swapped between the two calls.
                A4 = DropHelper.CreateFilletOFTwoLines(ta, Record, L3, L4, 0.5, C2_X);
                L4.ReverseCurve();
                A5 = DropHelper.CreateFilletOFTwoLines(ta, Record, L2, L4, 0.5, C2_X);

                // Arc of radius 0.5 around C2_X between the start points of L3 and L2, both on C1,
                // closing the tip; C3.Center is passed as the reference point.
                A6 = CivilHelper.CreateArc(ta, Record, L3.StartPoint, L2.StartPoint, C2_X, 0.5, C3.Center);

                // Tip arc, both corner fillets and the three edges, passed with L1's normal and
                // the layer, surface and old triangle ids from the settings.
                var FeatureCreateList = new List<Curve>();
                FeatureCreateList.Add(A6);
                FeatureCreateList.Add(A5);
                FeatureCreateList.Add(A4);
                FeatureCreateList.Add(L3);
                FeatureCreateList.Add(L2);
                FeatureCreateList.Add(L4);

                retVal = CivilHelper.CreateFeatureLine(ta, Record, FeatureCreateList, L1.Normal, _Settings.layerID, _Settings.SurfaceID, OldTriangleID, IsAddNew);

                // Temizleme
                var erase_List = new List<Entity>();

                erase_List.Add(C1);
                erase_List.Add(C2);
                erase_List.Add(C3);
                erase_List.Add(O1);
                erase_List.Add(O2);
                erase_List.Add(A3);
                erase_List.Add(A6);
                erase_List.Add(A5);
                erase_List.Add(A4);
                erase_List.Add(L3);
                erase_List.Add(L2);
                erase_List.Add(L4);
                CivilHelper.EraseEntites(erase_List);

                return retVal;
            }
            catch
            {
                // On any exception the same entities are erased and retVal is returned, so
                // failures surface only as a null id when they happen before CreateFeatureLine
                // returns.
                var erase_List = new List<Entity>();
                erase_List.Add(C1);
                erase_List.Add(C2);
                erase_List.Add(C3);
                erase_List.Add(O1);
                erase_List.Add(O2);
                erase_List.Add(A3);
                erase_List.Add(A6);
                erase_List.Add(A5);
                erase_List.Add(A4);
                erase_List.Add(L3);
                erase_List.Add(L2);
                erase_List.Add(L4);
                CivilHelper.EraseEntites(erase_List);
                return retVal;
            }
        }

        /// <summary>
        /// Variant in which the tip lies where an offset of MRoadOffset at distance length meets
        /// C2. The first side edge follows the radius from the center of an arc tangent to a guide
        /// line, A1_C and C3, and the second follows A1's radius.
        /// </summary>
        public static ObjectId CreateTriangleWithLength(IntersectionSettings _Settings, Alignment MRoadOffset, Intersection intersection, double length, Arc A1, Line L1, Point3d PointInTheRegion, Transaction ta, BlockTableRecord Record, bool IsAddNew, ObjectId OldTriangleID)
        {
            ObjectId retVal = new ObjectId();

            var MainRoad = (Alignment)ta.GetObject(_Settings.MainAlignment, OpenMode.ForRead);

            Circle C1 = null;
            Circle C2 = null;
            Circle C3 = null;
            Alignment O1 = null;
            Alignment O2 = null;
            Arc A3 = null;
            Arc A4 = null;
            Arc A5 = null;
            Arc A6 = null;
            Line L2 = null;
            Line L3 = null;
            Line L4 = null;
            Line L5 = null;
            Circle A1_C = null;
            Circle C3_A1 = null;
            Alignment O3 = null;
            Line L6 = null;
            Line L7 = null;
            try
            {
                var InterSectionPoint = intersection.Location;

                var InterSectionPoint2 = intersection.Location;
                var Vector12 = InterSectionPoint2.GetVectorTo(PointInTheRegion);
                // Same outward move of PointInTheRegion as in CreateTriangle.
                PointInTheRegion = InterSectionPoint.TransformBy(Matrix3d.Displacement(Vector12.MultiplyBy(2)));

                // Pist merkez çemberi
                C2 = new Circle(A1.Center, A1.Normal, A1.Radius + 6.5);
                Record.AppendEntity(C2);
                ta.AddNewlyCreatedDBObject(C2, true);

                // Sağa kıvrılınca iniş ankrajı
                C3 = new Circle(L1.EndPoint, L1.Normal, 5.5);
                Record.AppendEntity(C3);
                ta.AddNewlyCreatedDBObject(C3, true);

                // Offsets
                O1 = DropHelper.CreateOffsetLane(ta, MRoadOffset, PointInTheRegion, 3.25);
                // With length 15 the tip first_point lies on the offset 15 from MRoadOffset and on
                // C2, 6.5 outside A1.
                O3 = DropHelper.CreateOffsetLane(ta, MRoadOffset, PointInTheRegion, length);

                // First Point
                var first_point = DropHelper.GetIntersectionPoint(O3, C2, PointInTheRegion, true);

                //Çoklama
                C1 = new Circle(first_point, C2.Normal, 0.5);
                Record.AppendEntity(C1);
                ta.AddNewlyCreatedDBObject(C1, true);

                //A1_C noktası için
                A1_C = new Circle(first_point, C2.Normal, C1.Radius + 5.5);
                Record.AppendEntity(A1_C);
                ta.AddNewlyCreatedDBObject(A1_C, true);

                double station1 = double.NaN;
                double offset1 = double.NaN;
                // Projects the intersection location onto O1 by station, takes the point at that
                // station with zero offset, and takes FarestPoint at distance 40 along O1 from it;
                // L6 between them is the guide line for the tangent arc.
                O1.StationOffset(intersection.Location.X, intersection.Location.Y, ref station1, ref offset1);

                double x2 = double.NaN;
                double y2 = double.NaN;
                O1.PointLocation(station1, 0.0d, ref x2, ref y2);

                var NewPointStart = new Point3d(x2, y2, 0);
                var FarestPoint = DropHelper.GetPointAtDistance(O1, NewPointStart, 40, PointInTheRegion);

                L6 = new Line(NewPointStart, FarestPoint);
                Record.AppendEntity(L6);
                ta.AddNewlyCreatedDBObject(L6, true);

                // C3 merkezli yay
                C3_A1 = DropHelper.GetArcTangentToALineAndTwoCircles(ta, Record, L6, A1_C, C3, true);

                L3 = new Line(C3_A1.Center, first_point);

                Record.AppendEntity(L3);
                ta.AddNewlyCreatedDBObject(L3, true);

                // As in CreateTriangle, the C1 crossing plus a 90 degree turn gives side edge L4
                // perpendicular to L3, which is then extended to MRoadOffset.
                var L5_L1_SECOND_POINT = DropHelper.GetIntersectionPoint(L3, C1);
                var Vector_L5L1 = L5_L1_SECOND_POINT.GetVectorTo(first_point);
                var Vector_L5_L1_Rotated = Vector_L5L1.RotateBy(Math.PI / 2, L3.Normal);
                var rotated_L5_L1_Point1 = L5_L1_SECOND_POINT.TransformBy(Matrix3d.Displacement(Vector_L5_L1_Rotated));

                L4 = new Line(L5_L1_SECOND_POINT, rotated_L5_L1_Point1);
                Record.AppendEntity(L4);
                ta.AddNewlyCreatedDBObject(L4, true);

                var rotated_L5_L1_Point1_OUT = DropHelper.GetIntersectionPointExtended(L4, MRoadOffset, PointInTheRegion, true);
                L4.EndPoint = rotated_L5_L1_Point1_OUT;

                // L2 runs from A1's center to the tip and then starts at its C1 crossing; L7,
                // perpendicular to it, is the second side edge, also extended to MRoadOffset.
                L2 = new Line(C2.Center, first_point);
                Record.AppendEntity(L2);
                ta.AddNewlyCreatedDBObject(L2, true);

                var ZL_Start_POINT = DropHelper.GetIntersectionPoint(L2, C1);
                L2.StartPoint = ZL_Start_POINT;
                var Vector_L6 = ZL_Start_POINT.GetVectorTo(first_point);
                var Vector_L6_Rotated = Vector_L6.RotateBy(Math.PI / 2, L2.Normal);
                var rotated_L6_Point1 = ZL_Start_POINT.TransformBy(Matrix3d.Displacement(Vector_L6_Rotated));

                L7 = new Line(ZL_Start_POINT, rotated_L6_Point1);
                Record.AppendEntity(L7);
                ta.AddNewlyCreatedDBObject(L7, true);

                var rotated_L6_Point1_OUT = DropHelper.GetIntersectionPointExtended(L7, MRoadOffset, PointInTheRegion, true);
                L7.EndPoint = rotated_L6_Point1_OUT;

                // Closing edge between the MRoadOffset ends of L4 and L7.
                L5 = new Line(rotated_L5_L1_Point1_OUT, rotated_L6_Point1_OUT);
                Record.AppendEntity(L5);
                ta.AddNewlyCreatedDBObject(L5, true);


                // Fillets the far corners with radius 0.5 around the tip reference, swapping L5's
                // ends between calls, then closes the tip with a radius 0.5 arc around first_point
                // from L7's start to L4's start.
                A4 = DropHelper.CreateFilletOFTwoLines(ta, Record, L7, L5, 0.5, first_point);
                L5.ReverseCurve();
                A5 = DropHelper.CreateFilletOFTwoLines(ta, Record, L4, L5, 0.5, first_point);

                A6 = CivilHelper.CreateArc(ta, Record, L7.StartPoint, L4.StartPoint, first_point, 0.5, C3.Center);

                var FeatureCreateList = new List<Curve>();
                FeatureCreateList.Add(A6);
                FeatureCreateList.Add(A5);
                FeatureCreateList.Add(A4);
                FeatureCreateList.Add(L7);
                FeatureCreateList.Add(L4);
                FeatureCreateList.Add(L5);

                retVal = CivilHelper.CreateFeatureLine(ta, Record, FeatureCreateList, L1.Normal, _Settings.layerID, _Settings.SurfaceID, OldTriangleID, IsAddNew);

                // Temizleme
                var erase_List = new List<Entity>();

                erase_List.Add(C1);
                erase_List.Add(C2);
                erase_List.Add(C3);
                erase_List.Add(O1);
                erase_List.Add(O2);
                erase_List.Add(A3);
                erase_List.Add(A6);
                erase_List.Add(A5);
                erase_List.Add(A4);
                erase_List.Add(L7);
                erase_List.Add(L4);
                erase_List.Add(L5);
                erase_List.Add(L3);
                erase_List.Add(C3_A1);
                erase_List.Add(A1_C);
                erase_List.Add(O3);
                erase_List.Add(L6);
                erase_List.Add(L2);
                CivilHelper.EraseEntites(erase_List);

                return retVal;
            }
            catch
            {
                // On failure the same list is erased and retVal is returned, a null id unless
                // CreateFeatureLine had already returned.
                var erase_List = new List<Entity>();
                erase_List.Add(C1);
                erase_List.Add(C2);
                erase_List.Add(C3);
                erase_List.Add(O1);
                erase_List.Add(O2);
                erase_List.Add(A3);
                erase_List.Add(A6);
                erase_List.Add(A5);
                erase_List.Add(A4);
                erase_List.Add(L7);
                erase_List.Add(L4);
                erase_List.Add(L5);
                erase_List.Add(L3);
                erase_List.Add(C3_A1);
                erase_List.Add(A1_C);
                erase_List.Add(O3);
                erase_List.Add(L6);
                erase_List.Add(L2);
                CivilHelper.EraseEntites(erase_List);
                return retVal;
            }
        }
    }
}
