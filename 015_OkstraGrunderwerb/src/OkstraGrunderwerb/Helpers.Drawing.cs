using System.IO;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;

namespace OkstraGrunderwerb
{
    internal static partial class Helpers
    {
        /// <summary>
        /// Imports the named block definition from the drawing file unless the document holds it
        /// already; returns the definition's id (null if the file lacks it).
        /// </summary>
        public static ObjectId MyImportBlockFromDwg(Document doc, FileInfo dwg, string blockName)
        {
            return doc.ImportBlockFromDwg(dwg, blockName);
        }

        /// <summary>
        /// The id of the working database's layer of that name; null if there is none.
        /// </summary>
        public static ObjectId GetLayerIDByLayerName(string layerName)
        {
            var db = HostApplicationServices.WorkingDatabase;
            using (var ta = db.TransactionManager.StartTransaction())
            {
                var layerTable = (LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForRead);
                var id = layerTable.Has(layerName) ? layerTable[layerName] : ObjectId.Null;
                ta.Commit();
                return id;
            }
        }
    }
}
