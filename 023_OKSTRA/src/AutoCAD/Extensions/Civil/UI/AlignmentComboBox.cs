/*
 * Combo box of Alignments whose RequiresCorridor and AllowedTypes dependency properties are copied
 * into the SelectAlignment handed to the base, which supplies the items. Once the control is
 * initialized, each change also reloads the items; before that a change only sets the filter.
 */
namespace AutoCAD.Extensions.Civil.UI;

using System.ComponentModel;
using System.Windows;
using Autodesk.Civil.DatabaseServices;

using global::AutoCAD.Extensions.Civil.DatabaseServices;
using global::AutoCAD.Extensions.UI.Controls;

public partial class AlignmentComboBox : ComboBox<Alignment>
{

	[Category("Common"), Description("Show only Alignments having a Corridor")]
	public bool RequiresCorridor
	{
		get => (bool)GetValue(RequiresCorridorProperty);
		set => SetValue(RequiresCorridorProperty, value);
	}

	private static void requiresCorridorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		((AlignmentComboBox)d).OnRequiresCorridorChanged((bool)e.NewValue);
	}

	public void OnRequiresCorridorChanged(bool newValue)
	{
		SelectAlignment.RequiresCorridor = newValue;
		if (IsInitialized) updateItemsSource();
	}

	public FlaggedAlignmentType AllowedTypes
	{
		get => (FlaggedAlignmentType)GetValue(AllowedTypesProperty);
		set => SetValue(AllowedTypesProperty, value);
	}

	private static void allowedTypesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		((AlignmentComboBox)d).OnAllowedTypesChanged((FlaggedAlignmentType)e.NewValue);
	}

	public void OnAllowedTypesChanged(FlaggedAlignmentType newValue)
	{
		SelectAlignment.AllowedTypes = newValue;
		if (IsInitialized) updateItemsSource();
	}

	/// <summary>
	/// The cast holds because the constructor gives the base a SelectAlignment.
	/// </summary>
	private SelectAlignment SelectAlignment => (SelectAlignment)_selectDBObject;

	static AlignmentComboBox()
	{
		RequiresCorridorProperty = DependencyProperty.Register("RequiresCorridor", typeof(bool), typeof(AlignmentComboBox),
			new PropertyMetadata(false, requiresCorridorChanged));
		AllowedTypesProperty = DependencyProperty.Register("AllowedTypes", typeof(FlaggedAlignmentType), typeof(AlignmentComboBox),
			new PropertyMetadata(FlaggedAlignmentType.All, allowedTypesChanged));
		UpdateMetadata(typeof(AlignmentComboBox));
	}

	/// <summary>
	/// The default AllowedTypes, All, is copied in here because a property left at its default
	/// never raises the change callback.
	/// </summary>
	public AlignmentComboBox() :
		base(new SelectAlignment() { AllowedTypes = (FlaggedAlignmentType)AllowedTypesProperty.DefaultMetadata.DefaultValue })
	{
	}

}
