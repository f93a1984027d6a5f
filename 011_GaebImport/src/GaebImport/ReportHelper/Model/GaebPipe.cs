/*
 * Report entry for one Civil 3D pipe in a gravity network. Like the other entries, it stores the
 * owning position, the handle as ID, and the value, geometry content and report type from
 * ObjectInformation. It also copies the pipe's Description, which needs the object cast to Pipe.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using GaebImport.Model.Common;
using System;
using System.Collections.Generic;

namespace GaebImport.ReportHelper.Model
{
    public class GaebPipe
    {
        public string ItemID { get; set; }
        public double TotalLength { get; set; }
        public GaebPosition Position { get; set; }

        public List<GeometryInformation> ContentToAdd { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public GaebPipe(GaebPosition _Position, DBObject Object, Transaction ta)
        {
            Position = _Position;
            ItemID = Object.ObjectId.Handle.Value.ToString();
            TotalLength = ObjectInformation.GetObjectInformation(Object).GetValue();
            ContentToAdd = ObjectInformation.GetObjectInformation(Object).GetGeometryContent(ta, "", "", double.NaN);
            Type = ObjectInformation.GetObjectInformation(Object).GetReportType();
            // The cast throws InvalidCastException unless Object is a Pipe; GaebPosition.Add
            // performs the same cast before constructing this, so a wrong object fails there
            // first.
            Pipe pipe = (Pipe)Object;
            Description = pipe.Description;
        }


        public override string ToString()
        {
            return ItemID;
        }
    }
}
