/*
 * Reports a feature line by its 3D length rounded to three decimals and by its layer. It is placed
 * at the halfway point along an open line, or at the centre of the bounding box of a closed one.
 * Its geometry rows come from the report object built for its base curve.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;

namespace GaebImport.Model.Common;

public class FeatureLineObject : ObjectInformation
{
    public FeatureLineObject(DBObject _Object) : base(_Object)
    {
    }

    public override Point3d GetLocation()
    {
        var fLine = Object as FeatureLine;
        var location = new Point3d();
        if (!fLine.Closed)
        {
            location = fLine.GetPointAtDist(fLine.Length3D / 2.0);
        }
        else
        {
            var extents = fLine.GeometricExtents;
            var shift = extents.MinPoint.GetVectorTo(extents.MaxPoint);
            // This is the midpoint of the extents diagonal: extents from (0,0) to (10,4) give
            // (5,2).
            location = extents.MinPoint + shift * 0.5;
        }

        return location;
    }

    public override string GetGaebType()
    {
        return "Linie";
    }

    public override string GetMeasurements()
    {
        return $"{Math.Round((Object as FeatureLine).Length3D, 3)} m";
    }

    public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit, double elevation)
    {
        var fLine = Object as FeatureLine;
        var pts = new Point3dCollection();
        var ret = new List<GeometryInformation>();

        fLine.GetPoints(FeatureLinePointType.ElevationPoint);

        try
        {
            // The base curve is asked with Type Elementkante and Unit Länge[m], so its summary row
            // is labelled Elementkante:<base curve handle>; any exception yields an empty list.
            ret = ObjectInformation.GetObjectInformation(fLine.BaseCurve).GetGeometryContent(ta, GetReportType(), "Länge[m]", elevation);
        }

        catch
        {
        }

        return ret;
    }

    public override double GetValue()
    {
        return Math.Round((Object as FeatureLine).Length3D, 3);
    }

    public override string GetReportType()
    {
        return "Elementkante";
    }

    public override string GetName()
    {
        return (Object as FeatureLine).Layer;
    }
}
