using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;

namespace GaebImport.Model.Common
{
    public abstract partial class ObjectInformation
    {
        /// <summary>
        /// Where the object's label goes; the origin stands for an object that is not in model space.
        /// </summary>
        public abstract Point3d GetLocation();

        /// <summary>
        /// The report rows of a curve: its start (no distance), its end (with the length) and a
        /// summary row of the value. With no type and unit the summary carries the report type and
        /// handle, as the other wrappers do.
        /// </summary>
        public virtual List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit, double elevation)
        {
            var curve = (Curve)Object;
            var rows = new List<SegmentInformation>();
            var start = Doc.ContainsCogoPtWithLoc(curve.StartPoint);
            rows.Add(new SegmentInformation(curve.StartPoint, start == null ? "" : start.PointNumber.ToString(), "", double.NaN, "", elevation));
            var end = Doc.ContainsCogoPtWithLoc(curve.EndPoint);
            rows.Add(new SegmentInformation(curve.EndPoint, end == null ? "" : end.PointNumber.ToString(), "", GetValue(), "", elevation));
            if (string.IsNullOrWhiteSpace(Type) && string.IsNullOrWhiteSpace(Unit))
                rows.Add(new SegmentInformation($"{GetReportType()}:{curve.ObjectId.Handle.Value}", "Länge[m]:", GetValue(), ""));
            else
                rows.Add(new SegmentInformation($"{Type}:{curve.ObjectId.Handle.Value}", $"{Unit}:", GetValue(), ""));
            return new List<GeometryInformation> { new GeometryInformation(rows) };
        }
    }
}
