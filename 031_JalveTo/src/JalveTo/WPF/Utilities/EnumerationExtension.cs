/*
 * A XAML markup extension that turns an enum type, which may be nullable, into a sequence of
 * EnumerationMember items, one for each value, for use as an ItemsSource. Each member keeps the
 * raw value along with a display name. The name comes from the DisplayAttribute Name, then the
 * DisplayAttribute Description, then a DescriptionAttribute, and finally the value's own name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Resources;
using System.Windows.Markup;

namespace JalveTo.WPF.Utilities
{
    public class EnumerationExtension : MarkupExtension
    {
        private Type _enumType;

        public EnumerationExtension(Type enumType)
        {
            // A null type throws here, before the setter's validation runs.
            this.EnumType = enumType ?? throw new ArgumentNullException("enumType");
        }

        public Type EnumType
        {
            get { return this._enumType; }
            private set
            {
                // Setting the same type again is a no-op and skips validation.
                if (this._enumType == value)
                    return;

                // A nullable enum such as MyEnum? is accepted by checking its underlying type, but
                // the original nullable type is what gets stored.
                var enumType = Nullable.GetUnderlyingType(value) ?? value;

                if (enumType.IsEnum == false)
                    throw new ArgumentException("Type must be an Enum.");

                this._enumType = value;
            }
        }

        public IEnumerable<EnumerationMember> GetEnumValues()
        {
            // Enum.GetValues on a Nullable type throws, so the underlying enum type of a nullable
            // EnumType is used here.
            var enumType = Nullable.GetUnderlyingType(EnumType) ?? EnumType;
            // The query is lazy, so each enumeration creates fresh EnumerationMember objects;
            // ProvideValue hands this unevaluated query to the binding.
            return from object enumValue in Enum.GetValues(enumType)
                   select new EnumerationMember(enumValue, enumType);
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
            {
                throw new ArgumentException("enumType must be Enum", nameof(enumType));
            }

            Value = enumValue;
            string description;
            // For example, [Display(Name = "A")] yields "A", a field with only [Description("B")]
            // yields "B", and a field with neither yields the value's name; Name and Description
            // always end up with the same text.
            string name = description = TryGetDisplayName(enumValue, enumType)
                ?? TryGetDisplayDescription(enumValue, enumType)
                ?? TryGetDescription(enumValue, enumType)
                ?? enumValue.ToString();
            Name = name;
            Description = description;
        }

        private static string TryGetDescription(object enumValue, Type enumType)
        {
            // The field is found by the value's ToString, which names a declared field for each
            // value that Enum.GetValues returns.
            var field = enumType.GetField(enumValue.ToString());
            var attribute = field.GetCustomAttributes(false).OfType<DescriptionAttribute>().FirstOrDefault();
            return attribute?.Description;
        }

        private static string TryGetDisplayDescription(object enumValue, Type enumType)
        {
            var field = enumType.GetField(enumValue.ToString());
            var attribute = field.GetCustomAttributes(false).OfType<DisplayAttribute>().FirstOrDefault();
            // GetDescription returns null when Description is unset, so the chain moves on to the
            // DescriptionAttribute.
            return attribute?.GetDescription();
        }

        private static string TryGetDisplayName(object enumValue, Type enumType)
        {
            var field = enumType.GetField(enumValue.ToString());
            var attribute = field.GetCustomAttributes(false).OfType<DisplayAttribute>().FirstOrDefault();
            return attribute?.GetName();
        }

        public override string ToString()
        {
            // Returns the raw enum name, not the display Name.
            return this.Value.ToString();
        }
    }
}
