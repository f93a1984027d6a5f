/*
 * List window whose list box shows the given ids, displaying for each the member at
 * displayMemberPath under its Object property.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace AutoCAD.Extensions.UI
{
    using DatabaseServices;

    public class GenericListWindow<T> : ListWindow<T>
        where T : Autodesk.AutoCAD.DatabaseServices.DBObject
    {
        public GenericListWindow
        (
            IEnumerable<ObjectId<T>> itemsSource,
            string displayMemberPath
        )
        : base
        (
            new ListBox
            {
                ItemsSource = itemsSource,
                DisplayMemberPath = "Object." + displayMemberPath
            }
        )
        { }
    }
}
