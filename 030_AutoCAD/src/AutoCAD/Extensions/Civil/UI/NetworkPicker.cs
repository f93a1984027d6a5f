using System.Windows;
using System.Windows.Controls;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.Properties;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.UI.Controls;


namespace AutoCAD.Extensions.Civil.UI {
  /// <summary>
  /// Control for the user to select a Network object.
  /// This control will add a button to the ComboBox, to let the user pick the Network in the drawing.
  /// </summary>
  public partial class NetworkPicker: NetworkComboBox {
    /// <summary>
    /// Prompt shown while picking. By default it comes from the resource string PickNetwork.
    /// </summary>
    public string PickMessage {
      get { return (string)GetValue(PickMessageProperty); }
      set { SetValue(PickMessageProperty, value); }
    }
    
    /// <summary>
    /// The property is registered before UpdateMetadata so that PickMessageProperty exists once the
    /// metadata is applied.
    /// </summary>
    static NetworkPicker() {
      PickMessageProperty = DependencyProperty.Register("PickMessage", typeof(string), typeof(NetworkPicker),
        new PropertyMetadata(Properties.Resources.PickNetwork));
      UpdateMetadata(typeof(NetworkPicker));
    }

    /// <summary>
    /// The pick button is optional. A template without Part_PickNetwork still works as a plain
    /// combo box.
    /// </summary>
    public override void OnApplyTemplate() {
      base.OnApplyTemplate();
      // The cast throws if Part_PickNetwork exists but is not a Button.
      var pickButton = (Button)this.GetTemplateChild("Part_PickNetwork");
      if (pickButton != null) {
        // Each time a template is applied, another handler is attached to that template's button.
        pickButton.Click += (s, e) => {
          var networkId = NetworkExtensions.PickNetworkByPart(this.PickMessage);
          // A null id, from a cancelled or empty pick, leaves the current selection as it is.
          if (!networkId.IsNull) {
            this.SelectedItem = networkId;
          }
        };
      } //endOf if
    } //endOf method

  } //endOf Class
}
