using System.Windows;
using System.Windows.Controls;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using AutoCAD.Extensions;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.Properties;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.UI.Controls;


namespace AutoCAD.Extensions.Civil.UI {
  /// <summary>
  /// Control for the user to select a Alignment object.
  /// This control will add a button to the ComboBox, to let the user pick the Alignment in the drawing.
  /// </summary>
  public partial class OffsetAlignmentPicker: OffsetAlignmentComboBox {
    /// <summary>
    /// Prompt shown while picking. By default it comes from the resource string
    /// PickOffsetAlignment.
    /// </summary>
    public string PickMessage {
      get { return (string)GetValue(PickMessageProperty); }
      set { SetValue(PickMessageProperty, value); }
    }
    
    /// <summary>
    /// The property is registered before UpdateMetadata so that PickMessageProperty exists once the
    /// metadata is applied.
    /// </summary>
    static OffsetAlignmentPicker() {
      PickMessageProperty = DependencyProperty.Register("PickMessage", typeof(string), typeof(OffsetAlignmentPicker),
        new PropertyMetadata(Properties.Resources.PickOffsetAlignment));
      UpdateMetadata(typeof(OffsetAlignmentPicker));
    }

    /// <summary>
    /// Part_PickOffsetAlignment is optional; without it the control acts as a plain
    /// OffsetAlignmentComboBox.
    /// </summary>
    public override void OnApplyTemplate() {
      base.OnApplyTemplate();
      var pickButton = (Button)this.GetTemplateChild("Part_PickOffsetAlignment");
      if (pickButton != null) {
        pickButton.Click += (s, e) => {
          // Passes the base alignment and the dynamic-update filter, so the pick follows the same
          // rules as the listed items.
          var pickInfo = AlignmentExtensions.PickOffsetAlignment(this.BaseAlignmentId, this.PickMessage, this.OnlyDynamicUpdate);
          // Any status other than OK, such as a cancel, leaves the selection unchanged.
          if (pickInfo.Status == PromptStatus.OK) {
            this.SelectedItem = pickInfo.PickedEntity;
          }
        };
      } //endOf if
    } //endOf method

  } //endOf Class
}
