using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.UI.Dialogs
{
    public abstract partial class ListWindow<T>
    {
        /// <summary>
        /// The list the window shows as its content (given to the constructor).
        /// </summary>
        private readonly System.Windows.Controls.ListBox lb_entities;
    }
}
