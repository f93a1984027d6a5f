/*
 * One alignment entry in the combo box: the base class holds the alignment id, and AlignmentName
 * is read from the SelectedAlignment helper passed to it.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;

namespace AutoCAD.Extensions.Civil.UI;

public class AlignmentComboBoxItem : ComboBoxItem<Alignment>
{
    public string AlignmentName => ((SelectedAlignment) selectedDBObject).AlignmentName;

    public AlignmentComboBoxItem(ObjectId<Alignment> alignmentId) : base(alignmentId, new SelectedAlignment())
    {
    }

    static AlignmentComboBoxItem()
    {
        UpdateMetadata(typeof(AlignmentComboBoxItem));
    }
}
