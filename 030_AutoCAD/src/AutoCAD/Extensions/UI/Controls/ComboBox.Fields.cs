/*
 * Holds the provider of the ids the combo box lists and of its item containers.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.UI.Controls
{
    public abstract partial class ComboBox<T>
    {
        protected readonly ISelectDBObject<T> _selectDBObject;
    }
}
