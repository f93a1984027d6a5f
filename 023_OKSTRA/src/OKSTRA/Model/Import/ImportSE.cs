/*
 * Imports superelevation for checked alignments from OKSTRA data into Civil 3D by writing a
 * temporary CSV and handing it to the Civil superelevation import. For each alignment, a first
 * pass builds one CSV row per cross-slope point of the first track that has a cross-slope band, so
 * that track fixes which stations exist. A second pass fills, for each checked child track, the
 * column named by its Style on the rows whose station text matches. The file is then written,
 * imported and deleted before the next alignment is handled.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using CsvHelper;
using CsvHelper.Configuration;
using OKSTRA.Model.CivilHelper;
using Oklabi.NET.Wrapper;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Station = AutoCAD.Extensions.Civil.DatabaseServices.Station;

namespace OKSTRA.Model.Import
{
    public class ImportSE
    {
        /// <summary>
        /// Importiert die Querneigungen der ausgewählten Achsen über eine temporäre CSV-Datei
        /// </summary>
        /// <param name="ta"></param>
        /// <param name="importModel"></param>
        public static void Execute(Transaction ta, ImportModel importModel, Dictionary<string, string> AddedAlignments)
        {
            // Maps drawing alignment names to their ids. The OKSTRA axis designation is first
            // turned into the drawing alignment name through AddedAlignments, and that name is
            // then resolved here.
            Dictionary<string, ObjectId> d1 = AlignmentHelper.GetAllAlignmentNames();

            foreach (ImportObject exAL in importModel.SEToImport)
            {
                if (exAL.IsChecked == true)
                {
                    string alignmentName;
                    AddedAlignments.TryGetValue(exAL.OkstraType, out alignmentName);

                    ObjectId AlignmentID;
                    d1.TryGetValue(alignmentName, out AlignmentID);
                    // First throws if no loaded axis carries this designation, and that exception
                    // leaves Execute.
                    Achse selectedAchse = importModel.AllAlignmentWithSE.First(c => c.Bezeichnung == exAL.OkstraType);

                    List<SuperElevationCSV> csvList = new List<SuperElevationCSV>();
                    string sPath = Path.ChangeExtension(Path.GetTempFileName(), "csv");


                    Alignment Align = (Alignment)ta.GetObject(AlignmentID, OpenMode.ForRead);


                    // Rail and miscellaneous alignments are skipped entirely, and no CSV is
                    // written for them.
                    if (Align.AlignmentType != AlignmentType.Rail && Align.AlignmentType != AlignmentType.Miscellaneous)
                    {
                        var Allestationen = selectedAchse.hat_Deckenbuch.hat_verallg_Spur;
                        foreach (QN_Punkt QNp in selectedAchse.hat_Deckenbuch.hat_verallg_Spur.First(s => s.hat_Querneigungsband != null).hat_Querneigungsband.hat_QN_Punkt)
                        {
                            SuperElevationCSV currentLine = new SuperElevationCSV();
                            // A station exactly equal to the start station becomes the beginning
                            // row. A station equal to the ending station, after both are rounded
                            // to whole units, becomes the end row: end 1234.4 and point 1234.49
                            // both round to 1234. Every other point becomes a manual station in
                            // region 1.
                            if (Align.StartingStation == QNp.Station)
                            {
                                currentLine.SuperelevationRegion = "";
                                Station s = (Station)QNp.Station;
                                currentLine.Station = s.ToString();
                                currentLine.Description = "Begin Alignment";
                                currentLine.SmoothingCurveLength = "0.00";
                            }
                            else if (Math.Round(Align.EndingStation) == Math.Round(QNp.Station))
                            {
                                currentLine.SuperelevationRegion = "";
                                Station s = (Station)QNp.Station;
                                currentLine.Station = s.ToString();
                                currentLine.Description = "End Alignment";
                                currentLine.SmoothingCurveLength = "0.00";
                            }
                            else
                            {
                                currentLine.SuperelevationRegion = "1";
                                Station s = (Station)QNp.Station;
                                currentLine.Station = s.ToString();
                                currentLine.Description = "Manual station";
                                currentLine.SmoothingCurveLength = "0.00";
                            }

                            csvList.Add(currentLine);
                        }

                        // Second pass: only checked child tracks contribute columns, and unchecked
                        // ones leave their column empty in every row.
                        foreach (ImportObject exSpur in exAL.ChildObjects)
                        {
                            if (exSpur.IsChecked == true)
                            {
                                // Tracks are matched by Spurnummer against OkstraType1 converted
                                // to a short. This lookup sits outside the try, so a missing track
                                // number throws out of Execute.
                                Querneigungsband selectedSpur = selectedAchse.hat_Deckenbuch.hat_verallg_Spur.First(s => s.Spurnummer == Convert.ToInt16(exSpur.OkstraType1)).hat_Querneigungsband;
                               
                                try
                                {
                                    foreach (QN_Punkt QNp in selectedSpur.hat_QN_Punkt)
                                    {
                                        try
                                        {
                                            Station s = (Station)QNp.Station;
                                            // Rows are found by station text, so only points whose
                                            // formatted station equals one from the first pass get
                                            // a value. Any other point throws here, and the empty
                                            // catch skips it.
                                            SuperElevationCSV line = csvList.First(r => r.Station == s.ToString());
                                            // Writes the slope into the CSV property named by the
                                            // track's Style, as a percentage without a space:
                                            // Querneigung 2.5 becomes 0.025, is formatted "2.50 %"
                                            // and is stored as "2.50%". An unknown property name
                                            // yields a null PropertyInfo, and that point is
                                            // skipped.
                                            line.GetType().GetProperty(exSpur.Style).SetValue(line, (QNp.Querneigung / 100).ToString("p", CultureInfo.InvariantCulture).Replace(" ", ""));
                                        }
                                        catch
                                        {

                                        }
                                    }
                                }
                                catch
                                {

                                }

                            }

                        }
                        using (StreamWriter writer = new StreamWriter(sPath))
                        {
                            using (CsvWriter csv = new CsvWriter(writer))
                            {
                                // Invariant culture and a comma delimiter keep decimal points and
                                // field separators independent of the machine's regional settings.
                                csv.Configuration.CultureInfo = CultureInfo.InvariantCulture;
                                csv.Configuration.Delimiter = ",";
                                csv.WriteRecords(csvList);
                            }
                        }
                        
                        try
                        {
                            // A failure while importing is logged, and the temp file is still
                            // deleted.
                            SuperelevationCurveCollection.ImportSuperelevationDataFromFile(sPath, Align.ObjectId, true);
                        }
                        catch (Exception ex)
                        {
                            Event.Log(Event.Type.Error, "OKSTRA IMPORT", $"Error during Import SE {alignmentName}: {ex.Message}\n");
                        }

                        File.Delete(sPath);
                    }
                }
            }
        }
    }
}
