using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.UI.Controls;


namespace AutoCAD.Extensions.Civil.UI {
  /// <summary>
  /// Control for the user to select a Network object.
  /// </summary>
  public class NetworkListBox: ListBox<Network> {
    /// <summary>
    /// Shares SelectNetwork with the combo box, so both list the same networks.
    /// </summary>
    public NetworkListBox() : base(new SelectNetwork()) {
    }
    /// <summary>
    /// Registers metadata so the style and template for this type apply.
    /// </summary>
    static NetworkListBox() {
      UpdateMetadata(typeof(NetworkListBox));
    }

  } //endOf Class
}
