/*
 * Wraps a 3D solid for the report model and uses its mass properties for both the location and the
 * quantity. The location is the centroid, and the value is the volume rounded to three decimals,
 * which also serves as the measurement text with " m3". GetGeometryContent emits one row at the
 * centroid and one summary row labelled with the object's handle.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System;
using System.Collections.Generic;

namespace GaebImport.Model.Common
{
    /// <summary>
    /// Klasse der ObjectInformation für 3D-Körper
    /// </summary>
    public class Solid3DOject : ObjectInformation
    {
        public Solid3DOject(DBObject _Object) : base(_Object)
        {
        }

        public override string GetGaebType()
        {
            return "Volumen";
        }

        public override System.Collections.Generic.List<GeometryInformation> GetGeometryContent(Transaction ta, string type = "", string unit = "", double elevation = double.NaN)
        {
            var result = new List<GeometryInformation>();
            var s = (Solid3d)this.Object;
            var Values = new List<SegmentInformation>();
            // Every read of MassProperties computes them from the solid again. The
            // null-conditional falls back to the origin when the cast result is null.
            var Center = s?.MassProperties.Centroid ?? new Point3d();
            // The row puts the volume into both the text column and the value column. It uses the
            // solid's layer and passes the centroid's Z as the elevation, so the caller's
            // elevation argument plays no part.
            var point = new SegmentInformation(Center, "", GetValue().ToString(), GetValue(), s.Layer, Center.Z);
            Values.Add(point);
            // Unlike the other summaries, the label "Volumen[m3]:" goes in the last argument and
            // the second one stays empty.
            var pipeendcap = new SegmentInformation(GetReportType() + ":" + ((DBObject)s).ObjectId.Handle.Value.ToString(), "", GetValue(), "Volumen[m3]:");
            Values.Add(pipeendcap);
            var c = new GeometryInformation(Values);
            result.Add(c);
            return result;
        }

        public override Point3d GetLocation()
        {
            var s = (Solid3d)Object;
            return s?.MassProperties.Centroid ?? new Point3d();
        }

        public override string GetMeasurements()
        {
            var s = (Solid3d)Object;
            // A volume of 2.34567 is shown as "2.346 m3"; a null solid shows "0 m3".
            return Math.Round((s?.MassProperties.Volume ?? 0), 3).ToString() + " m3";
        }

        public override string GetName()
        {
            return ((Solid3d)Object).Layer;
        }

        public override string GetReportType()
        {
            return "Volumenobjekt";
        }

        public override double GetValue()
        {
            var s = (Solid3d)Object;
            return Math.Round((s?.MassProperties.Volume ?? 0), 3);
        }
    }
}
