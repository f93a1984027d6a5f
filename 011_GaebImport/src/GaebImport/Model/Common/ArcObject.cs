/*
 * Reports an AutoCAD arc to the GAEB report as a length. GetValue rounds the length once, and the
 * measurement text, the end row and the summary row all reuse it, so they always agree. Each
 * member casts Object to Arc, so the wrapped object must be an arc.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;

namespace GaebImport.Model.Common;

/// <summary>
/// Wraps an Arc as a length entry: start and end rows carrying the radius, and a summary row.
/// </summary>
public class ArcObject : ObjectInformation
{
    public ArcObject(DBObject _Object) : base(_Object)
    {
    }

    public override Point3d GetLocation()
    {
        var arc = Object as Arc;
        // Located at the midpoint along the arc.
        return arc.GetPointAtDist(arc.Length / 2.0);
    }

    public override string GetGaebType()
    {
        return "Linie";
    }

    public override string GetMeasurements()
    {
        return $"{GetValue()} m";
    }

    public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit, double elevation)
    {
        var arc = Object as Arc;
        // The radius goes into the text rounded to three places, for example 12.34567 becomes
        // 12.346. It is formatted with the current culture, so on a German system it reads
        // "12,346".
        var radius = Math.Round(arc.Radius, 3).ToString();
        var rows = new List<SegmentInformation>();

        // A row carries a COGO point number only when a COGO point lies at that end of the arc;
        // otherwise the number is empty. The start row has a NaN value because no length has been
        // covered yet.
        var start = Doc.ContainsCogoPtWithLoc(arc.StartPoint);
        rows.Add(new SegmentInformation(arc.StartPoint, start == null ? "" : start.PointNumber.ToString(), radius, double.NaN, "", elevation));
        var end = Doc.ContainsCogoPtWithLoc(arc.EndPoint);
        rows.Add(new SegmentInformation(arc.EndPoint, end == null ? "" : end.PointNumber.ToString(), radius, GetValue(), "", elevation));

        // With neither a type nor a unit, the summary row shows the report type and handle. For an
        // area unit it shows the report type without a handle, but still the length. Otherwise it
        // shows the given type with the handle, and the given unit.
        if (string.IsNullOrWhiteSpace(Type) && string.IsNullOrWhiteSpace(Unit))
            rows.Add(new SegmentInformation($"{GetReportType()}:{arc.ObjectId.Handle.Value}", "Länge[m]:", GetValue(), ""));
        else if (Unit == "Fläche[m²]")
            rows.Add(new SegmentInformation(GetReportType(), "Länge[m]:", GetValue(), ""));
        else
            rows.Add(new SegmentInformation($"{Type}:{arc.ObjectId.Handle.Value}", $"{Unit}:", GetValue(), ""));

        return new List<GeometryInformation> { new GeometryInformation(rows) };
    }

    public override double GetValue()
    {
        // For example, a length of 15.70796 gives 15.708.
        return Math.Round((Object as Arc).Length, 3);
    }

    public override string GetReportType()
    {
        return "Bogen";
    }

    public override string GetName()
    {
        return (Object as Arc).Layer;
    }
}
