/*
 * A XAML markup extension that yields one EnumerationMember for each value of an enum type, with
 * nullable enums unwrapped first. Each member pairs the boxed value with display text, taken in
 * turn from the DisplayAttribute name, the DisplayAttribute description, the DescriptionAttribute,
 * and finally the enum name. ProvideValue returns a deferred query, so the member objects are
 * created again each time the result is enumerated.
 */
using System;
using System.Collections;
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
        public EnumerationExtension(Type enumType)
        {
            // Null is rejected here, before the setter's validation runs.
            EnumType = enumType ?? throw new ArgumentNullException(nameof(enumType));
        }

        public Type EnumType
        {
            get => _enumType;
            private set
            {
                // Assigning the same type again skips validation.
                if (_enumType == value)
                    return;

                // A Nullable<T> of an enum, such as typeof(MyEnum?), passes this check, but the
                // nullable type itself is what gets stored.
                var enumType = Nullable.GetUnderlyingType(value) ?? value;

                if (!enumType.IsEnum)
                    throw new ArgumentException("Type must be an Enum.");

                _enumType = value;
            }
        }

        private Type _enumType;

        public IEnumerable<EnumerationMember> GetEnumValues()
        {
            // Unwrapped again because EnumType may hold the nullable form.
            var enumType = Nullable.GetUnderlyingType(EnumType) ?? EnumType;
            // The query is deferred: each enumeration builds new EnumerationMember objects, so
            // members taken from two enumerations are never reference-equal.
            return
                from object enumValue in Enum.GetValues(enumType)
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

        /// <summary>
        /// The enumType passed in must already be unwrapped, because IsEnum is false for
        /// Nullable&lt;T&gt;.
        /// </summary>
        public EnumerationMember(object enumValue, Type enumType)
        {
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("enumType must be Enum", nameof(enumType));
            }

            Value = enumValue;

            // Order of lookup:
            // System.ComponentModel.DataAnnotations.DisplayAttribute.GetName()
            // System.ComponentModel.DataAnnotations.DisplayAttribute.GetDescription()
            // System.ComponentModel.DescriptionAttribute
            // enum name
            string description
                = TryGetDisplayName(enumValue, enumType)
                ?? TryGetDisplayDescription(enumValue, enumType)
                ?? TryGetDescription(enumValue, enumType)
                ?? enumValue.ToString();
            // Both properties receive the same resolved text.
            Description = description;
            Name = description;
        }

        private static string TryGetDescription(object enumValue, Type enumType)
        {
            // The values come from Enum.GetValues, so each ToString result names a declared field
            // whose attributes can be read.
            var memberInfo = enumType.GetField(enumValue.ToString());
            return memberInfo.GetCustomAttribute<DescriptionAttribute>(false)
                    ?.Description;
        }

        private static string TryGetDisplayDescription(object enumValue, Type enumType)
        {
            var memberInfo = enumType.GetField(enumValue.ToString());
            // Returns null when the DisplayAttribute sets no Description, which lets the lookup
            // fall through to the next source.
            return memberInfo.GetCustomAttribute<DisplayAttribute>(false)
                    ?.GetDescription();
        }

        private static string TryGetDisplayName(object enumValue, Type enumType)
        {
            var memberInfo = enumType.GetField(enumValue.ToString());
            // Returns null when no Name is set. When a ResourceType is set, the name is read from
            // that resource instead.
            return memberInfo.GetCustomAttribute<DisplayAttribute>(false)
                    ?.GetName();
        }

        public override string ToString()
        {
            // Gives the enum's own name, not the resolved display text held in Name.
            return Value.ToString();
        }
    }
}
