/*
 * Builds volume reports for the active Civil 3D drawing and combines them into one Excel workbook.
 * GetReport fixes the output folder and settings name, fetches report rows and groups them by
 * network type. For area, structure and pipe data it writes a separate workbook through the
 * PelsaVel reporter. ToReport and StrToReport turn rows into report tables, and GetPath names each
 * file from the shared Reportpath and SettingsName fields, so both must be set before any path is
 * built. MergeExcelIntoOne then copies the sheets of the written files into the final workbook and
 * deletes those files, and the result is opened in its associated application.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TELNERIO.ModifyPipeNetwork.Helpers;

namespace TELNERIO.ModifyPipeNetwork
{
    public partial class CreateProfilesOutput
    {
        /// <summary>
        /// Each call works on a new instance, so the path and settings fields start empty.
        /// </summary>
        public static void Run() => new CreateProfilesOutput().CreateReport();
        public string Reportdatei = "";
        /// <summary>
        /// Output folder ending in a directory separator; InitiateReportPath sets it and GetPath
        /// reads it.
        /// </summary>
        public string Reportpath = "";
        /// <summary>
        /// GetReport fills this from GetCorridor, and it becomes part of every report file name; an
        /// empty value stops the report.
        /// </summary>
        public string SettingsName = "";


        /// <summary>
        /// Copies each worksheet of every existing temp workbook into one new workbook under the
        /// same sheet name, placing its used range at A1, then deletes that temp file and saves the
        /// combined workbook to reportPath. Paths that don't exist are skipped, so a network type
        /// with no data adds no sheet.
        /// </summary>
        public void MergeExcelIntoOne(string reportPath, List<string> tempFiles)
        {
            try
            {
                var newWb = new ClosedXML.Excel.XLWorkbook();

                foreach (var temp in tempFiles)
                {
                    if (System.IO.File.Exists(temp))
                    {
                        using (var wb = new ClosedXML.Excel.XLWorkbook(temp))
                        {
                            foreach (var ws in wb.Worksheets)
                            {
                                var newWs = newWb.Worksheets.Add(ws.Name);
                                ws.RangeUsed().CopyTo(newWs.Cell(1, 1));
                            }
                        }
                        System.IO.File.Delete(temp);
                    }
                }
                newWb.SaveAs(reportPath);
            }
            catch (System.Exception ex)
            {
                // Any failure, such as a locked target file or a repeated sheet name, ends in this
                // message, and the combined workbook is not saved.
                ShowMessage("The file is currently opne---\n" + ex.Message);
            }
        }

        /// <summary>
        /// Builds one table with a row for each distinct Name and a column for each code in Codes;
        /// each cell holds the sum of Volume for that name and code. Cells are placed by
        /// ColumnNumber, so Codes must be numbered from 1, with index 0 kept for the name. Each sum
        /// is also added to its ColumnData.TotalSum, which changes the caller's objects and feeds
        /// the closing total row.
        /// </summary>
        public IEnumerable<PelsaVel.Reports.Elements.IReportElement> ToReport(List<DataToStore> data, List<ColumnData> Codes, string firstColumnName, string totalUnit)
        {
            var result = new List<PelsaVel.Reports.Elements.IReportElement>();

            // Within each name, rows with an empty CodeName are dropped, so they appear in no
            // column.
            var groupedByName = data
            .GroupBy(d => d.Name)
            .Select(group => new
            {
                Name = group.Key,
                CodeGroups = group
                    .Where(d => d.CodeName != string.Empty)
                    .GroupBy(d => d.CodeName)
                    .Select(codeGroup => new
                    {
                        CodeName = codeGroup.Key,
                        CodeGroup = codeGroup.OrderBy(c => c.CodeName).ToList()
                    })
            });


            var table = new PelsaVel.Reports.Elements.Table((byte)Codes.Count());

            var tableRow = new PelsaVel.Reports.Elements.TableRow();
            tableRow.Cells.Add(new PelsaVel.Reports.Elements.TableCell(firstColumnName, 1, true));
            foreach (var code in Codes)
            {
                tableRow.Cells.Add(new PelsaVel.Reports.Elements.TableCell(code.ColumnName, 1, true));
            }
            table.Rows.Add(tableRow);



            foreach (var group in groupedByName)
            {
                // One slot for each code plus one for the name; the slots of codes this name has
                // no rows for stay null.
                var tableCells = new PelsaVel.Reports.Elements.TableCell[Codes.Count() + 1];

                tableCells[0] = new PelsaVel.Reports.Elements.TableCell(group.Name, 1, true);

                foreach (var dat in group.CodeGroups)
                {
                    // Example: rows (A, X, 2), (A, X, 3) and (A, Y, 1), with X in column 1 and Y
                    // in column 2, give the row A | 5 | 1 and add 5 to the X total and 1 to the Y
                    // total.
                    var column = Codes.FirstOrDefault(x => x.ColumnName == dat.CodeName);
                    int columnIndex = column.ColumnNumber;
                    double sum = 0;
                    foreach (var val in dat.CodeGroup)
                    {
                        sum += val.Volume;
                    }
                    // Sums are written as text in the current culture's number format.
                    tableCells[columnIndex] = new PelsaVel.Reports.Elements.TableCell(sum.ToString(), 1);
                    column.TotalSum += sum;
                }
                table.Rows.Add(new PelsaVel.Reports.Elements.TableRow(tableCells));
            }
            // Blank spacer row between the data rows and the totals.
            PelsaVel.Reports.Elements.TableRow tableRow2 = new PelsaVel.Reports.Elements.TableRow();
            for (int i = 0; i < Codes.Count + 1; i++)
            {
                tableRow2.Cells.Add(new PelsaVel.Reports.Elements.TableCell("", 1));
            }
            table.Rows.Add(tableRow2);
            var tableRow3 = new PelsaVel.Reports.Elements.TableRow();
            // The total row carries the unit passed in and shows each column's accumulated
            // TotalSum.
            tableRow3.Cells.Add(new PelsaVel.Reports.Elements.TableCell(TELNERIO.ModifyPipeNetwork.Properties.Resources.Total + " (" + totalUnit + ")", 1, true));
            foreach (var code in Codes)
            {
                tableRow3.Cells.Add(new PelsaVel.Reports.Elements.TableCell(code.TotalSum.ToString(), 1, true));
            }
            table.Rows.Add(tableRow3);
            result.Add(table);
            return result;
        }

        /// <summary>
        /// Builds a two-column table that lists each entry's Name and Volume in input order,
        /// without grouping, followed by a blank row and the sum of all volumes.
        /// </summary>
        public IEnumerable<PelsaVel.Reports.Elements.IReportElement> StrToReport(List<DataToStore> strData)
        {
            var result = new List<PelsaVel.Reports.Elements.IReportElement>();

            var table = new PelsaVel.Reports.Elements.Table(2);

            var tableRow = new PelsaVel.Reports.Elements.TableRow(
                new PelsaVel.Reports.Elements.TableCell(TELNERIO.ModifyPipeNetwork.Properties.Resources.Schacht, 1, true),
                new PelsaVel.Reports.Elements.TableCell("Volumen in m³", 1, true));
            table.Rows.Add(tableRow);
            double sum = 0;

            foreach (var stru in strData)
            {
                var tableRow2 = new PelsaVel.Reports.Elements.TableRow(
                        new PelsaVel.Reports.Elements.TableCell(stru.Name, 1),
                        new PelsaVel.Reports.Elements.TableCell(stru.Volume.ToString(), 1));
                table.Rows.Add(tableRow2);
                sum += stru.Volume;
            }
            table.Rows.Add(new PelsaVel.Reports.Elements.TableRow(
                new PelsaVel.Reports.Elements.TableCell("", 1),
                new PelsaVel.Reports.Elements.TableCell("", 1)));
            table.Rows.Add(new PelsaVel.Reports.Elements.TableRow(
                new PelsaVel.Reports.Elements.TableCell(TELNERIO.ModifyPipeNetwork.Properties.Resources.Total + " (m³)", 1, true),
                new PelsaVel.Reports.Elements.TableCell(sum.ToString(), 1, true)));

            result.Add(table);
            return result;
        }



        /// <summary>
        /// Builds an .xlsx path in Reportpath from the active drawing's file name, the
        /// Report_Volumen resource text and SettingsName; when NameToInclude isn't empty, it adds
        /// an underscore and that name. For drawing Site.dwg, SettingsName C1 and NameToInclude
        /// Pipe, the name is Site_ plus the resource text plus C1_Pipe.xlsx. With an empty
        /// NameToInclude it ends in C1.xlsx, the merged report's name.
        /// </summary>
        public string GetPath(string NameToInclude)
        {
            string name = Path.GetFileNameWithoutExtension(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name);

            if (NameToInclude != string.Empty)
            {

                return Path.Combine(Reportpath, name + "_" + TELNERIO.ModifyPipeNetwork.Properties.Resources.Report_Volumen + SettingsName + "_" + NameToInclude + ".xlsx");
            }
            else
            {

                return Path.Combine(Reportpath, name + "_" + TELNERIO.ModifyPipeNetwork.Properties.Resources.Report_Volumen + SettingsName + ".xlsx");
            }
        }


        /// <summary>
        /// Uses the active drawing's folder plus a trailing separator as the report folder, and
        /// falls back to the root of C: when the document name has no folder part.
        /// </summary>
        public void InitiateReportPath()
        {
            string dwgPath = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name;


            string reportPath = Path.GetDirectoryName(dwgPath) + Path.DirectorySeparatorChar;

            if (Path.GetDirectoryName(dwgPath).Length <= 0)
            {
                reportPath = "C:" + Path.DirectorySeparatorChar;
            }
            Reportpath = reportPath;
        }

        //----------------------------------------------------------------------Get Report---------------------------------------------
        private void GetReport(Transaction acTrans)
        {
            // Without an active Civil document, no report is produced.
            if (CivilApplication.ActiveDocument == null)
            {
                return;
            }

            InitiateReportPath();
            SettingsName = GetCorridor();
            // An empty settings name ends the report before any data is read.
            if (!string.IsNullOrEmpty(SettingsName))
            {
                string outdestination = GetPath(string.Empty);

                // Rows are split by networkType, so each report section sees only its own type's
                // rows.
                var GroupedByNetworkType = GetReportData(SettingsName)
                    .GroupBy(d => d.networkType)
                    .Select(group => new
                    {
                        NetworkType = group.Key,
                        data = group.ToList()
                    });
                string Area = GetPath(TELNERIO.ModifyPipeNetwork.Properties.Resources.Area);

                // The area report is written only when area rows exist.
                var NetworkMain = GroupedByNetworkType.FirstOrDefault(g => g.NetworkType == Helpers.NetworkType.Area);
                if (NetworkMain != null)
                {
                    // Each report section has its own try with an empty catch, so a failure in one
                    // still lets the others and the merge run, but that section's file is then
                    // missing from the merge.
                    try
                    {
                        // Each distinct non-empty code name becomes a column numbered from 1 in
                        // list order, which is the numbering ToReport expects.
                        var orderedCodes = NetworkMain.data.Where(d => d.CodeName != string.Empty).Select(d => d.CodeName).Distinct().ToList();
                        List<ColumnData> columnDatas = new List<ColumnData>();

                        for (int i = 0; i < orderedCodes.Count; i++)
                        {
                            columnDatas.Add(new ColumnData() { TotalSum = 0, ColumnNumber = i + 1, ColumnName = orderedCodes[i] });
                        }

                        // Area totals are labelled in m², while pipe totals use m³.
                        var mains = ToReport(NetworkMain.data, columnDatas, TELNERIO.ModifyPipeNetwork.Properties.Resources.Area, "m²");

                        using (var reporter = PelsaVel.Reports.Reporters.AbstractReporter.CreateReporter
                            (TELNERIO.ModifyPipeNetwork.Properties.Resources.Area, new System.IO.FileInfo(Area)))
                        { reporter.Write(mains); }
                    }
                    catch { }
                }

                string Structure = GetPath(TELNERIO.ModifyPipeNetwork.Properties.Resources.Schacht);
                // Null when there are no structure rows, which skips this section.
                var SructureNetwork = GroupedByNetworkType.FirstOrDefault(g => g.NetworkType == Helpers.NetworkType.Structure)?.data.ToList();

                if (SructureNetwork != null)
                {
                    try
                    {
                        var Struct = StrToReport(SructureNetwork);

                        using (var reporter = PelsaVel.Reports.Reporters.AbstractReporter.CreateReporter
                            (TELNERIO.ModifyPipeNetwork.Properties.Resources.Schacht, new System.IO.FileInfo(Structure)))
                        { reporter.Write(Struct); }
                    }
                    catch { }
                }

                string Pipe = GetPath(TELNERIO.ModifyPipeNetwork.Properties.Resources.Pipe);
                var PipeNetwork = GroupedByNetworkType.FirstOrDefault(g => g.NetworkType == Helpers.NetworkType.Pipe);
                if (PipeNetwork != null)
                {
                    try
                    {
                        var orderedCodes = PipeNetwork.data.Where(d => d.CodeName != string.Empty).Select(d => d.CodeName).Distinct().ToList();

                        List<ColumnData> columnDatas = new List<ColumnData>();

                        for (int i = 0; i < orderedCodes.Count; i++)
                        {
                            columnDatas.Add(new ColumnData() { TotalSum = 0, ColumnNumber = i + 1, ColumnName = orderedCodes[i] });
                        }
                        var Pipes = ToReport(PipeNetwork.data, columnDatas, TELNERIO.ModifyPipeNetwork.Properties.Resources.Pipe, "m³");

                        using (var reporter = PelsaVel.Reports.Reporters.AbstractReporter.CreateReporter
                            (TELNERIO.ModifyPipeNetwork.Properties.Resources.Pipe, new System.IO.FileInfo(Pipe)))
                        { reporter.Write(Pipes); }
                    }
                    catch { }
                }

                // Only the section files that were written exist; MergeExcelIntoOne skips the
                // others and deletes the ones it copies.
                MergeExcelIntoOne(outdestination, new List<string>() { Area, Structure, Pipe });
                // The merged report is opened only if it exists on disk, and a failure to start
                // its application is shown as a message.
                if (File.Exists(outdestination))
                {
                    try
                    {

                        var psi = new System.Diagnostics.ProcessStartInfo(outdestination)
                        {
                            UseShellExecute = true // This tells Windows to use the associated application 
                        };

                        System.Diagnostics.Process.Start(psi);
                    }
                    catch (System.Exception ex)
                    {
                        ShowMessage(ex.Message);
                    }
                }

            }
        }

    }
}
