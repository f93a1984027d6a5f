/*
 * Negates a bound boolean in both binding directions, and offers one shared Instance for use from
 * XAML.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace JalveTo.WPF.Converters
{
    public class InverseBooleanConverter : IValueConverter
    {
        public static InverseBooleanConverter Instance { get; } = new InverseBooleanConverter();


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a bool becomes null through the as-cast, and lifted negation
            // keeps it null, so the binding gets null rather than false.
            return !(value as bool?);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value as bool?);
        }
    }
}
