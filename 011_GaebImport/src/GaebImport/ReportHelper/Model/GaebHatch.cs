/*
 * Report entry for one object that a position classifies as an area. The constructor stores the
 * owning position, uses the object's handle as ID and takes the area, geometry content and report
 * type from ObjectInformation. GaebPosition.GetTotalHatchArea sums TotalArea over these entries.
 */
using Autodesk.AutoCAD.DatabaseServices;
using GaebImport.Model.Common;
using System;
using System.Collections.Generic;

namespace GaebImport.ReportHelper.Model
{
    public class GaebHatch
    {
        public string ItemID { get; set; }
        public string Type { get; set; }
        public double TotalArea { get; set; }
        public GaebPosition Position { get; set; }
        public List<GeometryInformation> ContentToAdd { get; set; }

        public GaebHatch(GaebPosition _Position, DBObject Object, Transaction ta)
        {
            Position = _Position;
            // The handle's long value is written in decimal, and ToString shows it as the entry's
            // label.
            ItemID = Object.ObjectId.Handle.Value.ToString();
            TotalArea = ObjectInformation.GetObjectInformation(Object).GetValue();
            ContentToAdd = ObjectInformation.GetObjectInformation(Object).GetGeometryContent(ta, "", "", double.NaN);
            Type = ObjectInformation.GetObjectInformation(Object).GetReportType();
        }

        public override string ToString()
        {
            return ItemID;
        }
    }
}
