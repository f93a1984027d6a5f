/*
 * Supplies text-style combo boxes: the items are the working database's text style ids, each
 * container starts as an empty text style item, and preparing a container assigns it its id.
 */
using Autodesk.AutoCAD.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.UI.Controls
{
    public partial class SelectTextStyle
    {
        public System.Windows.DependencyObject GetContainerForComboBoxItemOverride()
        {
            return new TextStyleComboBoxItem( ObjectId<TextStyleTableRecord>.Null );
        }

        public void PrepareContainerForItemOverride( ISelectDBObjectItem<TextStyleTableRecord> element, ObjectId<TextStyleTableRecord> item )
        {
            element.ObjectId = item;
        }

        public System.Collections.Generic.IEnumerable<ObjectId<TextStyleTableRecord>> ProvideItemsSource()
        {
            return Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.GetAllTextStyleIds();
        }
    }
}
