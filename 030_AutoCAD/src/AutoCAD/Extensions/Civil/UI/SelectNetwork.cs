/*
 * Supplies Network ids from NetworkExtensions.GetAllNetworksFromActiveDwg to combo boxes and list
 * boxes. It creates NetworkComboBoxItem or NetworkListBoxItem containers with a Null id, and
 * PrepareContainerForItemOverride then sets each container's ObjectId to its item.
 */
using System.Collections.Generic;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions;
using AutoCAD.Extensions.UI.Controls;
using AutoCAD.Extensions.UI.Dialogs;


namespace AutoCAD.Extensions.Civil.UI {
  /// <summary>
  /// Implements the ISelectDBObject interface for the Network.
  /// Provides functionality to populate a ComboBox, ListBox or similar control with Network objects.
  /// </summary>
  public class SelectNetwork: ISelectDBObject<Network> {

    public SelectNetwork() {
    }

    public System.Windows.DependencyObject GetContainerForComboBoxItemOverride() {
      return new NetworkComboBoxItem(ObjectId<Network>.Null);
    }

    public System.Windows.DependencyObject GetContainerForListBoxItemOverride() {
      return new NetworkListBoxItem(ObjectId<Network>.Null);
    }

    public void PrepareContainerForItemOverride(ISelectDBObjectItem<Network> element, ObjectId<Network> item) {
      element.ObjectId = item;
    }

    public IEnumerable<ObjectId<Network>> ProvideItemsSource() {
      // Nothing is cached here, so each call asks NetworkExtensions for the networks again.
      return NetworkExtensions.GetAllNetworksFromActiveDwg();
    }
  } //endOf Class
}
