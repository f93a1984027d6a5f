/*
 * Reads the layer and text style tables of the working drawing and repairs saved setting names
 * that the drawing lacks. The helpers end their own transactions without a commit, which leaves
 * their read-only work intact. GetTextStyle instead reads through a transaction the caller
 * supplies.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using RoadSign.Properties;

namespace RoadSign
{
    public partial class Autocad_Functions
    {
        /// <summary>Colour index of the layer, 7 when it does not exist.</summary>
        public static short GetLayer(string layer)
        {
            using Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
            LayerTable lt = (LayerTable)tr.GetObject(HostApplicationServices.WorkingDatabase.LayerTableId, OpenMode.ForRead);
            // An unknown name gives 7 instead of reaching the indexer.
            return lt.Has(layer) ? ((LayerTableRecord)tr.GetObject(lt[layer], OpenMode.ForRead)).Color.ColorIndex : (short)7;
        }

        public static List<string> GetAllLayers()
        {
            return GetNames(HostApplicationServices.WorkingDatabase.LayerTableId);
        }

        public static List<string> GetAllStyles()
        {
            return GetNames(HostApplicationServices.WorkingDatabase.TextStyleTableId);
        }

        private static List<string> GetNames(ObjectId tableId)
        {
            List<string> list = new List<string>();
            using Transaction tr = tableId.Database.TransactionManager.StartTransaction();
            // Casting to SymbolTable lets one loop list the names of any symbol table, in the
            // table's iteration order.
            foreach (ObjectId id in (SymbolTable)tr.GetObject(tableId, OpenMode.ForRead))
            {
                list.Add(((SymbolTableRecord)tr.GetObject(id, OpenMode.ForRead)).Name);
            }
            return list;
        }

        /// <summary>Saved layers that the drawing lacks are set back to its first layer.</summary>
        public static void GetLayers()
        {
            List<string> layers = GetAllLayers();
            // Each of the three settings is checked on its own; layers[0] is the first name the
            // layer table yields.
            if (!layers.Contains(Settings.Default.Layer)) Settings.Default.Layer = layers[0];
            if (!layers.Contains(Settings.Default.LayerAttribute)) Settings.Default.LayerAttribute = layers[0];
            if (!layers.Contains(Settings.Default.LayerBeschriftung)) Settings.Default.LayerBeschriftung = layers[0];
        }

        /// <summary>A saved text style that the drawing lacks is set back to its first style.</summary>
        public static void GetStyle()
        {
            List<string> styles = GetAllStyles();
            // The saved text style gets the same repair, using the first style name the table
            // yields.
            if (!styles.Contains(Settings.Default.TextStyle)) Settings.Default.TextStyle = styles[0];
        }

        /// <summary>The text style of that name, else the drawing's current one.</summary>
        public static ObjectId GetTextStyle(Transaction tr, string name)
        {
            Database db = HostApplicationServices.WorkingDatabase;
            TextStyleTable tst = (TextStyleTable)tr.GetObject(db.TextStyleTableId, OpenMode.ForRead);
            // A null, empty or unknown name falls back to the drawing's current text style.
            return !string.IsNullOrEmpty(name) && tst.Has(name) ? tst[name] : db.Textstyle;
        }
    }
}
