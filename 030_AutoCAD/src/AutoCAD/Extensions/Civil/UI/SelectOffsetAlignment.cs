using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;


namespace AutoCAD.Extensions.Civil.UI {
  /// <summary>
  /// Implements the ISelectDBObject interface for Alignment.
  /// Provides functionality to populate a ComboBox, ListBox or similar control with Alignment objects.
  /// </summary>
  public partial class SelectOffsetAlignment: ISelectDBObject<Alignment> {

    /// <summary>
    /// Placeholder alignment item with a null id. The real id is set when the container is
    /// prepared.
    /// </summary>
    public System.Windows.DependencyObject GetContainerForComboBoxItemOverride() {
      return new AlignmentComboBoxItem(ObjectId<Alignment>.Null);
    }

    /// <summary>
    /// Setting ObjectId makes the item resolve its alignment name.
    /// </summary>
    public void PrepareContainerForItemOverride(ISelectDBObjectItem<Alignment> element, ObjectId<Alignment> item) {
      element.ObjectId = item;
    }

    /// <summary>
    /// With no base alignment set, the list is empty. Otherwise only offset alignments under that
    /// base are returned, narrowed by OnlyDynamicUpdate.
    /// </summary>
    public IEnumerable<ObjectId<Alignment>> ProvideItemsSource() {
      if (!this.BaseAlignmentId.IsNull) {
        return AlignmentExtensions.GetChildOffsetAlignmentIds(this.BaseAlignmentId, this.OnlyDynamicUpdate);
      }
      return Enumerable.Empty<ObjectId<Alignment>>();
    }
  } //endOf Class
}
