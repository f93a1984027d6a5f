/*
 * Reports a Civil parcel for GAEB: its type is "Fläche", its value and measurement are its area
 * rounded to three decimals, and its location is the centroid. Geometry rows come from the wrapper
 * of the parcel's base curve, with two blank rows and an area row appended.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System;
using System.Collections.Generic;

namespace GaebImport.Model.Common
{
    public class ParcelObject : ObjectInformation
    {
        public ParcelObject(DBObject _Object) : base(_Object)
        {
        }

        public override Point3d GetLocation()
        {
            return ((Parcel)Object).Centroid;
        }

        public override string GetGaebType()
        {
            return "Fläche";
        }

        public override string GetMeasurements()
        {
            // For example, an area of 1234.56789 gives "1234.568 m²". `ToString` uses the current
            // culture, so the decimal separator may be a comma.
            return Math.Round(((Parcel)Object).Area, 3).ToString() + " m²";
        }

        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit, double elevation)
        {
            Parcel parcel = (Parcel)Object;

            List<GeometryInformation> geometryContents = new List<GeometryInformation>();
            // A parcel without a base curve yields an empty list instead of geometry.
            if (parcel.BaseCurve == null)
                return geometryContents;
            // The caller's type, unit and elevation are replaced by the parcel's report type, the
            // unit "Fläche[m²]" and NaN. The base curve's wrapper chooses the rows.
            geometryContents = GetObjectInformation(parcel.BaseCurve).GetGeometryContent(ta, GetReportType(), "Fläche[m²]", double.NaN);

            // Assumes the curve's geometry list has at least one entry. The two blank rows
            // separate the curve rows from the closing area row.
            geometryContents[0].SegmentInformation.Add(new SegmentInformation());
            geometryContents[0].SegmentInformation.Add(new SegmentInformation());
            geometryContents[0].SegmentInformation.Add(new SegmentInformation("Parzelle", "Fläche[m²]", Math.Round(parcel.Area, 3), ""));

            return geometryContents;
        }

        public override double GetValue()
        {
            return Math.Round(((Parcel)Object).Area, 3);
        }

        public override string GetReportType()
        {
            return "Parzelle";
        }

        public override string GetName()
        {
            return ((Parcel)Object).Name;
        }
    }
}
