/*
 * Base for visibility converters that test a single value. A derived class decides truth in
 * isTrue, and Convert maps that result to a Visibility using the Reverse and Collapse switches.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AutoCAD.Extensions.UI.Converters
{
    public abstract class SingleVisibilityConverter : VisibilityConverter, IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Visible when isTrue differs from Reverse; otherwise Collapsed if Collapse is set,
            // else Hidden. For example, isTrue=false with Reverse=true gives Visible.
            return isTrue(value, parameter) != Reverse ? Visibility.Visible : Collapse ? Visibility.Collapsed : Visibility.Hidden;
        }

        protected abstract bool isTrue(object value, object parameter = null);
        public abstract object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture);
    }
}
