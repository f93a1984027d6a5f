/*
 * Wraps a pressure pipe for the report model and treats it as a straight segment between its start
 * and end points. Its location is the midpoint of that segment, and its value and measurement both
 * use the straight-line distance rounded to three decimals. GetGeometryContent emits a start row
 * and an end row that carry the outer diameter, followed by a length summary row labelled with the
 * object's handle.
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
    internal class PressurePipeObject : ObjectInformation
    {
        public PressurePipeObject(DBObject _Object) : base(_Object)
        {
        }

        public override string GetGaebType()
        {
            return "Druckleitung";
        }

        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string type = "", string unit = "", double elevation = double.NaN)
        {
            var result = new List<GeometryInformation>();
            var pp = (PressurePipe)Object;
            {
                var Values = new List<SegmentInformation>();
                // Each end is looked up separately for a COGO point at the same location; without
                // a match its number is left empty.
                var cogpt = Doc.ContainsCogoPtWithLoc(pp.StartPoint);
                string PKNbr = "";
                if (cogpt != null)
                {
                    PKNbr = cogpt.PointNumber.ToString();
                }
                // The start row gets a NaN distance, while the outer diameter is rounded to three
                // decimals and passed as text.
                var point = new SegmentInformation(pp.StartPoint, PKNbr, Math.Round(pp.OuterDiameter, 3).ToString(), double.NaN, "", elevation);
                Values.Add(point);
                cogpt = Doc.ContainsCogoPtWithLoc(pp.EndPoint);
                PKNbr = "";
                if (cogpt != null)
                {
                    PKNbr = cogpt.PointNumber.ToString();
                }
                // The end row carries the start-to-end distance, so a pipe from (0,0,0) to (6,8,0)
                // gives 10.
                var segment = new SegmentInformation(pp.EndPoint, PKNbr, Math.Round(pp.OuterDiameter, 3).ToString(), Math.Round(pp.EndPoint.DistanceTo(pp.StartPoint), 3), "", elevation);
                Values.Add(segment);
                // The summary row joins the report type, a colon and the decimal handle value. It
                // takes its length from GetValue, so it matches the end-row distance.
                var length = new SegmentInformation(GetReportType() + ":" + ((DBObject)pp).ObjectId.Handle.Value.ToString(), "Länge[m]:", GetValue(), "");
                Values.Add(length);
                var d = new GeometryInformation(Values);
                result.Add(d);
            }
            return result;
        }

        public override Point3d GetLocation()
        {
            var pp= (PressurePipe)Object;
            var connectionvector = pp.StartPoint.GetVectorTo(pp.EndPoint);
            // Half of the start-to-end vector added to the start gives the midpoint; (0,0,0) to
            // (6,8,0) yields (3,4,0).
            return pp.StartPoint + connectionvector*0.5;
        }

        public override string GetMeasurements()
        {
            var pp = (PressurePipe)Object;
            return Math.Round(pp.StartPoint.DistanceTo(pp.EndPoint), 3).ToString() + " m";
        }

        public override string GetName()
        {
            // The network name is read through the PressurePart base type.
            return ((PressurePart)(PressurePipe)Object).NetworkName;
        }

        public override string GetReportType()
        {
            return "Druckleitung";
        }

        public override double GetValue()
        {
            var pp = (PressurePipe)Object;
            return Math.Round(pp.StartPoint.DistanceTo(pp.EndPoint), 3);
        }
    }
}
