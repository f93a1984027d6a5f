/*
 * Extends SurfaceComboBox with a SurfaceId property for two-way binding and a template button that
 * lets the user pick a surface in the drawing. SurfaceId and SelectedItem each update the other. A
 * pick only sets SelectedItem, which then reaches SurfaceId through OnSelectionChanged.
 */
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
      new PropertyMetadata(Properties.Resources.PickSurface));

  /// <summary>
  /// Setting SurfaceId sets SelectedItem, whose selection change writes the same id back. Because
  /// that value is unchanged, WPF skips the callback, which ends the loop.
  /// </summary>
  public static readonly DependencyProperty SurfaceIdProperty =
    DependencyProperty.Register(nameof(SurfaceId), typeof(ObjectId<Surface>), typeof(SurfacePicker),
      new FrameworkPropertyMetadata(ObjectId<Surface>.Null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
        (d, e) => ((SurfacePicker)d).SelectedItem = e.NewValue));

  static SurfacePicker()
  {
    UpdateMetadata(typeof(SurfacePicker));
  }

  public string PickMessage
  {
    get => (string)GetValue(PickMessageProperty);
    set => SetValue(PickMessageProperty, value);
  }

  /// <summary>
  /// The selected surface, kept in step with the selection both ways.
  /// </summary>
  public ObjectId<Surface> SurfaceId
  {
    get => (ObjectId<Surface>)GetValue(SurfaceIdProperty);
    set => SetValue(SurfaceIdProperty, value);
  }

  protected override void OnSelectionChanged(SelectionChangedEventArgs e)
  {
    base.OnSelectionChanged(e);
    // A cleared selection, or an item of another type, leaves SurfaceId at its last value.
    if (SelectedItem is ObjectId<Surface> surfaceId)
      SurfaceId = surfaceId;
  }

  public override void OnApplyTemplate()
  {
    base.OnApplyTemplate();
    if (GetTemplateChild("Part_PickSurface") is Button pickSurfaceButton)
      pickSurfaceButton.Click += (s, e) =>
      {
        // AllowedTypes is passed with the prompt to PickSurface. Only an OK result changes the
        // selection; any other status leaves it as it was.
        var pickSurfaceResult = PickMessage.PickSurface(AllowedTypes);
        if (pickSurfaceResult.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
          SelectedItem = pickSurfaceResult.PickedEntity;
      };
  }
}
