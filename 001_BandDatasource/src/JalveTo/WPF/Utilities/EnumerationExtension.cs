/*
 * A XAML markup extension that supplies an enum's members as EnumerationMember items, for example
 * as an ItemsSource. Nullable enum types are accepted and unwrapped to the underlying enum before
 * values are listed. The type is validated once, when the constructor sets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;

namespace JalveTo.WPF.Utilities
{
    public class EnumerationExtension : MarkupExtension
    {
        private Type _enumType;

        public EnumerationExtension(Type enumType)
        {
            EnumType = enumType ?? throw new ArgumentNullException(nameof(enumType));
        }

        public Type EnumType
        {
            get => this._enumType;
            private set
            {
                if (_enumType == value) return;

                // Unwrapping lets MyEnum? pass the check, while int? still fails; the stored type
                // keeps its nullable form.
                Type type = Nullable.GetUnderlyingType(value) ?? value;

                if (type.IsEnum == false)
                    throw new ArgumentException("Type must be an Enum.");

                _enumType = value;
            }
        }

        public IEnumerable<EnumerationMember> GetEnumValues()
        {
            Type type = Nullable.GetUnderlyingType(EnumType) ?? EnumType;
            // Deferred: members are built each time the sequence is enumerated, in the order
            // Enum.GetValues returns, which sorts by underlying value.
            return Enum.GetValues(type).Cast<object>().Select(enumValue => new EnumerationMember(enumValue, type));
        }


        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return GetEnumValues();
        }
    }
}
