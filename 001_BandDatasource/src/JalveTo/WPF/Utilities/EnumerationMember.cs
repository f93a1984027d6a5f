using System;
using System.Reflection;

namespace JalveTo.WPF.Utilities
{
    public class EnumerationMember
    {
        [System.Obsolete("Use Name property instead.")]
        public string Description { get; set; }

        public string Name { get; set; }

        public object Value { get; set; }

        public EnumerationMember(object enumValue, Type enumType)
        {
            // Needs the enum type itself; a Nullable wrapper fails here, which is why
            // EnumerationExtension unwraps it first.
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("enumType must be Enum", nameof(enumType));
            }

            Value = enumValue;

            // Precedence: Display name, then Display description, then Description attribute, then
            // the raw name. A flags combination or undefined value has a ToString such as "A, B"
            // or "5" that matches no field, so it falls through to that text.
            string description = TryGetDisplayName(enumValue, enumType)
                              ?? TryGetDisplayDescription(enumValue, enumType)
                              ?? TryGetDescription(enumValue, enumType)
                              ?? enumValue.ToString();

            // The same text goes to both Name and the obsolete Description.
            Name = Description = description;
        }

        private static string TryGetDescription(object enumValue, Type enumType)
        {
            return enumType.GetField(enumValue.ToString())?.GetCustomAttribute<System.ComponentModel.DescriptionAttribute>(false)?.Description;
        }

        private static string TryGetDisplayDescription(object enumValue, Type enumType)
        {
            // GetDescription and GetName give null when the attribute leaves that part unset, so
            // the chain continues past an attribute that has only the other part.
            return enumType.GetField(enumValue.ToString())?.GetCustomAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>(false)?.GetDescription();
        }

        private static string TryGetDisplayName(object enumValue, Type enumType)
        {
            return enumType.GetField(enumValue.ToString())?.GetCustomAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>(false)?.GetName();
        }

        public override string ToString()
        {
            // Returns the enum value's own name, not the display text.
            return Value.ToString();
        }

    }
}
