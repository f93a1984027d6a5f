/*
 * Exports queued lines as general line objects and provides GetOkstraGeometry, which converts a
 * list of straight and circular segments into one GeoLinie; the embankment export uses the same
 * converter for its edges. A line is exported only when the export entry for its layer is checked,
 * and its layer name is then recorded as extra information. An exception for one line is swallowed
 * and the next line is processed.
 */
using Autodesk.AutoCAD.Geometry;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Export;
using OKSTRA.Model.SettingsDataBase;
using Oklabi.NET.Wrapper;
using Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using Oklabi_NET;
using System.Collections.Generic;
using System.Linq;

namespace OKSTRA.Model.Exporter
{
    public class OkstraLine
    {
        public static void AddLines(Oklabi.NET.Wrapper.Database db, ExportModel Model, Datum dateTime)
        {
            foreach (var line in Model.LinesToExport)
            {
                Model._progressMeter.MeterProgress();

                try
                {
                    ExportableObject ExportObject = Model.LinesObjects.Where(p => p.Name == line.LayerName).First();
                    if (!ExportObject.IsChecked)
                        continue;

                    // When no meaning is chosen for the layer, the first LineData entry of the
                    // selected state is used; an empty list throws before the object is added.
                    allgemeines_Linienobjekt oLine = new allgemeines_Linienobjekt
                    {
                        //Liniengeometrie
                        Liniengeometrie = GetOkstraGeometry(line.geometryInfo.LineObject),
                        fachliche_Bedeutung = ExportObject.SelectedFachbedeutung != null ? ExportObject.SelectedFachbedeutung.Fachbedeutung : 
                                              Model.SelectedState.LineData.First().Fachbedeutung,
                    };
                    db.Add(oLine);

                    //Extra Infoss
                    OkstraCommunication.AddExtraInformation(db, oLine, "LayerName", line.LayerName, dateTime);
                }
                catch { }
            }
        }

        public static GeoLinie GetOkstraGeometry(List<OkstraSegments> Geometry)
        {
            GeoLinie line = GeoLinie.Erzeuge();
            foreach (var item in Geometry)
            {
                // StraightLine is tested with is, which also accepts derived classes, while arcs
                // need exactly CircularObject; any other segment is skipped.
                if (item is StraightLine)
                {
                    //Gerade
                    GeoLinie straightline = GeoLinie.Erzeuge();
                    List<Point3d> Vertices = ((StraightLine)item).Vertices;

                    foreach (Point3d pointitem in Vertices)
                    {
                        straightline.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(pointitem.X, pointitem.Y, (float)pointitem.Z)));
                    }
                    // Each straight run becomes its own nested GeoLinie wrapped in an AnyType, so
                    // two StraightLine segments followed by one arc give an outer line of three
                    // parts.
                    AnyType myType = AnyType.Erzeuge(straightline);
                    line.FuegeHinzu(myType);
                }
                else if (item.GetType() == typeof(CircularObject))
                {
                    //Kreisbogen
                    CircularObject CircularObject = (CircularObject)item;

                    AnyType Kreisbogen = AnyType.Erzeuge(GeoPunkt.Erzeuge(Koordinate.Erzeuge(CircularObject.ArcStartPoint.X, CircularObject.ArcStartPoint.Y, (float)CircularObject.ArcStartPoint.Z)), true);
                    Kreisbogen.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(CircularObject.ArcEndPoint.X, CircularObject.ArcEndPoint.Y, (float)CircularObject.ArcEndPoint.Z)));
                    Kreisbogen.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(CircularObject.ArcMiddlePoint.X, CircularObject.ArcMiddlePoint.Y, (float)CircularObject.ArcMiddlePoint.Z)));

                    GeoKreisbogen Layer = GeoKreisbogen.Erzeuge(Kreisbogen);
                    Kreisbogen.Setze<Geometrie>(Layer);

                    line.FuegeHinzu(Kreisbogen);
                }
            }
            // An empty segment list returns an empty GeoLinie.
            return line;
        }
    }
}
