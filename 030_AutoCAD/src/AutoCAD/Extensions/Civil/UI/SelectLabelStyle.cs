/*
 * Supplies label style ids from one LabelStyleCollection to combo boxes and list boxes, sorted by
 * style name. It also creates the matching LabelStyleComboBoxItem or LabelStyleListBoxItem
 * containers. These start with a Null id and get their real id in PrepareContainerForItemOverride.
 */
using System.Collections.Generic;
using AutoCAD.Extensions.DatabaseServices;
using System.Linq;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices.Styles;
using AutoCAD.Extensions;
using AutoCAD.Extensions.UI.Controls;
using AutoCAD.Extensions.DatabaseServices;


namespace AutoCAD.Extensions.Civil.UI {
  /// <summary>
  /// Implements the ISelectDBObject interface for the LabelStyle.
  /// Provides functionality to populate a ComboBox, ListBox or similar control with LabelStyle objects.
  /// </summary>
  public partial class SelectLabelStyle: ISelectDBObject<LabelStyle> {

    public SelectLabelStyle(LabelStyleCollection labelStyles) {
      this._labelStyles = labelStyles;
    }

    public System.Windows.DependencyObject GetContainerForComboBoxItemOverride() {
      return new LabelStyleComboBoxItem(ObjectId<LabelStyle>.Null);
    }

    public System.Windows.DependencyObject GetContainerForListBoxItemOverride() {
      return new LabelStyleListBoxItem(ObjectId<LabelStyle>.Null);
    }

    public void PrepareContainerForItemOverride(ISelectDBObjectItem<LabelStyle> element, ObjectId<LabelStyle> item) {
      element.ObjectId = item;
    }

    public IEnumerable<ObjectId<LabelStyle>> ProvideItemsSource() {
      return TransactionHelper.Wrap((Transaction ta) => {
        // Each style is opened read-only to read its name. ToArray forces the sort, and so every
        // GetObject call, to run inside the lambda given to Wrap while ta is in use. Example:
        // styles named C, A and B come back as A, B, C, and styles with equal names keep their
        // collection order. An empty collection yields an empty array.
        return _labelStyles.OrderBy(lsId => {
          using (var ls = (LabelStyle)ta.GetObject(lsId, OpenMode.ForRead)) {
            return ls.Name;
          } //endOf using ls
        })
        .Select(lsId => new ObjectId<LabelStyle>(lsId))
        .ToArray();
      }, false);
    }
  } //endOf Class
}
