using Autodesk.AutoCAD.Geometry;
using System;

namespace GaebImport.ReportHelper.Model
{
    /// <summary>
    /// One row of a report table: a point (number, coordinates, radius or description, distance to
    /// the row before) or a summary row (label, unit label and value).
    /// </summary>
    public class SegmentInformation
    {
        public string PointNumber { get; set; }
        public string X { get; set; }
        public string Y { get; set; }
        public string Z { get; set; }
        public string Radius { get; set; }
        public string PointDescription { get; set; }
        public double Length { get; set; }

        /// <summary>
        /// A point row. The height is the elevation when one is given (not NaN), else the point's Z.
        /// </summary>
        public SegmentInformation(Point3d point, string pointNumber, string radius, double length, string pointDescription, double elevation)
        {
            PointNumber = pointNumber;
            X = Math.Round(point.X, 3).ToString();
            Y = Math.Round(point.Y, 3).ToString();
            Z = Math.Round(double.IsNaN(elevation) ? point.Z : elevation, 3).ToString();
            Radius = radius;
            Length = length;
            PointDescription = pointDescription;
        }

        /// <summary>
        /// A summary row: the label stands in the point column, the unit label before the value.
        /// </summary>
        public SegmentInformation(string label, string unitLabel, double value, string description)
        {
            PointNumber = label;
            X = "";
            Y = "";
            Z = "";
            Radius = unitLabel;
            PointDescription = description;
            Length = value;
        }

        /// <summary>
        /// An empty row, a spacer between table parts.
        /// </summary>
        public SegmentInformation()
        {
            PointNumber = X = Y = Z = Radius = PointDescription = "";
            Length = double.NaN;
        }

        /// <summary>
        /// The distance or value as text; empty when there is none (NaN).
        /// </summary>
        public string GetLength()
        {
            return double.IsNaN(Length) ? "" : Length.ToString();
        }
    }
}
