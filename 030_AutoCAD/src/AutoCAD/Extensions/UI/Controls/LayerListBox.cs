/*
 * A list box of all layers in the working database, using SelectLayer for its items and containers
 * and a default style keyed to this type.
 */
using Autodesk.AutoCAD.DatabaseServices;

using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.DatabaseServices;

using Autodesk.AutoCAD.Colors;

namespace AutoCAD.Extensions.UI.Controls
{
    public class LayerListBox : ListBox<LayerTableRecord>
    {
        public LayerListBox()
            : base( new SelectLayer() )
        {
        }

        static LayerListBox()
        {
            UpdateMetadata( typeof( LayerListBox ) );
        }
    }
}
