/*
 * Writes superelevation data from the export model into an Oklabi database as OKSTRA objects. Each
 * checked superelevation entry that has at least one checked offset child gets a Deckenbuch tied
 * to its main axis. Each checked child then gets a Spur with its cross-slope points and a width
 * band, plus a Querneigungsband when its lane number is not zero. Axes are shared through the
 * AddedAlignments dictionary keyed by ObjectId, so an axis created earlier by another call or
 * iteration is looked up and reused rather than added again.
 */
using Autodesk.AutoCAD.DatabaseServices;
using OKSTRA.Model.Export;

using Oklabi.NET.Wrapper;

namespace OKSTRA.Model.Exporter
{
    /// <summary>
    /// Class for the SE Export
    /// </summary>
    public class OkstraSE
    {
        #region public Methods

        /// <summary>
        /// Adss superrelevations to database
        /// </summary>
        /// <param name="db"></param>
        /// <param name="Model"></param>
        /// <param name="AddedAlignments"></param>
        public static void AddSuperElevation(Oklabi.NET.Wrapper.Database db, ExportModel Model, Dictionary<ObjectId, Achse> AddedAlignments)
        {
            foreach (ExportableObject se in Model.SEObjects)
            {
                // The meter advances once per SE object, including unchecked ones, so the total it
                // counts against must cover all of Model.SEObjects.
                Model._progressMeter.MeterProgress();
                if (se.IsChecked)
                {
                    // Matches the export data by AlignmentName against the entry's name; First
                    // throws if no entry matches, and nothing here catches it.
                    var exportableSE = Model.SEToExport.First(al => al.AlignmentName == se.Name);

                    // The query is deferred, so Count() below and the later foreach each run it
                    // again over ChildObjects.
                    var OffsetAlignments = se.ChildObjects.Where(b => b.IsChecked);

                    // Entries without checked children are skipped entirely, so no Deckenbuch and
                    // no axis are created for them.
                    if (OffsetAlignments.Count() != 0)
                    {
                        Oklabi.NET.Wrapper.Achse alignment = null;
                        // TryGetValue leaves alignment null on a miss, which triggers creating the
                        // axis below.
                        AddedAlignments.TryGetValue(exportableSE.ObjectId, out alignment);

                        if (alignment ==null)
                        {
                            alignment = OkstraAlignment.AddAlignment(db, Model.AlignmentToExport.First(a => a.Name == exportableSE.AlignmentName), "1", "1", "11");
                            // Caching the new axis under the entry's ObjectId lets later entries
                            // and offset lanes on the same axis reuse it.
                            AddedAlignments.Add(exportableSE.ObjectId, alignment);
                        }
                        // The Deckenbuch spans the entry's start to end station, and every Spur
                        // below hangs off it.
                        Deckenbuch deckenbuch = new Deckenbuch
                        {
                            Station_1 = exportableSE.StartStation,
                            Station_2 = exportableSE.EndStation,
                            gehoert_zu_Achse = alignment
                        };
                        db.Add(deckenbuch);
                        foreach (var OffsetAlignment in OffsetAlignments)
                        {
                            // Lane data is matched by SpurName to the child's name; First throws
                            // if none matches.
                            var s = exportableSE.OffsetAlignmentData.First(b => b.SpurName == OffsetAlignment.Name);

                            // The child's SelectedOkstraType is used as the key in AllAlignments
                            // to find the second axis's ObjectId, and also as the axis name if
                            // that axis must be created.
                            ObjectId id = exportableSE.AllAlignments.First(a => a.Key == OffsetAlignment.SelectedOkstraType).Value;
                            Achse alignment1 = null;
                            AddedAlignments.TryGetValue(id, out alignment1);

                            if (alignment1 == null)
                            {
                                alignment1 = OkstraAlignment.AddAlignment(db, Model.AlignmentToExport.First(a => a.Name == OffsetAlignment.SelectedOkstraType), "1", "1", "11");
                                AddedAlignments.Add(id, alignment1);
                            }

                            // Art_verallg_Spur takes the first SpurTyps key that
                            // SelectedOkstraType1 contains; First throws if there is none.
                            Spur spur = new Spur
                            {
                                Spurnummer = s.OkstraSpurNumber,
                                Bezeichnung = s.SpurName,
                                von_Deckenbuch = deckenbuch,
                                Art_verallg_Spur = Model.SpurTyps.Where(t => OffsetAlignment.SelectedOkstraType1.Contains(t.Key)).First().Key,
                            };

                            db.Add(spur);

                            // One QN_Punkt is created per superelevation station, holding its
                            // station and slope, and each is added to the database whether or not
                            // a band is built from the set.
                            HashSet<QN_Punkt> qN_Punkte = new HashSet<QN_Punkt>();
                            foreach (var sestation in s.SuperElevationData)
                            {
                                QN_Punkt qN_Punkt = new QN_Punkt
                                {
                                    Station = sestation.Station,
                                    Querneigung = sestation.Slope
                                };
                                db.Add(qN_Punkt);
                                qN_Punkte.Add(qN_Punkt);
                            }
                            // Only lanes with a non-zero number get a Querneigungsband linking
                            // their points; for lane 0 the points are added without a band.
                            if (s.OkstraSpurNumber != 0)
                            {
                                Querneigungsband querneigungsband = new Querneigungsband
                                {
                                    hat_QN_Punkt = qN_Punkte,
                                    von_Spur = spur,
                                };
                                db.Add(querneigungsband);
                            }
                            // Lane 0 gets a width band of two zero-distance points, one at the
                            // entry's start station and one at its end station.
                            if (s.OkstraSpurNumber == 0)
                            {
                                BR_Punkt br_Punkt = new BR_Punkt
                                {
                                    Station = exportableSE.StartStation,
                                    Abstand = 0,
                                };
                                db.Add(br_Punkt);
                                BR_Punkt br_Punkt1 = new BR_Punkt
                                {
                                    Station = exportableSE.EndStation,
                                    Abstand = 0,
                                };
                                db.Add(br_Punkt1);
                                Breitenband breitenband = new Breitenband
                                {
                                    hat_BR_Punkt = new HashSet<BR_Punkt> { br_Punkt, br_Punkt1 },
                                    von_Spur = spur,
                                };
                                // The cast selects the OkstraObject overload of db.Add.
                                db.Add((OkstraObject)breitenband);
                            }
                            else
                            {
                                // Every other lane's width is given by a second axis at station 0,
                                // through one BR_Punkt that refers to this axis distance.
                                Abstand_Achse_Achse abstand_Achse_Achse = new Abstand_Achse_Achse
                                {
                                    Station_zw_Achse = 0,
                                    hat_zweite_Achse = alignment1,
                                };
                                db.Add((OkstraObject)abstand_Achse_Achse);

                                BR_Punkt br_Punkt = new BR_Punkt
                                {
                                    hat_Abstand_Achse_Achse = abstand_Achse_Achse
                                };
                                db.Add(br_Punkt);

                                Breitenband breitenband = new Breitenband
                                {
                                    hat_BR_Punkt = new HashSet<BR_Punkt> { br_Punkt },
                                    von_Spur = spur,
                                };
                                db.Add((OkstraObject)breitenband);
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
