/*
 * Exports hatches as general surface objects: each queued hatch whose layer entry is checked
 * becomes an allgemeines_Flaechenobjekt built from its boundary segments, followed by extra
 * information records for its layer and pattern name. GetOkstraGeometry turns every segment list
 * into one boundary line of the surface, handling straight runs and circular arcs. A failure on
 * one hatch is swallowed and the loop continues with the next.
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
    class OkstraHatch
    {
        public static void Addhatches(Oklabi.NET.Wrapper.Database db, ExportModel Model, Datum dateTime)
        {
            foreach (var hatch in Model.HatchesToExport)
            {
                Model._progressMeter.MeterProgress();

                try
                {
                    // Export entries are matched by layer name, so all hatches on one layer share
                    // the checked state and the chosen meaning.
                    ExportableObject ExportObject = Model.HatchesObjects.Where(p => p.Name == hatch.LayerName).First();
                    if (!ExportObject.IsChecked)
                        continue;

                    // Without a chosen meaning the first HatchData entry of the selected state is
                    // used; an empty list throws and the hatch is skipped before anything is
                    // added.
                    allgemeines_Flaechenobjekt oHatch = new allgemeines_Flaechenobjekt
                    {
                        //Flächengeometrie
                        Flaechengeometrie = GetOkstraGeometry(hatch.geometryInfo),
                        fachliche_Bedeutung = ExportObject.SelectedFachbedeutung != null ? ExportObject.SelectedFachbedeutung.Fachbedeutung :
                                              Model.SelectedState.HatchData.First().Fachbedeutung,
                    };
                    db.Add(oHatch);

                    //Extra Infoss
                    OkstraCommunication.AddExtraInformation(db, oHatch, "LayerName", hatch.LayerName, dateTime);
                    OkstraCommunication.AddExtraInformation(db, oHatch, "PatternName", hatch.PatternName, dateTime);
                }
                catch { }
            }
        }

        public static GeoFlaeche GetOkstraGeometry(GeometryInfo Geometry)
        {
            GeoFlaeche oklabiFlaeche = GeoFlaeche.Erzeuge();

            // Each inner list becomes one GeoLinie boundary of the surface, in the order of
            // HatchObject; an empty inner list still adds an empty line.
            foreach (List<OkstraSegments> OkstraSegments in Geometry.HatchObject)
            {
                GeoLinie line = GeoLinie.Erzeuge();
                foreach (var item in OkstraSegments)
                {
                    // Types are compared exactly, so a segment of a class derived from
                    // StraightLine or CircularObject, or of any other type, adds nothing to the
                    // boundary.
                    if (item.GetType() == typeof(StraightLine))
                    {
                        //Gerade
                        GeoLinie straightline = GeoLinie.Erzeuge();
                        List<Point3d> Vertices = ((StraightLine)item).Vertices;

                        foreach (Point3d pointitem in Vertices)
                        {
                            // Z is narrowed to float, which keeps about seven significant digits:
                            // an elevation of 1234.56789 is written as about 1234.568.
                            straightline.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(pointitem.X, pointitem.Y, (float)pointitem.Z)));
                        }
                        AnyType myType = AnyType.Erzeuge(straightline);
                        line.FuegeHinzu(myType);
                    }
                    else if (item.GetType() == typeof(CircularObject))
                    {
                        //Kreisbogen
                        CircularObject CircularObject = (CircularObject)item;

                        // The arc is given as three points in the order start, end, middle; the
                        // GeoKreisbogen built from them is then set back on the same AnyType
                        // before it is appended.
                        AnyType Kreisbogen = AnyType.Erzeuge(GeoPunkt.Erzeuge(Koordinate.Erzeuge(CircularObject.ArcStartPoint.X, CircularObject.ArcStartPoint.Y, (float)CircularObject.ArcStartPoint.Z)), true);
                        Kreisbogen.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(CircularObject.ArcEndPoint.X, CircularObject.ArcEndPoint.Y, (float)CircularObject.ArcEndPoint.Z)));
                        Kreisbogen.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(CircularObject.ArcMiddlePoint.X, CircularObject.ArcMiddlePoint.Y, (float)CircularObject.ArcMiddlePoint.Z)));

                        GeoKreisbogen Layer = GeoKreisbogen.Erzeuge(Kreisbogen);
                        Kreisbogen.Setze<Geometrie>(Layer);

                        line.FuegeHinzu(Kreisbogen);
                    }
                }
                oklabiFlaeche.FuegeHinzu(line);
            }
    
            return oklabiFlaeche;
        }        
    }
}
