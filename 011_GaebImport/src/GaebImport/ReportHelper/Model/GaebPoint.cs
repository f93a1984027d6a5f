/*
 * Report entry for one object that a position classifies as a point. The constructor stores the
 * owning position, the handle as ID, and the value, geometry content and report type from
 * ObjectInformation; the value is kept in TotalLength and summed by GaebPosition.GetTotalPoints.
 */
using Autodesk.AutoCAD.DatabaseServices;
using GaebImport.Model.Common;
using System;
using System.Collections.Generic;

namespace GaebImport.ReportHelper.Model
{
    public class GaebPoint
    {
        public string ItemID { get; set; }
        public double TotalLength { get; set; }
        public GaebPosition Position { get; set; }

        public List<GeometryInformation> ContentToAdd { get; set; }
        public string Type { get; set; }

        public GaebPoint(GaebPosition _Position, DBObject Object, Transaction ta)
        {
            Position = _Position;
            // The decimal form of the handle's long value doubles as the display text returned by
            // ToString.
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
