using System;
using System.Windows;
using System.Windows.Data;

namespace JalveTo.WPF.Converters;

/// <summary>
///     Provide a boolean converter that can reverse a boolean value.
/// </summary>
public class InverseBooleanConverter : IValueConverter
{
    #region Fields

    /// <summary>
    ///     Gets an instance of <see cref="InverseBooleanConverter" />.
    /// </summary>
    public static InverseBooleanConverter Instance { get; } = new();

    #endregion Fields

    #region Public Methods

    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Only a bool is inverted. Anything else, including null, gives null.
        return value is bool boolean ? !boolean : null;
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Applies the same inversion as Convert, so a two-way binding round-trips: true becomes
        // false, then true again.
        return value is bool boolean ? !boolean : null;
    }

    #endregion Public Methods
}

/// <summary>
///     Represents a boolean converter that can reverse a boolean value.
/// </summary>
public abstract class BooleanConverter
{
    #region Properties

    /// <summary>
    ///     Gets or sets a value indicating whether the converter should reverse the boolean state.
    /// </summary>
    public bool Reverse { get; set; }
    #endregion Properties
}
