/*
 * Lists Civil 3D surfaces, with the choices narrowed by the AllowedTypes dependency property. A
 * new AllowedTypes value is passed to the SelectSurface selector held by the base list box, and
 * the items are rebuilt from that selector once the control is initialized.
 */
using Autodesk.Civil.DatabaseServices;

using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;

namespace AutoCAD.Extensions.Civil.UI
{
    public partial class SurfaceListBox : ListBox<Surface>
    {
        public FlaggedSurfaceType AllowedTypes
        {
            get { return (FlaggedSurfaceType)GetValue( AllowedTypesProperty ); }
            set { SetValue( AllowedTypesProperty, value ); }
        }

        private static void AllowedTypesChanged( System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e )
        {
            ((SurfaceListBox)d).OnAllowedTypesChanged( (FlaggedSurfaceType)e.NewValue );
        }

        /// <summary>
        /// Before initialization only the selector is updated, because the base class's Initialized
        /// handler builds the items later anyway.
        /// </summary>
        public void OnAllowedTypesChanged( FlaggedSurfaceType newValue )
        {
            SelectSurface.AllowedTypes = newValue;
            if ( IsInitialized )
            {
                updateItemsSource();
            }
        }

        private SelectSurface SelectSurface
        {
            get { return (SelectSurface)_selectDBObject; }
        }

        public SurfaceListBox()
            : base( new SelectSurface() )
        {
        }

        static SurfaceListBox()
        {
            // Registers the property with the default All; WPF calls AllowedTypesChanged only when
            // a set value differs from the current one.
            AllowedTypesProperty = System.Windows.DependencyProperty.Register( "AllowedTypes", typeof( FlaggedSurfaceType ), typeof( SurfaceListBox ), new System.Windows.PropertyMetadata( FlaggedSurfaceType.All, AllowedTypesChanged ) );
            UpdateMetadata( typeof( SurfaceListBox ) );
        }
    }
}
