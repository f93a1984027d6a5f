/*
 * Negates a bool in both directions for bindings. It does not derive from BooleanConverter, so
 * there is no Reverse flag.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace JalveTo.WPF.Converters
{
    public class InverseBooleanConverter : IValueConverter
    {
        public static InverseBooleanConverter Instance { get; } = new InverseBooleanConverter();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = value as bool?;
            // A null or non-bool input gives null rather than throwing. For example, true becomes
            // false, and null stays null.
            return val.HasValue ? !val.Value : (bool?)null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = value as bool?;
            return val.HasValue ? !val.Value : (bool?)null;
        }

        #endregion
    }
}
