/*
 * Combo box item for one Alignment that shows the alignment's name, read from the
 * SelectedAlignment it gives the base as its selected object.
 */
namespace AutoCAD.Extensions.Civil.UI;

using Autodesk.Civil.DatabaseServices;
using global::AutoCAD.Extensions.DatabaseServices;
using global::AutoCAD.Extensions.UI.Controls;

public class AlignmentComboBoxItem : ComboBoxItem<Alignment>
{

	public string AlignmentName { get => ((SelectedAlignment)selectedDBObject).AlignmentName; }

	static AlignmentComboBoxItem()
	{
		UpdateMetadata(typeof(AlignmentComboBoxItem));
	}

	public AlignmentComboBoxItem(ObjectId<Alignment> alignmentId) :
		base(alignmentId, new SelectedAlignment())
	{
	}
}
