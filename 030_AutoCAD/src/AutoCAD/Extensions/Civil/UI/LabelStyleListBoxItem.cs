/*
 * Defines a list box item that shows a LabelStyle. It exposes as LabelStyleName the name held by
 * the SelectedLabelStyle object passed to the ListBoxItem base. SelectLabelStyle first creates
 * these items with a Null id and then assigns the real id.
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
using AutoCAD.Extensions.UI.Controls;
using AutoCAD.Extensions.DatabaseServices;


namespace AutoCAD.Extensions.Civil.UI {
  /// <summary>
  /// Item of a ListBox that shows a LabelStyle object.
  /// </summary>
  public class LabelStyleListBoxItem: ListBoxItem<LabelStyle> {
    public LabelStyleListBoxItem(ObjectId<LabelStyle> labelStyleId) : base(labelStyleId, new SelectedLabelStyle()) {
    }
    static LabelStyleListBoxItem() {
      UpdateMetadata(typeof(LabelStyleListBoxItem));
    }

    public string LabelStyleName {
      // The cast relies on selectedDBObject being the SelectedLabelStyle given to the base
      // constructor.
      get { return (string)((SelectedLabelStyle)this.selectedDBObject).LabelStyleName; }
    }
  } //endOf Class
}
