/*
 * A small dialog that shows a list box of database objects and ends on the first pick. The list
 * box becomes the content, and its SelectionChanged is hooked when the window initializes; any
 * selection change sets DialogResult, and SelectedItem reads the chosen id back.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;

namespace AutoCAD.Extensions.UI.Dialogs
{
    /// <summary>
    /// Convenience window providing in its constructor the missing piece from the WPF standard.
    /// </summary>
    public abstract partial class ListWindow<T> : System.Windows.Window where T : DBObject
    {
        #region Public Properties

        public ObjectId<T> SelectedItem
        {
            get { return (ObjectId<T>)lb_entities.SelectedItem; }
            set { lb_entities.SelectedItem = value; }
        }

        #endregion

        #region Main Constructor
        /// <param name="entities">Title should be set from external process.</param>
        protected ListWindow( System.Windows.Controls.ListBox entities )
        {
            this.lb_entities = entities;

            Initialized += ( s, e ) =>
            {
                ((ListWindow<T>)s).lb_entities.SelectionChanged += ListBox_SelectionChanged;
                ((ListWindow<T>)s).Content = lb_entities;
            };
            
            Width = 300;
            Height = 300;
        }
        #endregion

        #region List Selection Changed.
        protected virtual void ListBox_SelectionChanged( object sender, System.Windows.Controls.SelectionChangedEventArgs e )
        {
            // Setting DialogResult closes a window opened with ShowDialog and makes that call
            // return true.
            DialogResult = true;
        }
        #endregion
    }
}
