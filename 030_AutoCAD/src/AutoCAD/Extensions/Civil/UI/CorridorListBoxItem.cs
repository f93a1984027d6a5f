using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.DatabaseServices;

namespace AutoCAD.Extensions.Civil.UI {

	/// <summary>
	/// <see cref="ListBoxItem{T}"/> for accessing/modifying <see cref="Corridor"/> in the current drawing database
	/// </summary>
	public class CorridorListBoxItem : ListBoxItem<Corridor> {

		static CorridorListBoxItem() {
			UpdateMetadata(typeof(CorridorListBoxItem));
		}

		/// <summary>
		/// Initializes a new CorridorListBoxItem instance
		/// </summary>
		/// <param name="corridorId"></param>
		public CorridorListBoxItem(ObjectId<Corridor> corridorId) : base(corridorId, new SelectedCorridor()) {

		}

	}
}
