using System;
using System.Globalization;
using System.Windows.Data;

namespace BusBay.Utils
{
    /// <summary>Binds a radio button to one value of an enum property: checked when the property has the value named by the parameter.</summary>
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value != null && value.ToString() == (string)parameter;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => (bool)value ? Enum.Parse(targetType, (string)parameter) : Binding.DoNothing;
    }
}
