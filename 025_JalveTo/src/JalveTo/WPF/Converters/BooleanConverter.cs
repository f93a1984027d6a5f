using System.Windows.Data;

namespace JalveTo.WPF.Converters
{
    /// <summary>
    /// Provides base converter functionality for any converter that is intended to convert a boolean value.
    /// </summary>
    /// <remarks>
    /// This converter does not implement <see cref="IValueConverter"/>.
    /// Implementing classes should implement it and encapsulate at least the full functionality that this
    /// abstract class provides.
    /// </remarks>
    public abstract class BooleanConverter
    {
        /// <summary>
        /// Gets or sets whether to perform boolean reversal operations on a boolean value.
        /// </summary>
        public bool Reverse { get; set; }
    }

    /// <summary>
    /// Converts <see cref="bool"/> when a value is null or not i.e. true if not null, false if null.
    /// </summary>
    public class NullBooleanConverter : BooleanConverter, IValueConverter
    {
        /// <summary>
        /// Returns true if the value is not <see langword="null"/>, otherwise false; inverted when <see cref="BooleanConverter.Reverse"/> is set.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => value == null == Reverse;

        /// <summary>
        /// A new <see cref="object"/> if true, otherwise <langword ref="null"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => (value as bool?).GetValueOrDefault() ^ Reverse ? new object() : null;
    }
}
