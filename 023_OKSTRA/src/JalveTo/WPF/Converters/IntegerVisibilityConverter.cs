/*
 * Shows the element when the bound value is a positive int, and maps Visibility back to 1 or 0.
 */
using System;
using System.Globalization;
using System.Windows;

namespace JalveTo.WPF.Converters
{
    public class IntegerVisibilityConverter : SingleVisibilityConverter
    {
        public static IntegerVisibilityConverter Instance { get; } = new IntegerVisibilityConverter();

        protected override bool IsTrue(object value, object parameter)
        {
            // Only boxed int counts, so long, null or strings are treated as false, and zero or
            // negative values also give false.
            if (value is int)
            {
                int integer = (int)value;
                return integer > 0;
            }

            return false;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Gives 1 only when the value is Visibility.Visible and Reverse is off; every other
            // input gives 0.
            return value is Visibility visibility && (visibility == Visibility.Visible && !Reverse) ? 1 : 0;
        }
    }
}
