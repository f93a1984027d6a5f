/*
 * Turns checked Civil 3D alignments into OKSTRA axes. AddAlignments walks the alignment tree and
 * resolves three type codes from the item's selections. It builds each axis with AddAlignment,
 * records it under the alignment's ObjectId and passes the alignment's profiles to OkstraProfile.
 * AddAlignment writes the axis with its own reference system and Trasse, one Achselement per
 * geometry entity, and an optional speed band. The returned map lets corridor and superelevation
 * export attach to the same axes.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Oklabi.NET;
using Oklabi.NET.Wrapper;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Export;
using System;
using System.Collections.Generic;
using System.Linq;
using Database = Oklabi.NET.Wrapper.Database;

namespace OKSTRA.Model.Exporter
{
    public class OkstraAlignment
    {
        public static Dictionary<ObjectId, Achse> AddAlignments(Database db, ExportModel Model)
        {
            var alignmentidAchseMapping = new Dictionary<ObjectId, Achse>();
            Trasse trasse = new Trasse();
            if (Model.AlignmentObjects.Any(o=> o.ChildObjects.Any(c=>c.IsChecked)))
            {
                var koord = new Koordinatenreferenzsystem() { System_2D = "132", System_Hoehe = "1500" };
                db.Add(koord);
                trasse.Bezeichnung = "Koordinatenreferenzsystem1";
                trasse.Koordinatenreferenzsystem = koord;
                db.Add(trasse);
            }
            foreach (var o in Model.AlignmentObjects)
            {
                // Progress advances once per parent item, whether or not any of its children are
                // checked.
                Model._progressMeter.MeterProgress();
                    foreach (var AlignmentObject in o.ChildObjects)
                    {
                        if (AlignmentObject.IsChecked)
                        {
                            // First throws InvalidOperationException if no exportable alignment
                            // has this name.
                            var alignment = Model.AlignmentToExport.First(a => a.Name == AlignmentObject.Name);
                            // The result is the first key, in dictionary enumeration order, that
                            // occurs as a substring of the selected text. A selection containing
                            // both keys "1" and "12" matches whichever comes first, and no match
                            // at all throws.
                            var Art_Achse = Model.OkstraAlignmentTypes.Where(t => AlignmentObject.SelectedOkstraType.Contains(t.Key)).First().Key;
                            var NetzFunction = Model.OkstraNetzTypes.Where(t => AlignmentObject.SelectedOkstraType1.Contains(t.Key)).First().Key;
                            var StreetCat = Model.OkstraStreetCatgry.Where(t => AlignmentObject.SelectedOkstraType2.Contains(t.Key)).First().Key;
                            var achse = AddAlignment(db, alignment, Art_Achse, NetzFunction, StreetCat);
                            // Dictionary.Add throws ArgumentException if the same alignment
                            // ObjectId is reached a second time.
                            alignmentidAchseMapping.Add(alignment.ObjectId, achse);
                            // All children of this alignment item are passed on, so OkstraProfile
                            // receives the profile selections together with the new axis.
                            OkstraProfile.AddProfiles(db, Model, alignment.Profiles,AlignmentObject.ChildObjects.ToList() ,achse);

                        }
                    }
            }
            return alignmentidAchseMapping;
        }
        /// <summary>
        /// Every call adds a fresh reference system and Trasse, so three exported axes produce
        /// three of each.
        /// </summary>
        public static Achse AddAlignment(Database db, ExportableAlignment alignment, string Art_Achse, string NetzFunction, string StreetCat)
        {
            var koord = new Koordinatenreferenzsystem() { System_2D = "132", System_Hoehe = "1500" };
            db.Add(koord);
            var trasse = new Trasse() { Bezeichnung = "Koordinatenreferenzsystem1", Koordinatenreferenzsystem = koord };
            db.Add(trasse);
            var achse = new Achse
            {
                Bestandsstatus = "6",
                Bezeichnung = alignment.Name,
                Art_Achse = Art_Achse,
                Informationstext = alignment.Description,
                Netzfunktion = NetzFunction,
                Strassenkategorie = StreetCat,
                gehoert_zu_Trasse = trasse
            };
            db.Add(achse);
            foreach (var element in alignment.Geometry.AlignmentEntities)
            {
                
                // Each element gets its own start and end main points, so adjacent elements do not
                // share an Achshauptpunkt object. Z is narrowed to Single.
                var start = new Achshauptpunkt()
                {
                    Punktgeometrie = Oklabi_NET.GeoPunkt.Erzeuge(Oklabi_NET.Koordinate.Erzeuge(element.StartPoint.X, element.StartPoint.Y, (Single)element.StartPoint.Z))
                };
                var end = new Achshauptpunkt()
                {
                    Punktgeometrie = Oklabi_NET.GeoPunkt.Erzeuge(Oklabi_NET.Koordinate.Erzeuge(element.EndPoint.X, element.EndPoint.Y, (Single)element.EndPoint.Z))
                };

                db.Add(start);
                db.Add(end);
                var alignmentElement = new Achselement()
                {
                    Elementtyp = ((int)element.Type).ToString(),
                    Anfangsstation_rechnerisch = element.StartStation,
                    Laenge = element.length,
                    Richtung = element.StartDirection,
                    Parameter = element.Parameter,
                    Radius_zu_Beginn = element.StartRadius,
                    Radius_am_Ende = element.EndRadius,
                    beginnt_bei_Achshauptpunkt = start,
                    endet_bei_Achshauptpunkt = end,
                    gehoert_zu_Achse = achse
                };
                db.Add(alignmentElement);
            }
            // A speed band is written only when at least one design speed exists. Each
            // station/speed entry becomes one V_Koor, so two entries give two V_Koor linked to one
            // band.
            if (alignment.DesignSpeed.Count > 0)
            {
                var geschwindigkeitsband = new Geschwindigkeitsband()
                {
                    Art_Geschwindigkeitsband = "1"
                };
                geschwindigkeitsband.von_Achse.Add(achse);
                foreach (var speed in alignment.DesignSpeed)
                {
                    var geschwund = new V_Koor()
                    {
                        Station = speed.Key,
                        Geschwindigkeit = speed.Value,
                    };
                    db.Add(geschwund);
                    geschwindigkeitsband.hat_V_Koor.Add(geschwund);
                }
                db.Add(geschwindigkeitsband);
            }
            return achse;
        }
    }
}
