/*
 * Turns a line into report data: it is located at its midpoint, measured and valued by its length
 * rounded to three decimals, and named by its layer. GetGeometryContent returns one
 * GeometryInformation with a start row, an end row and a summary row. Each point row carries the
 * number of a COGO point that Doc finds at that location, or an empty id.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;

namespace GaebImport.Model.Common;

public class LineObject : ObjectInformation
{
    public LineObject(DBObject _Object) : base(_Object)
    {
    }

    public override Point3d GetLocation()
    {
        var line = Object as Line;
        return line.GetPointAtDist(line.Length / 2.0);
    }

    public override string GetGaebType()
    {
        return "Linie";
    }

    public override string GetMeasurements()
    {
        return $"{Math.Round((Object as Line).Length, 3)} m";
    }

    public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit, double elevation)
    {
        var ret = new List<GeometryInformation>();
        var line = Object as Line;
        var lstSegmentInfo = new List<SegmentInformation>();

        // Add Start-Value
        var StartPoint = Doc.ContainsCogoPtWithLoc(line.StartPoint);
        var idStartPoint = "";
        if (StartPoint != null) idStartPoint = StartPoint.PointNumber.ToString();

        // The start row has no radius and NaN as its length; the end row carries the rounded
        // start-to-end distance.
        var Start = new SegmentInformation(line.StartPoint, idStartPoint,
            "", double.NaN, "", elevation);
        lstSegmentInfo.Add(Start);

        // End-Value
        var EndPoint = Doc.ContainsCogoPtWithLoc(line.EndPoint);
        var cogoEndPoint_ = "";
        if (EndPoint != null) cogoEndPoint_ = EndPoint.PointNumber.ToString();
        var End = new SegmentInformation(line.EndPoint, cogoEndPoint_,
            "", Math.Round(line.EndPoint.DistanceTo(line.StartPoint), 3), "", elevation);
        lstSegmentInfo.Add(End);

        // Add OpenMaßnahme
        SegmentInformation m;
        // With neither Type nor Unit, the summary is labelled Linie:<handle>. With Unit
        // Fläche[m²], as a hatch passes for its boundaries, it is labelled just Linie. Otherwise
        // Type and Unit label it, so Type Elementkante, Unit Länge[m] and a length of 12.34567
        // give Elementkante:<handle>, Länge[m]: and 12.346.
        if (string.IsNullOrWhiteSpace(Type) && string.IsNullOrWhiteSpace(Unit))
            m = new SegmentInformation($"{GetReportType()}:{line.ObjectId.Handle.Value}", "Länge[m]:",
                Math.Round(line.Length, 3), "");
        else if (Unit == "Fläche[m²]")
            m = new SegmentInformation(GetReportType(), "Länge[m]:", Math.Round(line.Length, 3), "");
        else
            m = new SegmentInformation($"{Type}:{line.ObjectId.Handle.Value}", $"{Unit}:", Math.Round(line.Length, 3),
                "");

        lstSegmentInfo.Add(m);

        var listElements = new GeometryInformation(lstSegmentInfo);

        ret.Add(listElements);
        return ret;
    }

    public override double GetValue()
    {
        return Math.Round((Object as Line).Length, 3);
    }

    public override string GetReportType()
    {
        return "Linie";
    }

    public override string GetName()
    {
        return (Object as Line).Layer;
    }
}
