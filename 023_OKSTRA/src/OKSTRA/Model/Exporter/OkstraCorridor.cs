/*
 * Exports checked corridor baselines as OKSTRA cross sections. For each checked baseline it looks
 * up the axis already created for the baseline's alignment. If none exists, it creates one with
 * fixed codes and adds it to the map. Every stored station then becomes a Querprofil, and each
 * checked link at that station becomes a Profillinie carrying QP points. The same dictionary, now
 * extended, is returned for superelevation export.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Oklabi.NET.Wrapper;
using OKSTRA.Model.Export;
using System;
using System.Collections.Generic;
using System.Linq;
using Database = Oklabi.NET.Wrapper.Database;

namespace OKSTRA.Model.Exporter
{
    public class OkstraCorridor
    {
        public static Dictionary<ObjectId, Achse> AddCorridor(Database db, ExportModel Model, Dictionary<ObjectId, Achse> AddedAlignments)
        {
            foreach (var coridor in Model.CorridorObjects)
            {
                // Progress advances for every corridor, checked or not.
                Model._progressMeter.MeterProgress();
                if (coridor.IsChecked)
                {
                    var exportCoridor = Model.CorridorToExport.First(c => c.Name == coridor.Name);
                    foreach (var baseline in coridor.ChildObjects.Where(b => b.IsChecked))
                    {
                        var baselineHelper = exportCoridor.Baselines.First(b => b.BaseLineName == baseline.Name);
                        Achse? alignmentRef = null;
                        // TryGetValue leaves the reference null when this alignment was not
                        // exported earlier.
                        AddedAlignments.TryGetValue(baselineHelper.AlignmentID, out alignmentRef);
                        if (alignmentRef == null)
                        {
                            // The fallback axis is looked up by name and throws if no exportable
                            // alignment matches. Adding it to the map lets later baselines on the
                            // same alignment reuse it.
                            alignmentRef = OkstraAlignment.AddAlignment(db, Model.AlignmentToExport.First(a => a.Name == baselineHelper.AlignmentName), "1", "1", "11");
                            AddedAlignments.Add(baselineHelper.AlignmentID, alignmentRef);
                        }
                        foreach (var crossSection in baselineHelper.CrossSectionInfoAtStation)
                        {
                            var querprofil = new Querprofil
                            {
                                Station = crossSection.Station,
                                gehoert_zu_Achse = alignmentRef != null ? alignmentRef : null,
                            };
                            db.Add(querprofil);
                            foreach (var linkinfo in crossSection.LinkData)
                            {
                                // First throws if a link in the section data has no matching child
                                // under the baseline.
                                var expLink = baseline.ChildObjects.First(b => b.Name == linkinfo.Name);
                                if (expLink.IsChecked)
                                {
                                    var profile_Line = new Profillinie()
                                    {
                                        Bestandsstatus = "6",
                                        Art_des_Horizonts = "1",
                                        Bezeichnung = linkinfo.Name,
                                        Art_Profillinie = Model.CrossSectionTyps.Where(t => expLink.SelectedOkstraType.Contains(t.Key)).First().Key,
                                        hat_QP_Punkt = GetPoints(db, linkinfo.Info),
                                        gehoert_zu_Querprofil = querprofil
                                    };
                                    db.Add(profile_Line);
                                }
                            }
                        }

                    }
                }
            }

            return AddedAlignments;
        }

        /// <summary>
        /// Each offset and height pair becomes a QP_Punkt, added both to the database and to the
        /// returned set. An empty list yields a profile line without points.
        /// </summary>
        private static HashSet<QP_Punkt> GetPoints(Database db, List<CrossSectionInfo> crossSectionInfos)
        {
            var points = new HashSet<QP_Punkt>();
            foreach (var point in crossSectionInfos)
            {
                var qpPoint = new QP_Punkt() { Abstand_zur_Achse = point.OffsetDisctance, Hoehe = point.Height };
                db.Add(qpPoint);
                points.Add(qpPoint);
            }
            return points;
        }
    }
}
