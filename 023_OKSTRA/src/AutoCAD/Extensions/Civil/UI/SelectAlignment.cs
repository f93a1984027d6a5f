/*
 * Supplies the Alignment-specific parts of the selector: a new item container with a null id, the
 * id assigned to each container when it is prepared, and the item list from the active drawing
 * filtered by RequiresCorridor and AllowedTypes.
 */
namespace AutoCAD.Extensions.Civil.UI;

using System.Collections.Generic;
using System.Windows;
using Autodesk.Civil.DatabaseServices;
using global::AutoCAD.Extensions.Civil.DatabaseServices;
using global::AutoCAD.Extensions.DatabaseServices;
using global::AutoCAD.Extensions.UI.Controls;

public partial class SelectAlignment
{

	public DependencyObject GetContainerForComboBoxItemOverride()
	{
		return new AlignmentComboBoxItem(ObjectId<Alignment>.Null);
	}

	public void PrepareContainerForItemOverride(ISelectDBObjectItem<Alignment> element, ObjectId<Alignment> item)
	{
		element.ObjectId = item;
	}

	public IEnumerable<ObjectId<Alignment>> ProvideItemsSource()
	{
		return AlignmentExtensions.GetAllAlignmentsFromActiveDwg(RequiresCorridor, AllowedTypes);
	}
}
