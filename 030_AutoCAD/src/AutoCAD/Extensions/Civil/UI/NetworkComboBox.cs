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
  public class NetworkComboBox: ComboBox<Network> {
    /// <summary>
    /// Items for this combo box come from SelectNetwork, that is, all networks in the active
    /// drawing.
    /// </summary>
    public NetworkComboBox() : base(new SelectNetwork()) {
    }
    /// <summary>
    /// Registers metadata so the style and template for this type apply.
    /// </summary>
    static NetworkComboBox() {
      UpdateMetadata(typeof(NetworkComboBox));
    }

    
  } //endOf Class
}
