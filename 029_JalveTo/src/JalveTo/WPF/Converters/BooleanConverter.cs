/*
 * WPF binding converters that negate a boolean or turn a null test into a boolean.
 * NullBooleanConverter takes its Reverse flag from the BooleanConverter base, while
 * InverseBooleanConverter stands alone and is reached through its shared Instance.
 */
using System.Windows.Data;

namespace JalveTo.WPF.Converters
{
    public class InverseBooleanConverter : IValueConverter
    {
        public static InverseBooleanConverter Instance { get; } = new InverseBooleanConverter();

        #region IValueConverter Implementation

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The lifted negation of a bool? gives null for any value that is not a bool, so a
            // null or non-bool input converts to null rather than to true or false.
            return !(value as bool?);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(value as bool?);
        }
        #endregion
    }

    public abstract class BooleanConverter
    {
        public bool Reverse { get; set; }
    }

    public class NullBooleanConverter : BooleanConverter, IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-null value gives true, and the XOR with Reverse flips that, so with Reverse
            // set a null value gives true.
            return (value != null) ^ Reverse;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a bool counts as false; when the result after the XOR is true,
            // a fresh placeholder object is returned, otherwise null. For example, with Reverse
            // true and false as the value, false ^ true is true, which yields a new object.
            return ((value as bool?).GetValueOrDefault() ^ Reverse) ? new object() : null;
        }
        #endregion
    }
}
