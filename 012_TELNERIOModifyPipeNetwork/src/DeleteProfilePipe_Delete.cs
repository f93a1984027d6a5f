/*
 * Erases everything stored under a settings name in two passes inside one transaction: it first
 * collects ids from model space, opening nothing for write, and then opens each collected id for
 * write and erases it.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

using TELNERIO.ModifyPipeNetwork.Helpers;

namespace TELNERIO.ModifyPipeNetwork
{
    public partial class DeleteProfilePipe
    {
        /// <summary>
        /// Erases every object stored under the settings name: corridors with the alignments and profiles of their
        /// baselines, solids and bodies.
        /// </summary>
        public void DeleteEntities(string settingsName)
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                var modelSpace = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                var toErase = new List<ObjectId>();
                foreach (ObjectId id in modelSpace)
                {
                    // Skips erased ids and objects without this settings name's extension data.
                    if (id.IsErased || !ExtensionDataHelper.GetExtensionData(id, settingsName).Item1)
                        continue;
                    toErase.Add(id);
                    if (ta.GetObject(id, OpenMode.ForRead) is Corridor corridor)
                    {
                        foreach (Baseline baseline in corridor.Baselines)
                        {
                            // A corridor's baseline profiles and alignments are added without
                            // checking them for the settings name.
                            toErase.Add(baseline.ProfileId);
                            toErase.Add(baseline.AlignmentId);
                        }
                    }
                }
                // An id can be listed twice, e.g. an alignment shared by two baselines, so ids
                // already erased earlier in this loop are skipped, as are null baseline ids.
                foreach (ObjectId id in toErase)
                {
                    if (!id.IsNull && !id.IsErased)
                        ta.GetObject(id, OpenMode.ForWrite).Erase();
                }
                ta.Commit();
            }
        }
    }
}
