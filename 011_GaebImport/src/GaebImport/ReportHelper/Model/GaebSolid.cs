/*
 * Report entry for one object that a position classifies as a volume. The constructor stores the
 * owning position, uses the object's handle as ID, and takes the volume, geometry content and
 * report type from ObjectInformation. GaebPosition.GetTotalVolume adds up TotalVolume across these
 * entries.
 */
using Autodesk.AutoCAD.DatabaseServices;
using GaebImport.Model.Common;
using System;
using System.Collections.Generic;

namespace GaebImport.ReportHelper.Model
{
    public class GaebSolid
    {
        public string ItemID { get; set; }
        public double TotalVolume { get; set; }
        public GaebPosition Position { get; set; }
        public List<GeometryInformation> ContentToAdd { get; set; }
        public string Type { get; set; }

        public GaebSolid(GaebPosition _Position, DBObject Object, Transaction ta)
        {
            Position = _Position;
            // The handle's long value in decimal serves both as the ID and as the ToString result.
            ItemID = Object.ObjectId.Handle.Value.ToString();
            TotalVolume = ObjectInformation.GetObjectInformation(Object).GetValue();
            ContentToAdd =ObjectInformation.GetObjectInformation(Object).GetGeometryContent(ta, "", "", double.NaN);
            Type = ObjectInformation.GetObjectInformation(Object).GetReportType();

        }

        public override string ToString()
        {
            return ItemID;
        }
    }
}
