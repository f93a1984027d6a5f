/*
 * Layer pickers for combo boxes. SelectedLayer reads a layer's name and colour for display;
 * LayerComboBoxItem exposes those values, and LayerComboBox lists the layers and can create a
 * layer from the typed text and then select it.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.UI.Controls
{
    public partial class SelectedLayer : ISelectedDbObject<LayerTableRecord>
    {
        public void UpdateFromObjectId( ObjectId<LayerTableRecord> layerId )
        {
            // A null id leaves the previous name and colour in place. The record is opened
            // read-only through the working database, and the colour's ARGB bytes are copied into
            // a WPF Color, e.g. A=255, R=255, G=0, B=0 becomes #FFFF0000.
            if ( !layerId.IsNull )
                using ( OpenCloseTransaction ta = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartOpenCloseTransaction() )
                {
                    LayerTableRecord ltr = (LayerTableRecord)ta.GetObject( layerId, OpenMode.ForRead );
                    LayerName = ltr.Name;
                    System.Drawing.Color col = ltr.Color.ColorValue;
                    LayerColor = System.Windows.Media.Color.FromArgb( col.A, col.R, col.G, col.B );
                    ta.Commit();
                }
        }
    }

    public class LayerComboBox : ComboBox<LayerTableRecord>
    {
        public LayerComboBox()
            : base( new SelectLayer() )
        {
        }

        static LayerComboBox()
        {
            UpdateMetadata( typeof( LayerComboBox ) );
        }

        public ObjectId<LayerTableRecord> CreateEnteredLayer()
        {
            // The items are rebuilt before selecting so that the new id is among them; selecting
            // first would find no matching item.
            ObjectId<LayerTableRecord> newId = HostApplicationServices.WorkingDatabase.CreateLayer( Text );
            updateItemsSource();
            SelectedItem = newId;
            return newId;
        }
    }

    public class LayerComboBoxItem : ComboBoxItem<LayerTableRecord>
    {
        public LayerComboBoxItem( ObjectId<LayerTableRecord> layerId )
            : base( layerId, new SelectedLayer() )
        {
        }

        static LayerComboBoxItem()
        {
            UpdateMetadata( typeof( LayerComboBoxItem ) );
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
