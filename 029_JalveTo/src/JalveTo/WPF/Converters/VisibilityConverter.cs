/*
 * Maps bound values to WPF Visibility. The VisibilityConverter base holds the Reverse and Collapse
 * flags. Its single-value and multi-value abstract subclasses each ask a subclass-supplied IsTrue
 * test, combine the answer with Reverse, and pick Visible or else Collapsed or Hidden. The
 * concrete converters supply tests for a boolean, equality with the converter parameter, a
 * positive integer, and all of several booleans being true, and each is reachable through a shared
 * static Instance.
 */
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace JalveTo.WPF.Converters
{
    public abstract class VisibilityConverter
    {
        /// <summary>
        /// Inverts the outcome of the IsTrue test before it is mapped to a Visibility.
        /// </summary>
        public bool Reverse { get; set; }

        // If true, sets the Visibily to Collapsed, otherwise it sets Visibility to Hidden
        public bool Collapse { get; set; } = true;
    }

    public abstract class SingleVisibilityConverter : VisibilityConverter, IValueConverter
    {
        /// <summary>
        /// Receives the converter parameter along with the bound value.
        /// </summary>
        protected abstract bool IsTrue(object value, object parameter = null);

        #region IValueConverter Implementation

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Using != as an XOR means that true with Reverse false gives Visible, while true with
            // Reverse true gives Collapsed, or Hidden when Collapse is false.
            return IsTrue(value, parameter) != Reverse
                ? Visibility.Visible
                : (Collapse ? Visibility.Collapsed : Visibility.Hidden);
        }

        public abstract object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture);
        #endregion
    }

    public class BooleanVisibilityConverter : SingleVisibilityConverter
    {
        public static BooleanVisibilityConverter Instance { get; } = new BooleanVisibilityConverter();

        protected override bool IsTrue(object value, object parameter = null)
        {
            // Null or any non-bool value counts as false, so it is hidden unless Reverse is set.
            return (value as bool?).GetValueOrDefault();
        }

        public override object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Visible maps back to !Reverse, and Hidden or Collapsed maps to Reverse, which
            // mirrors Convert.
            return ((Visibility)value) == Visibility.Visible ? !Reverse : Reverse;
        }
    }

    public class EnumVisibilityConverter : SingleVisibilityConverter
    {
        public static EnumVisibilityConverter Instance { get; } = new EnumVisibilityConverter();

        protected override bool IsTrue(object value, object parameter = null)
        {
            // The parameter is the value to match. Because Equals on a boxed enum also compares
            // its type, the parameter has to be of the same enum type as the value.
            return (value != null && value.Equals(parameter));
        }

        public override object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed true, such as a checked state, writes the parameter back to the source.
            // Anything else returns Binding.DoNothing and leaves the source as it is, and Reverse
            // plays no part here.
            return value.Equals(true) ? parameter : Binding.DoNothing;
        }
    }

    public class IntegerVisibilityConverter : SingleVisibilityConverter
    {
        public static IntegerVisibilityConverter Instance { get; } = new IntegerVisibilityConverter();

        protected override bool IsTrue(object value, object parameter = null)
        {
            // Only a boxed int counts: 3 is true, while 0, -1, a long or a string are false.
            return value is int i && i > 0;
        }

        public override object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Visible with Reverse false gives 1. Every other case, including any value at all
            // when Reverse is true, gives 0.
            return value is Visibility visibility && visibility == Visibility.Visible && !Reverse ? 1 : 0;
        }
    }

    public abstract class MultiVisibilityConverter : VisibilityConverter, IMultiValueConverter
    {
        /// <summary>
        /// Receives every value of the multi-binding in binding order.
        /// </summary>
        protected abstract bool IsTrue(object[] values, object parameter = null);

        #region IMultiValueConverter Implementation
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter parameter is not passed on, so IsTrue always sees null for it.
            return IsTrue(values) != Reverse
                ? Visibility.Visible
                : (Collapse ? Visibility.Collapsed : Visibility.Hidden);
        }

        public abstract object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture);
        #endregion
    }

    public class BooleanAndVisibilityConverter : MultiVisibilityConverter
    {
        public static BooleanAndVisibilityConverter Instance { get; } = new BooleanAndVisibilityConverter();

        protected override bool IsTrue(object[] values, object parameter = null)
        {
            // Entries that are not bools, such as unset binding values, count as false. An empty
            // array satisfies All, so it shows as Visible unless Reverse is set.
            return values.All(v => (v as bool?).GetValueOrDefault());
        }

        public override object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
