/*
 * Shows the element when the bound enum value equals the ConverterParameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JalveTo.WPF.Converters
{
    public class EnumVisibilityConverter : SingleVisibilityConverter
    {
        public static EnumVisibilityConverter Instance { get; } = new EnumVisibilityConverter();

        protected override bool IsTrue(object value, object parameter)
        {
            // Equals on a boxed enum needs an enum parameter of the same type. A string parameter
            // never matches.
            return value != null && value.Equals(parameter);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter is written back only for boolean true. Any other value leaves the
            // source untouched through Binding.DoNothing.
            return value.Equals(true) ? parameter : Binding.DoNothing;
        }
    }
}
