/*
 * Exports the checked profiles of one alignment: FG profiles become a Gradiente whose coordinates
 * each carry a vertical curve, EG profiles become a Horizontlinie with plain station and elevation
 * coordinates, and other profile types are skipped. Both are tied to the Achse passed in. There is
 * no try block or progress step here, so an exception reaches the caller.
 */
using Autodesk.Civil.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Export;
using Oklabi.NET.Wrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using ProfileEntity = OKSTRA.Model.CivilHelper.ProfileEntity;

namespace OKSTRA.Model.Exporter
{
    public class OkstraProfile
    {
        /// <summary>
        /// profileObjects drives the loop and decides which entries of ExpProfiles are exported;
        /// entries without a checked counterpart are ignored.
        /// </summary>
        public static void AddProfiles(Oklabi.NET.Wrapper.Database db, ExportModel Model, List<ExportableProfile> ExpProfiles, List<ExportableObject> profileObjects, Achse achse)
        {
            foreach (var profile in profileObjects)
            {
                if (profile.IsChecked)
                {
                    // First throws when no exportable profile has the selected name, ending the
                    // whole call.
                    ExportableProfile ep = ExpProfiles.First(p => p.Name == profile.Name);
                    if (ep.ProfileType == ProfileType.FG)
                    {
                        // The coordinates are created and added to the database while this
                        // initializer runs, so the Gradiente is added after all of them.
                        Gradiente gradiente = new Gradiente
                        {
                            //Bestandsstatus is always planned
                            Bestandsstatus = "6",
                            Bezeichnung = profile.Name,
                            Informationstext = profile.Description,

                            Art_Gradiente = Model.OkstraProfileTypes.Where(t => profile.SelectedOkstraType.Contains(t.Key)).First().Key,

                            //Zuordnung zur Achse
                            gehoert_zu_Achse = achse,
                            hat_Grad_Koor = GetGeometry(db, ep.Geometry.ProfileEntities)
                        };

                        db.Add(gradiente);
                    }
                    else if (ep.ProfileType == ProfileType.EG)
                    {
                        // The variable keeps the name gradiente but holds a Horizontlinie, which
                        // uses the same type list and station and elevation data but no curves.
                        Horizontlinie gradiente = new Horizontlinie
                        {
                            //Bestandsstatus is always planned
                            Bestandsstatus = "6",
                            Bezeichnung = profile.Name,
                            Informationstext = profile.Description,

                            Art_Horizontlinie = Model.OkstraProfileTypes.Where(t => profile.SelectedOkstraType.Contains(t.Key)).First().Key,

                            //Zuordnung zur Achse
                            gehoert_zu_Achse = achse,
                            hat_Hor_Koor = GetGeometryHor(db, ep.Geometry.ProfileEntities)
                        };

                        db.Add(gradiente);
                    }
                }
            }
        }

        /// <summary>
        /// Each profile entity yields an Ausrundung with its radius and a Grad_Koor with its
        /// station and elevation pointing to it, both added to the database; the set only gathers
        /// them for hat_Grad_Koor. An empty list gives a Gradiente with no coordinates.
        /// </summary>
        private static HashSet<Grad_Koor> GetGeometry(Oklabi.NET.Wrapper.Database db, List<ProfileEntity> Entites)
        {
            HashSet<Grad_Koor> curves = new HashSet<Grad_Koor>();
            //Die einzelnen Kurven des Geländeprofilse (PVI) werden ausgelesen
            foreach (var entity in Entites)
            {
                Ausrundung ausrundung = new()
                {
                    Scheitelradius = entity.Radius
                };
                db.Add(ausrundung);

                //Die Daten aller PVI
                Grad_Koor Grad_Koor = new()
                {
                    Station = entity.Station,
                    Hoehe = entity.Elevation,

                    //Zuordnung der Ausrundung
                    hat_Ausrundung = ausrundung,
                };
                db.Add(Grad_Koor);

                curves.Add(Grad_Koor);
            }
            return curves;
        }

        /// <summary>
        /// Mirrors GetGeometry but ignores the radius, so each entity gives only a Hor_Koor with
        /// station and elevation.
        /// </summary>
        private static HashSet<Hor_Koor> GetGeometryHor(Oklabi.NET.Wrapper.Database db, List<ProfileEntity> Entites)
        {
            HashSet<Hor_Koor> curves = new HashSet<Hor_Koor>();
            //Die einzelnen Kurven des Geländeprofilse (PVI) werden ausgelesen
            foreach (var entity in Entites)
            {
                //Die Daten aller PVI
                Hor_Koor Hor_Koor = new()
                {
                    Station = entity.Station,
                    Hoehe = entity.Elevation,
                };
                db.Add(Hor_Koor);

                curves.Add(Hor_Koor);
            }
            return curves;
        }
    }
}
