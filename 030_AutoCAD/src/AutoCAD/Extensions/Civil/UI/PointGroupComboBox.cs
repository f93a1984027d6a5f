/*
 * Supplies WPF combo box, list box and list window controls for choosing point groups of the
 * active Civil document. SelectPointGroup gives the controls their item containers and their items
 * source. Each container starts with a null id and receives the id of its row in
 * PrepareContainerForItemOverride. Each item shows the Name that SelectedPointGroup reads from its
 * group inside a transaction.
 */
using System.Collections.Generic;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices; 
using System.Windows;

namespace AutoCAD.Extensions.Civil.UI;

public class SelectPointGroup : ISelectDBObject<PointGroup>
{
  public DependencyObject GetContainerForComboBoxItemOverride()
  {
    return new PointGroupComboBoxItem(ObjectId<PointGroup>.Null);
  }

  public DependencyObject GetContainerForListBoxItemOverride()
  {
    return new PointGroupListBoxItem(ObjectId<PointGroup>.Null);
  }

  public void PrepareContainerForItemOverride(ISelectDBObjectItem<PointGroup> element,
    ObjectId<PointGroup> item)
  {
    element.ObjectId = item;
  }

  public IEnumerable<ObjectId<PointGroup>> ProvideItemsSource()
  {
    // PointGroups yields untyped ids, and Select wraps each one in ObjectId<PointGroup>. The query
    // is lazy, so the collection is read again each time the result is enumerated.
    return CivilApplication.ActiveDocument.PointGroups
      .Select(pgId => new ObjectId<PointGroup>(pgId));
  }
}

public partial class SelectedPointGroup
{
  public void UpdateFromObjectId(ObjectId<PointGroup> pointGroupId)
  {
    // Null ids are skipped, leaving PointGroupName unchanged.
    if (!pointGroupId.IsNull)
      TransactionHelper.Wrap(ta =>
      {
        using var pointGroup = pointGroupId.GetObject(ta);
        PointGroupName = pointGroup.Name;
      });
  }
}

public class PointGroupComboBox : ComboBox<PointGroup>
{
  public PointGroupComboBox() : base(new SelectPointGroup())
  {
  }

  static PointGroupComboBox()
  {
    UpdateMetadata(typeof(PointGroupComboBox));
  }
}

public class PointGroupComboBoxItem : ComboBoxItem<PointGroup>
{
  public PointGroupComboBoxItem(ObjectId<PointGroup> pointgroupId)
    : base(pointgroupId, new SelectedPointGroup())
  {
  }

  static PointGroupComboBoxItem()
  {
    UpdateMetadata(typeof(PointGroupComboBoxItem));
  }

  /// <summary>
  /// Relies on selectedDBObject being the SelectedPointGroup that the constructor passed to the
  /// base.
  /// </summary>
  public string PointGroupName => ((SelectedPointGroup)selectedDBObject).PointGroupName;
}

public class PointGroupListBox : ListBox<PointGroup>
{
  public PointGroupListBox() : base(new SelectPointGroup())
  {
  }

  static PointGroupListBox()
  {
    UpdateMetadata(typeof(PointGroupListBox));
  }
}

public class PointGroupListWindow : AutoCAD.Extensions.UI.Dialogs.ListWindow<PointGroup>
{
  public PointGroupListWindow() : base(new PointGroupListBox())
  {
  }
}

public class PointGroupListBoxItem : ListBoxItem<PointGroup>
{
  public PointGroupListBoxItem(ObjectId<PointGroup> pointGroupId)
    : base(pointGroupId, new SelectedPointGroup())
  {
  }

  static PointGroupListBoxItem()
  {
    UpdateMetadata(typeof(PointGroupListBoxItem));
  }

  public string PointGroupName => ((SelectedPointGroup)selectedDBObject).PointGroupName;
}
