/*
 * Report entry for one drawing object that a position classifies as a line. The constructor keeps
 * a link back to the owning position, then reads the object's handle, measured value, geometry
 * content and report type through ObjectInformation, so later reads use these stored values.
 */
using Autodesk.AutoCAD.DatabaseServices;
using GaebImport.Model.Common;
using System;
using System.Collections.Generic;

namespace GaebImport.ReportHelper.Model
{
    public class GaebCurve
    {
        public string ItemID { get; set; }
        public double TotalLength { get; set; }
        public GaebPosition Position { get; set; }

        public List<GeometryInformation> ContentToAdd { get; set; }
        public string Type { get; set; }

        public GaebCurve(GaebPosition _Position, DBObject Object, Transaction ta)
        {
            Position = _Position;
            // Handle.Value is a long, so the ID is its decimal digits, and ToString returns it.
            ItemID = Object.ObjectId.Handle.Value.ToString();
            TotalLength = ObjectInformation.GetObjectInformation(Object).GetValue();
            ContentToAdd = ObjectInformation.GetObjectInformation(Object).GetGeometryContent(ta, "", "", double.NaN);
            Type = ObjectInformation.GetObjectInformation(Object).GetReportType();
        }

        public override string ToString()
        {
            return ItemID;
        }
    }
}
