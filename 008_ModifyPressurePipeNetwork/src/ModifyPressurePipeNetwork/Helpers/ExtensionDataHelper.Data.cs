/*
 * Stores and detects the add-in's marker data in an object's extension dictionary under the key
 * ExtensionName.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace ModifyPressurePipeNetwork.Helpers
{
    public partial class ExtensionDataHelper
    {
        /// <summary>
        /// Writes the data under the add-in's key of the object's extension dictionary.
        /// </summary>
        public static void AddData(ObjectId Id, DataToStore data)
        {
            // The entry is written inside this transaction, so the Commit below is what keeps the
            // values; without it they roll back.
            using (var ta = Id.Database.TransactionManager.StartTransaction())
            {
                using (var extData = ExtensionDictionary.Get(Id, ExtensionName, OpenMode.ForWrite))
                {
                    extData.Set("CorridorName", data.CorridorName);
                    extData.Set("Volume", data.Volume);
                    extData.Set("CodeName", data.CodeName);
                    extData.Set("RegionName", data.RegionName);
                    extData.Set("NetworkName", data.NetworkName);
                }
                ta.Commit();
            }
        }

        /// <summary>
        /// True when the object carries the add-in's key in its extension dictionary.
        /// </summary>
        public static bool IsObjectCreatedFromModifyPressurePipeNetwork(ObjectId Id)
        {
            using (var ta = Id.Database.TransactionManager.StartTransaction())
            {
                DBObject dbObject = ta.GetObject(Id, OpenMode.ForRead);
                // An object that never received an extension dictionary has a null id here, so it
                // is checked before GetObject.
                if (dbObject.ExtensionDictionary.IsNull)
                    return false;
                var extensionDictionary = (DBDictionary)ta.GetObject(dbObject.ExtensionDictionary, OpenMode.ForRead);
                // Only the key's presence counts; the stored values are not read, and this
                // read-only transaction is not committed.
                return extensionDictionary.Contains(ExtensionName);
            }
        }
    }
}
