using System;
using System.Globalization;
using System.Windows.Data;

namespace JalveTo.WPF.Converters
{
    /// <summary>
    /// Base of a converter that changes a DependencyProperty of type bool? to a bool, and vice versa.
    /// </summary>
    public abstract class BooleanConverter
    {
        /// <summary>
        /// Flag that reverses the value of the Convert function of the deriving classes.
        /// </summary>
        public bool Reverse { get; set; }
    }

    /// <summary>
    /// Converts null to False and object to True.
    /// </summary>
    public class NullBooleanConverter : BooleanConverter, IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With Reverse set, null maps to true and any object to false.
            return (value != null) ^ Reverse;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is binding to the target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Produces a fresh placeholder object for true, since the original value cannot be
            // recovered.
            return ((value as bool?) == true) ^ Reverse ? new object() : null;
        }
    }
}
