/*
 * Supplies the alignment list controls with containers and items. The alignment ids come from the
 * active drawing, filtered by the RequiresCorridor and AllowedTypes values that the owning box
 * copies in before it refreshes.
 */
using System.Collections.Generic;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.DatabaseServices;
using System.Windows;
using Autodesk.Civil.Settings;

namespace AutoCAD.Extensions.Civil.UI {

	/// <summary>
	/// <see cref="ISelectDBObject{T}"/> implementation for selecting an alignment from the active drawing database
	/// </summary>
	public partial class SelectAlignment {

		/// <inheritdoc/>
		public DependencyObject GetContainerForComboBoxItemOverride() => new AlignmentComboBoxItem(ObjectId<Alignment>.Null);

		/// <inheritdoc/>
		public void PrepareContainerForItemOverride(ISelectDBObjectItem<Alignment> element, ObjectId<Alignment> item) {
			// Containers start with a null id, so this assignment binds each one to its alignment.
			element.ObjectId = item;
		}

		/// <inheritdoc/>
		public IEnumerable<ObjectId<Alignment>> ProvideItemsSource() => AlignmentExtensions.GetAllAlignmentsFromActiveDwg(RequiresCorridor, AllowedTypes);

	}
}
