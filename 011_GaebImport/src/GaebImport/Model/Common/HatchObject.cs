/*
 * Reports a hatch by its area rounded to three decimals, its layer and the centre of its bounding
 * box. GetGeometryContent asks each associated boundary object for its rows and joins them into
 * one GeometryInformation, ending with an area row.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using GaebImport.ReportHelper.Model;

namespace GaebImport.Model.Common;

internal class HatchObject : ObjectInformation
{
    public HatchObject(DBObject _Object) : base(_Object)
    {
    }

    public override Point3d GetLocation()
    {
        var ext = (Object as Entity).GeometricExtents;
        var vector = ext.MinPoint.GetVectorTo(ext.MaxPoint);
        return ext.MinPoint + vector * 0.5;
    }

    public override string GetGaebType()
    {
        return "Fläche";
    }

    public override string GetMeasurements()
    {
        return $"{Math.Round((Object as Hatch).Area, 3)} m²";
    }

    public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit,
        double elevation)
    {
        var h = Object as Hatch;
        var pts = new Point3dCollection();
        var ret = new List<GeometryInformation>();

        ret.Add(new GeometryInformation(new List<SegmentInformation>()));

        // get all the association ids for this hatch
        var ids = h.GetAssociatedObjectIds();
        var i = 1;
        // go through each association to another entity
        foreach (ObjectId id in ids)
        {
            var helperList = new List<GeometryInformation>();
            helperList = ObjectInformation.GetObjectInformation(ta.GetObject(id, OpenMode.ForRead))
                .GetGeometryContent(ta, GetGaebType(), "Fläche[m²]", h.Elevation);
            if (helperList != null && helperList.Count > 0) ret[0].SegmentInformation.AddRange(helperList[0].SegmentInformation);

            // i counts from 1, so three blank rows separate boundaries but none follow the last
            // one. For two boundaries the rows are A, three blanks, B, one blank, area.
            if (i != ids.Count)
            {
                ret[0].SegmentInformation.Add(new SegmentInformation());
                ret[0].SegmentInformation.Add(new SegmentInformation());
                ret[0].SegmentInformation.Add(new SegmentInformation());
            }

            i++;
        }

        ret[0].SegmentInformation.Add(new SegmentInformation());
        ret[0].SegmentInformation.Add(new SegmentInformation("Fläche", "Fläche[m²]", Math.Round(h.Area, 3), ""));
        return ret;
    }

    public override double GetValue()
    {
        return Math.Round((Object as Hatch).Area, 3);
    }

    public override string GetReportType()
    {
        return "Schraffur";
    }

    public override string GetName()
    {
        return (Object as Hatch).Layer;
    }
}
