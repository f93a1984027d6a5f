using Autodesk.AutoCAD.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;

namespace TELNERIO.ModifyPipeNetwork.Helpers
{
    public partial class ExtensionDataHelper
    {
        /// <summary>
        /// Stores the data under ExtensionName on the object, with the keys DataToStore reads back.
        /// Needs a running transaction.
        /// </summary>
        public static void AddData(ObjectId id, string corridorName, NetworkType type, double volume, string code, string region, string name, string networkName, string settingsName)
        {
            using (var extData = id.Get(ExtensionName, OpenMode.ForWrite))
            {
                extData.Set("CorridorName", corridorName ?? string.Empty);
                extData.Set("networkType", (int)type);
                extData.Set("Volume", volume);
                extData.Set("CodeName", code ?? string.Empty);
                extData.Set("RegionName", region ?? string.Empty);
                extData.Set("Name", name ?? string.Empty);
                extData.Set("NetworkName", networkName ?? string.Empty);
                extData.Set("SettingsName", settingsName ?? string.Empty);
            }
        }

        /// <summary>
        /// True when the object carries this add-in's data; nothing is created on the object.
        /// </summary>
        public static bool IsObjectCreatedFromModifyPipeNetwork(ObjectId id)
        {
            if (id.IsNull || id.IsErased)
                return false;
            using (Transaction ta = id.Database.TransactionManager.StartTransaction())
            {
                DBObject obj = ta.GetObject(id, OpenMode.ForRead);
                bool found = !obj.ExtensionDictionary.IsNull
                             && ((DBDictionary)ta.GetObject(obj.ExtensionDictionary, OpenMode.ForRead)).Contains(ExtensionName);
                ta.Commit();
                return found;
            }
        }
    }
}
