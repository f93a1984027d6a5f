using System;
using System.Windows;
using System.Windows.Data;

namespace AutoCAD.Extensions.UI.Converters {

	/// <summary>
	/// Single-Condition Converter that takes an boolean condition and returns a Visibility
	/// value of "Visible" or "Collapsed" depending on the condition
	/// </summary>
	public abstract class SingleVisibilityConverter : VisibilityConverter, IValueConverter {

		/// <summary>
		/// Returns the raw condition; Convert applies Reverse and Collapse on top, so overrides
		/// must not invert it themselves.
		/// </summary>
		protected abstract bool isTrue(object value, object parameter=null);

		/// <inheritdoc/>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			// Comparing with Reverse flips the result: true with Reverse unset, or false with
			// Reverse set, shows the element.
			if (isTrue(value, parameter) != Reverse) {
				return Visibility.Visible;
			} else {
				// Collapse chooses between removing the element from layout and only hiding it
				// while keeping its space.
				return Collapse ? Visibility.Collapsed : Visibility.Hidden;
			}
		}

		/// <inheritdoc/>
		public abstract object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);

	}

	/// <summary>
	/// Converts a boolean condition to a Visibility value
	/// </summary>
	public class BooleanVisibilityConverter : SingleVisibilityConverter {

		/// <inheritdoc/>
		protected override bool isTrue(object value, object parameter = null) => (value as bool?) ?? false;

		/// <inheritdoc/>
		public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			// Inverse of Convert: Visible maps to true unless Reverse is set; Hidden and Collapsed
			// both map to the opposite value.
			return (Visibility)value == Visibility.Visible ? !Reverse : Reverse;
		}

	}

	/// <summary>
	/// Converts the Visibility of an object depending on if the object is null or not
	/// </summary>
	public class NullVisibilityConverter : SingleVisibilityConverter {

		/// <inheritdoc/>
		protected override bool isTrue(object value, object parameter = null) => value != null;

		/// <inheritdoc/>
		public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => Binding.DoNothing;
	}
}
