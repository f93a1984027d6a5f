/*
 * Maps whether a value is non-null to a bool, with Reverse applied.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace JalveTo.WPF.Converters
{
    public class NullBooleanConverter : BooleanConverter, IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With Reverse off, any non-null value gives true. With Reverse on, null gives true.
            return (value != null ^ Reverse);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-bool input counts as false. A true result returns a fresh placeholder object,
            // not the original value.
            if ((value as bool?).GetValueOrDefault() ^ Reverse)
            {
                return new object();
            }
            return null;
        }
        #endregion
    }
}
