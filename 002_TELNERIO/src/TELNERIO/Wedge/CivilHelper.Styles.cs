/*
 * Reads and extends the symbol tables of the drawing. It lists dimension style names, resolves
 * text style names with a "Standard" fallback, makes sure a layer exists, draws a model-space line
 * and builds the next numbered block name. Each method starts and commits its own transaction, so
 * none needs one opened by the caller. CreateLine works on the active document's database, the
 * others on the working database.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace TELNERIO.Wedge
{
    public partial class CivilHelper
    {
        /// <summary>Names of the dimension styles of the drawing.</summary>
        public static List<string> GetBemStyle()
        {
            List<string> names = new List<string>();
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                // The table is opened for read only, and the names are collected in the table's
                // iteration order.
                DimStyleTable table = (DimStyleTable)ta.GetObject(HostApplicationServices.WorkingDatabase.DimStyleTableId, OpenMode.ForRead);
                foreach (ObjectId id in table)
                {
                    names.Add(((DimStyleTableRecord)ta.GetObject(id, OpenMode.ForRead)).Name);
                }
                ta.Commit();
            }
            return names;
        }

        /// <summary>The text style name if the drawing has it, else "Standard".</summary>
        public static string GetValidTextStlyeName(string name)
        {
            // GetTextStyleId gives ObjectId.Null for a null, empty or unknown name, so an empty
            // name yields "Standard".
            return GetTextStyleId(name).IsNull ? "Standard" : name;
        }

        /// <summary>The id of the named text style, ObjectId.Null if the drawing has none of that name.</summary>
        public static ObjectId GetTextStyleId(string name)
        {
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                TextStyleTable table = (TextStyleTable)ta.GetObject(HostApplicationServices.WorkingDatabase.TextStyleTableId, OpenMode.ForRead);
                // Has is checked before the indexer, which fails for a name the table lacks.
                ObjectId id = !string.IsNullOrEmpty(name) && table.Has(name) ? table[name] : ObjectId.Null;
                ta.Commit();
                return id;
            }
        }

        /// <summary>The layer name; the layer is created when the drawing lacks it ("0" for an empty name).</summary>
        public static string GetValidLayerName(string name)
        {
            // An empty or null name maps to layer "0" without opening the layer table.
            if (string.IsNullOrEmpty(name))
                return "0";
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                LayerTable table = (LayerTable)ta.GetObject(HostApplicationServices.WorkingDatabase.LayerTableId, OpenMode.ForRead);
                if (!table.Has(name))
                {
                    // The table was opened for read, and adding a record needs it open for write.
                    table.UpgradeOpen();
                    LayerTableRecord layer = new LayerTableRecord { Name = name };
                    table.Add(layer);
                    // Registers the new record with the transaction so that the commit keeps it.
                    ta.AddNewlyCreatedDBObject(layer, true);
                }
                ta.Commit();
            }
            return name;
        }

        /// <summary>Draws a line in model space and returns it.</summary>
        public static Line CreateLine(Point3d p1, Point3d p2, string sLayer, short iColor, string sLinetype, LineWeight lineweight)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                Line line = new Line(p1, p2) { Layer = sLayer, LineWeight = lineweight };
                // A colour index of 0 or below leaves the line's default colour.
                if (iColor > 0)
                    line.ColorIndex = iColor;
                // An empty linetype name keeps the default linetype.
                if (sLinetype.Length > 0)
                    line.Linetype = sLinetype;
                ms.AppendEntity(line);
                ta.AddNewlyCreatedDBObject(line, true);
                ta.Commit();
                return line;
            }
        }

        /// <summary>
        /// Settingname followed by one more than the highest number of the blocks named Settingname + number.
        /// </summary>
        public static string GetNextName(string Settingname)
        {
            int iMax = 0;
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                BlockTable table = (BlockTable)ta.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead);
                foreach (ObjectId id in table)
                {
                    // GetiMax folds each block name into the running maximum, which starts at 0.
                    iMax = GetiMax(iMax, ((BlockTableRecord)ta.GetObject(id, OpenMode.ForRead)).Name, Settingname);
                }
                ta.Commit();
            }
            // With blocks Wedge2 and Wedge5 the result is Wedge6; with no matching block iMax
            // stays 0 and the result is Wedge1.
            return Settingname + (iMax + 1);
        }
    }
}
