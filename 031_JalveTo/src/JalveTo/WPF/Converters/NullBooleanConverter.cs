/*
 * Turns whether a bound value is null into a boolean, and Reverse inverts the result in both
 * directions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace JalveTo.WPF.Converters
{
    public class NullBooleanConverter : BooleanConverter, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-null value gives true and null gives false; XOR with Reverse flips both cases.
            return value != null ^ Reverse;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The original source value cannot be recovered, so this yields either a new
            // placeholder object or null; a non-bool input counts as false.
            if ((value as bool?).GetValueOrDefault() ^ Reverse)
                return new object();
            return null;
        }
    }
}
