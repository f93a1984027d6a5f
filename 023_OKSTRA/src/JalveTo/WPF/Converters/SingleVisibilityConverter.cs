/*
 * Base for single-binding visibility converters. Derived classes supply IsTrue, and this class
 * maps its result, XORed with Reverse, to Visible, Collapsed or Hidden.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JalveTo.WPF.Converters
{
    public abstract class SingleVisibilityConverter : VisibilityConverter, IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike the multi-value base, the converter parameter is passed through to IsTrue.
            if (IsTrue(value, parameter) != Reverse)
                return Visibility.Visible;

            // Collapsed removes the element from layout, and Hidden keeps its space. Collapse
            // defaults to true.
            return Collapse ? Visibility.Collapsed : Visibility.Hidden;
        }

        protected abstract bool IsTrue(object value, object parameter = null);

        public abstract object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);

        #endregion
    }
}
