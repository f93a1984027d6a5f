using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;
using CommunityToolkit.Mvvm.ComponentModel;
using OKSTRA.Model.Export;
using System;
using System.Linq;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

namespace OKSTRA.Model.CivilHelper
{
    public partial class CorridorHelper
    {
        /// <summary>
        /// Liest alle Corridor-Objekte aus der aktuellen AutoCAD-Zeichnung aus.
        /// </summary>
        public CorridorHelper()
        {
            // Reads from the working database, while the corridor list comes from the active Civil
            // document; both are assumed to refer to the same drawing.
            Database acDb = HostApplicationServices.WorkingDatabase;

            // Start a transaction

            using (Transaction ta = acDb.TransactionManager.StartTransaction())
            {
                CorridorCollection CorridorsIDs = CivilApplication.ActiveDocument.CorridorCollection;

                foreach (ObjectId ID in CorridorsIDs)
                {
                    Corridor Corridor = (Corridor)ta.GetObject(ID, OpenMode.ForRead, false);
                    // Corridors without baselines are skipped and never added to Corridors.
                    if (Corridor.Baselines.Count == 0) continue; //Wenn eine Corridor keine Baselien hat

                    ExportableCorridor OkCorridor = new ExportableCorridor((ObjectId<Corridor>)ID);
                    OkCorridor.Name = Corridor.Name;
                    // The filter is case-sensitive, so only "NONE", "None" and "Datum" are
                    // removed; other spellings pass through.
                    OkCorridor.CodeNames = Corridor.GetLinkCodes().ToList().Where(p => !    // Filtert alle Links mit dem Namen NONE, das sind leere Informationen
                    p.Equals("NONE") && !p.Equals("None") && !p.Equals("Datum")).ToList();
                    OkCorridor.Description = Corridor.Description;
                    foreach (Baseline b in Corridor.Baselines)
                    {
                        // Any failure in one baseline, for example a missing alignment or an
                        // assembly lookup that throws, drops only that baseline; the corridor is
                        // still added, possibly with fewer baselines.
                        try
                        {
                            BaseLineHelper OkBaseline = new BaseLineHelper();
                            OkBaseline.BaseLineName = b.Name;
                            OkBaseline.AlignmentID = b.AlignmentId;
                            Alignment a = (Alignment)ta.GetObject(b.AlignmentId, OpenMode.ForRead); // holen wir die Alignment die hinter der Baseline liegt
                            OkBaseline.AlignmentName = a.Name;
                            foreach (double d in b.SortedStations())
                            {
                                StationInfo OkStationInfo = new StationInfo();
                                OkStationInfo.Station = d;

                                // eine AppliedAssembly einer Baseline entspricht einer Geometrie im Basisformat(GEObasis) z.b.eine Fahrbahndecke im Querschnitt bei Station x
                                AppliedAssembly currentAssembley = b.GetAppliedAssemblyAtStation(d);
                                // This codes will be used to create a surface from all breakLines with these codes
                                foreach (String code in OkCorridor.CodeNames) // für die Fmpp Punkte Fahrbahßbreite Linien Links und Rechts
                                {
                                    LinkInfo OkLinkInfo = new LinkInfo();
                                    OkLinkInfo.Name = code;
                                    // One code can match several links at a station, so their
                                    // points are merged into one LinkInfo.
                                    foreach (CalculatedLink cl in currentAssembley.GetLinksByCode(code))
                                    // Ein Link Code in einer appliedAssembly stellt einen Querschnitt dar also für eine station bei versatz links sind mehrer Geomtrie Objekt (GEObasis) möglich 
                                    {
                                        foreach (Autodesk.Civil.DatabaseServices.CalculatedPoint p in cl.CalculatedPoints)
                                        // Über ein link iterieren eine CalculatedLink entspricht einem Querschnittpunkt also, Offset Link P1(0;21) P2(1;3) wo Y = 21 und z = 3 
                                        {
                                            Point3d point = p.StationOffsetElevationToBaseline;
                                            CrossSectionInfo cinfo = new CrossSectionInfo();
                                            // Y of the station/offset/elevation point is the
                                            // offset from the baseline, while the height is the
                                            // absolute Z of the world point.
                                            cinfo.OffsetDisctance = point.Y;
                                            cinfo.Height = p.XYZ.Z;
                                            // Points with an offset that is already present are
                                            // dropped and the first height wins; for example two
                                            // links that both reach offset 3.5 keep only the first
                                            // point. The comparison is exact double equality.
                                            if (!(OkLinkInfo.Info.Any(p => p.OffsetDisctance == cinfo.OffsetDisctance)))
                                            {
                                                OkLinkInfo.Info.Add(cinfo);
                                            }
                                        }
                                    }
                                    // The list is sorted by offset so each cross-section runs from
                                    // left to right, whatever order the links were visited in.
                                    OkLinkInfo.Info = OkLinkInfo.Info.OrderBy(p => p.OffsetDisctance).ToList();
                                    OkStationInfo.LinkData.Add(OkLinkInfo);

                                }
                                OkBaseline.CrossSectionInfoAtStation.Add(OkStationInfo);
                            }
                            OkCorridor.Baselines.Add(OkBaseline);
                        }
                        catch
                        {
                            continue;
                        }
                    }
                    // Corridors is not initialised in this constructor and must already exist when
                    // it runs.
                    Corridors.Add(OkCorridor);
                }
            }
        }
    }
}
