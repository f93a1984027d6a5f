/*
 * Maps bound values to booleans or to Visibility for WPF bindings. Single-value converters derive
 * from SingleVisibilityConverter, which turns an IsTrue test into a Visibility; Reverse flips the
 * test and Collapse chooses Collapsed over Hidden. The multi-value base does the same over an
 * array of values. Each concrete converter supplies its own test and ConvertBack, and most expose
 * a shared Instance.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows;

namespace JalveTo.WPF.Converters
{
    public class InverseBooleanConverter : IValueConverter
    {
        public static InverseBooleanConverter Instance { get; } = new InverseBooleanConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value gives null instead of a boolean; both directions apply the
            // same negation, so a round trip returns the input.
            return (value as bool?).HasValue ? !(bool)value : (bool?)null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as bool?).HasValue ? !(bool)value : (bool?)null;
        }
    }

    public abstract class BooleanConverter
    {
        public bool Reverse { get; set; }
    }

    public class NullBooleanConverter : BooleanConverter, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True for any non-null value; Reverse flips it, so with Reverse set a null value
            // gives true.
            return (value != null) ^ Reverse;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and non-bool values count as false; when the result after Reverse is true a new
            // placeholder object is returned, otherwise null.
            return (value as bool?).GetValueOrDefault() ^ Reverse ? new object() : null;
        }
    }

    public abstract class VisibilityConverter
    {
        /// <summary>
        /// Defaults to true, so a false test collapses the element unless this is cleared to get
        /// Hidden.
        /// </summary>
        public bool Collapse { get; set; } = true;

        public bool Reverse { get; set; }
    }

    public abstract class SingleVisibilityConverter : VisibilityConverter, IValueConverter
    {
        protected abstract bool IsTrue(object value, object parameter = null);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Example: IsTrue false with Reverse true gives Visible; IsTrue false with Reverse
            // false and Collapse false gives Hidden.
            return IsTrue(value, parameter) != Reverse ? Visibility.Visible : Collapse ? Visibility.Collapsed : Visibility.Hidden;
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
            // Visible maps back to !Reverse, and Collapsed or Hidden maps to Reverse; a value that
            // is not a Visibility fails the cast.
            return (Visibility)value == Visibility.Visible ? !Reverse : (object)Reverse;
        }
    }

    public class EnumVisibilityConverter : SingleVisibilityConverter
    {
        public static EnumVisibilityConverter Instance { get; } = new EnumVisibilityConverter();

        protected override bool IsTrue(object value, object parameter = null)
        {
            // Visible only when the bound value equals the converter parameter, e.g. an enum
            // member passed as ConverterParameter.
            return value != null && value.Equals(parameter);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a value equal to true writes the parameter back; anything else leaves the
            // source unchanged via Binding.DoNothing.
            return value.Equals(true) ? parameter : Binding.DoNothing;
        }
    }

    public class IntegerVisibilityConverter : SingleVisibilityConverter
    {
        public static IntegerVisibilityConverter Instance { get; } = new IntegerVisibilityConverter();

        protected override bool IsTrue(object value, object parameter = null)
        {
            // Zero, negative numbers and non-int values count as false.
            return value is int val && val > 0;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Reverse only suppresses the 1: a Visible value with Reverse set still gives 0.
            return value is Visibility visibility && visibility == Visibility.Visible && !Reverse ? 1 : 0;
        }
    }

    public abstract class MultiVisibilityConverter : VisibilityConverter, IMultiValueConverter
    {
        protected abstract bool IsTrue(object[] values, object parameter = null);

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return IsTrue(values) != Reverse ? Visibility.Visible : Collapse ? Visibility.Collapsed : Visibility.Hidden;
        }

        public abstract object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture);
    }

    public class BooleanAndVisibilityConverter : MultiVisibilityConverter
    {
        public static BooleanAndVisibilityConverter Instance { get; } = new BooleanAndVisibilityConverter();

        protected override bool IsTrue(object[] values, object parameter = null)
        {
            // Non-bool or null entries count as false; an empty array gives true because All holds
            // when there are no elements.
            return values.All(v => (v as bool?).GetValueOrDefault());
        }

        public override object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Returns null, so a two-way binding pushes nothing back to the sources.
            return null;
        }
    }
}
