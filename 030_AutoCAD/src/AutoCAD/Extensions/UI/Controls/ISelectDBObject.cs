using Autodesk.AutoCAD.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.UI.Controls
{
    /// <summary>
    /// Supplies the ids a ComboBox&lt;T&gt; or ListBox&lt;T&gt; lists and the item containers that show them.
    /// </summary>
    public interface ISelectDBObject<T> where T : DBObject
    {
        System.Collections.Generic.IEnumerable<ObjectId<T>> ProvideItemsSource();

        System.Windows.DependencyObject GetContainerForComboBoxItemOverride();

        System.Windows.DependencyObject GetContainerForListBoxItemOverride();

        void PrepareContainerForItemOverride( ISelectDBObjectItem<T> element, ObjectId<T> item );
    }

    /// <summary>
    /// An item container showing one id.
    /// </summary>
    public interface ISelectDBObjectItem<T> where T : DBObject
    {
        ObjectId<T> ObjectId { get; set; }
    }

    /// <summary>
    /// Reads what an item shows from the object the id names.
    /// </summary>
    public interface ISelectedDbObject<T> where T : DBObject
    {
        void UpdateFromObjectId( ObjectId<T> objectId );
    }
}
