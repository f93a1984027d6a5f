using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AutoCAD.Extensions.UI.Converters
{
    /// <summary>
    ///     Converter that checks the object for visibility.
    /// </summary>
    public class NullVisibilityConverter : SingleVisibilityConverter
    {
        protected override bool isTrue(object value, object parameter = null)
        {
            // Any non-null object counts as true, so an empty string or zero still shows the
            // element.
            return value is not null;
        }

        /// <summary>
        ///     Converts (visibility) back to (an object).
        /// </summary>
        /// <param name="value">The (visibility).</param>
        /// <param name="targetType">(Not used).</param>
        /// <param name="parameter">(Not yet used).</param>
        /// <param name="culture">(Not used).</param>
        /// <returns>(Not used).</returns>
        public override object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // No object can be rebuilt from a visibility, so the binding source is left unchanged.
            return Binding.DoNothing;
        }
    }
}
