/*
 * Exports drawing tables to Excel through the add-in's commands and reads the resulting workbook
 * back. Each test writes the drawing text below as tables.dwg into a new random temp folder. It
 * opens that file in a PluginHost, loads the add-in, and runs commands with scripted editor input.
 * The export lands beside the drawing as an xlsx file, which ClosedXML opens to check sheet names,
 * cell texts and fill colours. The last test uses the line in the same drawing to show that a
 * throwing transaction leaves the database unchanged.
 */
using System.IO;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using ClosedXML.Excel;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TableExport.Tests
{
    public class TableExportTests
    {
        // Two tables: stations with a blue header row and one orange cell, pipes with a red header row.
        private const string Drawing = @"{""Objects"": [
            {""Type"": ""Table"", ""Handle"": ""20"", ""Position"": ""0,100,0"",
             ""Cells"": [[""Station"", ""Offset"", ""Elevation""], [""0+000"", ""-3.50"", ""102.15""], [""0+020"", ""-3.50"", ""102.41""]],
             ""Fills"": [[""5"", ""5"", ""5""], [null, null, ""255,200,0""]], ""RowHeights"": [8, 6, 6], ""ColumnWidths"": [30, 25, 25]},
            {""Type"": ""Table"", ""Handle"": ""21"", ""Position"": ""200,100,0"",
             ""Cells"": [[""Pipe"", ""Length""], [""P1"", """"]], ""Fills"": [[""1"", ""1""], [null, ""3""]]},
            {""Type"": ""Line"", ""Handle"": ""22"", ""StartPoint"": ""0,0,0"", ""EndPoint"": ""10,0,0""}]}";

        /// <summary>
        /// Editor.Output is pointed at this writer in the constructor, so everything the commands
        /// print during one test accumulates here.
        /// </summary>
        private readonly StringWriter output = new StringWriter();
        private readonly string drawingPath;
        private readonly PluginHost host = new PluginHost();

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own folder, drawing
        /// and host.
        /// </summary>
        public TableExportTests()
        {
            var dir = Path.Combine(Path.GetTempPath(), "TableExportTests", Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            drawingPath = Path.Combine(dir, "tables.dwg");
            File.WriteAllText(drawingPath, Drawing);
            Editor.Output = output;
            // The drawing is opened before the add-in is loaded, and the commands then act on the
            // active document, which the last test also reads.
            host.Open(drawingPath);
            host.Load(typeof(TableExportAddin).Assembly.Location);
        }

        /// <summary>
        /// The answers are fed to the editor line by line. The returned text is all output since
        /// construction, not only this command's.
        /// </summary>
        private string Run(string command, string answers = "")
        {
            Editor.Input = new StringReader(answers);
            host.Run(command);
            return output.ToString();
        }

        /// <summary>
        /// The workbook path is the drawing path with its extension swapped, e.g. tables.dwg
        /// becomes tables.xlsx; callers dispose it with using.
        /// </summary>
        private XLWorkbook Workbook() => new XLWorkbook(Path.ChangeExtension(drawingPath, "xlsx"));

        [Fact]
        public void ExportExcelAll_WritesOneSheetPerTableWithTextsAndFills()
        {
            // Sheets are numbered in the order the tables are exported, Table-1 and Table-2, not
            // named after the handles.
            Assert.Contains("Total 2 tables are exported to Excel.", Run("ExportExcelAll"));
            using var wb = Workbook();
            Assert.Equal(new[] { "Table-1", "Table-2" }, wb.Worksheets.Select(w => w.Name));
            var stations = wb.Worksheet("Table-1");
            Assert.Equal("Station", stations.Cell(1, 1).GetString());
            Assert.Equal("102.41", stations.Cell(3, 3).GetString());
            // Colours are compared as ARGB integers, so the orange "255,200,0" fill of row 2,
            // column 3 must match exactly.
            Assert.Equal(System.Drawing.Color.FromArgb(255, 200, 0).ToArgb(), stations.Cell(2, 3).Style.Fill.BackgroundColor.Color.ToArgb());
            Assert.Equal("Pipe", wb.Worksheet("Table-2").Cell(1, 1).GetString());
        }

        [Fact]
        public void ExportExcelSingle_WritesThePickedTableOnly()
        {
            // The answer "21" picks the pipes table by its handle; its sheet is still named
            // Table-1, because numbering counts only the exported tables.
            Run("ExportExcelSingle", "21\n");
            using var wb = Workbook();
            var sheet = wb.Worksheets.Single();
            Assert.Equal("Table-1", sheet.Name);
            Assert.Equal("P1", sheet.Cell(2, 1).GetString());
        }

        [Fact]
        public void ExportExcelSingle_WithNoTableSelected_WritesNothing()
        {
            // Handle 22 is the line, so the command reports that no value was selected and creates
            // no xlsx file.
            Assert.Contains("No value is selected", Run("ExportExcelSingle", "22\n"));
            Assert.False(File.Exists(Path.ChangeExtension(drawingPath, "xlsx")));
        }

        [Fact]
        public void FillOfAnEmptyCell_IsExportedBesideTheRowsText()
        {
            Run("ExportExcelAll");
            using var wb = Workbook();
            // Row 2, column 2 of the pipes table has the empty text "" but fill index 3.
            var cell = wb.Worksheet("Table-2").Cell(2, 2);
            Assert.Equal("", cell.GetString());
            Assert.Equal(System.Drawing.Color.FromArgb(0, 255, 0).ToArgb(), cell.Style.Fill.BackgroundColor.Color.ToArgb());
        }

        [Fact]
        public void ExportExcelHelp_WithoutHelpFile_SaysSo()
        {
            // No help file is present in this test folder, so the command prints its German "no
            // help found" message.
            Assert.Contains("Es wurde keine Hilfe gefunden.", Run("ExportExcelHelp"));
        }

        [Fact]
        public void Transaction_ThatThrows_IsAbortedNotCommitted()
        {
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            // The plain ObjectId of handle 0x22 is converted to the typed ObjectId<Line>, whose
            // Object property reads the line back below.
            var line = (ObjectId<Line>)(ObjectId)db.GetObjectId(false, new Handle(0x22), 0);
            Assert.ThrowsAny<System.Exception>(() => TransactionHelper.Wrap(ta =>
            {
                ((Line)ta.GetObject(line, OpenMode.ForWrite)).EndPoint = new Point3d(99, 0, 0);
                throw new System.InvalidOperationException("boom");
            }));
            // The end point is still at x 10, not 99, so the write made inside the throwing
            // delegate was not kept.
            Assert.Equal(10, line.Object.EndPoint.X);
        }
    }
}
