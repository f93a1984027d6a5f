/*
 * A list box item for one surface id; the SelectedSurface helper holds the data read from that id,
 * and the static constructor links the type to its default style.
 */
using System.Windows;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using AutoCAD.Extensions.UI.Dialogs;

namespace AutoCAD.Extensions.Civil.UI
{
    public class SurfaceListBoxItem : ListBoxItem<Surface>
    {
        public SurfaceListBoxItem( ObjectId<Surface> surfaceId )
            : base( surfaceId, new SelectedSurface() )
        {
        }


        static SurfaceListBoxItem()
        {
            UpdateMetadata( typeof( SurfaceListBoxItem ) );
        }
    }
}
