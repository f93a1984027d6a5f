/*
 * A list dialog that shows the working database's layers through a LayerListBox.
 */
using Autodesk.AutoCAD.DatabaseServices;

using AutoCAD.Extensions.UI.Controls;

namespace AutoCAD.Extensions.UI.Dialogs
{
    public class LayerListWindow : ListWindow<LayerTableRecord>
    {
        public LayerListWindow()
            : base( new LayerListBox() )
        {
        }
    }
}
