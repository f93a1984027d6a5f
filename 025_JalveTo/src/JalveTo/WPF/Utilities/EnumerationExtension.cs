using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;

namespace JalveTo.WPF.Utilities
{
    /// <summary>
    /// Obtains the hierarchical values of an <see cref="Enum"/> object.
    /// </summary>
    /// <remarks>
    /// This extension can be particularly useful in enabling a source to type of an Enum for bindings,
    /// and retrieving Enum descriptions (i.e. <see cref="DescriptionAttribute"/>) instead of their values.
    /// <para></para>
    /// Use this type of extension in order to prevent recurring wrapper classes that are only intended to extend the type of Enum in a View allowing the description to be displayed over the value
    /// e.g.
    /// <code language="cs">
    /// public class MyEnumWrapper
    /// {
    ///     [Description("Medium")]
    ///     Medium
    /// }
    /// </code>
    /// In Xaml this type of extension is sometimes paired with a <see cref="BooleanToVisibilityConverter"/> or a <see cref="VisibilityConverter"/>
    /// in order to show/hide the associated element.
    ///
    /// To enable visibility via value equals pass the appropriate Enum values to <see cref="ComboBox.SelectedItem"/> (i.e. <code language="cs">selectedItem.Value.Equals(Size.Medium))</code>
    /// and <see cref="VisibilityConverter.Parameter"/> (i.e. <code language="cs">ConverterParameter="{x:Static conv:Visibility.Visible}"</code>).
    /// <para></para>
    /// <example>
    /// The following example illustrates how this type can be used with a <see cref="ComboBox"/> to bind the source to an Enum's values and descriptions.
    /// <code language="xml">
    /// &lt;ComboBox Background="Blue" FontSize="16" Margin="0 5" SelectedIndex="0" ItemsSource="{Binding Source={utilities:EnumerationExtension {x:Type sys:MyEnum}}}" DisplayMemberPath="Description"&gt;
    ///     &lt;ComboBox.ItemTemplate&gt;
    ///         &lt;DataTemplate DataType="{x:Type sys:MyEnum}"&gt;
    ///             &lt;StackPanel&gt;
    ///                 &lt;TextBlock Text="{Binding Name}" FontSize="16" /&gt;
    ///                 &lt;TextBlock Text="{Binding Description}" FontSize="16" /&gt;
    ///             &lt;/StackPanel&gt;
    ///         &lt;/DataTemplate&gt;
    ///     &lt;/ComboBox.ItemTemplate&gt;
    /// &lt;/ComboBox&gt;
    /// </code>
    /// The following example illustrates how this type can be used with a <see cref="BooleanToVisibilityConverter"/> to ensure
    /// an element's visibility only becomes visible when the selected item equals a specific enumeration value.
    /// <code language="xml">
    /// &lt;Viewbox Visibility="{Binding SelectedItem,
    ///                         ElementName=ComboBoxElement,
    ///                         Mode=OneWay,
    ///                         Converter={conv:VisibilityConverter},
    ///                         ConverterParameter={x:Static conv:Visibility.Visible}}"&gt;
    /// </code>
    /// </example>
    /// </remarks>
    public class EnumerationExtension : MarkupExtension
    {
        private Type _enumType;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumerationExtension"/> class.
        /// </summary>
        public EnumerationExtension(Type enumType)
        {
            // A null type is rejected; the setter also requires an enum, or a nullable enum.
            EnumType = enumType ?? throw new ArgumentNullException(nameof(enumType));
        }

        /// <summary>
        /// Gets or sets the Enum type which retrieves the enumerated values of the object.
        /// </summary>
        public Type EnumType
        {
            get => _enumType;

            private set
            {
                // Setting the same type again does nothing.
                if (_enumType == value)
                    return;

                // A nullable enum type passes the check, and the type stored is its underlying enum
                // type.
                var enumType = Nullable.GetUnderlyingType(value) ?? value;
                if (enumType.IsEnum is false)
                    throw new ArgumentException($"Type must be an {nameof(Enum)}.");

                _enumType = enumType;
            }
        }

        /// <summary>
        /// Gets an enumerable object with all the enumerated <see cref="Enum"/> values as readonly <see cref="EnumerationMember"/> 's
        /// for exposure to any data source.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<EnumerationMember> GetEnumValues() => Enum.GetValues(EnumType).Cast<object>().Select(enumValue => new EnumerationMember(enumValue, EnumType));

        /// <summary>
        /// Returns the source as <see cref="IEnumerable{T}"/> of type <see cref="EnumerationMember"/>
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public override object ProvideValue(IServiceProvider serviceProvider) => GetEnumValues();
    }

    /// <summary>
    /// Obtains visible information of a native <see cref="Enum"/> value.
    /// </summary>
    /// <remarks>
    /// This class takes an object (i.e. <see cref="Enum"/> value) along with its type (i.e. <see cref="Type"/>) to retrieve
    /// its associated <see cref="Value"/>, <see cref="Description"/>, and <see cref="Name"/>.
    /// This class can be used to preserve Enum values and hide any associated view information.
    /// <para></para>
    /// This class attempts to retrieve the first available description of the Enum's values in the following hieararchy:
    /// <list type="number">
    ///     <item>
    ///         <see cref="DisplayAttribute.GetDescription"/>
    ///     </item>
    ///     <item>
    ///         <see cref="DescriptionAttribute.Description"/>
    ///     </item>
    ///     <item>
    ///         <see cref="Enum.ToString()"/>
    ///     </item>
    /// </list>
    /// Obtain a <see cref="EnumerationMember"/> instance via a <see cref="EnumerationExtension"/>.
    /// <example>
    /// The following example illustrates usage of this class via the <see cref="EnumerationExtension"/>.
    /// <code language="xml">
    /// &lt;ComboBox Background="Blue" FontSize="16" Margin="0 5" SelectedIndex="0" ItemsSource="{Binding Source={utilities:EnumerationExtension {x:Type sys:Enum}}}" DisplayMemberPath="Description"&gt;
    ///     &lt;ComboBox.ItemTemplate&gt;
    ///         &lt;DataTemplate DataType="{x:Type sys:Enum}"&gt;
    ///             &lt;StackPanel&gt;
    ///                 &lt;TextBlock Text="{Binding Name}" FontSize="16" /&gt;
    ///                 &lt;TextBlock Text="{Binding Description}" FontSize="16" /&gt;
    ///             &lt;/StackPanel&gt;
    ///         &lt;/DataTemplate&gt;
    ///     &lt;/ComboBox.ItemTemplate&gt;
    /// &lt;/ComboBox&gt;
    /// </code>
    /// </example>
    /// </remarks>
    public class EnumerationMember
    {
        /// <summary>
        /// Gets or sets the native description of <see cref="Value"/>.
        /// </summary>
        /// <remarks>
        /// This property is now an alias for <see cref="Name"/> and should not be used.
        /// </remarks>
        [Obsolete("Use Name property instead.")]
        public string Description { get; set; }

        /// <summary>
        /// Gets the native name of <see cref="Value"/> with preference given to <see cref="DisplayAttribute"/>.
        /// </summary>
        /// <remarks>
        /// This property is retrieved using the hierarchy described above in the class description. The retrieved description
        /// is assigned to <see cref="Name"/>.
        /// </remarks>
        public string Name { get; set; }

        /// <summary>
        /// Gets the native Enum value to be displayed.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Initializes a new instance of <see cref="EnumerationMember"/>.
        /// </summary>
        /// <param name="enumValue">The value of an <see cref="Enum"/>.</param>
        /// <param name="enumType">The type of an <see cref="Enum"/>.</param>
        /// <exception cref="ArgumentException"></exception>
        public EnumerationMember(object enumValue, Type enumType)
        {
            // Unlike EnumType, this check rejects a nullable enum type, because IsEnum is false
            // for it.
            if (enumType.IsEnum is false)
                throw new ArgumentException("enumType must be Enum", nameof(enumType));

            Value = enumValue;

            // The first value that is not null wins: the display name, then the display
            // description, then the description attribute, and finally the enum value's own name.
            var description = TryGetDisplayName(enumValue, enumType) ?? TryGetDisplayDescription(enumValue, enumType) ?? TryGetDescription(enumValue, enumType) ?? enumValue.ToString();

            var name = description;
            // Description and Name are given the same text.
            Description = description;
            Name = name;
        }

        /// <summary>
        /// GetField finds nothing for a value that matches no named member, such as a combined
        /// flags value, and the call then fails.
        /// </summary>
        private static string TryGetDescription(object enumValue, Type enumType) => enumType.GetField(enumValue.ToString()).GetCustomAttribute<DescriptionAttribute>(false)?.Description;

        private static string TryGetDisplayDescription(object enumValue, Type enumType) => enumType.GetField(enumValue.ToString()).GetCustomAttribute<DisplayAttribute>(false)?.GetDescription();

        private static string TryGetDisplayName(object enumValue, Type enumType) => enumType.GetField(enumValue.ToString()).GetCustomAttribute<DisplayAttribute>(false)?.GetName();

        /// <summary>
        /// Returns the string representation of <see cref="Value"/>, not the <see cref="string"/> representation of this class.
        /// </summary>
        /// <returns></returns>
        public override string ToString() => Value.ToString();
    }
}
