/*
 * Reads an Alignment's name into AlignmentName by opening the alignment read-only inside a wrapped
 * transaction.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI;

namespace AutoCAD.Extensions.Civil.UI
{
    public partial class SelectedAlignment
    {
        public void UpdateFromObjectId(ObjectId<Alignment> alignmentId)
        {
            // A null id skips the transaction, so AlignmentName keeps whatever value it had.
            if (!alignmentId.IsNull)
            {
                TransactionHelper.Wrap(ta =>
                {
                    using (var alignment = alignmentId.GetObject(ta, OpenMode.ForRead))
                    {
                        AlignmentName = alignment.Name;
                    }
                }, false, false, false);
            }
        }
    }
}
