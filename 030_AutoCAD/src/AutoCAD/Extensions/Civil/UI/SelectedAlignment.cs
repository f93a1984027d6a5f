/*
 * Sets AlignmentName by opening the alignment for read inside a wrapped transaction.
 */
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.DatabaseServices;

namespace AutoCAD.Extensions.Civil.UI {
	/// <summary>
	/// ViewModel for selected <see cref="Alignment"/>
	/// </summary>
	public partial class SelectedAlignment {

		/// <inheritdoc/>
		public void UpdateFromObjectId(ObjectId<Alignment> alignmentId) {
			// A null id skips the read and leaves AlignmentName at its previous value.
			if (!alignmentId.IsNull) {
				TransactionHelper.Wrap(ta => {
					using Alignment a = alignmentId.GetObject(ta, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
					AlignmentName = a.Name;
				});
			}
		}
	}
}
