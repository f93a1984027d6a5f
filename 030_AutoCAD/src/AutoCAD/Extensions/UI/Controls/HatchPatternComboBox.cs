using System.Windows.Controls;
using Autodesk.AutoCAD.Windows.Data;

namespace AutoCAD.Extensions.UI.Controls {

	/// <summary>
	/// ComboBox element to select a Hatch Pattern
	/// </summary>
	public class HatchPatternComboBox : ComboBox {

		/// <summary>
		/// Initializes a new HatchPatternComboBox instance
		/// </summary>
		public HatchPatternComboBox() {
			// The list is filled on Initialized rather than in the constructor, so the pattern
			// list is read once the control has been initialized.
			base.Initialized += (s, e) => ((HatchPatternComboBox)s).UpdateItemsSource();
		}

		void UpdateItemsSource() {
			// Assigning replaces any ItemsSource set earlier in markup.
			base.ItemsSource = HatchPatterns.Instance.AllPatterns;
		}

	}
}
