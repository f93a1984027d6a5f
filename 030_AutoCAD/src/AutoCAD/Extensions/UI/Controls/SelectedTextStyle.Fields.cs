/*
 * Exposes the text style's name, which only this class can set.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.UI.Controls
{
    public partial class SelectedTextStyle : ISelectedDbObject<TextStyleTableRecord>
    {
        public string TextStyleName { get; private set; }
    }
}
