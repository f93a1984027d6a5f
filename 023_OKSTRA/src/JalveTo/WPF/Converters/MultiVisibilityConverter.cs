/*
 * Base for multi-binding visibility converters. Derived classes supply the test over all values,
 * and this class turns the result into a Visibility.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JalveTo.WPF.Converters
{
    public abstract class MultiVisibilityConverter : VisibilityConverter, IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding's parameter is not passed on, so IsTrue always receives null. The result
            // is XORed with Reverse: true with Reverse off gives Visible.
            if (IsTrue(values, null) != Reverse)
                return Visibility.Visible;

            // A failed test collapses the element by default. With Collapse off, the element is
            // hidden and still keeps its layout space.
            return Collapse ? Visibility.Collapsed : Visibility.Hidden;
        }

        protected abstract bool IsTrue(object[] values, object parameter = null);

        public abstract object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture);

        #endregion
    }
}
