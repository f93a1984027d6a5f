using System;
using System.Windows.Data;

namespace JalveTo.WPF.Converters
{
    /// <summary>
    /// Converts boolean to it's inverse boolean representation i.e. true to false, false to true.
    /// </summary>
    public class InverseBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Gets a shared instance of <see cref="InverseBooleanConverter"/>.
        /// </summary>
        public static InverseBooleanConverter Instance { get; } = new InverseBooleanConverter();

        /// <summary>
        /// A value that is not a boolean gives null, because negating a null bool? stays null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => !(value as bool?);

        /// <summary>
        /// The conversion back uses the same negation, so it is its own inverse.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => !(value as bool?);
    }
}
