/*
 * Exports the model's selected drawing objects to an OKSTRA file through the Oklabi wrapper, and
 * the constructor does all of the work. It creates an Oklabi database for OKSTRA 2.022 and the
 * state profile selected on the model. It then sizes and starts a progress meter from the export
 * collections, fills the database through AddData, applies the coordinate precision setting and
 * writes the data set to ExportPath. Each stage has its own catch that shows a message box, so a
 * failure while adding data still lets the write run with whatever was added. The finally block
 * restores the cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oklabi.NET;
using Oklabi.NET.Wrapper;
using System.Windows;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using OKSTRA.Model.Export;
using System.Windows.Input;
using Database = Oklabi.NET.Wrapper.Database;

namespace OKSTRA.Model.Exporter
{
    public class CreateFile
    {
        public CreateFile(ExportModel Model)
        {
            try
            {
				System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
				var _db = new Oklabi.NET.Wrapper.Database(OkstraVersion.Parse("2.022"), Oklabi_NET.FblVersion.Erzeuge(Convert.ToInt16(Model.SelectedState.VersionHigh), Convert.ToInt16(Model.SelectedState.VersionLow), Model.SelectedState.StateName));
                
                var fileDestination = new FileInfo(Model.ExportPath);
                var metadaten = new Dictionary<Oklabi_NET.eMetadaten, string>();
                metadaten.Add(Oklabi_NET.eMetadaten.ANWENDUNGSPROGRAMM, "Autodesk CIVIL 3D - Grunderwerb App");
                Model._progressMeter = new ProgressMeter();
                // The trailing 1 reserves one step for the MeterProgress call made after the file
                // is written.
                var numberOfObjects = Model.PointsToExport.Count() + Model.LinesToExport.Count() + Model.TextsToExport.Count() + Model.HatchesToExport.Count() + Model.TextsToExport.Count() + Model.DGMToExport.Count() + Model.AlignmentToExport.Count() + Model.CorridorToExport.Count() + Model.SEToExport.Count() + 1;
                Model._progressMeter.SetLimit(numberOfObjects);
                Model._progressMeter.Start("Creating Okstra File");
                try
                {
                    AddData(_db, Model);
                }catch { 
                    System.Windows.MessageBox.Show("Error While Creating Okstra File");
                }
                // This global setting is applied after all objects are in the database and before
                // the export service is created and writes.
                Oklabi_NET.Umgebung.SetzeEinstellung(Oklabi_NET.eEinstellung.KOORDINATEN_PRAEZISION, Properties.Settings.Default.OklabiPrecisionValue);
                try
                {
                    var exportService = new Oklabi.NET.Wrapper.ExportService(_db.Datenbestand);
                    exportService.Write(fileDestination, metadaten);
                }catch {
                    System.Windows.MessageBox.Show("Error While Creating Okstra File");
                }
                Model._progressMeter.MeterProgress();
                Model._progressMeter.Stop();
                Model._progressMeter.Dispose();
            }catch { 
                System.Windows.MessageBox.Show("Error While Creating Okstra File");
            }
		    finally
		    {
			    System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
		    }
        }
        /// <summary>
        /// The order matters. Alignments must be added before corridors, because AddCorridor reuses
        /// their Achse objects by ObjectId and adds any that are missing. Superelevation then
        /// receives that combined map.
        /// </summary>
        private void AddData(Database db, ExportModel Model)
        {
            var now = DateTime.Now;
            // A single timestamp is taken once and passed to the point, line, hatch and text
            // exporters.
            var dateTime = Oklabi_NET.Datum.Erzeuge(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, now.Millisecond);
            OkstraPoint.AddPoints(db, Model, dateTime);
            OkstraLine.AddLines(db, Model, dateTime);
            OkstraHatch.Addhatches(db, Model, dateTime);
            OkstraText.AddTexts(db, Model, dateTime);
            OkstraDGM.AddDGM(db, Model);
            var addedAlignments = OkstraAlignment.AddAlignments(db, Model);
            addedAlignments = OkstraCorridor.AddCorridor(db, Model, addedAlignments);
            OkstraSE.AddSuperElevation(db, Model,addedAlignments);
            OkstraEmbankment.AddEmbakment(db, Model);
        }
    }
}
