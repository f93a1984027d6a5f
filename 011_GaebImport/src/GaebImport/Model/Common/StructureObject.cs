/*
 * Wraps a pipe-network structure for the report model. Its location is the structure's insertion
 * point, and its value is the diameter or width rounded to three decimals, shown in metres.
 * GetGeometryContent emits one row at the location carrying the rounded height, followed by a
 * summary row labelled "Breite[m]:" with the object's handle.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System;
using System.Collections.Generic;

namespace GaebImport.Model.Common
{
    internal class StructureObject : ObjectInformation
    {
        public StructureObject(DBObject _Object) : base(_Object)
        {
        }

        public override string GetGaebType()
        {
            return "Schächte/Bauwerke";
        }

        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string type = "", string unit = "", double elevation = double.NaN)
        {
            var result = new List<GeometryInformation>();
            var geopolyline = (Structure)Object;
            {
                var Values = new List<SegmentInformation>();
                // The COGO point lookup uses the structure location; without a match the number
                // column stays empty.
                var cogpt = Doc.ContainsCogoPtWithLoc(geopolyline.Location);
                string PKNbr = "";
                if (cogpt != null)
                {
                    PKNbr = cogpt.PointNumber.ToString();
                }
                // The height is rounded to three decimals and passed as text, and the value column
                // carries the diameter or width from GetValue. A structure 2.5 high and 1.2 wide
                // gives "2.5" and 1.2.
                var point = new SegmentInformation(geopolyline.Location, PKNbr, Math.Round(geopolyline.Height, 3).ToString(), GetValue(), "", elevation);
                Values.Add(point);
                // The summary label is the report type, a colon and the decimal handle value, and
                // the summary repeats the same width value.
                var length = new SegmentInformation(GetReportType() + ":" + ((DBObject)geopolyline).ObjectId.Handle.Value.ToString(), "Breite[m]:", GetValue(), "");
                Values.Add(length);
                var c = new GeometryInformation(Values);
                result.Add(c);
            }
            return result;
        }

        public override Point3d GetLocation()
        {
            var geopolyline = (Structure)Object;
            return geopolyline.Location;
        }

        public override string GetMeasurements()
        {
            return Math.Round(((Structure)Object).DiameterOrWidth, 3).ToString() + " m";
        }

        public override string GetName()
        {
            // NetworkName is read through the Part base type of the structure.
            return ((Part)(Structure)Object).NetworkName;
        }

        public override string GetReportType()
        {
            return "Schächte/Bauwerke";
        }

        public override double GetValue()
        {
            return Math.Round(((Structure)Object).DiameterOrWidth, 3);
        }
    }
}
