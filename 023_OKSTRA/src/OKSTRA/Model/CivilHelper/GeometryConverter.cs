/*
 * Converts Oklabi OKSTRA geometry into AutoCAD geometry and entities. ConvertPoint turns points
 * into Point3d, and ConvertLine flattens a GeoLinie into its points. GetLineSegments and
 * GethatchSegments split lines and hatch boundaries into StraightLine and CircularObject segments.
 * GetPolyline uses those segments to build a Polyline3d when every segment is straight, or
 * otherwise a 2D Polyline with bulged arcs, and appends it to the given block table record inside
 * the caller's transaction. GetLoop builds a closed Polyline that is not attached to the database
 * from one hatch loop, and GetFaces and GetBreakLines turn triangle and breakline sets into Face
 * entities and point collections.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Oklabi_NET;
using Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;

using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Line = Autodesk.AutoCAD.DatabaseServices.Line;
using Face = Autodesk.AutoCAD.DatabaseServices.Face;


namespace OKSTRA.Model.CivilHelper
{
    public class GeometryConverter
    {
        #region Public Methods

        /// <summary>
        /// Converts a okstra GeoLinie to an autocad polyline within a given trasaction. 
        /// <para>Converts also arcs to polylines, linear arcs and circle segments. </para>
        /// </summary>
        /// <param name="OkstraLine">a Curve defined by Oklabi.NET.</param>
        /// <param name="LayerID"></param>
        /// <param name="ta">The current AutoCAD Transaction.</param>
        /// <param name="TableRecord"></param>
        /// <returns></returns>
        /// 
        public static Entity GetPolyline(Oklabi_NET.GeoLinie OkstraLine, ObjectId LayerID, Transaction ta, BlockTableRecord TableRecord)
        {
            // index is the next vertex position of the 2D polyline; since it grows by one per
            // AddVertexAt, every vertex is appended at the end.
            int index = 0;
            // Get Alle Geometry Objekten die diese OKstraLine besitzt.
            List<OkstraSegments> OkstraGeometryObjects = GetLineSegments(OkstraLine);
            Point3d StartPunkt = GeometryConverter.ConvertPoint(OkstraLine.GibAnfangsPunkt());
            Point3d EndPunkt = GeometryConverter.ConvertPoint(OkstraLine.GibEndPunkt());
            // Sind alle Objekten Linien ?
            if (OkstraGeometryObjects.All(a => a.GetType() == typeof(StraightLine)))
            {

                List<Point3d> line = GeometryConverter.ConvertLine(OkstraLine);
                Polyline3d p3d = new Polyline3d();
                // SetDatabaseDefaults runs before LayerId is assigned so that the defaults do not
                // overwrite the requested layer.
                p3d.SetDatabaseDefaults();
                p3d.LayerId = LayerID;
                // The Polyline3d is appended to the block table record and registered with the
                // transaction before any vertex is added, because AppendVertex works on a
                // database-resident polyline; each new vertex is then registered with the
                // transaction as well.
                TableRecord.AppendEntity(p3d);
                ta.AddNewlyCreatedDBObject(p3d, true);
                // Polylines können gerade Linien sein haben aber keine Dicke
                foreach (var v in line)
                {
                    PolylineVertex3d p3v = new PolylineVertex3d(v);
                    p3d.AppendVertex(p3v);
                    ta.AddNewlyCreatedDBObject(p3v, true);
                }
                Point3d end2 = line.Last();
                // The polyline is closed when its last point equals its first within the default
                // tolerance of IsEqualTo.
                if (end2.IsEqualTo(line.First()))
                {
                    p3d.Closed = true;
                }
                return p3d;
            };
            {
                // Reached only when at least one segment is not a StraightLine; this path yields a
                // 2D Polyline that keeps arcs as bulged vertices.
                Polyline poly = new Polyline();// Wir bestimme einer AutoCAD Polylinie
                foreach (OkstraSegments okstraGeometryObject in OkstraGeometryObjects)
                {
                    // Objekte können gerade Linie oder Kreisbögen sein.
                    // Bestimme die Punkte von gerade Linie
                    StraightLine straightLine = okstraGeometryObject as StraightLine;
                    if (straightLine != null)
                    {
                        foreach (Point3d p in straightLine.Vertices)
                        {
                            // Only X and Y of straight-segment points are kept; the single height
                            // of the polyline comes from Elevation below.
                            poly.AddVertexAt(index, new Point2d(p.X, p.Y), 0, 0, 0);
                            index++;
                        }
                    }
                    else //Bestimme die Praramter fur kreisbögen aber eine 2d Koordinatensystem einzuheiten
                    {
                        CircularObject circularObject = okstraGeometryObject as CircularObject;
                        if (circularObject != null)
                        {
                            // The default Plane is the XY plane through the origin, so Convert2d
                            // here drops the Z of the arc points.
                            Plane plane = new Plane(); //Einheiten der Kreisbögen in 2d Koordinatensystem zu bestimmen
                            Point3d ArcStart = circularObject.ArcStartPoint;
                            Point3d ArcMiddle = circularObject.ArcMiddlePoint;

                            double arcStartAngle = ArcStart.Convert2d(plane).GetVectorTo(ArcMiddle.Convert2d(plane)).Angle;
                            double centroidToStart = ArcMiddle.Convert2d(plane).GetVectorTo(circularObject.ArcEndPoint.Convert2d(plane)).Angle;
                            // A vertex bulge is tan(θ/4) for an arc with included angle θ. With a
                            // middle point anywhere on the arc, the chord start→middle and the
                            // chord middle→end differ in direction by θ/2, so tan of half that
                            // difference is the bulge. E.g. a counter-clockwise semicircle from
                            // (1,0) over (0,1) to (-1,0) gives chord angles 135° and 225°, a
                            // difference of π/2 and tan(π/4) = 1; a clockwise one gives -1. Since
                            // tan repeats every π, a 2π jump between the two Angle values in [0,
                            // 2π) does not change the result.
                            double value = Math.Tan((centroidToStart - arcStartAngle) / 2.0); // Nach Dokumentation
                            // The bulge sits on the arc's start vertex and describes the curve up
                            // to the next vertex, the arc end, which gets bulge 0 so that a
                            // following straight segment stays straight.
                            poly.AddVertexAt(index, circularObject.ArcStartPoint.Convert2d(plane), value, 0, 0);
                            index++;
                            poly.AddVertexAt(index, circularObject.ArcEndPoint.Convert2d(plane), 0, 0, 0);
                            index++;
                        }
                    }
                }
                // Closure here compares the converted start and end points of the whole GeoLinie,
                // not the vertices of the polyline.
                if (StartPunkt == EndPunkt)
                {
                    poly.Closed = true;
                }
                // A Polyline is planar, so all vertices take the Z of the line's start point.
                poly.Elevation = StartPunkt.Z;
                // Defaults are applied before LayerID, in the same order as in the Polyline3d
                // branch.
                poly.SetDatabaseDefaults();
                poly.LayerId = LayerID;
                TableRecord.AppendEntity(poly);
                ta.AddNewlyCreatedDBObject(poly, true);
                return poly;
            }
        }
        /// <summary>
        /// Stellt einen AutoCAD Polylinie dar von OKSTRA Geometrie objekten
        /// </summary>
        /// <param name="okstraSegments"></param>
        /// <returns></returns>
        public static Polyline GetLoop(List<OkstraSegments> okstraSegments)
        {
            int index = 0;
            // elevation ends up as the Z of the last straight vertex or arc start processed; an
            // empty list leaves it at 0 and returns a closed polyline without vertices.
            double elevation = 0;

            Polyline poly = new Polyline();// Wir bestimme einer AutoCAD Polylinie
            foreach (var item in okstraSegments)
            {
                // Objekte können gerade Linie oder Kreisbögen sein.
                // Bestimme die Punkte von gerade Linie
                if (item is StraightLine straightLine)
                {
                    foreach (Point3d p in straightLine.Vertices)
                    {
                        poly.AddVertexAt(index, new Point2d(p.X, p.Y), 0, 0, 0);
                        elevation = p.Z;
                        index++;
                    }
                }
                else if (item is CircularObject circularObject) //Bestimme die Praramter fur kreisbögen aber eine 2d Koordinatensystem einzuheiten
                {
                    Plane plane = new Plane(); //Einheiten der Kreisbögen in 2d Koordinatensystem zu bestimmen
                    Point3d ArcStart = circularObject.ArcStartPoint;
                    Point3d ArcMiddle = circularObject.ArcMiddlePoint;

                    double arcStartAngle = ArcStart.Convert2d(plane).GetVectorTo(ArcMiddle.Convert2d(plane)).Angle;
                    double centroidToStart = ArcMiddle.Convert2d(plane).GetVectorTo(circularObject.ArcEndPoint.Convert2d(plane)).Angle;
                    double value = Math.Tan((centroidToStart - arcStartAngle) / 2.0); // Nach Dokumentation
                    poly.AddVertexAt(index, circularObject.ArcStartPoint.Convert2d(plane), value, 0, 0);
                    index++;
                    poly.AddVertexAt(index, circularObject.ArcEndPoint.Convert2d(plane), 0, 0, 0);
                    index++;
                    elevation = circularObject.ArcStartPoint.Z;
                }
            }
            // Loops are always closed and, unlike in GetPolyline, the result is neither appended
            // to a block table record nor registered with a transaction, so the caller has to do
            // that.
            poly.Closed = true;
            poly.Elevation = elevation;

            return poly;
        }
        /// <summary>
        /// Liste im OKSTRA-Datenbankformat einer Geometrie in den KoordinatenenICS
        /// </summary>
        /// <param name="OkstraLine"></param>
        /// <returns></returns>
        public static List<Point3d> ConvertLine(GeoLinie OkstraLine)
        {
            List<Point3d> line = new List<Point3d>();
            Enumerator enumerator = OkstraLine.GibEnumerator();
            // Only enumerated items that are Geometrie and also GeoPunkt add a point; all other
            // items are passed over, and the points keep the enumerator's order.
            while (enumerator.MoveNext())
            {
                if (enumerator.Current is Oklabi_NET.Geometrie)
                {
                    if (enumerator.GibObjekt<Oklabi_NET.Geometrie>() is GeoPunkt geoPunkt)
                    {
                        line.Add(new Point3d(geoPunkt.X(), geoPunkt.Y(), geoPunkt.Z()));
                    }
                }
            }
            // Vernichte releases the enumerator once iteration has finished, as GethatchSegments
            // also does with its own enumerator.
            enumerator.Vernichte();
            return line;
        }

        public static Point3d ConvertPoint(Oklabi_NET.GeoPunkt OkstraPunkt)
        {
            return new Point3d(OkstraPunkt.X(), OkstraPunkt.Y(), OkstraPunkt.Z());
        }

        public static List<List<OkstraSegments>> GethatchSegments(GeoFlaeche OkstraHatch)
        {
            List<List<OkstraSegments>> ListOfLoops = new List<List<OkstraSegments>>();
            Enumerator enumerator = OkstraHatch.GibEnumerator();

            while (enumerator.MoveNext())
            {
                // A new list is created for every enumerated item and added to ListOfLoops even
                // when the item is not Geometrie, so the result holds one loop per item, possibly
                // empty.
                List<OkstraSegments> geometrieObjekten = new List<OkstraSegments>();
                if (enumerator.Current is Geometrie geometrie)
                {
                    foreach (var item in geometrie.GibKomponenten())
                    {
                        // GeoKreisbogen is tested before GeoLinie, so an arc component becomes a
                        // CircularObject built from its start, end and center; components of any
                        // other type are ignored.
                        if (item is GeoKreisbogen kreisbogen)
                        {
                            geometrieObjekten.Add(new CircularObject(kreisbogen.GibAnfangsPunkt(), kreisbogen.GibEndPunkt(), kreisbogen.GibZentrum()));
                        }
                        else if (item is Oklabi_NET.GeoLinie strLinie)
                        {
                            geometrieObjekten.Add(new StraightLine(GeometryConverter.ConvertLine(strLinie)));
                        }
                    }
                };
                ListOfLoops.Add(geometrieObjekten);
            }
            enumerator.Vernichte();
            return ListOfLoops;
        }

        public static ObjectIdCollection GetFaces(Transaction ta, BlockTableRecord TableRecord, HashSet<Dreieck> Triangles)
        {
            ObjectIdCollection objectIds = new ObjectIdCollection();
            foreach (var item in Triangles)
            {
                List<Point3d> pointList = new List<Point3d>();
                foreach (allgemeines_Punktobjekt p in item.hat_Punkte)
                {

                    pointList.Add(GeometryConverter.ConvertPoint(p.Punktgeometrie));
                }
                // Only the first three converted points are used, and fewer than three throws
                // ArgumentOutOfRangeException; the four true flags make every edge of the face
                // visible, and ids come back in HashSet iteration order.
                Face face = new Face(pointList[0], pointList[1], pointList[2], true, true, true, true);
                face.SetDatabaseDefaults();
                TableRecord.AppendEntity(face);
                ta.AddNewlyCreatedDBObject(face, true);
                objectIds.Add(face.Id);
            }
            return objectIds;
        }

        public static List<Point3dCollection> GetBreakLines(HashSet<Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte.Bruchkante> Okbreaklines)
        {
            List<Point3dCollection> breaklines = new List<Point3dCollection>();
            // Each Bruchkante becomes one Point3dCollection of its hat_Punkt points in order; no
            // database objects are created here.
            foreach (var oklines in Okbreaklines)
            {

                Point3dCollection breaklinePoints = new Point3dCollection();
                foreach (Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte.allgemeines_Punktobjekt p in oklines.hat_Punkt)
                {
                    breaklinePoints.Add(GeometryConverter.ConvertPoint(p.Punktgeometrie));
                }
                breaklines.Add(breaklinePoints);
            }
            return breaklines;
        }

        /// <summary>
        /// Liste im OKSTRA-Datenbankformat einer Geometrie in den KoordinatenenICS
        /// </summary>
        /// <param name="OkstraLine"></param>
        /// <returns></returns>
        public static List<OkstraSegments> GetLineSegments(GeoLinie OkstraLine)
        {
            List<OkstraSegments> line = new List<OkstraSegments>();
            // This uses the same component mapping as GethatchSegments, applied to a single line;
            // GetPolyline checks the resulting segment types to choose its branch.
            foreach (var item in OkstraLine.GibKomponenten())
            {
                if (item is GeoKreisbogen kreisbogen)
                {
                    line.Add(new CircularObject(kreisbogen.GibAnfangsPunkt(), kreisbogen.GibEndPunkt(), kreisbogen.GibZentrum()));
                }
                else if (item is Oklabi_NET.GeoLinie strLinie)
                {
                    line.Add(new StraightLine(GeometryConverter.ConvertLine(strLinie)));
                }
            }
            return line;
        }
        #endregion Public Methods
    }
}
