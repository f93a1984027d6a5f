/*
 * Helpers for an AutoCAD plugin that picks a layout viewport, reports whether the editor is in
 * model space, on layout paper or inside a viewport, and builds grid geometry for that viewport.
 * GetOffsetLinesNew is the main geometry routine: it shifts a reference line step by step and,
 * through MovePointsToextreem and GetIntersectionPointsSameDirection, clips each copy to the
 * viewport boundary polyline. The intersection helpers return Point3d.Origin or an empty
 * collection instead of throwing, and callers test for that result. Creation helpers append to a
 * space record and register with the caller's transaction, which must be committed by the caller.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;
using System;
using System.Collections.Generic;
using ViewPortLabeling.Linking;
using ViewPortLabeling.Model;
using ViewPortLabeling.Properties;

namespace ViewPortLabeling.Helpers
{
    public partial class CivilHelper
    {
        /// <summary>
        /// Prompts for exactly one viewport entity, where DXF group code 0 filters on the entity
        /// type name; a cancelled or failed prompt yields a null ObjectId, so callers must check
        /// IsNull before opening it.
        /// </summary>
        public static ObjectId GetViewPortSelection()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            PromptSelectionOptions selOpt = new PromptSelectionOptions();
            selOpt.MessageForAdding = "\n" + Resources.PickViewPort + ":  ";
            selOpt.SelectEverythingInAperture = true;
            selOpt.SingleOnly = true;
            SelectionFilter filter = new SelectionFilter(new[] { new TypedValue(0, "VIEWPORT") });
            PromptSelectionResult sns = ed.GetSelection(selOpt, filter);
            if (sns.Status != PromptStatus.OK)
                return new ObjectId();
            return sns.Value[0].ObjectId;
        }

        /// <summary>
        /// Inserts the grid block at origin in the given space and then sets its rotation to
        /// twistAngle in radians; paperSpace must be open for write and the caller's transaction
        /// owns the new reference.
        /// </summary>
        public static ObjectId AddGridBlock(Point3d origin, double twistAngle, ObjectId blockId, BlockTableRecord paperSpace, Transaction ta)
        {
            BlockReference bc = new BlockReference(origin, blockId);
            paperSpace.AppendEntity(bc);
            ta.AddNewlyCreatedDBObject(bc, true);
            bc.Rotation = twistAngle;
            return bc.ObjectId;
        }

        /// <summary>
        /// The returned Line is still open in the caller's transaction, so it can be edited further
        /// before the commit.
        /// </summary>
        public static Line AddScaleLine(Point3d startPoint, Point3d endPoint, BlockTableRecord paperSpace, Transaction ta)
        {
            var line = new Line(startPoint, endPoint);
            paperSpace.AppendEntity(line);
            ta.AddNewlyCreatedDBObject(line, true);
            return line;
        }
        /// <summary>
        /// TileMode is true while the model tab is active, so any layout, whether on paper or
        /// inside a viewport, returns false here.
        /// </summary>
        public static bool IsInModel()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            if (db.TileMode)
            {
                return true;
            }
            return false;
        }
        public static bool IsInLayout()
        {
            return !IsInModel();
        }
        public static bool IsInLayoutPaper()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            //--if Model space
            if (db.TileMode) return false;
            //--if we are docked in left side of layout
            if (db.PaperSpaceVportId == ObjectId.Null) return false;
            //--if mouse is in empty space of layout
            if (ed.CurrentViewportObjectId == ObjectId.Null) return false;
            //--if mouse is docked in left side of layout
            if (ed.CurrentViewportObjectId == db.PaperSpaceVportId) return true;
            //--else must be in layout viewport
            return false;
        }
        /// <summary>
        /// True only when a layout is active and the current viewport is not the paper space one,
        /// meaning the editor is working inside a floating viewport.
        /// </summary>
        public static bool IsInLayoutViewport()
        {
            return IsInLayout() && !IsInLayoutPaper();
        }
        /// <summary>
        /// Returns the crossings of the infinitely extended axis with region that lie ahead of the
        /// axis start, in the start-to-end direction; points behind the start are dropped, and any
        /// exception yields an empty list.
        /// </summary>
        public static List<Point3d> GetIntersectionPointsSameDirection(Line axis, Entity region)
        {
            try
            {
                Point3d reference = axis.StartPoint;
                Vector3d refVector = reference.GetVectorTo(axis.EndPoint);
                Vector3d refNormal = refVector.GetNormal();
                Point3dCollection intersections = new Point3dCollection();
                // ExtendThis treats the axis as unbounded, so crossings beyond its current
                // endpoints are found too.
                axis.IntersectWith(region, Intersect.ExtendThis, intersections, IntPtr.Zero, IntPtr.Zero);
                List<Point3d> result = new List<Point3d>();
                foreach (Point3d i in intersections)
                {
                    reference = axis.StartPoint;
                    refVector = reference.GetVectorTo(i);
                    refVector = refVector.GetNormal();
                    // Direction is compared on unit vectors with the global tolerance, so only the
                    // side of the start matters, not the distance from it.
                    if (refVector.IsEqualTo(refNormal)) result.Add(i);
                }
                return result;
            }
            catch
            {
                return new List<Point3d>();
            }
        }
        /// <summary>
        /// Point3d.Origin stands for "no intersection", both when nothing is found and when
        /// IntersectWith throws; only the first crossing is returned.
        /// </summary>
        public static Point3d GetIntersectionPoint(Entity E1, Entity E2)
        {
            try
            {
                Point3dCollection intersectionpoints = new Point3dCollection();
                E1.IntersectWith(E2, Intersect.ExtendThis, intersectionpoints, IntPtr.Zero, IntPtr.Zero);
                if (intersectionpoints.Count > 0) return intersectionpoints[0];
                else return Point3d.Origin;
            }
            catch
            {
                return Point3d.Origin;
            }
        }
        /// <summary>
        /// Same as the overload above, but both entities are kept at their real extents, so a
        /// crossing only on an extension is not counted.
        /// </summary>
        public static Point3d GetIntersectionPointNoExtend(Entity E1, Entity E2)
        {
            try
            {
                Point3dCollection intersectionpoints = new Point3dCollection();
                E1.IntersectWith(E2, Intersect.OnBothOperands, intersectionpoints, IntPtr.Zero, IntPtr.Zero);
                if (intersectionpoints.Count > 0) return intersectionpoints[0];
                else return Point3d.Origin;
            }
            catch
            {
                return Point3d.Origin;
            }
        }
        /// <summary>
        /// Returns every crossing with E1 extended, or an empty collection when there are none or
        /// an error occurs.
        /// </summary>
        public static Point3dCollection GetAllIntersectionPoint(Entity E1, Entity E2)
        {
            try
            {
                Point3dCollection intersectionpoints = new Point3dCollection();
                E1.IntersectWith(E2, Intersect.ExtendThis, intersectionpoints, IntPtr.Zero, IntPtr.Zero);
                if (intersectionpoints.Count > 0) return intersectionpoints;
                else return new Point3dCollection();
            }
            catch
            {
                return new Point3dCollection();
            }
        }
        /// <summary>
        /// Lets the caller choose the extension mode; used by GetOffsetLinesNew with ExtendThis.
        /// </summary>
        public static Point3d GetIntersectionPoint(Entity E1, Entity E2, Intersect type)
        {
            try
            {
                Point3dCollection intersectionpoints = new Point3dCollection();
                E1.IntersectWith(E2, type, intersectionpoints, IntPtr.Zero, IntPtr.Zero);
                if (intersectionpoints.Count > 0) return intersectionpoints[0];
                else return Point3d.Origin;
            }
            catch
            {
                return Point3d.Origin;
            }
        }
        /// <summary>
        /// Clips or stretches LineToExtend onto region while keeping its direction: with two
        /// forward crossings it spans them, for example for a line from (0,0) to (1,0) with
        /// crossings (10,0) then (3,0), the reversed test vector gives start (3,0) and end (10,0).
        /// </summary>
        public static void MovePointsToextreem(Line LineToExtend, Entity LineToIntersect)
        {
            List<Point3d> inpoints = GetIntersectionPointsSameDirection(LineToExtend, LineToIntersect);
            Vector3d refvector = LineToExtend.StartPoint.GetVectorTo(LineToExtend.EndPoint);
            Vector3d refnormal = refvector.GetNormal();
            if (inpoints.Count == 2)
            {
                Point3d P1 = inpoints[0];
                Point3d P2 = inpoints[1];
                Vector3d testVector = P1.GetVectorTo(P2);
                testVector = testVector.GetNormal();
                if (testVector.IsEqualTo(refnormal))
                {
                    LineToExtend.StartPoint = P1;
                    LineToExtend.EndPoint = P2;
                }
                else
                {
                    LineToExtend.StartPoint = P2;
                    LineToExtend.EndPoint = P1;
                }
            }
            else if (inpoints.Count == 1)
            {
                // With a single forward crossing only the end moves, so the original start stays
                // in place.
                LineToExtend.EndPoint = inpoints[0];
            }
            else
            {
                // Zero or more than two forward crossings throw, which GetOffsetLinesNew catches
                // to end its loop.
                throw new Exception("No Intersection points found");
            }
        }
        /// <summary>
        /// Collects untrimmed parallel copies of referenceLine at offsetdistance, 2×offsetdistance
        /// and so on, to one side chosen by IsPositve, until the first copy whose extended line no
        /// longer meets region; that copy is not returned.
        /// </summary>
        public static List<Line> OffsetLinesWithoutTrim(Line referenceLine, double offsetdistance, Polyline region, bool IsPositve)
        {
            List<Line> offsetLines = new List<Line>();

            //offset
            double offsetTotal = offsetdistance;
            bool looper = true;
            while (looper)
            {
                //offset lines
                DBObjectCollection offsetres = new DBObjectCollection();
                if (IsPositve == false)
                {
                    offsetres = referenceLine.GetOffsetCurves(-offsetTotal);
                }
                else
                {
                    offsetres = referenceLine.GetOffsetCurves(offsetTotal);
                }
                // Only the first curve from GetOffsetCurves is used and it is cast to Line, which
                // holds for a Line source.
                Line offsetLine = (Line)offsetres[0];
                //Check Line for intersection
                if (GetIntersectionPoint(offsetLine, region) == Point3d.Origin)
                {
                    looper = false;
                }
                else
                {
                    offsetTotal += offsetdistance;
                    offsetLines.Add(offsetLine);
                }
            }
            return offsetLines;
        }
        /// <summary>
        /// Midpoint of the box on each axis, for example min (0,0,0) and max (10,4,0) give (5,2,0).
        /// </summary>
        public static Point3d GetGeometricCenter(Extents3d ext)
        {
            return new Point3d((ext.MaxPoint.X + ext.MinPoint.X) / 2d, (ext.MaxPoint.Y + ext.MinPoint.Y) / 2d, (ext.MaxPoint.Z + ext.MinPoint.Z) / 2d);
        }

        /// <summary>
        /// Builds grid lines parallel to referenceline across vpBoundary, starting at the reference
        /// position itself (offset 0) and stepping griddistance each pass; each copy that crosses
        /// the boundary is clipped to it and returned without being added to the drawing.
        /// </summary>
        public static List<Line> GetOffsetLinesNew(double griddistance, Line referenceline, Polyline vpBoundary, bool IsVertical, Transaction tr, BlockTableRecord curSpace, double Max)
        {
            // A quarter turn clockwise for vertical grids and counterclockwise for horizontal
            // ones, turning the line direction into the offset direction.
            var angle = -1.5707963267948966;
            if (IsVertical == false) angle = 1.5707963267948966;
            List<Line> result = new List<Line>();
            bool looper = true;
            double offsetTotal = 0;
            var refPoint = referenceline.GetPointAtDist(referenceline.Length / 2);
            var hasIntersection = false;
            while (looper)
            {
                var _cLine = new Line(referenceline.StartPoint, referenceline.EndPoint);
                // The direction comes from the midpoint to the end of the reference line, so its
                // length does not matter once normalised.
                var referenceVector = refPoint.GetVectorTo(referenceline.EndPoint).RotateBy(angle, Vector3d.ZAxis);
                var offsetVector = referenceVector.GetNormal().MultiplyBy(offsetTotal);
                _cLine.TransformBy(Matrix3d.Displacement(offsetVector));

                var ip = GetIntersectionPoint(_cLine, vpBoundary, Intersect.ExtendThis);
                if (IsVertical)
                {
                    // Stops once both ends lie past Max on X (vertical) or Y (horizontal) and the
                    // extended copy misses the boundary, so a copy beyond Max still keeps the loop
                    // going while it intersects.
                    if (_cLine.StartPoint.X > Max)
                    {
                        if (_cLine.EndPoint.X > Max && ip == Point3d.Origin)
                        {
                            looper = false;
                            continue;
                        }
                    }
                }
                if (IsVertical == false)
                {
                    if (_cLine.StartPoint.Y > Max)
                    {
                        if (_cLine.EndPoint.Y > Max && ip == Point3d.Origin)
                        {
                            looper = false;
                            continue;
                        }
                    }
                }

                offsetTotal += griddistance;
                if (ip != Point3d.Origin)
                {
                    try
                    {
                        // A failed clip, for example no forward crossing, ends the whole loop
                        // rather than skipping this copy.
                        MovePointsToextreem(_cLine, vpBoundary);
                        result.Add(_cLine);
                        hasIntersection = true;
                    }
                    catch
                    {
                        looper = false;
                    }
                }
                else
                {
                    // The first miss after any hit ends the loop, since later offsets move further
                    // away from the boundary; misses before the first hit are skipped.
                    if (hasIntersection) looper = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Parses a hexadecimal handle, for example "1A3" gives 419, and returns its id only when
        /// IsViewPort accepts it; bad text or an unknown handle is caught and gives a null
        /// ObjectId.
        /// </summary>
        public static ObjectId GetObjectIdFromHandle(string handleString)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            try
            {
                long num = Convert.ToInt64(handleString, 16);
                Handle handle = new Handle(num);
                ObjectId Id = db.GetObjectId(false, handle, 0);
                if (IsViewPort(Id))
                    return Id;
                return new ObjectId();
            }
            catch
            {
                return new ObjectId();
            }
        }
    }
    public static class Extensionmethods
    {
        /// <summary>
        /// Builds a temporary MPolygon from the polyline and treats the point as inside when
        /// exactly one loop contains it; the MPolygon is disposed after the test.
        /// </summary>
        public static bool IsPointInside(this Polyline pline, Point3d point)
        {
            double tolerance = Tolerance.Global.EqualPoint;

            using (MPolygon mPolygon = new MPolygon())
            {
                mPolygon.AppendLoopFromBoundary(pline, true, tolerance);
                IntegerCollection containment = mPolygon.IsPointInsideMPolygon(point, tolerance);
                return containment.Count == 1;
            }
        }
    }
}
