/*
 * Provides WPF combo box, list box and list window controls for choosing point description keys
 * from the working database. SelectPointDescriptionKey is handed to each list control and supplies
 * both the item containers and the list of ids. Each container starts with a null id and receives
 * the id of its row in PrepareContainerForItemOverride. The item types show the name held in a
 * SelectedPointDescriptionKey, which UpdateFromObjectId fills by reading the key's DisplayName
 * inside a transaction.
 */
using System.Collections.Generic;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.DatabaseServices; 
using System.Windows; 
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.Civil.UI;

public class SelectPointDescriptionKey : ISelectDBObject<PointDescriptionKey>
{
  /// <summary>
  /// Containers are created empty with a null id; the id of the row they show is assigned later by
  /// PrepareContainerForItemOverride.
  /// </summary>
  public DependencyObject GetContainerForComboBoxItemOverride()
  {
    return new PointDescriptionKeyComboBoxItem(ObjectId<PointDescriptionKey>.Null);
  }

  public DependencyObject GetContainerForListBoxItemOverride()
  {
    return new PointDescriptionKeyListBoxItem(ObjectId<PointDescriptionKey>.Null);
  }

  public void PrepareContainerForItemOverride(ISelectDBObjectItem<PointDescriptionKey> element,
    ObjectId<PointDescriptionKey> item)
  {
    element.ObjectId = item;
  }

  public IEnumerable<ObjectId<PointDescriptionKey>> ProvideItemsSource()
  {
    // Reads the working database on each call, so the list reflects whichever drawing is current
    // when the control asks for its items.
    return HostApplicationServices.WorkingDatabase.GetAllPointDescriptionKeyIds();
  }
}

public partial class SelectedPointDescriptionKey
{
  public void UpdateFromObjectId(ObjectId<PointDescriptionKey> pointDescriptionKeyId)
  {
    // A null id leaves PointDescriptionKeyName at its previous value instead of opening anything.
    if (!pointDescriptionKeyId.IsNull)
      TransactionHelper.Wrap(ta =>
      {
        // The using declaration disposes the opened key when the lambda ends, after its
        // DisplayName has been copied.
        using var pointDescriptionKey = pointDescriptionKeyId.GetObject(ta);
        PointDescriptionKeyName = pointDescriptionKey.DisplayName;
      });
  }
}

public class PointDescriptionKeyComboBox : ComboBox<PointDescriptionKey>
{
  public PointDescriptionKeyComboBox() : base(new SelectPointDescriptionKey())
  {
  }

  static PointDescriptionKeyComboBox()
  {
    UpdateMetadata(typeof(PointDescriptionKeyComboBox));
  }
}

public class PointDescriptionKeyComboBoxItem : ComboBoxItem<PointDescriptionKey>
{
  public PointDescriptionKeyComboBoxItem(ObjectId<PointDescriptionKey> pPointDescriptionKeyId)
    : base(pPointDescriptionKeyId, new SelectedPointDescriptionKey())
  {
  }

  static PointDescriptionKeyComboBoxItem()
  {
    UpdateMetadata(typeof(PointDescriptionKeyComboBoxItem));
  }

  /// <summary>
  /// Casts selectedDBObject to SelectedPointDescriptionKey, the type this constructor passed to the
  /// base; any other type stored there would make this getter throw InvalidCastException.
  /// </summary>
  public string PointDescriptionKeyName => ((SelectedPointDescriptionKey)selectedDBObject).PointDescriptionKeyName;
}

public class PointDescriptionKeyListBox : ListBox<PointDescriptionKey>
{
  public PointDescriptionKeyListBox() : base(new SelectPointDescriptionKey())
  {
  }

  static PointDescriptionKeyListBox()
  {
    UpdateMetadata(typeof(PointDescriptionKeyListBox));
  }
}

public class PointDescriptionKeyListWindow : AutoCAD.Extensions.UI.Dialogs.ListWindow<PointDescriptionKey>
{
  public PointDescriptionKeyListWindow() : base(new PointDescriptionKeyListBox())
  {
  }
}

public class PointDescriptionKeyListBoxItem : ListBoxItem<PointDescriptionKey>
{
  public PointDescriptionKeyListBoxItem(ObjectId<PointDescriptionKey> pPointDescriptionKeyId)
    : base(pPointDescriptionKeyId, new SelectedPointDescriptionKey())
  {
  }

  static PointDescriptionKeyListBoxItem()
  {
    UpdateMetadata(typeof(PointDescriptionKeyListBoxItem));
  }

  public string PointDescriptionKeyName => ((SelectedPointDescriptionKey)selectedDBObject).PointDescriptionKeyName;
}
