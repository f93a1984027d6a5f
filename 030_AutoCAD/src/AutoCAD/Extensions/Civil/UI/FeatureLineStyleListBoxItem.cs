/*
 * Defines a list box item that shows a FeatureLineStyle. It exposes as FeatureLineStyleName the
 * name held by the SelectedFeatureLineStyle object, which is passed to the ListBoxItem base
 * together with the style id.
 */
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using AutoCAD.Extensions;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.UI.Controls;

namespace AutoCAD.Extensions.Civil.UI {
  /// <summary>
  /// Item of a ListBox that shows a FeatureLineStyle object.
  /// </summary>
  public class FeatureLineStyleListBoxItem: ListBoxItem<FeatureLineStyle> {
    public FeatureLineStyleListBoxItem(ObjectId<FeatureLineStyle> featureLineStyleId) : base(featureLineStyleId, new SelectedFeatureLineStyle()) {
    }
    static FeatureLineStyleListBoxItem() {
      UpdateMetadata(typeof(FeatureLineStyleListBoxItem));
    }

    public string FeatureLineStyleName {
      // The cast relies on selectedDBObject being the SelectedFeatureLineStyle given to the base
      // constructor. Its UpdateFromObjectId leaves the name unchanged for a Null id.
      get { return (string)((SelectedFeatureLineStyle)this.selectedDBObject).FeatureLineStyleName; }
    }
  } //endOf Class
}
