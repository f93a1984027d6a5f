/*
 * Adds a pick button to the corridor combo box. Clicking it prompts the user to pick a corridor
 * with the PickMessage text, and a successful pick becomes the selected item.
 */
using System.Windows;
using System.Windows.Controls;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.DatabaseServices;

namespace AutoCAD.Extensions.Civil.UI {

	/// <summary>
	/// Corridor comboxbox with a pick button
	/// </summary>
	public partial class CorridorPicker : CorridorComboBox {

		static CorridorPicker() {
			// Unlike AlignmentPicker, the default prompt here is an empty string.
			PickMessageProperty = DependencyProperty.Register("PickMessage", typeof(string), typeof(CorridorPicker), new PropertyMetadata(string.Empty));
			UpdateMetadata(typeof(CorridorPicker));
		}

		#region DatabaseProperties

		/// <summary>
		/// Message to be displayed when picking the corridor
		/// </summary>
		public string PickMessage {
			get { return (string)GetValue(PickMessageProperty); }
			set { SetValue(PickMessageProperty, value); }
		}


		#endregion DatabaseProperties

		/// <inheritdoc/>
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();

			// `as` yields null for a missing or non-Button part, so nothing is hooked up.
			var btnPick = GetTemplateChild("Part_PickCorridor") as Button;
			if (btnPick != null) {
				btnPick.Click += (s, e) => {
					// No filter is applied; any corridor the pick accepts is taken.
					var r = CorridorExtensions.PickCorridor(PickMessage);
					// Any status other than OK keeps the previous selection.
					if (r.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK) {
						SelectedItem = r.PickedEntity;
					}
				};
			}

		}
	}
}
