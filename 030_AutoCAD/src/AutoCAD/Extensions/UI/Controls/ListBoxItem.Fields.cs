/*
 * Declares the item's ObjectId dependency property and the reader that fills in what the item
 * shows.
 */
using System.Windows;

using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.UI.Controls
{
    public abstract partial class ListBoxItem<T> : ISelectDBObjectItem<T>
    {
        public static readonly DependencyProperty ObjectIdProperty;

        protected readonly ISelectedDbObject<T> selectedDBObject;
    }
}
