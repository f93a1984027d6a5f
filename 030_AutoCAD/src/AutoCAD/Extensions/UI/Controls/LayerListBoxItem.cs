/*
 * A list box item for one layer; the name and colour it exposes for binding come from the
 * SelectedLayer helper, are filled when the item's id is set, and keep their last values for a
 * null id.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.UI.Controls
{
    public class LayerListBoxItem : ListBoxItem<LayerTableRecord>
    {
        public LayerListBoxItem( ObjectId<LayerTableRecord> layerId )
            : base( layerId, new SelectedLayer() )
        {
        }

        static LayerListBoxItem()
        {
            UpdateMetadata( typeof( LayerListBoxItem ) );
        }

        public string LayerName
        {
            get { return ((SelectedLayer)selectedDBObject).LayerName; }
        }

        public System.Windows.Media.Color LayerColor
        {
            get { return ((SelectedLayer)selectedDBObject).LayerColor; }
        }
    }
}
