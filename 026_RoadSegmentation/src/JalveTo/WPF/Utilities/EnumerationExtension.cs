using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;

namespace JalveTo.WPF.Utilities
{
    /// <summary>
    /// Provides an enumeration of the values of a specified enum which may be used to populate a list control, for 
    /// example.
    /// <example>
    /// This is an example of how to use <see cref="EnumerationExtension"/> in XAML:
    /// <code language="XAML">
    /// <![CDATA[
    /// <ComboBox ItemsSource="{util:Enumeration util:Persons}" SelectedValuePath="Value" DisplayMemberPath="Description"/>
    /// ]]>
    /// </code>
    /// </example>
    /// </summary>
    public class EnumerationExtension : MarkupExtension
    {
        /// <summary>
        /// Set only through EnumType, which the constructor always assigns, so it is never null
        /// after construction.
        /// </summary>
        private Type? _enumType;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumerationExtension"/> class with the specified enum type.
        /// </summary>
        /// <param name="enumType">
        /// The enum type for which to provide an enumeration.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="enumType"/> is a null reference (Nothing in Visual Basic).
        /// </exception>
        public EnumerationExtension(Type enumType)
        {
            this.EnumType = enumType ?? throw new ArgumentNullException(nameof(enumType));
        }

        /// <summary>
        /// Gets or sets the enum type for which to provide an enumeration.
        /// </summary>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="value"/> is not a Type object that represents an enum.
        /// </exception>
        public Type EnumType
        {
            get { return _enumType!; }
            private set
            {
                // Assigning the same type again skips validation.
                if (_enumType == value)
                    return;

                // Nullable enums are accepted by checking their underlying type, but the type is
                // stored as given. GetEnumValues reads the values from the underlying type.
                var enumType = Nullable.GetUnderlyingType(value) ?? value;

                if (!enumType.IsEnum)
                    throw new ArgumentException("Type must be an Enum.");

                _enumType = value;
            }
        }

        /// <summary>
        /// Gets the enumeration of all possible values for the enum defined by the <see cref="EnumType"/> property. 
        /// </summary>
        /// <returns>
        /// An enumeration of the values of a specified enum which may be used to populate a list control, for example.
        /// </returns>
        public IEnumerable<EnumerationMember> GetEnumValues()
        {
            // Each value is wrapped with its enum type, so bindings can use Value and Description
            // as shown in the XAML example.
            var enumType = Nullable.GetUnderlyingType(this.EnumType) ?? this.EnumType;
            return Enum.GetValues(enumType)
                .Cast<object>()
                .Select(enumValue => new EnumerationMember(enumValue, enumType));
        }

        /// <summary>
        /// When implemented in a derived class, returns an object that is provided as the value of the target property 
        /// for this markup extension. 
        /// </summary>
        /// <param name="serviceProvider">
        /// The object that can provide services for the markup extension.
        /// </param>
        /// <returns>
        /// The object value to set on the property where the extension is applied.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // A new sequence is produced on each call, and XAML evaluates it lazily through
            // ItemsSource.
            return this.GetEnumValues();
        }
    }
}
