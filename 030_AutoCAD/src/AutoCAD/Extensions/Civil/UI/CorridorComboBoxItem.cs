using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.DatabaseServices;

namespace AutoCAD.Extensions.Civil.UI {
	
	/// <summary>
	/// <see cref="ComboBoxItem{T}"/> for selecting an corridor with a <see cref="CorridorComboBox"/>
	/// </summary>
	public class CorridorComboBoxItem : ComboBoxItem<Corridor> {
		static CorridorComboBoxItem() {
			UpdateMetadata(typeof(CorridorComboBoxItem));
		}

		#region DatabaseProperties


		/// <summary>
		/// Selected Corridor Name for Binding
		/// </summary>
		public string CorridorName => ((SelectedCorridor)selectedDBObject).CorridorName;


		#endregion DatabaseProperties

		/// <summary>
		/// Initializes a new CorridorComboBoxItem instance
		/// </summary>
		/// <param name="corridorId"></param>
		public CorridorComboBoxItem(ObjectId<Corridor> corridorId) : base(corridorId, new SelectedCorridor())
		{
		}

	}
}
