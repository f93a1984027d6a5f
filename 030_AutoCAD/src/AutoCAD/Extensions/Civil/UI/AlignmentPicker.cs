/*
 * Adds a pick button to the alignment combo box. When the template supplies the button, a click
 * prompts the user to pick an alignment in the drawing, using the inherited RequiresCorridor and
 * AllowedTypes filters and the PickMessage text. A successful pick becomes the selected item.
 */
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.DatabaseServices;
using System.Windows;
using System.Windows.Controls;
using propertyResources = AutoCAD.Extensions.Civil.Properties.Resources;

namespace AutoCAD.Extensions.Civil.UI {

	/// <summary>
	/// Alignment comboxbox with a pick button
	/// </summary>
	public partial class AlignmentPicker : AlignmentComboBox {

		static AlignmentPicker() {
			// The default prompt is the PickAlignment resource string.
			PickMessageProperty = DependencyProperty.Register("PickMessage", typeof(string), typeof(AlignmentPicker), new PropertyMetadata(propertyResources.PickAlignment));
			UpdateMetadata(typeof(AlignmentPicker));
		}

		#region DatabaseProperties

		/// <summary>
		/// Message to be displayed when picking the alignment
		/// </summary>
		public string PickMessage {
			get { return (string)GetValue(PickMessageProperty); }
			set { SetValue(PickMessageProperty, value); }
		}


		#endregion DatabaseProperties

		/// <inheritdoc/>
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();

			// If the template has no Button named Part_PickAlignment, no handler is attached and
			// the control behaves like a plain AlignmentComboBox.
			if (GetTemplateChild("Part_PickAlignment") is Button btnPick) {
				btnPick.Click += (s, e) => {
					// The filters are read at click time, so later changes to them still apply.
					var r = AlignmentExtensions.PickAlignment(PickMessage, RequiresCorridor, AllowedTypes);
					// A cancelled or failed pick leaves the current selection unchanged.
					if (r.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK) {
						SelectedItem = r.PickedEntity;
					}
				};
			}

		}
	}
}
