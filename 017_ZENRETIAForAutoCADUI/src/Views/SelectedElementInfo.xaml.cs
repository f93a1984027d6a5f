/*
 * A user control that exposes a SelectedElements dependency property for its XAML and re-raises
 * the tree view's selection as a SelectedElementChanged event carrying the chosen element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using JalveTo.WPF.Converters;
using AutoCAD.Extensions.UI.Converters;

namespace ZENRETIA.ForAutoCAD.UI.Views;

/// <summary>
/// Interaction logic for SelectedElementInfo.xaml
/// </summary>
public partial class SelectedElementInfo : UserControl
{
	public static readonly DependencyProperty SelectedElementsProperty =
		DependencyProperty.Register(nameof(SelectedElements), typeof(IEnumerable<BIMElement>),
			typeof(SelectedElementInfo),
			new PropertyMetadata(Enumerable.Empty<BIMElement>()));

	public SelectedElementInfo()
	{
		InitializeComponent();
	}

	public IEnumerable<BIMElement> SelectedElements
	{
		get => (IEnumerable<BIMElement>)GetValue(SelectedElementsProperty);
		set => SetValue(SelectedElementsProperty, value);
	}

	public event EventHandler<AbstractBIMElement> SelectedElementChanged;

	#region Converter

	/// <summary>
	/// Collapse set to true hides null-bound parts completely instead of only making them
	/// invisible.
	/// </summary>
	public static NullVisibilityConverter NullVisibilityConverter { get; } = new()
	{
		Collapse = true
	};
	#endregion

	private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
	{
		// The sender is the TreeView, not this control; a selected item that is not an
		// AbstractBIMElement is passed on as null.
		SelectedElementChanged?.Invoke(sender, e.NewValue as AbstractBIMElement);
	}
}
