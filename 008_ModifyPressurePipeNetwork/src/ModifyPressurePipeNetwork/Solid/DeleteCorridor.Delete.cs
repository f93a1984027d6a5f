/*
 * Erases a corridor together with the solids produced for it. Inside one locked document and one
 * transaction, it walks model space and reads the extension data of the entities that
 * ExtensionDataHelper recognises. It erases those whose stored corridor and network names both
 * match the given data, then erases the corridor found by that name and commits.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using ModifyPressurePipeNetwork.Helpers;

namespace ModifyPressurePipeNetwork.Solid
{
    public partial class DeleteCorridor
    {
        /// <summary>
        /// Erases the corridor named in the data and every solid tagged with that corridor and network.
        /// </summary>
        private void DeleteEntities(DataToStore data)
        {
            if (data == null)
                return;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            using (Transaction ta = doc.TransactionManager.StartTransaction())
            {
                BlockTableRecord modelSpace = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
                foreach (ObjectId id in modelSpace)
                {
                    if (!ExtensionDataHelper.IsObjectCreatedFromModifyPressurePipeNetwork(id))
                        continue;
                    DataToStore solidData = ExtensionDataHelper.GetExtensionData(id);
                    // Both names must match, so solids of the same corridor stored for another
                    // network are kept.
                    if (solidData != null && solidData.CorridorName == data.CorridorName && solidData.NetworkName == data.NetworkName)
                        ta.GetObject(id, OpenMode.ForWrite).Erase();
                }
                ObjectId corridorId = CivilApplication.ActiveDocument.CorridorCollection[data.CorridorName];
                if (!corridorId.IsNull)
                    ta.GetObject(corridorId, OpenMode.ForWrite).Erase();
                // Disposing the transaction without this commit would undo every erase.
                ta.Commit();
            }
        }
    }
}
