/*
 * Base list box item that shows one database object by id. Setting the ObjectId dependency
 * property, as the selector does when a container is prepared, passes the new id to an
 * ISelectedDbObject helper that reads the display data.
 */
using System.Windows;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.UI.Controls
{
    /// <summary>
    /// Generic Item class that has the ControlTemplate define the graphical object.
    /// </summary>
    public abstract partial class ListBoxItem<T> : System.Windows.Controls.ListBoxItem
        where T : DBObject
    {
        public ListBoxItem( ObjectId<T> objectId, ISelectedDbObject<T> selectedDBObject )
            : base()
        {
            // Stored before the first UpdateFromObjectId call, which uses it directly; the id
            // given here is not written into the ObjectId property.
            this.selectedDBObject = selectedDBObject;
            UpdateFromObjectId( objectId );
        }

        protected static void UpdateMetadata(System.Type type)
        {
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( type, new System.Windows.FrameworkPropertyMetadata( type ) );
        }

        #region Selected Object
        public ObjectId<T> ObjectId
        {
            get { return (ObjectId<T>)GetValue( ObjectIdProperty ); }
            set { SetValue( ObjectIdProperty, value ); }
        }

        static ListBoxItem()
        {
            ObjectIdProperty = DependencyProperty.Register( "ObjectId", typeof( ObjectId<T> ), typeof( ListBoxItem<T> ), new PropertyMetadata( ObjectId<T>.Null, ObjectIdChanged ) );
        }

        /// <summary>
        /// WPF calls this only when the new id differs from the old one, so setting the same id
        /// again reads nothing.
        /// </summary>
        private static void ObjectIdChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ((ListBoxItem<T>)d).UpdateFromObjectId( (ObjectId<T>)e.NewValue );
        }

        protected void UpdateFromObjectId( ObjectId<T> objectId )
        {
            selectedDBObject.UpdateFromObjectId( objectId );
        }
        #endregion
    }
}
