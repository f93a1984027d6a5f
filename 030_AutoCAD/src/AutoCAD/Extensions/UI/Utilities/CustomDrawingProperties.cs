using System.Collections;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.UI.Utilities
{
    /// <summary>
    /// The custom drawing properties (DWGPROPS) of the active drawing.
    /// </summary>
    public static class CustomDrawingProperties
    {
        /// <summary>
        /// The property's value, or null when the drawing has no property of that name.
        /// </summary>
        public static string GetCustomProperty(string name)
        {
            IDictionaryEnumerator properties = Application.DocumentManager.MdiActiveDocument.Database.SummaryInfo.CustomProperties;
            while (properties.MoveNext())
            {
                if ((string)properties.Key == name) return (string)properties.Value;
            }
            return null;
        }

        /// <summary>
        /// Sets the property, adding it when the drawing lacks it.
        /// </summary>
        public static void SetCustomProperty(string name, string value)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            var builder = new DatabaseSummaryInfoBuilder(db.SummaryInfo);
            builder.CustomPropertyTable[name] = value;
            db.SummaryInfo = builder.ToDatabaseSummaryInfo();
        }
    }
}
