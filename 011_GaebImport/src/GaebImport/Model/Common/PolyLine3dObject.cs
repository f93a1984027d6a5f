/*
 * Wraps a 3D polyline entity for the report model and derives its location, length and a
 * row-by-row geometry listing from it. The location is a point halfway along an open polyline, or
 * the centre of the bounding box of a closed one. GetGeometryContent first reads the vertices by
 * opening their ids through the caller's transaction. If that throws, it enumerates the polyline
 * again, this time treating each element directly as a vertex. Each row carries a matching COGO
 * point number and the distance from the previous vertex. A closing row is added for closed
 * polylines, and one summary row chosen by type and unit ends the list. All lengths are rounded to
 * three decimals.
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
    public class PolyLine3dObject : ObjectInformation
    {
        public PolyLine3dObject(DBObject _Object) : base(_Object)
        {
        }

        /// <summary>
        /// For an open polyline of length 30 the result is the point 15 along the path. For a
        /// closed one with extents (2,2,0) to (8,6,4) it is the box centre (5,4,2).
        /// </summary>
        public override Point3d GetLocation()
        {
            Polyline3d po = (Polyline3d)Object;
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
            return Math.Round(((Polyline3d)Object).Length, 3).ToString() + " m";
        }

        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit, double elevation)
        {
            var result = new List<GeometryInformation>();
            var Values = new List<SegmentInformation>();
            Polyline3d poly = (Polyline3d)Object;
            var LastPoint = new Point3d();
            // This flag records whether the first, id-based pass got through without an exception;
            // it decides whether the second pass runs.
            bool poly3d = true;
            try
            {
                foreach (ObjectId id in poly)
                {
                    // Unlike the 2D case, the vertex position already holds its own Z, so it is
                    // used as it is.
                    PolylineVertex3d vertex = (PolylineVertex3d)ta.GetObject(id, OpenMode.ForRead);
                    var pt = vertex.Position;
                    var cogpt = Doc.ContainsCogoPtWithLoc(pt);
                    string PKNbr = "";
                    if (cogpt != null)
                    {
                        var pn = cogpt.PointNumber;
                        PKNbr = pn.ToString();
                    }
                    SegmentInformation point;
                    // The first row gets a NaN distance. Later rows get the 3D distance to the
                    // previous vertex, so (0,0,0) followed by (2,3,6) gives 7.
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
            }
            catch
            {
                // Any exception in the first pass is caught here and only switches to the second
                // pass; the rows added before the failure stay in Values.
                poly3d = false;
            }
            if (!poly3d)
            {
                try
                {
                    // The second pass casts each enumerated element straight to a vertex. It
                    // continues from LastPoint as the first pass left it, and any exception here
                    // is swallowed, so the rows read so far are kept.
                    foreach (PolylineVertex3d vertex in poly)
                    {
                        var pt = vertex.Position;
                        var cogpt = Doc.ContainsCogoPtWithLoc(pt);
                        string PKNbr = "";
                        if (cogpt != null)
                        {
                            var pn = cogpt.PointNumber;
                            PKNbr = pn.ToString();
                        }
                        SegmentInformation point;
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
                }
                catch
                {

                }
            }
            // A closed polyline gets one extra row at its start point, measured from the last
            // vertex read by either pass.
            if (poly.Closed)
            {
                var PKNbr = "";
                var cogpt = Doc.ContainsCogoPtWithLoc(poly.StartPoint);
                if (cogpt != null)
                {
                    var pn = cogpt.PointNumber;
                    PKNbr = pn.ToString();
                }
                var point = new SegmentInformation(poly.StartPoint, PKNbr, "", Math.Round(poly.StartPoint.DistanceTo(LastPoint), 3), "", elevation);
                Values.Add(point);
            }

            SegmentInformation length = null;
            // The summary row is chosen as for 2D polylines. Blank type and unit give the report
            // type with the handle and "Länge[m]:". The unit "Länge[m]" uses the caller's type and
            // unit. "Fläche[m²]" gives the report type alone. Any other unit adds nothing.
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

            // All rows are wrapped in a single GeometryInformation and returned as a one-element
            // list.
            var c = new GeometryInformation(Values);
            result.Add(c);
            return result;
        }

        public override double GetValue()
        {
            return Math.Round(((Polyline3d)Object).Length, 3);
        }

        public override string GetReportType()
        {
            return "Polylinie3D";
        }

        public override string GetName()
        {
            return ((Polyline3d)Object).Layer;
        }
    }
}
