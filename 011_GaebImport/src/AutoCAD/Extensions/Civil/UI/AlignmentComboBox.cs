/*
 * Shows the active drawing's alignments in a combo box filtered by two dependency properties,
 * RequiresCorridor and AllowedTypes. Each property change goes from a static callback to an
 * instance method. That method copies the new value into the SelectAlignment held by the base
 * class and, once the control is initialized, rebuilds the item list from it.
 */
using System.ComponentModel;
using System.Windows;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;

namespace AutoCAD.Extensions.Civil.UI;

public partial class AlignmentComboBox : ComboBox<Alignment>
{
    [Category("Common")]
    [Description("Show only Alignments having a Corridor")]
    public bool RequiresCorridor
    {
        get { return (bool) GetValue(RequiresCorridorProperty); }
        set { SetValue(RequiresCorridorProperty, value); }
    }

    static void requiresCorridorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((AlignmentComboBox) d).OnRequiresCorridorChanged((bool) e.NewValue);
    }

    public FlaggedAlignmentType AllowedTypes
    {
        get { return (FlaggedAlignmentType) GetValue(AllowedTypesProperty); }
        set { SetValue(AllowedTypesProperty, value); }
    }

    static void allowedTypesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((AlignmentComboBox) d).OnAllowedTypesChanged((FlaggedAlignmentType) e.NewValue);
    }

    /// <summary>
    /// The selector is created with AllowedTypes already set to the registered default, All, so it
    /// matches the property before any change callback runs.
    /// </summary>
    public AlignmentComboBox() : base(new SelectAlignment
        {AllowedTypes = (FlaggedAlignmentType) AllowedTypesProperty.DefaultMetadata.DefaultValue})
    {
    }

    public void OnAllowedTypesChanged(FlaggedAlignmentType newValue)
    {
        SelectAlignment.AllowedTypes = newValue;
        // Before initialization only the filter is stored; the list is not rebuilt.
        if (IsInitialized) updateItemsSource();
    }

    /// <summary>
    /// The properties are registered before any instance exists, which the constructor relies on
    /// when it reads AllowedTypesProperty's default metadata.
    /// </summary>
    static AlignmentComboBox()
    {
        RequiresCorridorProperty = DependencyProperty.Register(nameof(RequiresCorridor), typeof(bool),
            typeof(AlignmentComboBox),
            new PropertyMetadata(false, requiresCorridorChanged));

        AllowedTypesProperty = DependencyProperty.Register(nameof(AllowedTypes), typeof(FlaggedAlignmentType),
            typeof(AlignmentComboBox), new PropertyMetadata(FlaggedAlignmentType.All, allowedTypesChanged));

        UpdateMetadata(typeof(AlignmentComboBox));
    }

    /// <summary>
    /// This cast holds because the constructor always passes a SelectAlignment.
    /// </summary>
    private SelectAlignment SelectAlignment => (SelectAlignment) _selectDBObject;

    public void OnRequiresCorridorChanged(bool newValue)
    {
        SelectAlignment.RequiresCorridor = newValue;
        if (IsInitialized) updateItemsSource();
    }
}
