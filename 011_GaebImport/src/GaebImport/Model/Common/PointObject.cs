/*
 * Reports a COGO point for GAEB as a "Punkt" counted as one piece. The point's number is its
 * measurement, and its raw description is its name. Geometry is one group holding a location row
 * and a count row.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System.Collections.Generic;

namespace GaebImport.Model.Common
{
    public class PointObject : ObjectInformation
    {
        public PointObject(DBObject _Object) : base(_Object)
        {
        }

        public override Point3d GetLocation()
        {
            return ((CogoPoint)Object).Location;
        }

        public override string GetGaebType()
        {
            return "Punkt";
        }

        public override string GetMeasurements()
        {
            return ((CogoPoint)Object).PointNumber.ToString();
        }

        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit, double elevation)
        {
            List<GeometryInformation> geometryInfos = new List<GeometryInformation>();

            CogoPoint point = (CogoPoint)Object;
            List<SegmentInformation> segmentInformations = new List<SegmentInformation>();
            // The location row carries the point number as label and the raw description, with NaN
            // for distance since a point has no length.
            SegmentInformation segmentInformation = new SegmentInformation(point.Location, point.PointNumber.ToString(), "", double.NaN, point.RawDescription, elevation);
            segmentInformations.Add(segmentInformation);
            SegmentInformation segment;
            // Only when both type and unit are blank does the count row use the point's own report
            // type and "Gesamt[Stück]"; otherwise the caller's type and unit label it. The count
            // is 1 in either case.
            if (string.IsNullOrWhiteSpace(Type) && string.IsNullOrWhiteSpace(Unit))
                segment = new SegmentInformation(GetReportType() + ":" + point.ObjectId.Handle.Value.ToString(), "Gesamt[Stück]:", 1, "");
            else segment = new SegmentInformation(Type + ":" + point.ObjectId.Handle.Value.ToString(), Unit + ":", 1, "");
            segmentInformations.Add(segment);
            GeometryInformation geometryInfo = new GeometryInformation(segmentInformations);
            geometryInfos.Add(geometryInfo);
            return geometryInfos;
        }

        public override double GetValue()
        {
            return 1;
        }

        public override string GetReportType()
        {
            return "Punkt";
        }

        public override string GetName()
        {
            // The name is the raw description, so points sharing a description share a name.
            return (((CogoPoint)Object).RawDescription);
        }
    }
}
