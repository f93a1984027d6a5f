/*
 * Negates a boolean in both binding directions, with a shared Instance for XAML use.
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
            // A null or non-bool value becomes a null bool?, and negating that gives null, so the
            // binding receives null rather than true.
            return !(value as bool?);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value as bool?);
        }
    }
}
