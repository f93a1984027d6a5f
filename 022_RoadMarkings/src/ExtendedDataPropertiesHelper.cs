using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace RoadMarkings
{
    public static class ExtendedDataPropertiesHelper
    {
        /// <summary>Attaches the property set definition of that name to the object, unless it already carries it.</summary>
        public static void ApplyPropertySetDefination(ObjectId objectId, string definitionName)
        {
            // This method uses its own transaction and commits it on both the early-return path
            // and the add path.
            using (Transaction tr = objectId.Database.TransactionManager.StartTransaction())
            {
                ObjectId definitionId = new DictionaryPropertySetDefinitions(objectId.Database).GetAt(definitionName);
                DBObject obj = tr.GetObject(objectId, OpenMode.ForWrite);
                foreach (ObjectId setId in PropertyDataServices.GetPropertySets(obj))
                {
                    // A set is matched by its definition id, so an object that already has this
                    // definition never gets a second set of it.
                    if (((PropertySet)tr.GetObject(setId, OpenMode.ForRead)).PropertySetDefinition == definitionId)
                    {
                        tr.Commit();
                        return;
                    }
                }
                PropertyDataServices.AddPropertySet(obj, definitionId);
                tr.Commit();
            }
        }
    }
}
