/*
 * Supplies the alignment list and combo boxes with their data. The items are the active drawing's
 * alignment ids, filtered by RequiresCorridor and AllowedTypes. Each new container starts with a
 * null id, which PrepareContainerForItemOverride then replaces with the item's id.
 */
using System.Windows;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using GaebImport.Model.Common;

namespace AutoCAD.Extensions.Civil.UI;

public partial class SelectAlignment : ISelectDBObject<Alignment>
{
    public System.Collections.Generic.IEnumerable<ObjectId<Alignment>> ProvideItemsSource()
    {
        return AlignmentExtensions.GetAllAlignmentsFromActiveDwg(RequiresCorridor, AllowedTypes);
    }

    public DependencyObject GetContainerForListBoxItemOverride()
    {
        return new AlignmentListBoxItem(ObjectId<Alignment>.Null);
    }

    public DependencyObject GetContainerForComboBoxItemOverride()
    {
        return new AlignmentComboBoxItem(ObjectId<Alignment>.Null);
    }

    public void PrepareContainerForItemOverride(ISelectDBObjectItem<Alignment> element, ObjectId<Alignment> item)
    {
        element.ObjectId = item;
    }
}
