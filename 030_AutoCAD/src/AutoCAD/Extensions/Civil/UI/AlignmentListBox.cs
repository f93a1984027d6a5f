using System.Windows;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.DatabaseServices;

namespace AutoCAD.Extensions.Civil.UI {

	/// <summary>
	/// ListBox for accessing/modifying <see cref="Alignment"/>s in the current drawing database
	/// </summary>

	public partial class AlignmentListBox : ListBox<Alignment> {

		static AlignmentListBox() {
			// RequiresCorridor defaults to false, so alignments are listed with or without a
			// corridor.
			RequiresCorridorProperty = DependencyProperty.Register("RequiresCorridor", typeof(bool), typeof(AlignmentListBox), new PropertyMetadata(false,
				new PropertyChangedCallback(requiresCorridorChanged)));

			// AllowedTypes defaults to All, every alignment type flag set.
			AllowedTypesProperty = DependencyProperty.Register("AllowedTypes", typeof(FlaggedAlignmentType), typeof(AlignmentListBox), new PropertyMetadata(FlaggedAlignmentType.All,
				new PropertyChangedCallback(allowedTypesChanged)));

			UpdateMetadata(typeof(AlignmentListBox));
		}

		/// <summary>
		/// Initializes a new AlignmentListBox instance
		/// </summary>
		public AlignmentListBox() : base(new SelectAlignment()){}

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
			((AlignmentListBox)d).OnRequiresCorridorChanged((bool)e.NewValue);
		}

		/// <summary>
		/// Updates the selection options by the new <see cref="RequiresCorridor"/> value
		/// </summary>
		/// <param name="newValue"></param>
		public void OnRequiresCorridorChanged(bool newValue) {
			// The selector is updated even before initialization so the first item load already
			// uses the new filter.
			SelectAlignment.RequiresCorridor = newValue;
			// Rebuilds the list only after initialization, so setting it in markup does not reload
			// twice.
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
			((AlignmentListBox)d).OnAllowedTypesChanged((FlaggedAlignmentType)e.NewValue);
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
