/*
 * Collects one profile per linked pair of rows of the dialog's structure list inside a read
 * transaction, then builds a PipeCorridor for each profile once that transaction has been
 * committed.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace TELNERIO.ModifyPipeNetwork
{
    public partial class CreateProfilesPipe
    {
        /// <summary>
        /// A trench corridor for every pipe of the list: each row's pipe runs from the structure of an earlier row
        /// (its other end) to the row's structure.
        /// </summary>
        public void GenerateProfiles()
        {
            var profiles = new List<ProfilData>();
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                var rows = DialogData.StructureList;
                // Starts at 1 because a pipe can only link to a row before it, so row 0 never ends
                // a pipe.
                for (int i = 1; i < rows.Count; i++)
                {
                    if (rows[i].PrevPipeId.IsNull)
                        continue;
                    Pipe pipe = (Pipe)ta.GetObject(rows[i].PrevPipeId, OpenMode.ForRead);
                    // The pipe's end away from this row's structure; e.g. a pipe whose start
                    // structure is this row's structure gives its end structure.
                    ObjectId other = pipe.StartStructureId == rows[i].StructureId ? pipe.EndStructureId : pipe.StartStructureId;
                    // Searches backwards, so the nearest earlier row with that structure wins; a
                    // pipe whose other structure has no earlier row gets no corridor.
                    for (int j = i - 1; j >= 0; j--)
                    {
                        if (rows[j].StructureId != other)
                            continue;
                        // A null result adds nothing, but the search still stops at this first
                        // match.
                        ProfilData profilData = SetProfilData(rows[j], rows[i], ta);
                        if (profilData != null)
                            profiles.Add(profilData);
                        break;
                    }
                }
                ta.Commit();
            }
            // Corridors are created only after the transaction above is committed, so none is
            // built inside it.
            foreach (ProfilData profilData in profiles)
                _ = new PipeCorridor(profilData, DialogData);
        }
    }
}
