namespace TableExport
{
    using System.Collections.Generic;
    using System.IO;

    using AutoCAD.Extensions.DatabaseServices;

    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.Runtime;
    using Autodesk.AutoCAD.Windows;
    using Autodesk.Civil.DatabaseServices;

    using ClosedXML.Excel;

    using Table = Autodesk.Civil.DatabaseServices.Table;

    public class TableExport
    {
        /// <summary>
        /// build table by using closed xml class
        /// reorder the values so that the heighest values will be on the top and the rights left.
        /// </summary>
        /// <param name="table"></param>
        /// <param name="wb"></param>
        /// <param name="count">if there more than one table this will be the sheet number</param>
        public void BuildingTable(Table table, IXLWorkbook wb, int count)
        {
            // Sheet names repeat between exports, so an existing sheet with the same name is
            // deleted before it is added again.
            string sheetname = "Table-" + count.ToString();
            Dictionary<Point3d, TableItem> tableItems = ExtractMtexts(table);

            IXLWorksheet ws;
            if (wb.TryGetWorksheet(sheetname, out ws))
            {
                ws.Delete();
            }

            ws = wb.Worksheets.Add(sheetname);

            // first sort them in SORTED DICT
            // get the unique keys of double
            SortedDictionary<double, SortedDictionary<double, TableItem>> items = new SortedDictionary<double, SortedDictionary<double, TableItem>>();
            // Cells are grouped by row first, keyed by Y rounded to one decimal, so texts in one
            // row whose heights differ slightly still share a key; for example, 12.34 and 12.26
            // both become 12.3.
            foreach (var item in tableItems)
            {
                // get the Pnt3ds
                Point3d pnt3d = item.Key;
                // key will be the Y values and values will be the X
                double key = System.Math.Round(pnt3d.Y, 1);
                if (!items.ContainsKey(key))
                {
                    items.Add(key, new SortedDictionary<double, TableItem>());
                }
                // Within a row the X values are not rounded, and the sorted dictionary orders them
                // left to right, so the column index follows the drawing order.
                items[key][pnt3d.X] = item.Value;
            }
            // start toward the excel
            // Counters
            int column = 0;
            int row = 0;
            // The outer dictionary ascends by Y, but drawing Y grows upwards, so the row is
            // flipped: with 5 Y keys the first one, the lowest, goes to Excel row 5 and the
            // highest goes to row 1.
            foreach (var item in items)
            {
                foreach (var x in item.Value)
                {
                    // The column counts cells in this row only and restarts at 1 for each row, so
                    // rows with fewer cells are packed to the left rather than aligned by X.
                    column++;
                    int realrow = items.Count - row;
                    // An item holds text, a colour or both, and each flag decides whether the
                    // value or the fill is written.
                    if (x.Value.HasText && x.Value.HasColor)
                    {
                        ws.Cell(realrow, column).Style.Fill.SetBackgroundColor(XLColor.FromColor(x.Value.Colorvalue));
                        ws.Cell(realrow, column).Value = x.Value.Text.ToString();
                    }
                    if (x.Value.HasText && !x.Value.HasColor)
                    {
                        ws.Cell(realrow, column).Value = x.Value.Text.ToString();
                    }

                    if (!x.Value.HasText && x.Value.HasColor)
                    {
                        ws.Cell(realrow, column).Style.Fill.SetBackgroundColor(XLColor.FromColor(x.Value.Colorvalue));

                    }
                }

                row++;
                column = 0;
            }
        }

        /// <summary>
        /// Select all tables in the drawing
        /// add them to a ws
        /// </summary>
        public void SelectAll()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;

            // The workbook is saved next to the drawing under the same name with an xlsx
            // extension, and any file already there is overwritten.
            string fileName = Path.ChangeExtension(db.Filename, "xlsx");
            using var wb = new XLWorkbook();

            if (fileName != null)
            {
                doc.Editor.WriteMessage($"\nExport Excel file path: {fileName}\n");
                try
                {
                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        // Sheets are numbered from 1 in the order the tables are listed, so the
                        // first table goes to "Table-1".
                        int count = 0;
                        // get all tables
                        var AllTables = db.GetAllObjectIdsOfType<Table>();
                        foreach (ObjectId<Table> tableId in AllTables)
                        {
                            ObjectId id = (ObjectId)tableId;
                            Table table = (Table)ta.GetObject(id, OpenMode.ForRead);
                            var count2 = count + 1;
                            this.BuildingTable(table, wb, count2);
                            count++;
                        }

                        // All sheets are built first and the file is written once, so a failure
                        // partway through saves nothing.
                        wb.SaveAs(fileName);
                        doc.Editor.WriteMessage($"\nTotal {count} tables are exported to Excel.\n");
                    }

                }
                catch (System.Exception ex)
                {
                    // Any failure while reading a table or writing the file is only reported on
                    // the command line and is not rethrown.
                    doc.Editor.WriteMessage(ex.ToString());
                }

            }

        }

        /// <summary>
        /// select a table and build its worksheet
        /// </summary>
        public void SelectOne()
        {

            Document doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            doc.Editor.WriteMessage("\nSelect a table ! \n");
            // The filter restricts the first selection prompt to entities of this table class.
            TypedValue[] value = new TypedValue[] { new TypedValue((int)DxfCode.Start, RXClass.GetClass(typeof(Table)).DxfName) };
            PromptSelectionResult pmptSelctResult = doc.Editor.GetSelection(new SelectionFilter(value));

            if (pmptSelctResult.Status == PromptStatus.OK)
            {
                // get the ID

                ObjectId tableId = pmptSelctResult.Value[0].ObjectId;

                string fileName = Path.ChangeExtension(db.Filename, "xlsx");
                using var wb = new XLWorkbook();
                if (fileName != null)
                {
                    doc.Editor.WriteMessage($"\nExport Excel file path: {fileName}\n");
                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        Table table = ta.GetObject(tableId, OpenMode.ForRead) as Table;
                        this.ExtractMtexts(table);

                        // A single table always goes to the sheet "Table-1".
                        this.BuildingTable(table, wb, 1);
                        wb.SaveAs(fileName);


                    }
                }


            }
            else
            {
                doc.Editor.WriteMessage($"No value is selected");
                return;
            }

        }

        /// <summary>
        /// A function to extract mtext and hatches and 
        /// </summary>
        /// <param name="table"></param>
        private Dictionary<Point3d, TableItem> ExtractMtexts(Table table)
        {
            // crete the dictionary that'll be sent back
            Dictionary<Point3d, TableItem> tableItems = new Dictionary<Point3d, TableItem>();

            // Exploding the table gives block references, and exploding those gives the MText and
            // Hatch entities that make up each cell.
            using (DBObjectCollection blkrefeds = new DBObjectCollection())
            {
                // explode it
                table.Explode(blkrefeds);
                // need to stop them and separate the hatches and mtext it gets to difficult from there
                // loop through all the entities inside the sellected table block 
                foreach (object item in blkrefeds)
                {
                    // cast the appropriate classes
                    BlockReference blkeds = item as BlockReference;
                    if (blkeds != null)
                    {
                        using (DBObjectCollection objCol = new DBObjectCollection())
                        {
                            // explode the block ref
                            blkeds.Explode(objCol);
                            // make a hatches list
                            List<Hatch> hatches = new List<Hatch>();

                            foreach (object entity in objCol)
                            {
                                // if the item is mtext 
                                if (entity is MText mText)
                                {
                                    // The key is the text insertion point; two texts at the same
                                    // location would make Add throw.
                                    tableItems.Add(mText.Location, new TableItem(mText.Text));
                                }
                                else if (entity is Hatch)
                                {
                                    Hatch hatch = entity as Hatch;
                                    hatches.Add(hatch);
                                }
                            }

                            // Hatches are handled only after all texts of this block are known, so
                            // that each fill can be matched to a text.
                            foreach (Hatch hatch in hatches)
                            {
                                // test if that colored hatch contains any point 
                                if (this.IsHatchContainAnyText(tableItems, hatch.GeometricExtents, out Point3d key))
                                {
                                    // then add it to the object
                                    if (tableItems.TryGetValue(key, out TableItem tableitem))
                                    {
                                        // Key exists
                                        tableitem.SetColor(hatch.Color.ColorValue);

                                    }
                                }
                                else
                                {
                                    // the hatch is not containing any point
                                    // get the Y from the points 
                                    // get the center values from extends
                                    double centerX = (hatch.GeometricExtents.MaxPoint.X + hatch.GeometricExtents.MinPoint.X) / 2;
                                    double centerY = (hatch.GeometricExtents.MaxPoint.Y + hatch.GeometricExtents.MinPoint.Y) / 2;
                                    double tolerance = (hatch.GeometricExtents.MaxPoint.Y - hatch.GeometricExtents.MinPoint.Y) / 2;
                                    foreach (var item in tableItems)
                                    {

                                        if (System.Math.Abs(item.Key.Y - centerY) < tolerance)
                                        {
                                            try
                                            {
                                                Point3d newpnt = new Point3d(centerX, item.Key.Y, 0);
                                                // Add throws if that point already exists; the
                                                // exception is swallowed and the next text in range
                                                // is tried.
                                                tableItems.Add(newpnt, new TableItem(hatch.Color.ColorValue));
                                                break;
                                            }
                                            catch
                                            {

                                                // no actions
                                                // just continue
                                            }

                                        }

                                    }



                                }
                            }
                        }
                    }
                }
            }

            return tableItems;
        }

        /// <summary>
        /// Returns true with the first text location inside the given extents; otherwise returns
        /// false and a default point.
        /// </summary>
        private bool IsHatchContainAnyText(Dictionary<Point3d, TableItem> tableItems, Extents3d hatchextents, out Point3d key)
        {
            bool checker = false;
            key = new Point3d();

            foreach (var point in tableItems)
            {
                if (this.IsPointInsideTheHatch(hatchextents, point.Key))
                {
                    key = point.Key;
                    checker = true;
                    break;
                }

            }

            return checker;
        }

        /// <summary>
        /// The test uses the hatch's bounding box, not its actual outline.
        /// </summary>
        private bool IsPointInsideTheHatch(Extents3d extents, Point3d point)
        {
            bool value = false;
            if (ExtentsToPolyline(extents).IsPointInside(point))
            {
                return true;
            }

            return value;
        }

        /// <summary>
        /// Builds a closed rectangle from the extents, going counterclockwise from the lower left
        /// corner; the Z values are dropped.
        /// </summary>
        private Polyline ExtentsToPolyline(Extents3d extents)
        {
            // Access the minimum and maximum points of the extents
            Point3d minPoint = extents.MinPoint;
            Point3d maxPoint = extents.MaxPoint;

            Polyline polyline = new Polyline();
            polyline.AddVertexAt(0, new Point2d(minPoint.X, minPoint.Y), 0, 0, 0);
            polyline.AddVertexAt(1, new Point2d(maxPoint.X, minPoint.Y), 0, 0, 0);
            polyline.AddVertexAt(2, new Point2d(maxPoint.X, maxPoint.Y), 0, 0, 0);
            polyline.AddVertexAt(3, new Point2d(minPoint.X, maxPoint.Y), 0, 0, 0);
            polyline.Closed = true;

            return polyline;

        }

        private string BrowseFile(Document doc)
        {
            var saveFileDialog = new SaveFileDialog(
                "Select Excel spreadsheet to link",
                Path.ChangeExtension(doc.Database.Filename, "xlsx"),
                "xlsx",
                "ExcelFileToLink",
                SaveFileDialog.SaveFileDialogFlags.DoNotTransferRemoteFiles);

            return saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? saveFileDialog.Filename : null;
        }
    }
}
