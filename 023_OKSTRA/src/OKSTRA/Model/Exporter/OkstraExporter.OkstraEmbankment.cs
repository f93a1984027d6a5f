/*
 * Turns each queued embankment into a Boeschung with upper and lower edge sections, each edge
 * converted through OkstraLine.GetOkstraGeometry and added to the database before the Boeschung
 * itself. Embankments whose export entry is unchecked are skipped, and any exception ends work on
 * that embankment and moves on to the next.
 */
using OKSTRA.Model.Export;
using Oklabi.NET.Wrapper;
using System;
using System.Linq;

namespace OKSTRA.Model.Exporter
{
    public class OkstraEmbankment
    {
        public static void AddEmbakment(Oklabi.NET.Wrapper.Database db, ExportModel Model)
        {
            foreach (var embankment in Model.EmbankmentToExport)
            {
                Model._progressMeter.MeterProgress();

                try
                {
                    // First throws when no export entry has this embankment's name; the empty
                    // catch then skips it before anything has been added.
                    ExportableObject ExportObject = Model.EmbankmentObjects.Where(p => p.Name == embankment.Name).First();
                    if (!ExportObject.IsChecked)
                        continue;

                    Boeschung oBoeschung = new Boeschung
                    {
                        Bestandsstatus = "6"
                    };
                    // oBoeschung, boeschung and Boeschung all name one instance, so the type and
                    // edges set below land on the object created above.
                    Boeschung boeschung = oBoeschung;

                    //Art der Böschung aus Vorlage
                    var item = Model.OkstraEmbankmentTypes.Where(t => ExportObject.SelectedOkstraType.Contains(t.Key)).First();
                    boeschung.Art_Boeschung = item.Key;
                    Boeschung Boeschung = boeschung;

                    foreach (var curve in embankment.UpperCurves)
                    {
                        Boeschungskantenabschnitt Oberkante = new Boeschungskantenabschnitt
                        {
                            Liniengeometrie = OkstraLine.GetOkstraGeometry(curve.LineObject),
                            undeutlich = "1",
                        };
                        db.Add(Oberkante);
                        // Each edge is stored in the database before it is linked, so an exception
                        // on a later curve leaves the edges already added in the database without
                        // their Boeschung.
                        Boeschung.hat_Oberkante.Add(Oberkante);
                    }

                    foreach (var curve in embankment.LowerCurves)
                    {
                        Boeschungskantenabschnitt Unterkante = new Boeschungskantenabschnitt
                        {
                            Liniengeometrie = OkstraLine.GetOkstraGeometry(curve.LineObject),
                            undeutlich = "1",
                        };
                        db.Add(Unterkante);
                        Boeschung.hat_Unterkante.Add(Unterkante);
                    }
                    db.Add(Boeschung);
                }
                catch { }
            }
        }
    }
}
