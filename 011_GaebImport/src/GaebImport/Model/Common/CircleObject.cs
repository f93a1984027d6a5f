/*
 * Turns a circle into report data: its location is the centre, its length measure is the
 * circumference rounded to three decimals, and its name is its layer. GetGeometryContent returns
 * one GeometryInformation with a start row, an end row and a summary row. Each point row carries a
 * COGO point number when Doc finds a point at that location.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;

namespace GaebImport.Model.Common;

public class CircleObject : ObjectInformation
{
    public CircleObject(DBObject _Object) : base(_Object)
    {
    }

    public override Point3d GetLocation()
    {
        // It should always be a circle
        return (Object as Circle).Center;
    }

    public override string GetGaebType()
    {
        return "Linie";
    }

    public override string GetMeasurements()
    {
        return $"{Math.Round((Object as Circle).Circumference, 3)} m";
    }

    public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit,
        double elevation)
    {
        var ret = new List<GeometryInformation>();

        var circle = Object as Circle;

        var lstSegmentInfo = new List<SegmentInformation>();

        // Add Start-Value
        var StartPoint = Doc.ContainsCogoPtWithLoc(circle.StartPoint);
        // The radius is rounded to three decimals before becoming text, so 2.34567 gives 2.346; it
        // appears in both point rows.
        var radius = Math.Round(circle.Radius, 3).ToString();
        var id = "";
        if (StartPoint != null) id = StartPoint.PointNumber.ToString();

        var Start = new SegmentInformation(circle.StartPoint, id,
            radius, double.NaN, "", elevation);
        lstSegmentInfo.Add(Start);

        // End-Value
        var EndPoint = Doc.ContainsCogoPtWithLoc(circle.EndPoint);
        var cogoEndPoint_ = "";
        if (EndPoint != null) cogoEndPoint_ = EndPoint.PointNumber.ToString();
        // The start row carries NaN as its length and the end row carries the full circumference,
        // since a circle's start and end are the same point.
        var End = new SegmentInformation(circle.EndPoint, cogoEndPoint_,
            radius, Math.Round(circle.Circumference, 3), "", elevation);
        lstSegmentInfo.Add(End);

        // Add OpenMaßnahme
        SegmentInformation m;
        // With neither Type nor Unit, the summary is labelled Kreis:<handle>. With Unit
        // Fläche[m²], as a hatch passes for its boundaries, it is labelled just Kreis. Otherwise
        // Type and Unit label it, so Type Linie, Unit Länge[m] and a circumference of 31.41593
        // give Linie:<handle>, Länge[m]: and 31.416.
        if (string.IsNullOrWhiteSpace(Type) && string.IsNullOrWhiteSpace(Unit))
            m = new SegmentInformation($"{GetReportType()}:{circle.ObjectId.Handle.Value}", "Länge[m]:",
                Math.Round(circle.Circumference, 3), "");
        else if (Unit == "Fläche[m²]")
            m = new SegmentInformation(GetReportType(), "Länge[m]:", Math.Round(circle.Circumference, 3), "");
        else
            m = new SegmentInformation($"{Type}:{circle.ObjectId.Handle.Value}", $"{Unit}:",
                Math.Round(circle.Circumference, 3), "");

        lstSegmentInfo.Add(m);

        var listElements = new GeometryInformation(lstSegmentInfo);

        ret.Add(listElements);
        return ret;
    }

    public override double GetValue()
    {
        return Math.Round((Object as Circle).Circumference, 3);
    }

    public override string GetReportType()
    {
        return "Kreis";
    }

    public override string GetName()
    {
        return (Object as Circle).Layer;
    }
}
