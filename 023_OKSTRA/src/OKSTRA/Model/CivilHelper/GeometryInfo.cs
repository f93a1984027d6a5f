/*
 * Collects geometry read from drawing entities as lists of segments, where each segment is either
 * a StraightLine or a CircularObject described by three points. GetPolylineSegments walks a 2D
 * polyline index by index and produces one segment per line or arc; HatchesHelper adds one such
 * list per hatch loop to HatchObject. StraightLine derives its StartPoint and EndPoint from its
 * vertex list only when the whole list is assigned. Points appended to the list afterwards leave
 * them unchanged, so callers that append must set the ends themselves.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Oklabi.NET.Wrapper;
using Oklabi_NET;
using System.Collections.Generic;
using System.Linq;

namespace OKSTRA.Model.CivilHelper;
public class GeometryInfo
{
    public List<List<OkstraSegments>> HatchObject { get; set; } //Liste für Hatch Objekte
    public List<OkstraSegments> LineObject { get; set; } //Liste für Linien

    public List<Triangle> Triangles { get; set; } = new List<Triangle>(); //Liste für Triangles
    public List<Point3dCollection> vertices { get; set; } = new();
    /// <summary>
    /// Listen für bereitgestellte Alignments und Profile
    /// </summary>
    public List<OkstraAlignmentEntity> AlignmentEntities { get; set; } = new List<OkstraAlignmentEntity>();
    public List<ProfileEntity> ProfileEntities { get; set; } = new List<ProfileEntity>();

    public GeometryInfo() 
    {
        HatchObject = new List<List<OkstraSegments>>();
        this.LineObject = new List<OkstraSegments>();
    }

    /// <summary>
    /// Lädt eine 2D-Poliie und parsed sie in eine Liste mit Segmenten (OkstraSegments)
    /// </summary>
    /// <param name="entpoly">2d Polyline</param>
    /// <returns>Liste der Segmente der Polylinie</returns>
    public List<OkstraSegments> GetPolylineSegments(Polyline entpoly)
    {
        List<OkstraSegments> okstraSegments = new List<OkstraSegments>();

        // For a closed polyline the last index is the closing segment back to the first vertex.
        // Indices whose type is neither Arc nor Line, such as the final vertex of an open polyline
        // or a zero-length segment, add nothing.
        for (int i = 0; i < entpoly.NumberOfVertices; i++)
        {
            var segmentType = entpoly.GetSegmentType(i);
            if (segmentType == SegmentType.Arc)
            {
                var curveSegment = entpoly.GetArcSegmentAt(i);
                // Start and end alone do not fix an arc, so a third point is taken at the mean of
                // the start and end angles; for angles 0 and π/2 it lies at π/4.
                Point3d middlePoint = curveSegment.EvaluatePoint((curveSegment.EndAngle + curveSegment.StartAngle) / 2);
                CircularObject circularObject = new CircularObject(curveSegment.StartPoint, curveSegment.EndPoint, middlePoint);

                okstraSegments.Add(circularObject);
            }else if(segmentType == SegmentType.Line)
            {
                                
                var curveSegment = entpoly.GetLineSegmentAt(i);
                StraightLine straightLine = new StraightLine();

                straightLine.Vertices.Add(curveSegment.StartPoint);
                straightLine.Vertices.Add(curveSegment.EndPoint);
                // The Add calls above bypass the Vertices setter, so the end points would
                // otherwise stay at their default value.
                straightLine.StartPoint = curveSegment.StartPoint;
                straightLine.EndPoint = curveSegment.EndPoint;

                okstraSegments.Add(straightLine);
            }
        }
        return okstraSegments;
    }
}

public class OkstraSegments
{
    public Point3d StartPoint { get; set; }
    public Point3d EndPoint { get; set; }
}

public class StraightLine : OkstraSegments
{
    private List<Point3d> _vertices;

    public List<Point3d> Vertices
    {
        get { return _vertices; }
        // The ends are refreshed only on assignment and only for a non-empty list. An empty list
        // keeps the previous StartPoint and EndPoint.
        set {  _vertices = value; 
            if(_vertices.Count > 0)
            {
                StartPoint = _vertices.First();
                EndPoint = _vertices.Last(); 
            }
        }
    }

    /// <summary>
    /// Starts with an empty list, so StartPoint and EndPoint keep their defaults until they are set
    /// or the list is reassigned.
    /// </summary>
    public StraightLine()
    {
        Vertices = new List<Point3d>();
    }
    public StraightLine(List<Point3d> vertices) 
    { 
        Vertices = vertices;
    }
}

public class CircularObject : OkstraSegments
{
    public Point3d ArcStartPoint { get; set; }
    public Point3d ArcEndPoint { get; set; }
    public Point3d ArcMiddlePoint { get; set; }

    public CircularObject(Point3d Start, Point3d End, Point3d Middle)
    {
        ArcStartPoint = Start;
        ArcEndPoint = End;
        ArcMiddlePoint = Middle;

        StartPoint = Start;
        EndPoint = End;
    }

    /// <summary>
    /// Same as the Point3d overload, but each point is first converted with
    /// GeometryConverter.ConvertPoint.
    /// </summary>
    public CircularObject(GeoPunkt Start, GeoPunkt End, GeoPunkt Middle)
    {
        ArcStartPoint = GeometryConverter.ConvertPoint(Start);
        ArcEndPoint = GeometryConverter.ConvertPoint(End);
        ArcMiddlePoint = GeometryConverter.ConvertPoint(Middle);

        StartPoint = ArcStartPoint;
        EndPoint = ArcEndPoint;
    }
}

public class Triangle
{
    public Point3d Point1 { get; set; }
    public Point3d Point2 { get; set; }
    public Point3d Point3 { get; set; }

    public Triangle(Point3d p1, Point3d p2, Point3d p3)
    {
        Point1 = p1;
        Point2 = p2;
        Point3 = p3;
    }
}
