using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Markup;

namespace JalveTo.WPF.Utilities
{
    /// <summary>
    /// Adds an enumeration source to XAML.
    /// </summary>
    public class EnumerationExtension : MarkupExtension
    {
        private Type _enumType;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumerationExtension"/> class.
        /// </summary>
        /// <param name="enumType">Type of the enum to add to XAML.</param>
        public EnumerationExtension(Type enumType)
        {
            // Also throws ArgumentException through the setter when the type is not an enum.
            EnumType = enumType ?? throw new ArgumentNullException("enumType");
        }

        /// <summary>
        /// Gets or sets the type of the enum to make available to the <see cref="MarkupExtension"/>
        /// </summary>
        public Type EnumType
        {
            get { return this._enumType; }
            // Nullable enum types are accepted and stored as given; only the underlying type must
            // be an enum.
            private set
            {
                if (this._enumType == value)
                    return;

                Type enumType = Nullable.GetUnderlyingType(value) ?? value;
                if (!(enumType.IsEnum))
                    throw new ArgumentException("Type must be an Enum.");

                _enumType = enumType;
            }
        }

        /// <summary>
        /// Gets the members of the enum type.
        /// </summary>
        public IEnumerable<EnumerationMember> GetEnumValues()
        {
            // Enum.GetValues is given the stored EnumType, which for a Nullable enum is its
            // underlying enum type.
            return Enum.GetValues(EnumType).Cast<object>().Select(enumValue => new EnumerationMember(enumValue, EnumType));
        }

        /// <summary>
        /// The XAML source receives a lazily evaluated sequence, so a new set of members is built
        /// each time it is enumerated.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return GetEnumValues();
        }
    }

    /// <summary>
    /// Represents an enum member
    /// </summary>
    public class EnumerationMember
    {
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        [Obsolete("Use Name property instead.")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the human readable name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value of teh enum member.
        /// </summary>
        /// <value>The value.</value>
        public object Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumerationMember"/> class.
        /// </summary>
        /// <param name="enumValue">The enum value.</param>
        /// <param name="enumType">Type of the enum.</param>
        public EnumerationMember(object enumValue, Type enumType)
        {
            // Requires the exact enum type; a Nullable wrapper is rejected.
            if (!enumType.IsEnum)
                throw new ArgumentException("enumType must be Enum", nameof(enumType));
                
            Value = enumValue;
            // Name priority: Display name, then Display description, then Description attribute,
            // then the member's own name. Example: a member with only a Description attribute
            // shows that description.
            var theName =
                TryGetDisplayName(enumValue, enumType) ??
                TryGetDisplayDescription(enumValue, enumType) ??
                TryGetDescription(enumValue, enumType) ??
                enumValue.ToString();
            Name = Description = theName;
        }

        private static string TryGetDescription(object enumValue, Type enumType)
        {
            // For a value that has no named field, such as a combined flags value, GetField
            // returns null and the next line throws.
            var field = enumType.GetField(enumValue.ToString());
            var attribute = field.GetCustomAttribute<DescriptionAttribute>(false);
            return attribute?.Description;
        }

        private static string TryGetDisplayDescription(object enumValue, Type enumType)
        {
            var field = enumType.GetField(enumValue.ToString());
            var attribute = field.GetCustomAttribute<DisplayAttribute>(false);
            return attribute?.GetDescription();
        }

        private static string TryGetDisplayName(object enumValue, Type enumType)
        {
            var field = enumType.GetField(enumValue.ToString());
            var attribute = field.GetCustomAttribute<DisplayAttribute>(false);
            return attribute?.GetName();
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
