using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.DatabaseServices;

namespace AutoCAD.Extensions.Civil.UI {
	
	/// <summary>
	/// <see cref="ComboBoxItem{T}"/> for selecting an alignment with a <see cref="AlignmentComboBox"/>
	/// </summary>
	public class AlignmentComboBoxItem : ComboBoxItem<Alignment> {
		/// <summary>
		/// Runs UpdateMetadata for this type in the type initializer, before any instance is made.
		/// </summary>
		static AlignmentComboBoxItem() {
			UpdateMetadata(typeof(AlignmentComboBoxItem));
		}

		#region DatabaseProperties


		/// <summary>
		/// Selected Alignment Name for Binding
		/// </summary>
		public string AlignmentName => ((SelectedAlignment)selectedDBObject).AlignmentName;


		#endregion DatabaseProperties

		/// <summary>
		/// Initializes a new AlignmentComboBoxItem instance
		/// </summary>
		/// <param name="alignmentId"></param>
		public AlignmentComboBoxItem(ObjectId<Alignment> alignmentId) : base(alignmentId, new SelectedAlignment())
		{
		}

	}
}
