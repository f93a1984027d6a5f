/*
 * Supplies a combo box of the active document's surfaces, filtered by a FlaggedSurfaceType value.
 * The AllowedTypes dependency property forwards each change to the SelectSurface held by the base.
 * SelectSurface's ProvideItemsSource passes that filter to GetSurfaceIds, and the items are
 * reloaded once the control is initialized. Items show the Name that SelectedSurface reads inside
 * a transaction.
 */
using System.Collections.Generic;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices; 
using System.Windows;

namespace AutoCAD.Extensions.Civil.UI;

public partial class SelectSurface
{
  public DependencyObject GetContainerForComboBoxItemOverride()
  {
    return new SurfaceComboBoxItem(ObjectId<Surface>.Null);
  }

  public void PrepareContainerForItemOverride(ISelectDBObjectItem<Surface> element,
    ObjectId<Surface> item)
  {
    element.ObjectId = item;
  }

  public IEnumerable<ObjectId<Surface>> ProvideItemsSource()
  {
    return CivilApplication.ActiveDocument.GetSurfaceIds(AllowedTypes);
  }
}

public partial class SelectedSurface
{
  public void UpdateFromObjectId(ObjectId<Surface> surfaceId)
  {
    // Null ids are skipped, leaving SurfaceName as it was.
    if (!surfaceId.IsNull)
      TransactionHelper.Wrap(ta =>
      {
        using var surface = surfaceId.GetObject(ta);
        SurfaceName = surface.Name;
      });
  }
}

public class SurfaceComboBox : ComboBox<Surface>
{
  /// <summary>
  /// The change callback runs only when the value differs from the current one. So
  /// SelectSurface.AllowedTypes follows this property only from its first change away from All.
  /// </summary>
  public static readonly DependencyProperty AllowedTypesProperty =
    DependencyProperty.Register(nameof(AllowedTypes), typeof(FlaggedSurfaceType), typeof(SurfaceComboBox),
      new PropertyMetadata(FlaggedSurfaceType.All, AllowedTypesChanged));

  public SurfaceComboBox() : base(new SelectSurface())
  {
  }

  static SurfaceComboBox()
  {
    UpdateMetadata(typeof(SurfaceComboBox));
  }

  public FlaggedSurfaceType AllowedTypes
  {
    get => (FlaggedSurfaceType)GetValue(AllowedTypesProperty);
    set => SetValue(AllowedTypesProperty, value);
  }

  private SelectSurface SelectSurface => (SelectSurface)_selectDBObject;

  private static void AllowedTypesChanged(DependencyObject d,
    DependencyPropertyChangedEventArgs e)
  {
    ((SurfaceComboBox)d).OnAllowedTypesChanged((FlaggedSurfaceType)e.NewValue);
  }

  /// <summary>
  /// Being public, this can also be called directly; it updates the SelectSurface filter without
  /// changing the dependency property.
  /// </summary>
  public void OnAllowedTypesChanged(FlaggedSurfaceType newValue)
  {
    SelectSurface.AllowedTypes = newValue;
    if (IsInitialized)
      updateItemsSource();
  }
}

public class SurfaceComboBoxItem : ComboBoxItem<Surface>
{
  public SurfaceComboBoxItem(ObjectId<Surface> surfaceId)
    : base(surfaceId, new SelectedSurface())
  {
  }

  static SurfaceComboBoxItem()
  {
    UpdateMetadata(typeof(SurfaceComboBoxItem));
  }

  public string SurfaceName => ((SelectedSurface)selectedDBObject).SurfaceName;
}
