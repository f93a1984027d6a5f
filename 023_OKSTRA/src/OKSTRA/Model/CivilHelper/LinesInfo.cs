using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Linq;


namespace OKSTRA.Model.CivilHelper;
/// <summary>
/// Base class for reading the geometry of one curve. GetLineInfo picks the subclass from the
/// object's runtime type.
/// </summary>
public abstract class LinesInfo
{
    protected Curve LineToExport { get;  }

    public bool GetIsClosed()
    {
        return LineToExport.Closed;
    }

    public LinesInfo(DBObject lineToExport)
    {
        // Throws if the object is not a Curve, so callers must pass curves only.
        this.LineToExport = (Curve)lineToExport;
    }

    /// <summary>
    /// Liest die geometrischen Daten der Linie aus.
    /// </summary>
    /// <param name="ta">Transaktion</param>
    /// <returns>Die geometrischen Daten der Linie</returns>
    public abstract GeometryInfo GetSegments(Transaction ta);

    /// <summary>
    /// Die Methode erstellt anhand der übergebenen <see cref="DBObject"/>-Datei die entsprechende Kindklasse,
    /// um die geometrischen Daten auszulesen.
    /// </summary>
    /// <param name="CivilCurveObject">Eine <see cref="DBObject"/>-Datei abgeleitet als <see cref="Curve"/></param>
    /// <returns>Die passende Kindklasse für die geometrischen Daten.</returns>
    public static LinesInfo? GetLineInfo(DBObject CivilCurveObject)
    {
       // Compares the runtime type name, not inheritance. A type not listed here, including a
       // subclass of a listed type, returns null. Namespaces are ignored, so only the short class
       // name counts.
       switch(((Curve)CivilCurveObject).GetType().Name)
        {
            case nameof(Line):
                return new LineObject(CivilCurveObject);

            case nameof(Autodesk.AutoCAD.DatabaseServices.Polyline3d):
                return new Poly3dObject(CivilCurveObject);

            case nameof(Autodesk.AutoCAD.DatabaseServices.Polyline2d):
                return new Poly2dObject(CivilCurveObject);

            case nameof(Autodesk.AutoCAD.DatabaseServices.Polyline):
                return new PolyObject(CivilCurveObject);

            // Both feature line kinds are read by the same class.
            case nameof(Autodesk.Civil.DatabaseServices.AutoCorridorFeatureLine):
            case nameof(Autodesk.Civil.DatabaseServices.FeatureLine):
                return new FeatureObject(CivilCurveObject);

            case nameof(Autodesk.AutoCAD.DatabaseServices.Arc):
                return new ArcObject(CivilCurveObject);
            case nameof(Autodesk.AutoCAD.DatabaseServices.Circle):
                return new CircleObject(CivilCurveObject);

            default:
                return null;
        }
    }
}

/// <summary>
/// Kindklasse von <see cref="LinesInfo"/>
/// </summary>
internal class LineObject : LinesInfo
{
    public LineObject(DBObject lineToExport) : base(lineToExport)
    {
    }

    /// <summary>
    /// Produces a single straight segment from the line's start to its end point.
    /// </summary>
    public override GeometryInfo GetSegments(Transaction ta)
    {
        Line line = (Line)LineToExport;
        GeometryInfo geometryInfo = new GeometryInfo();
        StraightLine straightLine = new StraightLine();

        straightLine.Vertices.Add(line.StartPoint);
        straightLine.Vertices.Add(line.EndPoint);
        geometryInfo.LineObject.Add(straightLine);
        return geometryInfo;
    }


}


/// <summary>
/// Reads a 3D polyline as one straight line running through all of its vertices.
/// </summary>
internal class Poly3dObject : LinesInfo
{
    public Poly3dObject(DBObject lineToExport) : base(lineToExport)
    {
    }

    /// <summary>
    /// 3D Polylines habe je nach Quelle unterschiedliche Datentypen.
    /// z.B. Autodesk.AutoCAD.DatabaseServices.PolylineVertex3d, Autodesk.Civil.DatabaseServices.FeatureLineCorridorPoint
    /// Es erfolgen mehrere Try-Catch Versuche dieses zu überwinden.
    /// </summary>
    /// <param name="ta">Transaktion</param>
    /// <returns>Die geometrischen Daten der 3D-Polylinie</returns>
    public override GeometryInfo GetSegments(Transaction ta)
    {
        Polyline3d polyline = (Polyline3d)LineToExport;
        GeometryInfo geometryData = new GeometryInfo();
        StraightLine straightLine = new StraightLine();

        // The first attempt opens each vertex by its id. If that throws, the second attempt
        // enumerates the polyline directly as vertex objects.
        var trysuccefull = true;
        try
        {
            foreach (ObjectId oid in polyline)
            {
                var vertex = (PolylineVertex3d)ta.GetObject(oid, OpenMode.ForRead);
                straightLine.Vertices.Add(vertex.Position);
            }
            if (polyline.Closed)
            {
                // Repeating the first vertex closes the ring, e.g. A, B, C becomes A, B, C, A.
                straightLine.Vertices.Add(straightLine.Vertices.First());
            }

        }
        catch
        {
            trysuccefull = false;
        }

        if (!trysuccefull)
        {
            try
            {
                // Enumerating the polyline yields ids, so the vertices are read by curve parameter.
                straightLine = new StraightLine();
                int firstIndex = (int)polyline.StartParam;
                int lastIndex = (int)polyline.EndParam - (polyline.Closed ? 1 : 0);
                for (int i = firstIndex; i <= lastIndex; i++)
                {
                    straightLine.Vertices.Add(polyline.GetPointAtParameter(i));
                }
                if (polyline.Closed)
                {
                    straightLine.Vertices.Add(straightLine.Vertices.First());
                }

            }
            catch
            {
            }
        }
        // The line is always added, even when both attempts fail, in which case it may hold no
        // vertices.
        geometryData.LineObject.Add(straightLine);

        return geometryData;
    }
}
