using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using ViewPortLabeling.Linking;
using ViewPortLabeling.Model;

namespace ViewPortLabeling.Helpers
{
    public partial class CivilHelper
    {
        /// <summary>The layers of the active drawing by id, with their names.</summary>
        public static Dictionary<ObjectId, string> GetLayerIDS()
        {
            return GetSymbolNames(Application.DocumentManager.MdiActiveDocument.Database.LayerTableId);
        }

        /// <summary>The text styles of the active drawing by id, with their names.</summary>
        public static Dictionary<ObjectId, string> GetTextStyles()
        {
            return GetSymbolNames(Application.DocumentManager.MdiActiveDocument.Database.TextStyleTableId);
        }

        private static Dictionary<ObjectId, string> GetSymbolNames(ObjectId tableId)
        {
            var result = new Dictionary<ObjectId, string>();
            using (var tr = tableId.Database.TransactionManager.StartOpenCloseTransaction())
            {
                foreach (ObjectId id in (SymbolTable)tr.GetObject(tableId, OpenMode.ForRead))
                {
                    result.Add(id, ((SymbolTableRecord)tr.GetObject(id, OpenMode.ForRead)).Name);
                }
            }
            return result;
        }

        /// <summary>
        /// Puts the ids into a new group named after the group kind and the grid's GridID, and
        /// stores the grid's settings with the group so the grid can be found and edited again.
        /// </summary>
        public static void CreateGroupAndAddIds(Database db, ObjectIdCollection ids, string groupName, string description, Settings settings)
        {
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var groupDictionary = (DBDictionary)tr.GetObject(db.GroupDictionaryId, OpenMode.ForWrite);
                var group = new Group(description, true);
                groupDictionary.SetAt(groupName + " " + settings.GridID, group);
                tr.AddNewlyCreatedDBObject(group, true);
                group.Append(ids);
                ExtensionDictionaryHelper.SetSettings(group, settings);
                tr.Commit();
            }
        }

        public static bool IsViewPort(ObjectId id)
        {
            return !id.IsNull && !id.IsErased && id.ObjectClass.DxfName == "VIEWPORT";
        }
    }
}
