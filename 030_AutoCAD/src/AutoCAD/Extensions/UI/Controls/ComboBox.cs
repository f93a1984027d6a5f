/*
 * Base combo box for picking database objects by typed id. A selector object passed to the
 * constructor supplies the items, makes each item container and fills it with its id. The items
 * are first loaded when the control raises Initialized, and can be reloaded later through
 * updateItemsSource.
 */
using System.ComponentModel;
using System.Linq;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.UI.Controls
{
    /// <summary>
    /// Generic Selector ComboBox to select a filtered iEnumerable.
    /// </summary>
    public abstract partial class ComboBox<T> : System.Windows.Controls.ComboBox
       where T : DBObject
    {
        public bool AddNullItem
        {
            get;
            set;
        } = false;

        public ComboBox( ISelectDBObject<T> selectDBObject )
            : base()
        {
            this._selectDBObject = selectDBObject;

            Initialized += ( s, e ) =>
            {
                ((ComboBox<T>)s).updateItemsSource();
            };
        }

        protected void updateItemsSource()
        {
            // Nothing is loaded in the designer, so the database is not queried there. With
            // AddNullItem, Union puts the null id after the selector's ids and also drops repeated
            // ids.
            if ( DesignerProperties.GetIsInDesignMode( this ) )
                return;

            if ( AddNullItem )
                ItemsSource = _selectDBObject.ProvideItemsSource().Union( new ObjectId<T>[] { ObjectId<T>.Null } );
            else
                ItemsSource = _selectDBObject.ProvideItemsSource();
        }

        protected override System.Windows.DependencyObject GetContainerForItemOverride()
        {
            return _selectDBObject.GetContainerForComboBoxItemOverride();
        }

        protected override void PrepareContainerForItemOverride( System.Windows.DependencyObject element, object item )
        {
            base.PrepareContainerForItemOverride( element, item );
            // The casts rely on the container coming from GetContainerForItemOverride and on every
            // item being an ObjectId<T>; the selector then assigns the id to the container.
            _selectDBObject.PrepareContainerForItemOverride( (ISelectDBObjectItem<T>)element, (ObjectId<T>)item );
        }

        protected static void UpdateMetadata( System.Type type )
        {
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( type, new System.Windows.FrameworkPropertyMetadata( type ) );
        }
    }
}
