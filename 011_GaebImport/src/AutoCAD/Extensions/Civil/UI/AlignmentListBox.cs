/*
 * List box counterpart of the alignment combo box. RequiresCorridor and AllowedTypes are
 * dependency properties whose change callbacks copy the new value into the base class's
 * SelectAlignment and, after initialization, rebuild the items.
 */
using System.ComponentModel;
using System.Windows;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;

namespace AutoCAD.Extensions.Civil.UI;

public partial class AlignmentListBox : ListBox<Alignment>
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
        ((AlignmentListBox) d).OnRequiresCorridorChanged((bool) e.NewValue);
    }

    public FlaggedAlignmentType AllowedTypes
    {
        get { return (FlaggedAlignmentType) GetValue(AllowedTypesProperty); }
        set { SetValue(AllowedTypesProperty, value); }
    }

    static void allowedTypesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((AlignmentListBox) d).OnAllowedTypesChanged((FlaggedAlignmentType) e.NewValue);
    }

    /// <summary>
    /// Unlike the combo box, this constructor does not preset the selector's AllowedTypes from the
    /// registered default.
    /// </summary>
    public AlignmentListBox() : base(new SelectAlignment())
    {
    }


    public void OnAllowedTypesChanged(FlaggedAlignmentType newValue)
    {
        SelectAlignment.AllowedTypes = newValue;
        if (IsInitialized) updateItemsSource();
    }

    /// <summary>
    /// Registers both properties with defaults of false for RequiresCorridor and All for
    /// AllowedTypes; the change callbacks run only when a value differs from the current one.
    /// </summary>
    static AlignmentListBox()
    {
        RequiresCorridorProperty = DependencyProperty.Register(nameof(RequiresCorridor), typeof(bool),
            typeof(AlignmentListBox),
            new PropertyMetadata(false, requiresCorridorChanged));

        AllowedTypesProperty = DependencyProperty.Register(nameof(AllowedTypes), typeof(FlaggedAlignmentType),
            typeof(AlignmentListBox), new PropertyMetadata(FlaggedAlignmentType.All, allowedTypesChanged));

        UpdateMetadata(typeof(AlignmentListBox));
    }

    private SelectAlignment SelectAlignment => (SelectAlignment) _selectDBObject;

    public void OnRequiresCorridorChanged(bool newValue)
    {
        SelectAlignment.RequiresCorridor = newValue;
        // Before initialization only the filter is stored.
        if (IsInitialized) updateItemsSource();
    }
}
