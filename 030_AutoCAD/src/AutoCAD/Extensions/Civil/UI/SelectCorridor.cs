/*
 * Supplies the corridor list controls with containers and items. The items are the corridors that
 * GetAllCorridors returns for the active Civil document, with no filtering, unlike
 * SelectAlignment.
 */
using System.Collections.Generic;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using System.Windows;
using AutoCAD.Extensions.Civil.DatabaseServices;

namespace AutoCAD.Extensions.Civil.UI {

	/// <summary>
	/// <see cref="ISelectDBObject{T}"/> implementation for selecting a corridor from the active drawing database
	/// </summary>
	public partial class SelectCorridor {

		/// <inheritdoc/>
		public DependencyObject GetContainerForComboBoxItemOverride() => new CorridorComboBoxItem(ObjectId<Corridor>.Null);

		/// <inheritdoc/>
		public void PrepareContainerForItemOverride(ISelectDBObjectItem<Corridor> element, ObjectId<Corridor> item) {
			// Containers start with a null id, so this assignment binds each one to its corridor.
			element.ObjectId = item;
		}

		/// <inheritdoc/>
		public IEnumerable<ObjectId<Corridor>> ProvideItemsSource() => CorridorExtensions.GetAllCorridors(CivilApplication.ActiveDocument);

	}
}
