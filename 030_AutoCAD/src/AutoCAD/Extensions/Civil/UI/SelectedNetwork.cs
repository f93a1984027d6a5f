using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions;
using AutoCAD.Extensions.UI.Controls;


namespace AutoCAD.Extensions.Civil.UI {
  /// <summary>
  /// Implements the ISelectedDBObject interface for the Network.
  /// Provides functionality to retrieve the selected Network object.
  /// </summary>
  public partial class SelectedNetwork: SelectedDBObject<Network> {

    /// <summary>
    /// Skips a null id, which leaves NetworkName unchanged. The network is opened read-only inside
    /// the wrapped transaction.
    /// </summary>
    public void UpdateFromObjectId(ObjectId<Network> networkId) {
      if (!networkId.IsNull) {
        TransactionHelper.Wrap(
          (Transaction ta) => {
            // The network object is disposed before the transaction ends.
            using (var network = networkId.GetObject(ta, OpenMode.ForRead)) {
              this.NetworkName = network.Name;
            }
          }, false);
      }
    }
  } //endOf Class
}
