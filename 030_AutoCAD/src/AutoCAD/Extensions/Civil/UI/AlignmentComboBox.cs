using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.DatabaseServices;
using System.Windows;

namespace AutoCAD.Extensions.Civil.UI {

	/// <summary>
	/// ComboBox to select an Alignment in the current drawing database
	/// </summary>
	public partial class AlignmentComboBox : ComboBox<Alignment> {

		/// <summary>
		/// The dependency properties are registered here, before UpdateMetadata, so the metadata
		/// update sees them.
		/// </summary>
		static AlignmentComboBox() {
			// RequiresCorridor defaults to false, which lists alignments with or without a
			// corridor.
			RequiresCorridorProperty = DependencyProperty.Register("RequiresCorridor", typeof(bool), typeof(AlignmentComboBox), new PropertyMetadata(false,
				new PropertyChangedCallback(requiresCorridorChanged)));

			// AllowedTypes defaults to All, every alignment type flag set.
			AllowedTypesProperty = DependencyProperty.Register("AllowedTypes", typeof(FlaggedAlignmentType), typeof(AlignmentComboBox), new PropertyMetadata(FlaggedAlignmentType.All,
				new PropertyChangedCallback(allowedTypesChanged)));

			UpdateMetadata(typeof(AlignmentComboBox));
		}

		/// <summary>
		/// Initializes a new AlignmentComboBox instance
		/// </summary>
		public AlignmentComboBox() : base(new SelectAlignment() { AllowedTypes = (FlaggedAlignmentType)AllowedTypesProperty.DefaultMetadata.DefaultValue }) {
		}

		#region DatabaseProperty

		/// <summary>
		/// Flag whether alignments have to have a corridor to show up
		/// </summary>
		[System.ComponentModel.Category("Common")]
		[System.ComponentModel.Description("Show only Alignments having a Corridor")]
		public bool RequiresCorridor {
			get { return (bool)GetValue(RequiresCorridorProperty); }
			set { SetValue(RequiresCorridorProperty, value); }
		}

		static void requiresCorridorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((AlignmentComboBox)d).OnRequiresCorridorChanged((bool)e.NewValue);
		}

		/// <summary>
		/// Updates the selection options by the new <see cref="RequiresCorridor"/> value
		/// </summary>
		/// <param name="newValue"></param>
		public void OnRequiresCorridorChanged(bool newValue) {
			// The selector is updated even before initialization so the first item load already
			// uses the new filter.
			SelectAlignment.RequiresCorridor = newValue;
			// Before initialization the list is not rebuilt; the first load applies the stored
			// value, so setting it from markup does not reload twice.
			if (IsInitialized)
				updateItemsSource();
		}

		/// <summary>
		/// Flags the alignment types to allow 
		/// </summary>
		public FlaggedAlignmentType AllowedTypes {
			get { return (FlaggedAlignmentType)GetValue(AllowedTypesProperty); }
			set { SetValue(AllowedTypesProperty, value); }
		}

		private static void allowedTypesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((AlignmentComboBox)d).OnAllowedTypesChanged((FlaggedAlignmentType)e.NewValue);
		}

		/// <summary>
		/// Updates the selection options by the new <see cref="AllowedTypes"/> value
		/// </summary>
		/// <param name="newValue"></param>
		public void OnAllowedTypesChanged(FlaggedAlignmentType newValue) {
			// The selector is updated even before initialization so the first item load already
			// uses the new filter.
			SelectAlignment.AllowedTypes = newValue;
			// Rebuilds the list only after initialization, so setting it in markup does not reload
			// twice.
			if (IsInitialized)
				updateItemsSource();
		}

		#endregion DatabaseProperty

		/// <summary>
		/// The selector passed to the base constructor is always a SelectAlignment, so this cast
		/// holds.
		/// </summary>
		SelectAlignment SelectAlignment => (SelectAlignment)_selectDBObject;
	}
}
