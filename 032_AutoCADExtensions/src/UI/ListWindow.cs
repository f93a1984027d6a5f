/*
 * Base window that shows a list box of typed ids and closes as soon as the selection changes;
 * SelectedItem gives the chosen id.
 */
using System.Windows.Controls;

namespace AutoCAD.Extensions.UI
{
    using DatabaseServices;

    public abstract class ListWindow<T> : System.Windows.Window
        where T : Autodesk.AutoCAD.DatabaseServices.DBObject
    {
        ListBox lb_entities;
        public ObjectId<T> SelectedItem
        {
            get
            {
                return (ObjectId<T>)lb_entities.SelectedItem;
            }
            set
            {
                lb_entities.SelectedItem = value;
            }
        }
        public ListWindow(ListBox entities)
        {
            this.lb_entities = entities;
            // The list box becomes the window's content and gets its handler only once the window
            // is initialized.
            Initialized += (s, e) =>
            {
                (s as ListWindow<T>).lb_entities.SelectionChanged += ListBox_SelectionChanged;
                (s as ListWindow<T>).Content = lb_entities;
            };
            Width = 300;
            Height = 300;
        }
        protected virtual void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting DialogResult closes the window and makes the modal call return true; this
            // works only for a window shown modally, as GetEntityId does.
            DialogResult = true;
        }
    }
}
