/*
 * Lists the active Civil document's feature line styles for combo and list boxes, sorted by name.
 * Inside one wrapped transaction, ProvideItemsSource opens each style for read only to get its
 * Name as the sort key and disposes it at once. It then wraps each raw id in a typed ObjectId.
 * ToArray forces the deferred sort to run inside that call rather than later during enumeration.
 * Equal names keep their original order.
 */
using System.Collections.Generic;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices.Styles;
using System.Windows;
using System.Linq;

namespace AutoCAD.Extensions.Civil.UI {

	/// <summary>
	/// <see cref="ISelectDBObject{T}"/> implementation for selecting a feature line style from the active drawing database
	/// </summary>
	public class SelectFeatureLineStyle : ISelectDBObject<FeatureLineStyle> {

		/// <inheritdoc/>
		public DependencyObject GetContainerForComboBoxItemOverride() => new FeatureLineStyleComboBoxItem(ObjectId<FeatureLineStyle>.Null);

		/// <inheritdoc/>
		public DependencyObject GetContainerForListBoxItemOverride() => new FeatureLineStyleListBoxItem(ObjectId<FeatureLineStyle>.Null);

		/// <inheritdoc/>
		public void PrepareContainerForItemOverride(ISelectDBObjectItem<FeatureLineStyle> element, ObjectId<FeatureLineStyle> item) {
			// Containers start with a null id, so this assignment binds each one to its style.
			element.ObjectId = item;
		}

		/// <inheritdoc/>
		public IEnumerable<ObjectId<FeatureLineStyle>> ProvideItemsSource() => TransactionHelper.Wrap(ta => CivilApplication.ActiveDocument.Styles.FeatureLineStyles.OrderBy(
			flsId => { using var fls = (FeatureLineStyle)ta.GetObject(flsId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead); return fls.Name; }).Select(
			flsId => new ObjectId<FeatureLineStyle>(flsId)).ToArray());

	}
}
