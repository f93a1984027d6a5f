/*
 * Sets AlignmentName from an alignment id by opening the alignment read-only inside a transaction
 * and disposing it afterwards; a null id leaves the name unchanged.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using GaebImport.Model.Common;

namespace AutoCAD.Extensions.Civil.UI;

public partial class SelectedAlignment : ISelectedDBObject<Alignment>
{
    public void UpdateFromObjectId(ObjectId<Alignment> alignmentId)
    {
        if (!alignmentId.IsNull)
            TransactionHelper.Wrap(ta =>
            {
                using var alignment = alignmentId.GetObject(ta, OpenMode.ForRead);
                AlignmentName = alignment.Name;
            }, false, false, false);
    }
}
