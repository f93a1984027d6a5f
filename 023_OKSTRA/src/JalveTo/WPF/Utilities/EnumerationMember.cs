/*
 * Wraps one enum value with a display label taken from its attributes, for use in lists.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace JalveTo.WPF.Utilities
{
    public class EnumerationMember
    {
        public EnumerationMember(object enumValue, Type enumType)
        {
            // A non-enum type throws before any attribute lookup.
            if (!enumType.IsEnum) throw new ArgumentException("enumType must be Enum", nameof(enumType));
            Value = enumValue;

            // Label priority: Display Name first, then Display Description, then Description
            // attribute, and finally the member name. For example, a field with only
            // [Description("Left")] gets the label Left.
            string displayName = TryGetDisplayName(enumValue, enumType)
                ?? TryGetDisplayDescription(enumValue, enumType)
                ?? TryGetDescription(enumValue, enumType)
                ?? enumValue.ToString();
            // Name and the obsolete Description always hold the same label.
            Description = displayName;
            Name = displayName;
        }

        private static string TryGetDescription(object enumValue, Type enumType)
        {
            // The field is looked up by the value's name. Passing false to GetCustomAttribute
            // skips inherited attributes.
            DescriptionAttribute attributeDescription =
                enumType.GetField(enumValue.ToString()).GetCustomAttribute<DescriptionAttribute>(false);

            return attributeDescription?.Description;
        }

        private static string TryGetDisplayDescription(object enumValue, Type enumType)
        {
            DisplayAttribute attributeDescription =
                enumType.GetField(enumValue.ToString()).GetCustomAttribute<DisplayAttribute>(false);

            // GetDescription returns null when the DisplayAttribute has no Description, so the
            // chain moves on.
            return attributeDescription?.GetDescription();
        }

        private static string TryGetDisplayName(object enumValue, Type enumType)
        {
            DisplayAttribute attributeDescription =
                enumType.GetField(enumValue.ToString()).GetCustomAttribute<DisplayAttribute>(false);

            // GetName returns null when Name is not set, so the chain moves on.
            return attributeDescription?.GetName();
        }

        [Obsolete("Use Name property instead.")]
        public string Description { get; set; }

        public string Name { get; set; }
        public object Value { get; set; }

        public override string ToString()
        {
            // Returns the raw enum value's text, not the label, so a list shown without a display
            // member path lists member names.
            return Value.ToString();
        }
    }
}
