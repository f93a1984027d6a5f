/*
 * Converts bound values to Visibility for WPF bindings. The single-value and multi-value bases
 * each pass the test to an abstract IsTrue and XOR its result with Reverse. A true outcome gives
 * Visible, and a false one gives Collapsed or Hidden depending on Collapse. Each concrete subclass
 * supplies the test and its own back-conversion, and exposes a static Instance that XAML can
 * reference without declaring a resource.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace JalveTo.WPF.Converters
{
    public abstract class VisibilityConverter
    {
        /// <summary>
        /// Defaults to true, so a hidden element takes no layout space; set it to false to get
        /// Hidden, which keeps the element's space reserved.
        /// </summary>
        public bool Collapse { get; set; } = true;

        public bool Reverse { get; set; } = false;
    }

    public abstract class SingleVisibilityConverter : VisibilityConverter, IValueConverter
    {
        protected abstract bool IsTrue(object value, object parameter = null);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The inequality acts as XOR: with Reverse set, a false test shows the element and a
            // true test hides it.
            if (IsTrue(value, parameter) != Reverse)
                return Visibility.Visible;

            return Collapse ? Visibility.Collapsed : Visibility.Hidden;
        }

        public abstract object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class BooleanVisibilityConverter : SingleVisibilityConverter
    {
        public static BooleanVisibilityConverter Instance { get; } = new BooleanVisibilityConverter();

        protected override bool IsTrue(object value, object parameter = null)
        {
            return (value as bool?).GetValueOrDefault();
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Visible maps back to !Reverse and Collapsed or Hidden map back to Reverse, which
            // mirrors Convert; the value is cast, so it must be a Visibility.
            return ((Visibility)value) == Visibility.Visible ? !Reverse : Reverse;
        }
    }

    public class EnumVisibilityConverter : SingleVisibilityConverter
    {
        public static EnumVisibilityConverter Instance { get; } = new EnumVisibilityConverter();

        protected override bool IsTrue(object value, object parameter = null)
        {
            // Visible only when the bound value equals the converter parameter; a boxed enum's
            // Equals compares both type and value, and a null value is never visible.
            return value != null && value.Equals(parameter);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // When the target sends back true, the parameter becomes the new source value; any
            // other value returns Binding.DoNothing and leaves the source unchanged.
            return value.Equals(true) ? parameter : Binding.DoNothing;
        }
    }

    public class IntegerVisibilityConverter : SingleVisibilityConverter
    {
        public static IntegerVisibilityConverter Instance { get; } = new IntegerVisibilityConverter();

        protected override bool IsTrue(object value, object parameter = null)
        {
            if (value is int i)
            {
                // Only a positive int counts as true; zero, negatives and non-int values such as a
                // long or null are hidden.
                return i > 0;
            }
            return false;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Visible with Reverse off gives 1 and everything else gives 0, so with Reverse on the
            // result is always 0.
            return (value is Visibility v && v == Visibility.Visible && !Reverse) ? 1 : 0;
        }
    }

    public abstract class MultiVisibilityConverter : VisibilityConverter, IMultiValueConverter
    {
        protected abstract bool IsTrue(object[] values, object parameter = null);

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Uses the same XOR with Reverse as the single-value converter.
            if (IsTrue(values) != Reverse)
                return Visibility.Visible;

            return Collapse ? Visibility.Collapsed : Visibility.Hidden;
        }

        public abstract object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture);
    }

    public class BooleanAndVisibilityConverter : MultiVisibilityConverter
    {
        public static BooleanAndVisibilityConverter Instance { get; } = new BooleanAndVisibilityConverter();

        protected override bool IsTrue(object[] values, object parameter = null)
        {
            // All is true for an empty array, so no inputs means visible; a non-bool input such as
            // an unset value counts as false.
            return values.All(v => (v as bool?).GetValueOrDefault());
        }

        public override object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // No source values are produced, so this converter works only for one-way bindings.
            return null;
        }
    }
}
