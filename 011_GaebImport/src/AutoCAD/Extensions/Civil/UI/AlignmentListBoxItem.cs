/*
 * A list box entry for one alignment; the base class receives the alignment id and a
 * SelectedAlignment helper for its details.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;

namespace AutoCAD.Extensions.Civil.UI;

public class AlignmentListBoxItem : ListBoxItem<Alignment>
{
    public AlignmentListBoxItem(ObjectId<Alignment> alignmentId) : base(alignmentId, new SelectedAlignment())
    {
    }

    static AlignmentListBoxItem()
    {
        UpdateMetadata(typeof(AlignmentListBoxItem));
    }
}
