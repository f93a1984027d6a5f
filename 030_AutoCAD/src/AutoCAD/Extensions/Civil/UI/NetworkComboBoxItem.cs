/*
 * Defines a combo box item that shows a Network. It exposes as NetworkName the name kept by the
 * SelectedNetwork object passed to the ComboBoxItem base. SelectNetwork first creates these items
 * with a Null id and then sets each real id through PrepareContainerForItemOverride.
 */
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
  /// Item of a ComboBox that shows a Network object.
  /// </summary>
  public class NetworkComboBoxItem: ComboBoxItem<Network> {
    public NetworkComboBoxItem(ObjectId<Network> networkId) : base(networkId, new SelectedNetwork()) {
    }
    static NetworkComboBoxItem() {
      UpdateMetadata(typeof(NetworkComboBoxItem));
    }

    public string NetworkName {
      // The cast relies on selectedDBObject being the SelectedNetwork given to the base
      // constructor.
      get { return (string)((SelectedNetwork)this.selectedDBObject).NetworkName; }
    }
  } //endOf Class
}
