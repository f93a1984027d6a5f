using Autodesk.AutoCAD.Geometry;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Export;
using Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using Oklabi_NET;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OKSTRA.Model.Exporter
{
    /// <summary>
    /// Turns each exported terrain model into a DGM object with its points, triangles and break
    /// lines in the exchange database.
    /// </summary>
    public class OkstraDGM
    {
        //Standard Angaben
        // 1: Unterkante 
        // 2; Oberkante
        // 3: Daten fehlen
        private static readonly List<string> TriangleProperties = ["1", "1", "1"];

        /// <summary>
        /// Entries are matched to their template settings by name; any exception inside one model
        /// is swallowed by the empty catch, so that model is left partly written and the loop moves
        /// on.
        /// </summary>
        public static void AddDGM(Oklabi.NET.Wrapper.Database db, ExportModel Model)
        {
            foreach (ExportableDGM dgm in Model.DGMToExport)
            {
                // The progress meter advances before the checked test, so skipped models still
                // count as one step.
                Model._progressMeter.MeterProgress();
                try
                {
                    // Keyed by exact Point3d, so triangle and break line vertices only find a
                    // point when their coordinates are identical; a duplicate in AllPoints throws
                    // and ends this model.
                    Dictionary<Point3d, allgemeines_Punktobjekt> PointList = new Dictionary<Point3d, allgemeines_Punktobjekt>(dgm.AllPoints.Count);
                   
                    //Alle Dinge die des DGM zugeordnet sind
                    ExportableObject ExportObject = Model.DGMObjects.Where(p => p.Name == dgm.Name).First();
                  
                    //Das layer an dem DGM ist deaktiviert
                    if (!ExportObject.IsChecked)
                        continue;

                    //DGM-Objekt
                    DGM DGM = new DGM
                    {
                        //Art des DGM aus Vorlage
                        Art_DGM = Model.OkstraDGMTypes.Where(t => ExportObject.SelectedOkstraType.Contains(t.Key)).First().Key,
                        Bezeichnung = dgm.Name,
                        Informationstext = dgm.Description,
                    };
                    // The DGM is added first so that triangles and break lines can refer to it
                    // through in_DGM.
                    db.Add(DGM);

                    //Die Daten aller Punkte
                    int PointNum = 0;
                    // Z is narrowed to float, so heights keep only about seven significant digits,
                    // e.g. 123456.789 becomes roughly 123456.8.
                    foreach (Point3d point in dgm.AllPoints)
                    {
                        //Allgemeine Punktobjekt erstellen
                        allgemeines_Punktobjekt oPoint = new()
                        {
                            //Punktnummer:  DGM-Name-PunktID
                            Punktnummer = dgm.Name + "-" + PointNum,

                            //Koordinaten aus AutoCAD
                            Punktgeometrie = GeoPunkt.Erzeuge(Koordinate.Erzeuge(point.X, point.Y, (float)point.Z)),

                            //Fachliche Bedeutung aus Vorlage
                            fachliche_Bedeutung = ExportObject.SelectedFachbedeutung.Fachbedeutung,
                        };
                        db.Add(oPoint);
                        // PointNum keeps counting into the break line loop, so extra break line
                        // points continue the numbering without clashing, e.g. after 500 terrain
                        // points the first extra one is "Name-500".
                        PointList.Add(point, oPoint);
                        PointNum += 1;
                    }

                    //Die Daten aller Dreiecke des DGM
                    int TriangleNum = 0;
                    // Every triangle corner must already be in PointList; a missing corner throws
                    // KeyNotFoundException and the rest of this model is not exported.
                    foreach (Triangle Triangle in dgm.geometryInfo.Triangles)
                    {
                        //Koordinaten2D und Z-Wert sind bereits als Punkte vorhanden
                        allgemeines_Punktobjekt P1 = PointList[Triangle.Point1];
                        allgemeines_Punktobjekt P2 = PointList[Triangle.Point2];
                        allgemeines_Punktobjekt P3 = PointList[Triangle.Point3];

                        // All triangles share one TriangleProperties list, so changing it for one
                        // changes it for all.
                        Dreieck allgDreick = new Dreieck
                        {
                            //Dreieck Nummer: Zählt einfach hoch
                            Dreiecksnummer = TriangleNum,

                            //Zuordnung zum erstellten DGM-Objekt
                            in_DGM = DGM,

                            //Die 3 Punkte definieren das Dreieck
                            hat_Punkte = [P1, P2, P3],

                            //Standartangaben
                            Seiteneigenschaft = TriangleProperties
                        };

                        // Triangle numbers start at 0 and follow the order of
                        // geometryInfo.Triangles.
                        TriangleNum++;
                        db.Add(allgDreick);
                    }

                    //Die Daten aller Bruchkanten des DGM
                    foreach (Point3dCollection BreakLine in dgm.BreakLines.vertices)
                    {
                        // Break lines and their extra points take the second meaning,
                        // SelectedFachbedeutung1, not the one used for terrain points.
                        Bruchkante oBreakLine = new Bruchkante
                        {
                            //Zuordnung zum erstellten DGM-Objekt
                            in_DGM = DGM,

                            //Fachliche Bedeutung aus Vorlage
                            fachliche_Bedeutung = ExportObject.SelectedFachbedeutung1.Fachbedeutung,
                        };

                        // An extra point is not put into PointList, so a vertex shared by two
                        // break lines becomes two separate points.
                        foreach (Point3d point in BreakLine)
                        {
                            //Prüfe ob Punkt der Bruchkante ein Punkt des DGM ist
                            //Wenn nein, wird ein Zusätzlicher Punkt erstellt
                            if (!PointList.TryGetValue(point, out allgemeines_Punktobjekt value))
                            {
                                // PointNum is increased here, so each extra point gets its own
                                // Punktnummer.
                                allgemeines_Punktobjekt oPoint = new()
                                {
                                    //Punktnummer:  DGM-Name-PunktID
                                    Punktnummer = dgm.Name + "-" + PointNum,

                                    //Koordinaten aus AutoCAD
                                    Punktgeometrie = GeoPunkt.Erzeuge(Koordinate.Erzeuge(point.X, point.Y, (float)point.Z)),

                                    //Fachliche Bedeutung aus Vorlage
                                    fachliche_Bedeutung = ExportObject.SelectedFachbedeutung1.Fachbedeutung,
                                };
                                db.Add(oPoint);
                                PointNum += 1;
                                oBreakLine.hat_Punkt.Add(oPoint);
                            }
                            else
                            {
                                oBreakLine.hat_Punkt.Add(value);
                            }
                        }
                        // The break line is added after its points so that every point it lists is
                        // already in the database.
                        db.Add(oBreakLine);
                    }
                }
                catch { }
            }
        }
    }
}
