/*
 * Supplies layer pickers: the items are the working database's layer ids, each container starts as
 * a new layer item holding the null id, and preparing a container sets its ObjectId, which makes
 * it read that layer.
 */
using Autodesk.AutoCAD.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.UI.Controls
{
    public class SelectLayer : ISelectDBObject<LayerTableRecord>
    {
        public System.Windows.DependencyObject GetContainerForComboBoxItemOverride()
        {
            return new LayerComboBoxItem(ObjectId<LayerTableRecord>.Null);
        }

        public System.Windows.DependencyObject GetContainerForListBoxItemOverride()
        {
            return new LayerListBoxItem( ObjectId<LayerTableRecord>.Null );
        }

        public void PrepareContainerForItemOverride( ISelectDBObjectItem<LayerTableRecord> element, ObjectId<LayerTableRecord> item )
        {
            element.ObjectId = item;
        }

        public System.Collections.Generic.IEnumerable<ObjectId<LayerTableRecord>> ProvideItemsSource()
        {
            // The database is read on each call, so rebuilding the items picks up layers added
            // since.
            return Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.GetAllLayerIds();
        }
    }
}
