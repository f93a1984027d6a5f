/*
 * Attaches the named property set definition to an object, in its own transaction, only when none
 * of the object's property sets already uses it.
 */
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace TELNERIO.ModifyPipeNetwork.Helpers
{
    public partial class PsetHelper
    {
        /// <summary>
        /// Attaches a property set of the named definition to the object, unless it already has one.
        /// </summary>
        public static void ApplyPropertySetDefination(ObjectId id, string propertySetDefinitionName)
        {
            Database db = id.Database;
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                // The definition is found by name in the drawing's own definition dictionary.
                ObjectId definitionId = new DictionaryPropertySetDefinitions(db).GetAt(propertySetDefinitionName);
                DBObject obj = ta.GetObject(id, OpenMode.ForWrite);
                bool attached = false;
                // Sets are compared by definition id; one matching set is enough to skip adding a
                // second.
                foreach (ObjectId psId in PropertyDataServices.GetPropertySets(obj))
                    attached |= ((PropertySet)ta.GetObject(psId, OpenMode.ForRead)).PropertySetDefinition == definitionId;
                if (!attached)
                    PropertyDataServices.AddPropertySet(obj, definitionId);
                ta.Commit();
            }
        }
    }
}
