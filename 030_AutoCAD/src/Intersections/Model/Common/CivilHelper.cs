/*
 * Static helpers for Civil 3D intersection drawings: finding intersections and their curb return
 * alignments by name, converting radians to gon, and turning a set of touching lines and arcs into
 * a feature line. CreateFeatureLine calls CreatePolylineFromCurves, which chains the curves end to
 * end into a temporary polyline and uses BulgeFromCurve to carry each arc's curvature. The feature
 * line is built from that polyline, optionally given a layer and surface elevations, and the
 * polyline is then erased. Methods that add objects need the caller's transaction and a block
 * table record open for write, and none of them commits.
 */
using AcApplication = Autodesk.AutoCAD.ApplicationServices.Application;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Internal;
using System.Windows.Forms;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Windows;
using Microsoft.Win32;
using System.IO;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Intersections.Model.ExtendedData;
using Cad = Autodesk.AutoCAD.ApplicationServices.Application;
using Intersections.Model.Properties;
using Autodesk.Civil;
using Entity = Autodesk.Civil.DatabaseServices.Entity;
using Alignment = Autodesk.Civil.DatabaseServices.Alignment;

namespace Intersections.Model.Common
{
    public partial class CivilHelper
    {



        /// <summary>
        /// Scans every intersection id in the working database, which need not be the transaction's
        /// database, and returns the first whose name matches exactly (case-sensitive). Returns a
        /// null ObjectId when nothing matches.
        /// </summary>
        public static ObjectId GetIntersectionIdByName(Transaction ta,string Name)
        {
            ObjectId id = new ObjectId();

            foreach (ObjectId<Intersection> oi in HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Intersection>())
            {
                Intersection curb_intersection = (Intersection)ta.GetObject(oi, OpenMode.ForRead);

                if (Name == curb_intersection.Name)
                {
                    return (ObjectId)oi;
                }
            }
            return id;
        }

        /// <summary>
        /// Returns the curb return alignment id of the first region whose alignment has this name.
        /// Regions whose alignment cannot be opened are skipped by the empty catch. Returns a null
        /// ObjectId when nothing matches.
        /// </summary>
        public static ObjectId GetCurbAlignmentByName(Transaction ta, ObjectId intersectionID, string Name)
        {
            ObjectId id = new ObjectId();

            Intersection intersection = (Intersection)ta.GetObject(intersectionID, OpenMode.ForRead);

            foreach (IntersectionRegion ir in intersection.IntersectionRegions)
            {
                try
                {
                    Autodesk.Civil.DatabaseServices.Alignment curb_alignment = (Alignment)ta.GetObject(ir.CurbReturnAlignmentId, OpenMode.ForRead);
                    if (curb_alignment.Name == Name)
                    {
                        return ir.CurbReturnAlignmentId;
                    }

                }
                catch { }
            }
            return id;
        }
        /// <summary>
        /// Converts to degrees, then multiplies by about 400/360 and rounds to three decimals; for
        /// example, π/2 gives 90 degrees, which becomes 100.000.
        /// </summary>
        public static double ConvertToGon(double Radian)
        {
            var angle = 180 / Math.PI * Radian;
            return Math.Round(1.1111111111 * angle, 3);
        }

        /// <summary>
        /// Requires at least one curve, because cvs[0] is read unconditionally. It consumes the
        /// list, removing each curve it links. Points are compared for exact equality, so the
        /// curves must share endpoints.
        /// </summary>
        public static Polyline CreatePolylineFromCurves(Transaction ta, BlockTableRecord Brecord, List<Curve> cvs, Autodesk.AutoCAD.Geometry.Plane pl)
        {
            Polyline pl2 = new Polyline();

            Curve c1 = cvs[0];
            // The first curve is walked from start to end, so its bulge is never negated.
            pl2.AddVertexAt(pl2.NumberOfVertices, c1.StartPoint.Convert2d(pl), BulgeFromCurve(c1, false), 0, 0);
            pl2.AddVertexAt(pl2.NumberOfVertices, c1.EndPoint.Convert2d(pl), 0, 0, 0);
            cvs.Remove(c1);
            Point3d _curPoint = c1.EndPoint;
            // Holds the count before each pass. The loop stops once a pass links no curve, because
            // the count no longer drops below it.
            int sikle_Protection = (cvs.Count + 1);

            while (cvs.Count > 0 && cvs.Count < sikle_Protection)
            {
                sikle_Protection = cvs.Count;
                foreach (Curve cv in cvs)
                {
                    if (cv.StartPoint == _curPoint || cv.EndPoint == _curPoint)
                    {

                        //bulge is positive for counterclockwise polylines and negative for clockwise polylines
                        double endPointbulge = BulgeFromCurve(cv, cv.EndPoint == _curPoint);
                        // The bulge belongs to the vertex where the segment starts. It is negated
                        // when the curve is walked from its end back to its start.
                        pl2.SetBulgeAt(pl2.NumberOfVertices - 1, endPointbulge);
                        if (cv.StartPoint == _curPoint)
                        {
                            _curPoint = cv.EndPoint;
                        }
                        else
                        {
                            _curPoint = cv.StartPoint;
                        }
                        pl2.AddVertexAt(pl2.NumberOfVertices, _curPoint.Convert2d(pl), 0, 0, 0);
                        cvs.Remove(cv);
                        break;
                    }
                }
            }

            // Holds when every curve was linked. If chaining stalled, the polyline is returned
            // untransformed and never added to the database.
            if (cvs.Count < sikle_Protection)
            {
                // Vertices were projected into the plane's 2D coordinates, so this maps them back
                // to world space.
                pl2.TransformBy(Matrix3d.PlaneToWorld(pl));
                Brecord.AppendEntity(pl2);
                ta.AddNewlyCreatedDBObject(pl2, true);
            }
            return pl2;
        }

        /// <summary>
        /// Lines and other non-arc curves give a bulge of 0. For an arc, the bulge is tan(sweep/4);
        /// a half circle from 0 to π gives tan(π/4) = 1.
        /// </summary>
        private static double BulgeFromCurve(Curve cv, bool clockwise)
        {
            double bulge = 0.0;
            Autodesk.AutoCAD.DatabaseServices.Arc arc = cv as Autodesk.AutoCAD.DatabaseServices.Arc;
            if (arc != null)
            {
                double startAngle;
                // Takes 2π off the start angle when the arc crosses angle zero. For example, start
                // 3π/2 and end π/2 become -π/2 to π/2, a sweep of π.
                if (arc.StartAngle > arc.EndAngle)
                {
                    //the bulge term of the DXF polyline notation is based on the start angle of the arc is less than the end angle
                    startAngle = arc.StartAngle - 2 * 4 * Math.Atan(1);
                }
                else
                { startAngle = arc.StartAngle; }
                bulge = Math.Tan((arc.EndAngle - startAngle) / 4);
                if (clockwise) { bulge = -bulge; }
            }
            return bulge;
        }

        /// <summary>
        /// Null entries are skipped. Every other entity must already be open for write in a
        /// transaction, or Erase fails.
        /// </summary>
        public static void EraseEntites(List<Autodesk.AutoCAD.DatabaseServices.Entity> Entities)
        {
            foreach (Autodesk.AutoCAD.DatabaseServices.Entity e in Entities)
            {
                if (e != null)
                {
                    e.Erase();
                }
            }
        }

        /// <summary>
        /// Angles are taken in the XY plane. Two complementary counterclockwise arcs are built: one
        /// from end to start, one from start to end. The arc whose midpoint lies nearer
        /// ClosestPoint is kept and added to the record.
        /// </summary>
        public static Autodesk.AutoCAD.DatabaseServices.Arc CreateArc(Transaction ta, BlockTableRecord Brecord, Point3d StartPoint, Point3d EndPoint, Point3d CentrePoint, double Radius, Point3d ClosestPoint)
        {

            Vector2d StartVector = new Point2d(CentrePoint.X, CentrePoint.Y).GetVectorTo(new Point2d(StartPoint.X, StartPoint.Y));
            Vector2d EndVector = new Point2d(CentrePoint.X, CentrePoint.Y).GetVectorTo(new Point2d(EndPoint.X, EndPoint.Y));
            double StartAngle = StartVector.Angle;
            double EndAngle = EndVector.Angle;
            Autodesk.AutoCAD.DatabaseServices.Arc a1 = new Autodesk.AutoCAD.DatabaseServices.Arc(CentrePoint, Radius, EndAngle, StartAngle);
            Autodesk.AutoCAD.DatabaseServices.Arc a2 = new Autodesk.AutoCAD.DatabaseServices.Arc(CentrePoint, Radius, StartAngle, EndAngle);

            double Distance1 = a1.GetPointAtDist(a1.Length / 2).DistanceTo(ClosestPoint);
            double Distance2 = a2.GetPointAtDist(a2.Length / 2).DistanceTo(ClosestPoint);

            Autodesk.AutoCAD.DatabaseServices.Arc a = new Autodesk.AutoCAD.DatabaseServices.Arc();
            if (Distance1 < Distance2)
            {
                a = a1;
            }
            else
            {
                a = a2;
            }
            Brecord.AppendEntity(a);
            ta.AddNewlyCreatedDBObject(a, true);
            return a;
        }

        /// <summary>
        /// The curves are chained in a plane through the origin with the given normal. The feature
        /// line is named after the temporary polyline's handle value, written as a decimal number.
        /// A null layer or surface id leaves that setting unchanged.
        /// </summary>
        public static ObjectId CreateFeatureLine(Transaction ta, BlockTableRecord record, List<Curve> curves, Vector3d Normal, ObjectId LayerID, ObjectId SurfaceID)
        {

            Autodesk.AutoCAD.Geometry.Plane p = new Autodesk.AutoCAD.Geometry.Plane(new Point3d(0, 0, 0), Normal);
            Polyline pl = CreatePolylineFromCurves(ta, record, curves, p);

            ObjectId mleadId = Autodesk.Civil.DatabaseServices.FeatureLine.Create(pl.Handle.Value.ToString(), pl.ObjectId);
            Autodesk.Civil.DatabaseServices.FeatureLine f = (Autodesk.Civil.DatabaseServices.FeatureLine)ta.GetObject(mleadId, OpenMode.ForWrite);

            if (!LayerID.IsNull)
            {
                f.LayerId = LayerID;
            }
            if (!SurfaceID.IsNull)
            {
                f.AssignElevationsFromSurface(SurfaceID, false);
            }
            pl.Erase();
            return f.ObjectId;
        }

        /// <summary>
        /// When IsAddNew is false and an old feature line is given, the new feature line takes the
        /// old one's id. Callers keep using the same id.
        /// </summary>
        public static ObjectId CreateFeatureLine(Transaction ta, BlockTableRecord record, List<Curve> curves, Vector3d Normal, ObjectId LayerID, ObjectId SurfaceID, ObjectId OldFeatureLine, bool IsAddNew =true)
        {

            Autodesk.Civil.DatabaseServices.FeatureLine f = null;
            Autodesk.AutoCAD.Geometry.Plane p = new Autodesk.AutoCAD.Geometry.Plane(new Point3d(0, 0, 0), Normal);
            Polyline pl = null;
            if (IsAddNew)
            {
                pl = CreatePolylineFromCurves(ta, record, curves, p);
                ObjectId mleadId = Autodesk.Civil.DatabaseServices.FeatureLine.Create(pl.Handle.Value.ToString(), pl.ObjectId);
                f = (Autodesk.Civil.DatabaseServices.FeatureLine)ta.GetObject(mleadId, OpenMode.ForWrite);
            }
            else
            {
                pl = CreatePolylineFromCurves(ta, record, curves, p);
                ObjectId mleadId = Autodesk.Civil.DatabaseServices.FeatureLine.Create(pl.Handle.Value.ToString(), pl.ObjectId);
                f = (Autodesk.Civil.DatabaseServices.FeatureLine)ta.GetObject(mleadId, OpenMode.ForWrite);
                if (!OldFeatureLine.IsNull)
                {
                    try
                    {
                        // After the swap, mleadId refers to the old object, so the old one is what
                        // gets erased. A failed swap or erase is swallowed, and the new feature
                        // line remains.
                        f.SwapIdWith(OldFeatureLine, true, true);
                        ((Autodesk.Civil.DatabaseServices.FeatureLine)ta.GetObject(mleadId, OpenMode.ForWrite)).Erase();
                    }
                    catch
                    { }
                }
            }


            if (!LayerID.IsNull)
            {
                f.LayerId = LayerID;
            }
            if (!SurfaceID.IsNull)
            {
                f.AssignElevationsFromSurface(SurfaceID, false);
            }
            pl.Erase();
            return f.Id;
        }
        /// <summary>
        /// Looks up an existing object without creating one. Any failure, such as an unknown
        /// handle, returns a null ObjectId.
        /// </summary>
        public static ObjectId GetObjectIDFromHandle(Database db, long handleValue)
        {
            try
            {
                Handle h = new Handle(handleValue);
                return db.GetObjectId(false, h, 0);
            }
            catch
            {
                return new ObjectId();
            }
        }

    }


}
