/*
 * A XAML markup extension that turns an enum type into a sequence of EnumerationMember items, one
 * per value from Enum.GetValues, each pairing the raw value with a display text. Nullable enum
 * types are accepted and read through their underlying enum. Each member takes its text from
 * DisplayAttribute's name, then its description, then DescriptionAttribute, and finally the
 * value's own name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;

namespace JalveTo.WPF.Utilities
{
    public class EnumerationExtension : MarkupExtension
    {
        private Type _enumType;
      
        public EnumerationExtension(Type enumType)
        {
            if (enumType == null)
                throw new ArgumentNullException("enumType");

            this.EnumType = enumType;
        }
      
        public Type EnumType
        {
            // A nullable enum passes the check through its underlying type, but the type is stored
            // as given, so EnumType can stay Nullable<T>; any non-enum type throws
            // ArgumentException.
            private set
            {
                if (_enumType == value)
                    return;

                var enumType = Nullable.GetUnderlyingType(value) ?? value;

                if (enumType.IsEnum == false)
                    throw new ArgumentException("Type must be an Enum.");
              
                _enumType = value;
            }
            get { return _enumType; }
        }
      
        public IEnumerable<EnumerationMember> GetEnumValues()
        {
            // Enum.GetValues requires an enum type, so a nullable enum type is read through its
            // underlying type.
            var enumType = Nullable.GetUnderlyingType(EnumType) ?? EnumType;
            // The Select is deferred, so each enumeration of the result builds fresh
            // EnumerationMember objects.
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
            if (enumType.IsEnum == false)
                throw new ArgumentException("enumType must be Enum", "enumType");

            Value = enumValue;

            // The first non-null text wins. For example, a field whose DisplayAttribute sets only
            // Description gets null from GetName and falls through to that description, while a
            // field with no attributes shows its identifier.
            string description = TryGetDisplayName(enumValue, enumType) ?? TryGetDisplayDescription(enumValue, enumType) ?? TryGetDescription(enumValue, enumType) ?? enumValue.ToString();

            Name = description;
            Description = description;
        }

        private static string TryGetDescription(object enumValue, Type enumType)
        {
            return enumType.GetField(enumValue.ToString()).GetCustomAttribute<DescriptionAttribute>(false)?.Description;
        }

        private static string TryGetDisplayDescription(object enumValue, Type enumType)
        {
            return enumType.GetField(enumValue.ToString()).GetCustomAttribute<DisplayAttribute>(false)?.GetDescription();
        }

        private static string TryGetDisplayName(object enumValue, Type enumType)
        {
            return enumType.GetField(enumValue.ToString()).GetCustomAttribute<DisplayAttribute>(false)?.GetName();
        }

        public override string ToString()
        {
            // This returns the raw value's text, not Name, so anything that displays the member
            // through ToString shows the enum identifier rather than the display text.
            return Value.ToString();
        }
    }
}
