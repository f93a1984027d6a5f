using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.DatabaseServices;

namespace AutoCAD.Extensions.Civil.UI {

	/// <summary>
	/// <see cref="ListBoxItem{T}"/> for accessing/modifying <see cref="Alignment"/> in the current drawing database
	/// </summary>
	public class AlignmentListBoxItem : ListBoxItem<Alignment> {

		/// <summary>
		/// Runs UpdateMetadata for this type before any instance is made.
		/// </summary>
		static AlignmentListBoxItem() {
			UpdateMetadata(typeof(AlignmentListBoxItem));
		}

		/// <summary>
		/// Initializes a new AlignmentListBoxItem instance
		/// </summary>
		/// <param name="alignmentId"></param>
		public AlignmentListBoxItem(ObjectId<Alignment> alignmentId) : base(alignmentId, new SelectedAlignment()) {

		}

	}
}
