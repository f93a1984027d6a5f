using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows.Data;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Utilities;
using Oklabi.NET.Wrapper;
using OKSTRA.Model.Export;
using OKSTRA.Model.Mapper;
using OKSTRA.Model.OklabiHelper;
using OKSTRA.Model.SettingsDataBase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OKSTRA.Model.CivilHelper
{
    /// <summary>
    /// Reads the hatches of the working drawing, both for the layer mapping grid and for export
    /// with their geometry.
    /// </summary>
    public partial class HatchesHelper
    {
        /// <summary>
        /// Lädt die Geometrischen Elemente eines <see cref="Hatch"/>-Objektes in ein <see cref="GeometryInfo"/>-Objekt. 
        /// <see href="https://adndevblog.typepad.com/autocad/2013/02/traversing-hatch-boundaries-part-1-simple-loop.html"/>
        /// </summary>
        /// <param name="hatch">Hatch-Objekt</param>
        /// <returns>Die Geometrischen Elemente des Hatch</returns>
        private static GeometryInfo GetHatchGeometryInfo(Hatch hatch)
        {
            GeometryInfo geometryInfo = new GeometryInfo();

            // Each loop is a separate boundary, such as an outer edge or a hole, and becomes its
            // own segment list in HatchObject.
            for (int loop = 0; loop <= hatch.NumberOfLoops - 1; loop++)
            {
                var geometryData = hatch.GetLoopAt(loop);
                var Plan = hatch.GetPlane();
                // This polyline is never added to the database. It exists only so that
                // GetPolylineSegments can turn the bulge vertices into segments.
                var polygonBd_ = new Polyline();

                if (geometryData.IsPolyline)
                {
                    int index = 0;
                    foreach (BulgeVertex vertex in geometryData.Polyline)
                    {
                        // The bulge carries each segment's arc; the start and end widths are 0.
                        polygonBd_.AddVertexAt(index, vertex.Vertex, vertex.Bulge, 0, 0);
                        index += 1;
                    }
                    // Loop vertices are 2D, so the hatch elevation supplies Z.
                    polygonBd_.Elevation = hatch.Elevation;
                    polygonBd_.Closed = true;

                    var polyLineList = geometryInfo.GetPolylineSegments(polygonBd_ );
                    geometryInfo.HatchObject.Add(polyLineList);
                }
                else if(geometryData.Curves.Count > 0)
                {
                    List<OkstraSegments> okstraSegmentsPolylineCurves = new List<OkstraSegments>();
                    foreach(var curve in geometryData.Curves)
                    {
                        if(curve is LineSegment2d line)
                        {
                            StraightLine straightLine = new StraightLine();
                            straightLine.Vertices.Add(new Point3d(line.StartPoint.X, line.StartPoint.Y, hatch.Elevation));
                            straightLine.Vertices.Add(new Point3d(line.EndPoint.X, line.EndPoint.Y, hatch.Elevation));

                            okstraSegmentsPolylineCurves.Add(straightLine);
                        }else if(curve is CircularArc2d arc)
                        {
                            // Equal start and end points mark a full circle, which a single
                            // three-point arc cannot describe.
                            if (arc.StartPoint == arc.EndPoint)
                            {
                                // The circle is used only to evaluate points in the hatch plane at
                                // the hatch elevation.
                                Circle circle = new Circle(new Point3d(arc.Center.X, arc.Center.Y, hatch.Elevation), Plan.Normal, arc.Radius);

                                // Splits the circle into two half arcs with distinct ends:
                                // parameter 0 to π with middle π/2, and π to 2π with middle 3π/2.
                                CircularObject arc1 = new CircularObject(circle.GetPointAtParameter(0), circle.GetPointAtParameter(Math.PI), circle.GetPointAtParameter(Math.PI / 2));
                                okstraSegmentsPolylineCurves.Add(arc1);
                                CircularObject arc2 = new CircularObject(circle.GetPointAtParameter(Math.PI), circle.GetPointAtParameter(2 * Math.PI), circle.GetPointAtParameter(3 * Math.PI / 2));
                                okstraSegmentsPolylineCurves.Add(arc2);

                            }
                            else
                            {
                                Point2d middlePoint = arc.EvaluatePoint((arc.EndAngle + arc.StartAngle) / 2);
                                CircularObject circularObject = new CircularObject(new Point3d(arc.StartPoint.X, arc.StartPoint.Y, hatch.Elevation), new Point3d(arc.EndPoint.X, arc.EndPoint.Y, hatch.Elevation), new Point3d(middlePoint.X, middlePoint.Y, hatch.Elevation));
                                okstraSegmentsPolylineCurves.Add(circularObject);
                            }
                           
                        }



                    }
                    geometryInfo.HatchObject.Add(okstraSegmentsPolylineCurves);

                }

               

            }
            return geometryInfo;
        }

        /// <summary>
        /// Die Methode lädt alle Hatch Patterns um sie in ComboboxItems zu laden
        /// </summary>
        /// <returns>Liste aller Pattern</returns>
        public static List<string> GetHatchPatterns()
        {
            // Sorted by name for display in the combo box.
            List<string> test = HatchPatterns.Instance.AllPatterns.Select(t => t.ToString()).ToList();
            test.Sort();
            return test;
        }

        /// <summary>
        /// Die Methode gibt den Namen des Hatch Patterns als String zurück, um ihn dem Dropdownmenü zu übergeben
        /// </summary>
        /// <param name="CommunicationObject">Kommunikationsobjekt, dessen Status den gespeicherten Patternnamen enthält</param>
        /// <returns>Ausgewählter Patternname</returns>
        public static string GetHatchPatternByName(Kommunikationsobjekt CommunicationObject)
        {
            // Without a stored status, the first pattern is the default. The same fallback applies
            // below when the stored name matches no pattern.
            if(CommunicationObject == null || string.IsNullOrEmpty(CommunicationObject.Status))
            {
                return HatchPatterns.Instance.AllPatterns.First().ToString();
            }
            var firstresult = HatchPatterns.Instance.AllPatterns?.FirstOrDefault(t => t.ToString() == CommunicationObject.Status)?.ToString();
            if(firstresult == null)
            {
                firstresult = HatchPatterns.Instance.AllPatterns.First().ToString();
            }

            return firstresult;
        }


        /// <summary>
        /// Liste der ausgelesenen Hatches als ExportableHatch
        /// </summary>
        public List<ExportableHatch> ListofHatches = new List<ExportableHatch>();

        /// <summary>
        /// Die Methode liest die Liste aller Hatches aus und schreibt eine Liste aller Hatches zurück, welche dann im exportmenü innerhalb des DataGrids angezeigt werden
        /// </summary>
        /// <param name="ta">Transaktion</param>
        /// <param name="ListofExportablehatches">Die Liste aller Hatches im DataGrid zur Bearbeitung</param>
        /// <param name="allFachDatas">Datenbank in der alle Settings liegen</param>
        public void GetMapppingObjectLody(Transaction ta, ref List<MappingObject> ListofExportablehatches, ref List<SettingData> allFachDatas)
        {
            // Creates only one mapping row per layer, so hatches on a layer that is already listed
            // are skipped.
            foreach (var curveId in HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Hatch>())
            {
                try
                {
                    Hatch hatch = (Hatch)ta.GetObject(curveId.OId, OpenMode.ForRead);

                    /// Wenn der Comparer des Zeichnungslayers nicht mit einem der FachDaten übereinstimmt, 
                    /// wird versucht den Sonstigen-String zu nehmen, wenn auch dieser nicht in der Datenbank vorhanden ist, so wird einfach die erste Fachdatei genommen
                    if (!ListofExportablehatches.Any(d => d.Comparer == hatch.Layer))
                    {

                        // Looks up the setting in this order: exact layer match, then the entry
                        // described by the Sonstiges setting, then the first entry. With no
                        // settings at all, an empty SettingData is used.
                        SettingData fachDate = allFachDatas.Count > 0 ? allFachDatas?.Where(f => f.Comparer == hatch.Layer).FirstOrDefault() ?? allFachDatas?.Where(f => f.Description == Properties.Settings.Default.Sonstiges).FirstOrDefault() ?? allFachDatas?.First() : new SettingData();

                        MappingObject item = new MappingObject(allFachDatas.Select(d => d.Name).ToList(), hatch.Layer, hatch.PatternName, "", fachDate.Name, Properties.Resources.hatchicon.ToImageSource(), "", "");
                        ListofExportablehatches.Add(item);
                    }
                }
                catch
                {
                    // A hatch that cannot be read is skipped so that the remaining hatches are
                    // still listed.
                    continue;
                }
            }
        }

        /// <summary>
        /// Die Methode liest alle Hatches der Zeichnung aus und fügt sie mit ihrer Geometrie und Fachbedeutung der Liste der Hatches hinzu
        /// </summary>
        /// <param name="ta">Transaktion</param>
        /// <param name="selectedStateData">Ausgewählte Einstellungen zur Ermittlung der Fachbedeutung</param>
        public void GetExportableHatches(Transaction ta, StateData selectedStateData)
        {
            // Unlike the mapping pass, this loop catches no errors, and every hatch is added even
            // when layers repeat.
            foreach (var curveId in HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Hatch>())
            {
                Hatch hatch = (Hatch)ta.GetObject(curveId.OId, OpenMode.ForRead);

                ExportableHatch item = new ExportableHatch(hatch.ObjectId);
                item.LayerName = hatch.Layer;
                item.PatternName = hatch.PatternName;
                item.geometryInfo = GetHatchGeometryInfo(hatch);
                // The Fachbedeutung is looked up from the selected state data by layer name.
                item.Fachbedeutung = selectedStateData.GetFachbedeutungByComparer(hatch.Layer, FachDataType.Hatch);

                ListofHatches.Add(item);
            }
        }


    }
}
