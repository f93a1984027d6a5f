/*
 * Multi-binding visibility converter that shows the element only when every bound value is boolean
 * true.
 */
using System;
using System.Globalization;
using System.Linq;

namespace JalveTo.WPF.Converters
{
    public class BooleanAndVisibilityConverter : MultiVisibilityConverter
    {
        public static BooleanAndVisibilityConverter Instance { get; } = new BooleanAndVisibilityConverter();

        protected override bool IsTrue(object[] values, object parameter)
        {
            // Non-bool entries such as null or unset values count as false. An empty array passes,
            // because All on an empty sequence returns true.
            return values.All(v => v as bool? == true);
        }

        public override object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
