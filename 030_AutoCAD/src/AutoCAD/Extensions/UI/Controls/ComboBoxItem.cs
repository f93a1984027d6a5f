/*
 * Base combo box item that shows one database object by id. The id lives in the ObjectId
 * dependency property, and each change is passed to an ISelectedDbObject helper that reads the
 * object's display data; the constructor passes its starting id to the helper the same way.
 */
using System.Windows;

using Autodesk.AutoCAD.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.UI.Controls
{
    /// <summary>
    /// Generic Item class that has the ControlTemplate define the graphical object.
    /// </summary>
    public abstract partial class ComboBoxItem<T> : System.Windows.Controls.ComboBoxItem
        where T : DBObject
    {
        public ComboBoxItem( ObjectId<T> objectId, ISelectedDbObject<T> selectedDBObject )
            : base()
        {
            // The helper must be stored before UpdateFromObjectId runs, since that call goes
            // straight to it.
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

        static ComboBoxItem()
        {
            // Runs once per closed type T, so each ComboBoxItem<T> registers its own ObjectId
            // property, with the null id as default.
            ObjectIdProperty = DependencyProperty.Register( "ObjectId", typeof( ObjectId<T> ), typeof( ComboBoxItem<T> ), new PropertyMetadata( ObjectId<T>.Null, ObjectIdChanged ) );
        }

        private static void ObjectIdChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ((ComboBoxItem<T>)d).UpdateFromObjectId( (ObjectId<T>)e.NewValue );
        }

        protected void UpdateFromObjectId( ObjectId<T> objectId )
        {
            selectedDBObject.UpdateFromObjectId( objectId );
        }
        #endregion
    }
}
