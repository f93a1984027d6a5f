using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.DatabaseServices;

namespace AutoCAD.Extensions.Civil.UI {

	/// <summary>
	/// ComboBox to select an Corridor in the current drawing database
	/// </summary>
	public class CorridorComboBox : ComboBox<Corridor> {

		static CorridorComboBox() {
			// Runs UpdateMetadata for this type before any instance is made.
			UpdateMetadata(typeof(CorridorComboBox));
		}

		/// <summary>
		/// Initializes a new CorridorComboBox instance
		/// </summary>
		public CorridorComboBox() : base(new SelectCorridor()) {
		}

	}
}
