/*
 * Sets CorridorName by opening the corridor for read inside a wrapped transaction.
 */
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.DatabaseServices;

namespace AutoCAD.Extensions.Civil.UI {
	/// <summary>
	/// ViewModel for selected <see cref="Corridor"/>
	/// </summary>
	public partial class SelectedCorridor {

		/// <inheritdoc/>
		public void UpdateFromObjectId(ObjectId<Corridor> corridorId) {
			// A null id skips the read and leaves CorridorName at its previous value.
			if (!corridorId.IsNull) {
				TransactionHelper.Wrap(ta => {
					using Corridor a = corridorId.GetObject(ta, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
					CorridorName = a.Name;
				});
			}
		}
	}
}
