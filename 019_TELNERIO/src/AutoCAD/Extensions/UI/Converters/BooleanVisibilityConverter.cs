/*
 * Visibility converter for bool values, built on the Reverse and Collapse logic of
 * SingleVisibilityConverter.
 */
using System.Globalization;
using System.Windows;

namespace AutoCAD.Extensions.UI.Converters
{
    public class BooleanVisibilityConverter : SingleVisibilityConverter
    {
        protected override bool isTrue(object value, object parameter = null)
        {
            // Only a boxed true counts as true; false, null and non-bool values give false.
            return (value as bool?) == true;
        }

        public override object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed Visibility. Visible maps to !Reverse, while Hidden and
            // Collapsed both map to Reverse; with Reverse=true, for example, Hidden gives true.
            return (Visibility)value == Visibility.Visible ? !Reverse : Reverse;
        }
    }

}
