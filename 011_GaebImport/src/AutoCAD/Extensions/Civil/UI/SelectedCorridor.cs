/*
 * Sets CorridorName from a corridor id by opening the corridor read-only inside a transaction and
 * disposing it afterwards; a null id leaves the name unchanged.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using GaebImport.Model.Common;

namespace AutoCAD.Extensions.Civil.UI;

public partial class SelectedCorridor : ISelectedDBObject<Corridor>
{
    public void UpdateFromObjectId(ObjectId<Corridor> corridorId)
    {
        if (!corridorId.IsNull)
            TransactionHelper.Wrap(ta =>
            {
                using var corridor = corridorId.GetObject(ta, OpenMode.ForRead);
                CorridorName = corridor.Name;
            }, false, false, false);
    }
}
