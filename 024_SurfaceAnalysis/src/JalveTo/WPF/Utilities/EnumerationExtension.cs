/*
 * Gives XAML a list of an enum's members, each paired with a display name taken from its
 * attributes. The markup extension checks the type when it is built, and ProvideValue returns
 * GetEnumValues, which wraps each value from Enum.GetValues in an EnumerationMember. A nullable
 * enum type is accepted and unwrapped before the values are read; the member class then resolves
 * its Name through a fixed chain of attribute lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;

namespace JalveTo.WPF.Utilities
{
    /// <summary>
    /// Provides the serialized values of the provided type.
    /// </summary>
    public class EnumerationExtension : MarkupExtension
    {
        private Type _enumType;

        public EnumerationExtension(Type enumType)
        {
            EnumType = enumType ?? throw new ArgumentNullException(nameof(enumType));
        }

        public Type EnumType
        {
            get { return _enumType; }
            private set
            {
                // Reassigning the current type returns early without checking it again.
                if (_enumType == value) return;

                // The check is made on the underlying type, so a nullable enum passes just as its
                // enum does, while the nullable type itself is what gets stored.
                var enumType = Nullable.GetUnderlyingType(value) ?? value;

                if(!enumType.IsEnum)
                    throw new ArgumentException("Type must be an Enum.");

                _enumType = value;
            }
        }

        public IEnumerable<EnumerationMember> GetEnumValues()
        {
            // Enum.GetValues needs the plain enum type, so a nullable enum type is unwrapped
            // first.
            var enumType = Nullable.GetUnderlyingType(EnumType) ?? EnumType;
            // Select is lazy, so the members are built again each time the result is enumerated.
            return Enum.GetValues(enumType).Cast<object>().Select(enumValue => new EnumerationMember(enumValue, enumType));
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return GetEnumValues();
        }
    }

    public class EnumerationMember
    {
        [Obsolete("Use Name property instead.")]
        public string Description { get; set; }
        public string Name { get; set; }
        public object Value { get; set; }

        public EnumerationMember(object enumValue, Type enumType)
        {
            if (!enumType.IsEnum)
                throw new ArgumentException("enumType must be Enum", "enumType");

            Value = enumValue;

            // Lookup order is Display Name, then Display Description, then Description, then the
            // member's own text; e.g. a member Low with only [Description("Low level")] gets Name
            // "Low level", and one with no attributes gets "Low".
            var name = TryGetDisplayName(enumValue, enumType)
                    ?? TryGetDisplayDescription(enumValue, enumType)
                    ?? TryGetDescription(enumValue, enumType)
                    ?? enumValue.ToString();
            // Name and Formatted Name should be the same
            string formatedName = Description = name;
            Name = formatedName;
        }

        private static string TryGetDescription(object enumValue, Type enumType)
        {
            // enumValue must be a named member, because the field is looked up by the value's
            // text; a value with no field of its own yields null, and the attribute lookup on null
            // then throws.
            var field = enumType.GetField(enumValue.ToString());
            var descriptionAttribute = (System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute));
            return descriptionAttribute?.Description;
        }

        private static string TryGetDisplayDescription(object enumValue, Type enumType)
        {
            var field = enumType.GetField(enumValue.ToString());
            var descriptionAttribute = (System.ComponentModel.DataAnnotations.DisplayAttribute)Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DataAnnotations.DisplayAttribute));
            return descriptionAttribute?.GetDescription();
        }

        private static string TryGetDisplayName(object enumValue, Type enumType)
        {
            var field = enumType.GetField(enumValue.ToString());
            var displayAttribute = (System.ComponentModel.DataAnnotations.DisplayAttribute)Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DataAnnotations.DisplayAttribute));
            return displayAttribute?.GetName();
        }

        /// <summary>
        /// Returns the raw value's text, not Name.
        /// </summary>
        public override string ToString() { return Value.ToString(); }
    }
}
