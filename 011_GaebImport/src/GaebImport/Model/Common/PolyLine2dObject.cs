/*
 * Wraps a 2D polyline entity for the report model and derives its location, length and a
 * row-by-row geometry listing from it. GetLocation returns a point halfway along an open polyline,
 * or the centre of the bounding box of a closed one. GetGeometryContent opens each vertex through
 * the caller's transaction, tags it with the number of a COGO point at the same location and
 * records the distance from the previous vertex. It then closes the ring for closed polylines and
 * appends one summary row chosen by the requested type and unit. All lengths are rounded to three
 * decimals.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System;
using System.Collections.Generic;
using Autodesk.Civil.DatabaseServices;

namespace GaebImport.Model.Common
{
    public class PolyLine2dObject : ObjectInformation
    {
        public PolyLine2dObject(DBObject _Object) : base(_Object)
        {
        }

        /// <summary>
        /// An open polyline of length 20 returns the point at distance 10 along its path, so the
        /// result lies on the line. A closed one with extents (0,0,0) to (10,4,2) returns (5,2,1),
        /// which need not lie on the polyline.
        /// </summary>
        public override Point3d GetLocation()
        {
            Polyline2d po = (Polyline2d)Object;
            var Centroid = new Point3d();
            if (!po.Closed)
            {
                Centroid = po.GetPointAtDist(po.Length / 2);
            }
            else
            {
                var extent = po.GeometricExtents;
                Vector3d vector = extent.MinPoint.GetVectorTo(extent.MaxPoint);
                Centroid = extent.MinPoint + vector * 0.5;
            }
            return Centroid;
        }

        public override string GetGaebType()
        {
            return "Linie";
        }

        public override string GetMeasurements()
        {
            return Math.Round(((Polyline2d)Object).Length, 3).ToString() + " m";
        }

        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit, double elevation)
        {
            var result = new List<GeometryInformation>();
            var Values = new List<SegmentInformation>();
            Polyline2d poly = (Polyline2d)Object;
            var LastPoint = new Point3d();
            // Enumerating the polyline yields vertex ids, not vertices, so each is opened through
            // ta; the transaction must stay open for the whole call.
            foreach (ObjectId id in poly)
            {
                Vertex2d vertex = (Vertex2d)ta.GetObject(id, OpenMode.ForRead);
                // The vertex supplies only X and Y; Z is the polyline's elevation, and this 3D
                // point is both looked up and stored in the row.
                var pt = new Point3d(vertex.Position.X, vertex.Position.Y,poly.Elevation);
                var cogpt = Doc.ContainsCogoPtWithLoc(pt);
                string PKNbr = "";
                // No matching COGO point leaves the point-number column empty.
                if (cogpt != null)
                {
                    PKNbr = cogpt.PointNumber.ToString();
                }
                SegmentInformation point;
                // The first vertex gets a NaN distance, since rounding NaN still gives NaN. Later
                // vertices get the straight distance to the previous one, so (0,0) followed by
                // (3,4) gives 5.
                if (LastPoint == Point3d.Origin)
                {
                    point = new SegmentInformation(pt, PKNbr, "", Math.Round(double.NaN, 3), "", elevation);
                }
                else
                {
                    point = new SegmentInformation(pt, PKNbr, "", Math.Round(pt.DistanceTo(LastPoint), 3), "", elevation);
                }
                LastPoint = pt;
                Values.Add(point);
            }
            // A closed polyline gets one extra row back at its start point. For a last vertex at
            // (3,10) and a start at (0,0) the distance is sqrt(109), rounded to 10.44.
            if (poly.Closed)
            {
                var PKNbr = "";
                var cogpt = Doc.ContainsCogoPtWithLoc(poly.StartPoint);
                if (cogpt != null)
                {
                    PKNbr = cogpt.PointNumber.ToString();
                }
                var point = new SegmentInformation(poly.StartPoint, PKNbr, "", Math.Round(poly.StartPoint.DistanceTo(LastPoint), 3), "", elevation);
                Values.Add(point);
            }

            SegmentInformation length = null;
            // When type and unit are both blank, the row is labelled with the report type, a colon
            // and the decimal handle value, plus "Länge[m]:". For the unit "Länge[m]" the caller's
            // type and unit take their place. For "Fläche[m²]" only the report type is used,
            // without the handle. Any other unit adds no summary row.
            if (string.IsNullOrWhiteSpace(Type) && string.IsNullOrWhiteSpace(Unit))
            {
                length = new SegmentInformation(GetReportType() + ":" + ((DBObject)poly).ObjectId.Handle.Value.ToString(), "Länge[m]:", Math.Round(poly.Length, 3), "");
            }
            else if (Unit == "Länge[m]")
            {
                length = new SegmentInformation(Type + ":" + ((DBObject)poly).ObjectId.Handle.Value.ToString(), Unit + ":", Math.Round(poly.Length, 3), "");
            }
            else if (Unit == "Fläche[m²]")
            {
                length = new SegmentInformation(GetReportType(), "Länge[m]:", Math.Round(poly.Length, 3), "");
            }
            if (length != null)
            {
                Values.Add(length);
            }

            // Every vertex row and the optional summary row go into one GeometryInformation, so
            // the returned list always has exactly one entry.
            var c = new GeometryInformation(Values);
            result.Add(c);
            return result;
        }

        public override double GetValue()
        {
            return Math.Round(((Polyline2d)Object).Length, 3);
        }

        public override string GetReportType()
        {
            return "Polylinie2D";
        }

        public override string GetName()
        {
            return ((Polyline2d)Object).Layer;
        }
    }
}
