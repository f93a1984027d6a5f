/*
 * Exports queued points as general point objects, optionally with a symbol, and records layer,
 * point style and label style names as extra information. A point's export entry is found by its
 * code name, and an unchecked entry skips the point. Any exception ends work on that point,
 * leaving whatever was already added in the database, and the loop continues.
 */
using Autodesk.AutoCAD.Geometry;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Export;
using OKSTRA.Model.SettingsDataBase;
using Oklabi.NET.Wrapper;
using Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using Oklabi_NET;
using System.Linq;

namespace OKSTRA.Model.Exporter
{
    public class OkstraPoint
    {
        public static void AddPoints(Oklabi.NET.Wrapper.Database db, ExportModel Model, Datum dateTime)
        {
            foreach (var point in Model.PointsToExport)
            {
                Model._progressMeter.MeterProgress();

                try
                {
                    // Matching uses CodeName rather than the layer name, so all points of one code
                    // share the checked state, meaning and symbol setting.
                    ExportableObject ExportObject = Model.PointsObjects.Where(p => p.Name == point.CodeName).First();
                    if (!ExportObject.IsChecked)
                        continue;

                    //Allgemeine Punktobjekt
                    allgemeines_Punktobjekt oPoint = new allgemeines_Punktobjekt
                    {
                        //Punktgeometrie
                        Punktgeometrie = GeoPunkt.Erzeuge(Koordinate.Erzeuge(point.Location.X, point.Location.Y, (float)point.Location.Z)),
                        fachliche_Bedeutung = ExportObject.SelectedFachbedeutung != null ? ExportObject.SelectedFachbedeutung.Fachbedeutung :
                                              Model.SelectedState.PointData.First().Fachbedeutung,
                        Punktnummer = point.PointNumber
                    };                    
                    db.Add(oPoint);
                    
                    //Wenn die Punkte ein Symbol haben
                    if (ExportObject.IsWithSymbol)
                    {
                        //Symbol
                        Symbol stbol = new Symbol()
                        {
                            //Punktgeometrie
                            Punktgeometrie = GeoPunkt.Erzeuge(Koordinate.Erzeuge(point.Location.X, point.Location.Y, (float)point.Location.Z)),
                            Symbolbedeutung = oPoint.fachliche_Bedeutung,

                            //Bitmap Size
                            Breite_links = Model.PointSymbol.WidthLeft,
                            Breite_rechts = Model.PointSymbol.WidthRight,
                            Hoehe_oben = Model.PointSymbol.HeightAbove,
                            Hoehe_unten = Model.PointSymbol.HeightDown,
                            Einheit = "0",
                            Drehwinkel = AngleConverter.AutoCADtoOkSTRA(point.MarkerRotation),
                            mit_Bezug_auf_allg_Punktobjekt = oPoint,
                        };

                        // The symbol sits on the same location, reuses the point's resolved
                        // meaning including the fallback, takes its size from the single
                        // PointSymbol setting shared by all points, and links back to the point
                        // through mit_Bezug_auf_allg_Punktobjekt.
                        db.Add(stbol);
                    }

                    //Extra Info
                    OkstraCommunication.AddExtraInformation(db, oPoint, "LayerName", point.LayerName, dateTime);
                    // These records are written only after the point and any symbol; if building
                    // the symbol throws, the point stays in the database without them.
                    OkstraCommunication.AddExtraInformation(db, oPoint, "PointStyle", point.PointStyleName, dateTime);
                    OkstraCommunication.AddExtraInformation(db, oPoint, "PointLableStyle", point.PointLabelStyleName, dateTime);
                }
                catch { }
            }
        }
    }
}
