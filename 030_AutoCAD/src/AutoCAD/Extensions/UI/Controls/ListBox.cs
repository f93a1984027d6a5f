/*
 * Base list box for picking database objects by typed id, working like the combo box base: a
 * selector supplies the ids, creates each item container and hands it its id, and the items load
 * when the control raises Initialized.
 */
using System.ComponentModel;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.UI.Controls
{
    public abstract partial class ListBox<T> : System.Windows.Controls.ListBox
        where T : DBObject
    {
        public ListBox(ISelectDBObject<T> selectDBObject)
            : base()
        {
            this._selectDBObject = selectDBObject;

            Initialized += ( s, e ) =>
            {
                ((ListBox<T>)s).updateItemsSource();
            };
        }

        protected void updateItemsSource()
        {
            // Nothing is loaded in the designer, so the database is not queried there.
            if ( DesignerProperties.GetIsInDesignMode( this ) )
                return;

            ItemsSource = _selectDBObject.ProvideItemsSource();
        }

        protected override System.Windows.DependencyObject GetContainerForItemOverride()
        {
            return _selectDBObject.GetContainerForListBoxItemOverride();
        }

        protected override void PrepareContainerForItemOverride( System.Windows.DependencyObject element, object item )
        {
            base.PrepareContainerForItemOverride( element, item );
            _selectDBObject.PrepareContainerForItemOverride( (ISelectDBObjectItem<T>)element, (ObjectId<T>)item );
        }

        protected static void UpdateMetadata( System.Type type )
        {
            // Points the default style key at the concrete type so that its theme style is used;
            // WPF allows this override once per type, hence the calls from static constructors.
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( type, new System.Windows.FrameworkPropertyMetadata( type ) );
        }
    }
}
