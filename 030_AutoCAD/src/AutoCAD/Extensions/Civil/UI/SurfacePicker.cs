using System.Windows;
using System.Windows.Controls;

using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.Properties;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.UI.Controls;

namespace AutoCAD.Extensions.Civil.UI;

public class SurfacePicker : SurfaceComboBox
{
  public static readonly DependencyProperty PickMessageProperty =
    DependencyProperty.Register(nameof(PickMessage), typeof(string), typeof(SurfacePicker),
      new PropertyMetadata(Resources.PickSurface));

  static SurfacePicker()
  {
    UpdateMetadata(typeof(SurfacePicker));
  }

  public string PickMessage
  {
    get => (string)GetValue(PickMessageProperty);
    set => SetValue(PickMessageProperty, value);
  }

  public override void OnApplyTemplate()
  {
    base.OnApplyTemplate();
    // Without a Part_PickSurface button in the template, the control behaves as a plain surface
    // combo box.
    if (GetTemplateChild("Part_PickSurface") is Button pickSurfaceButton)
      pickSurfaceButton.Click += (s, e) =>
      {
        // The pick uses the same AllowedTypes as the list, so a picked surface matches the kinds
        // the list offers.
        var pickSurfaceResult = PickMessage.PickSurface(AllowedTypes);
        // Only an OK result changes the selection; a cancel keeps the current item.
        if (pickSurfaceResult.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
          SelectedItem = pickSurfaceResult.PickedEntity;
      };
  }
}
