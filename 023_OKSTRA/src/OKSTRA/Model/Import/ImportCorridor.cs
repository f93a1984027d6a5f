/*
 * Builds one TIN surface for each checked code of each checked corridor entry, using the
 * cross-section points of the matching OKSTRA axis. A corridor finds its alignment through the map
 * of OkstraType to drawing name produced by the alignment import. Corridors whose axis has no
 * entry in that map are skipped. For each code, every cross section adds the points of its profile
 * lines that carry that code. Station and offset from the axis become drawing X and Y through the
 * alignment, and the point's height becomes Z. All collected points are added to the surface in
 * one call at the end.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using Oklabi.NET.Wrapper;
using System;
using System.Collections.Generic;
using System.Linq;


namespace OKSTRA.Model.Import
{
    public class ImportCorridor
    {

        public static void Execute(Transaction ta, ImportModel importModel, Dictionary<string, string> AddedAlignments)
        {
            //Ein Alignment in eine Korrodordatenberechnung raussuchen
            //Jedes Alignment alle Profile anschauen und ein Surface erstellen

            Dictionary<string, ObjectId> DictSurfaceNames = AlignmentHelper.GetAllAlignmentNames();

            foreach (var exCor in importModel.CorridorToImport)
            {
                if (exCor.IsChecked)
                {
                    //Den zugehörigen Alignmentnamen ermitteln
                    string newAlignmentName;
                    // TryGetValue leaves newAlignmentName null when the axis was not imported in
                    // this run, and the check below then skips the corridor.
                    AddedAlignments.TryGetValue(exCor.OkstraType, out newAlignmentName);

                    if (newAlignmentName != null)
                    {
                        ObjectId existingAlignId;
                        DictSurfaceNames.TryGetValue(newAlignmentName, out existingAlignId);
                        // First throws InvalidOperationException when no axis with corridor data
                        // has this Bezeichnung.
                        Achse Ak_AchseInstance = importModel.AllAlignmentWithCorridor.First(c => c.Bezeichnung == exCor.OkstraType);

                        Autodesk.Civil.DatabaseServices.Alignment existingAlignment = (Autodesk.Civil.DatabaseServices.Alignment)ta.GetObject(existingAlignId, OpenMode.ForRead);

                        foreach (var exCode in exCor.ChildObjects)
                        {
                            if (exCode.IsChecked)
                            {
                                //Surface je Code erstellen mit der Kor-Bezeichnung

                                ObjectId tinId = TinSurface.Create(existingAlignment.Name + "-" + exCode.OkstraType, exCode.Style1);

                                TinSurface surface = (TinSurface)tinId.GetObject(OpenMode.ForWrite);

                                // Triangulation is limited by the angle between adjacent TIN
                                // lines, with the limit set to π/2 radians (90 degrees).
                                surface.BuildOptions.UseMaximumAngle = true;
                                surface.BuildOptions.MaximumAngleBetweenAdjacentTinLines = (Math.PI / 2);
                                Point3dCollection surfacePoints = new Point3dCollection();


                                foreach (var qp in Ak_AchseInstance.hat_Querprofil)
                                {
                                    //Der diskrete Wert von Station, bei dem der Punkt ausgelesen wird
                                    double currentStation = qp.Station;
                                    // Only profile lines whose Bezeichnung equals the code are
                                    // used, so each surface holds the points of a single code.
                                    foreach (var pl in qp.hat_Profillinie.Where(p => p.Bezeichnung == exCode.OkstraType).ToList())
                                    {
                                        double outOffset = 0;
                                        double outElevation = 0;
                                        //Alignmnet für den Station und Offset bekannt
                                        foreach (var qpp in pl.hat_QP_Punkt)
                                        {
                                            try
                                            {
                                                // PointLocation turns station and offset into
                                                // drawing easting and northing. Despite their names,
                                                // outOffset and outElevation end up holding X and Y.
                                                // For example, station 100 with Abstand_zur_Achse
                                                // 3.5 yields the point 3.5 units off the alignment
                                                // at station 100. A point whose location call throws
                                                // is left out, and the loop continues with the next
                                                // point.
                                                existingAlignment.PointLocation(currentStation, qpp.Abstand_zur_Achse, ref outOffset, ref outElevation);
                                                surfacePoints.Add(new Point3d(outOffset, outElevation, qpp.Hoehe));
                                            }
                                            catch 
                                            {
                                                
                                            }

                                        }
                                    }
                                }

                                // When no point was collected, AddVertices is not called and the
                                // surface stays empty.
                                if (surfacePoints.Count > 0)
                                {
                                 surface.AddVertices(surfacePoints);
                                }

                                
                            }
                        }
                    }

                }
            }

        }
    }
}
