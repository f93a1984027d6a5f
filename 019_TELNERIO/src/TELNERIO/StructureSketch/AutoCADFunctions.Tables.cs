using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace TELNERIO.StructureSketch
{
    /// <summary>
    /// The drawing's tables as the dialog and the sketch read them: layers, dimension styles, line types and text
    /// styles by name.
    /// </summary>
    public static partial class AutoCADFunctions
    {
        /// <summary>
        /// Loads the line type from the line type file unless the drawing already has it; a name the file lacks
        /// leaves the drawing as it is.
        /// </summary>
        public static void LoadLinetype(string sLineTypeName, string sLineTypeFile)
        {
            Database db = HostApplicationServices.WorkingDatabase;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LinetypeTable lt = (LinetypeTable)tr.GetObject(db.LinetypeTableId, OpenMode.ForRead);
                if (!lt.Has(sLineTypeName))
                {
                    try { db.LoadLineTypeFile(sLineTypeName, sLineTypeFile); }
                    catch { }
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// Names of all text styles of the drawing.
        /// </summary>
        public static List<string> GetTextStyle()
        {
            List<string> listreturn = new List<string>();
            foreach (SimpleEntity se in GetTableEntries(HostApplicationServices.WorkingDatabase.TextStyleTableId))
                listreturn.Add(se.Description);
            return listreturn;
        }

        /// <summary>
        /// Id of the text style of that name; ObjectId.Null when the drawing has none.
        /// </summary>
        public static ObjectId GetTextStyleId(string sTextStyle)
        {
            foreach (SimpleEntity se in GetTableEntries(HostApplicationServices.WorkingDatabase.TextStyleTableId))
                if (se.Description.Equals(sTextStyle))
                    return se.ObjectId;
            return ObjectId.Null;
        }

        public static List<SimpleEntity> GetAllLayer()
        {
            return GetTableEntries(HostApplicationServices.WorkingDatabase.LayerTableId);
        }

        public static List<SimpleEntity> GetAllDimensionStyle()
        {
            return GetTableEntries(HostApplicationServices.WorkingDatabase.DimStyleTableId);
        }

        public static List<string> GetAllLineTypes()
        {
            List<string> listreturn = new List<string>();
            foreach (SimpleEntity se in GetTableEntries(HostApplicationServices.WorkingDatabase.LinetypeTableId))
                listreturn.Add(se.Description);
            return listreturn;
        }

        private static List<SimpleEntity> GetTableEntries(ObjectId tableId)
        {
            List<SimpleEntity> listreturn = new List<SimpleEntity>();
            using (Transaction tr = tableId.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in (SymbolTable)tr.GetObject(tableId, OpenMode.ForRead))
                {
                    SymbolTableRecord str = (SymbolTableRecord)tr.GetObject(id, OpenMode.ForRead);
                    listreturn.Add(new SimpleEntity(id, str.Name));
                }
                tr.Commit();
            }
            listreturn.Sort((a, b) => string.Compare(a.Description, b.Description, System.StringComparison.Ordinal));
            return listreturn;
        }
    }
}
