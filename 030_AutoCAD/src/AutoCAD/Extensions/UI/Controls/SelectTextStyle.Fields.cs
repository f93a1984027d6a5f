using System;

using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.UI.Controls
{
    public partial class SelectTextStyle : ISelectDBObject<TextStyleTableRecord>
    {
        /// <summary>
        /// No list box shows text styles.
        /// </summary>
        public System.Windows.DependencyObject GetContainerForListBoxItemOverride() => throw new NotSupportedException();
    }
}
