using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.DatabaseServices;

namespace AutoCAD.Extensions.Civil.UI {

	/// <summary>
	/// ListBox for accessing/modifying <see cref="Corridor"/>s in the current drawing database
	/// </summary>

	public class CorridorListBox : ListBox<Corridor> {

		static CorridorListBox() {

			UpdateMetadata(typeof(CorridorListBox));
		}

		/// <summary>
		/// Initializes a new CorridorListBox instance
		/// </summary>
		public CorridorListBox() : base(new SelectCorridor()){}

	}
}
