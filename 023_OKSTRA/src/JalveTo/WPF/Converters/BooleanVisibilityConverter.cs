/*
 * Single-binding converter that maps a bool to Visibility, with ConvertBack mapping it back.
 */
using System.Windows;

namespace JalveTo.WPF.Converters
{
    public class BooleanVisibilityConverter : SingleVisibilityConverter
    {
        public static BooleanVisibilityConverter Instance { get; } = new BooleanVisibilityConverter();

        protected override bool IsTrue(object value, object parameter)
        {
            // Only a boxed true counts, so null or a non-bool value shows as false.
            return value as bool? == true;
        }

        public override object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Visible maps to !Reverse, and Hidden or Collapsed map to Reverse. The cast throws if
            // the value is not a Visibility.
            return ((Visibility)value) == Visibility.Visible ? !Reverse : Reverse;
        }
    }
}
