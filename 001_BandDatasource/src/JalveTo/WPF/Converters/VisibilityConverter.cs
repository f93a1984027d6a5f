/*
 * Maps bound values to WPF Visibility. Each concrete converter decides whether a value counts as
 * true, and the base class flips that result when Reverse is set. A false result becomes
 * Collapsed, or Hidden when Collapse is false. Single-value converters test one bound value; the
 * multi-value variant tests an array, for example showing an element only when every bound bool is
 * true. Each concrete converter offers a static Instance for x:Static use.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace JalveTo.WPF.Converters
{
    public abstract class VisibilityConverter
    {
        public bool Reverse { get; set; }
        public bool Collapse { get; set; } = true;
    }

    public abstract class SingleVisibilityConverter : VisibilityConverter, IValueConverter
    {
        protected abstract bool IsTrue(object value, object parameter = null);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Example: Reverse true and IsTrue false gives false != true, so the result is
            // Visible; with both false it gives Collapsed under the default Collapse.
            return IsTrue(value, parameter) != Reverse ? Visibility.Visible : Collapse ? Visibility.Collapsed : (object)Visibility.Hidden;
        }

        public abstract object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class BooleanVisibilityConverter : SingleVisibilityConverter
    {
        public static BooleanVisibilityConverter Instance { get; } = new BooleanVisibilityConverter();

        protected override bool IsTrue(object value, object parameter = null)
        {
            return (value as bool?) == true;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects a Visibility value; anything else fails the cast. Visible maps back to
            // !Reverse.
            return (Visibility)value == Visibility.Visible ? !Reverse : Reverse;
        }
    }

    public class EnumVisibilityConverter : SingleVisibilityConverter
    {
        public static EnumVisibilityConverter Instance { get; } = new EnumVisibilityConverter();

        protected override bool IsTrue(object value, object parameter = null)
        {
            // Visible when the bound value equals the converter parameter, such as an enum member;
            // a null value is never visible.
            return value != null && value.Equals(parameter);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A boxed true maps back to the parameter; any other value returns Binding.DoNothing
            // and leaves the source unchanged.
            if (value.Equals((object)true))
                return parameter;

            return Binding.DoNothing;
        }
    }

    public class IntegerVisibilityConverter : SingleVisibilityConverter
    {
        public static IntegerVisibilityConverter Instance { get; } = new IntegerVisibilityConverter();

        protected override bool IsTrue(object value, object parameter = null)
        {
            // Only a boxed int above zero counts; zero, negatives, longs and strings do not.
            return value is int intValue && intValue > 0;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Gives 1 only for Visible with Reverse false; every other case gives 0.
            return value is Visibility visibility && visibility == Visibility.Visible && !Reverse ? 1 : 0;
        }
    }

    public abstract class MultiVisibilityConverter : VisibilityConverter, IMultiValueConverter
    {
        protected abstract bool IsTrue(object[] values, object parameter = null);

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return IsTrue(values) != Reverse ? Visibility.Visible : Collapse ? Visibility.Collapsed : (object)Visibility.Hidden;
        }

        public abstract object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture);
    }

    public class BooleanAndVisibilityConverter : MultiVisibilityConverter
    {
        public static BooleanAndVisibilityConverter Instance { get; } = new BooleanAndVisibilityConverter();

        protected override bool IsTrue(object[] values, object parameter = null)
        {
            // All is true for an empty array, so no bound values counts as visible unless Reverse
            // is set.
            return values.All(v => (v as bool?) == true);
        }

        public override object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }


}
