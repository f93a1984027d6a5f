using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AutoCAD.Extensions.UI.Converters
{
	/// <summary>
	/// Converter that checks an condition for visibility.
	/// </summary>
	public abstract class SingleVisibilityConverter : VisibilityConverter, IValueConverter
	{
		/// <summary>
		/// Converts (a boolean) to (true) visibility!
		/// </summary>
		/// <param name="value">A boolean.</param>
		/// <param name="targetType">(Not used).</param>
		/// <param name="parameter">(Not yet used).</param>
		/// <param name="culture">(Not used).</param>
		/// <returns >A (boolean) converted to (visibility).</returns >
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Reverse flips the result by XOR: with Reverse set, a true condition hides the
			// element and a false one shows it.
			var toTrue = isTrue(value, parameter) != Reverse;
			// When hidden, Collapse decides whether the element still reserves layout space
			// (Hidden) or gives it up (Collapsed).
			return toTrue ? Visibility.Visible : (Collapse ? Visibility.Collapsed : Visibility.Hidden);
		}

		/// <summary>
		/// Derived converters decide what counts as true; parameter defaults to null and neither
		/// shown override reads it.
		/// </summary>
		protected abstract bool isTrue(object value, object parameter = null);

		/// <summary>
		/// Converts (visibility) back to (a boolean).
		/// </summary>
		/// <param name="value">The (visibility).</param>
		/// <param name="targetType">(Not used).</param>
		/// <param name="parameter">(Not yet used).</param>
		/// <param name="culture">(Not used).</param>
		/// <returns >(Not used).</returns >
		public abstract object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
	}
}
