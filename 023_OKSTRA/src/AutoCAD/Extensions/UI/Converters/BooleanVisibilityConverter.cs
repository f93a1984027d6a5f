using System.Globalization;
using System.Windows;

namespace AutoCAD.Extensions.UI.Converters
{
    /// <summary>
    ///     Converter that checks a boolean for visibility.
    /// </summary>
    public class BooleanVisibilityConverter : SingleVisibilityConverter
    {
        /// <summary>
        /// Anything that is not a bool, including null, counts as false and so maps to the hidden
        /// state unless Reverse is set.
        /// </summary>
        protected override bool isTrue(object value, object parameter = null)
        {
            return (bool) (value as bool? ?? default);
        }

        /// <summary>
        ///     Converts (visibility) back to (a boolean).
        /// </summary>
        /// <param name="value">The (visibility).</param>
        /// <param name="targetType">(Not used).</param>
        /// <param name="parameter">(Not yet used).</param>
        /// <param name="culture">(Not used).</param>
        /// <returns>(Not used).</returns>
        public override object ConvertBack(
            object value,
            System.Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Mirrors Convert: Visible yields true, anything else false, both inverted when
            // Reverse is set. A value that is not a Visibility throws on the cast.
            return (Visibility) value == Visibility.Visible ? !Reverse : Reverse;
        }
    }
}
