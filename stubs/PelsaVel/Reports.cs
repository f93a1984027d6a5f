// Stand-in for the maker's report library PelsaVel.Reports: report elements (tables of rows of cells) and a
// reporter that writes them into an Excel workbook, one worksheet named as the report, tables one below the other.
using System;
using System.Collections.Generic;
using System.IO;
using ClosedXML.Excel;
using PelsaVel.Reports.Elements;

namespace PelsaVel.Reports.Elements
{
    public interface IReportElement { }

    public class Table : IReportElement
    {
        public Table(byte columns) { Columns = columns; }
        public byte Columns { get; }
        public List<TableRow> Rows { get; } = new List<TableRow>();
    }

    public class TableRow
    {
        public TableRow(params TableCell[] cells) { Cells = new List<TableCell>(cells); }
        public List<TableCell> Cells { get; }
    }

    public class TableCell
    {
        public TableCell(string text, int columnSpan, bool isBold = false) { Text = text; ColumnSpan = columnSpan; IsBold = isBold; }
        public string Text { get; }
        public int ColumnSpan { get; }
        public bool IsBold { get; }
    }
}

namespace PelsaVel.Reports.Reporters
{
    public abstract class AbstractReporter : IDisposable
    {
        protected AbstractReporter(string title, FileInfo file) { Title = title; File = file; }
        public string Title { get; }
        public FileInfo File { get; }

        /// <summary>A reporter for the file's type; only .xlsx is known.</summary>
        public static AbstractReporter CreateReporter(string title, FileInfo file)
        {
            if (!string.Equals(file.Extension, ".xlsx", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("No reporter for " + file.Extension);
            return new ExcelReporter(title, file);
        }

        public abstract void Write(IEnumerable<IReportElement> elements);
        public virtual void Dispose() { }
    }

    internal class ExcelReporter : AbstractReporter
    {
        internal ExcelReporter(string title, FileInfo file) : base(title, file) { }

        public override void Write(IEnumerable<IReportElement> elements)
        {
            using (var workbook = new XLWorkbook())
            {
                var sheet = workbook.Worksheets.Add(Title.Length > 31 ? Title.Substring(0, 31) : Title);
                int row = 1;
                foreach (var element in elements)
                {
                    if (!(element is Table table)) continue;
                    foreach (var tableRow in table.Rows)
                    {
                        int column = 1;
                        foreach (var cell in tableRow.Cells)
                        {
                            if (cell == null) { column++; continue; }
                            var xlCell = sheet.Cell(row, column);
                            xlCell.Value = cell.Text;
                            xlCell.Style.Font.Bold = cell.IsBold;
                            column += Math.Max(1, cell.ColumnSpan);
                        }
                        row++;
                    }
                    row++;
                }
                workbook.SaveAs(File.FullName);
            }
        }
    }
}
