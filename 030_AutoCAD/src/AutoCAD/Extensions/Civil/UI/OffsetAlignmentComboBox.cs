/*
 * Lists in a combo box the offset alignments that belong to one base alignment. Two dependency
 * properties, BaseAlignmentId and OnlyDynamicUpdate, hold the filter. Their change callbacks copy
 * each new value onto the SelectOffsetAlignment that was passed to the base, and once the control
 * is initialized they call updateItemsSource to rebuild the list. Before initialization a value is
 * only stored on the selector. With a Null base id, the selector's ProvideItemsSource returns an
 * empty sequence.
 */
using System.Linq;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.UI.Controls;


namespace AutoCAD.Extensions.Civil.UI {
  /// <summary>
  /// Control for the user to select a Alignment object.
  /// </summary>
  public partial class OffsetAlignmentComboBox: ComboBox<Alignment> {
    /// <summary>
    /// Reference to the BaseAlignment to where the offset alignment comes from.
    /// </summary>
    public ObjectId<Alignment> BaseAlignmentId {
      get { return (ObjectId<Alignment>)GetValue(BaseAlignmentIdProperty); }
      set { SetValue(BaseAlignmentIdProperty, value); }
    }

    /// <summary>
    /// Runs on every change of BaseAlignmentId. A new value that is not an
    /// ObjectId&lt;Alignment&gt; is ignored, and then neither the selector nor the list changes.
    /// </summary>
    private static void BaseAlignmentIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      var lb = d as OffsetAlignmentComboBox;
      if (lb != null) {
        var baseAlignmentId = default(ObjectId<Alignment>);
        var arg = e.NewValue;
        if (arg is ObjectId<Alignment>) {
          baseAlignmentId = (ObjectId<Alignment>)arg;
          lb.SelectOffsetAlignment.BaseAlignmentId = baseAlignmentId;
          if (lb.IsInitialized) {
            lb.updateItemsSource();
          }
        }
      } //endOf if
    } //endOf method

    /// <summary>
    /// If True, only alignments that have DynamicUpdateMode were added.
    /// </summary>
    public bool OnlyDynamicUpdate {
      get { return (bool)GetValue(OnlyDynamicUpdateProperty); }
      set { SetValue(OnlyDynamicUpdateProperty, value); }
    }

    /// <summary>
    /// Uses the same pattern as BaseAlignmentIdChanged, but for the bool filter.
    /// SelectOffsetAlignment forwards this filter to GetChildOffsetAlignmentIds.
    /// </summary>
    private static void OnlyDynamicUpdateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      var lb = d as OffsetAlignmentComboBox;
      if (lb != null) {
        var onlyDynamicUpdate = default(bool);
        var arg = e.NewValue;
        if (arg is bool) {
          onlyDynamicUpdate = (bool)arg;
          lb.SelectOffsetAlignment.OnlyDynamicUpdate = onlyDynamicUpdate;
          if (lb.IsInitialized) {
            lb.updateItemsSource();
          }
        }
      } //endOf if
    } //endOf method


    /// <summary>
    /// Relies on _selectDBObject holding the SelectOffsetAlignment that the constructor passes to
    /// the base.
    /// </summary>
    private SelectOffsetAlignment SelectOffsetAlignment {
      get { return (SelectOffsetAlignment)this._selectDBObject; }
    }

    public OffsetAlignmentComboBox() : base(new SelectOffsetAlignment()) {
    }
    static OffsetAlignmentComboBox() {
      // The default is Null, so the callback runs only once a different id is set. Until then the
      // selector keeps its own initial BaseAlignmentId.
      BaseAlignmentIdProperty = DependencyProperty.Register("BaseAlignmentId", typeof(ObjectId<Alignment>), typeof(OffsetAlignmentComboBox), 
        new PropertyMetadata(ObjectId<Alignment>.Null, BaseAlignmentIdChanged));
      // No default is given, so WPF uses false, and the callback first fires when the value
      // becomes true.
      OnlyDynamicUpdateProperty = DependencyProperty.Register("OnlyDynamicUpdate", typeof(bool), typeof(OffsetAlignmentComboBox), 
        new PropertyMetadata(OnlyDynamicUpdateChanged));
      // Metadata is registered under OffsetAlignmentComboBox.
      UpdateMetadata(typeof(OffsetAlignmentComboBox));
    }

  } //endOf Class
}
