/*
 * Holds the provider of the ids the list box lists and of its item containers.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.UI.Controls
{
    public abstract partial class ListBox<T>
    {
        protected readonly ISelectDBObject<T> _selectDBObject;
    }
}
