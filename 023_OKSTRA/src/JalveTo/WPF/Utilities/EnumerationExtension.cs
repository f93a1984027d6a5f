/*
 * XAML markup extension that supplies an enum's values as EnumerationMember items, for example as
 * an ItemsSource.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Markup;

namespace JalveTo.WPF.Utilities
{
    public class EnumerationExtension : MarkupExtension
    {
        private Type _enumType;

        public EnumerationExtension(Type enumType)
        {
            // A null type throws at once, and the setter rejects a non-enum type with
            // ArgumentException.
            EnumType = enumType ?? throw new ArgumentNullException(nameof(enumType));
        }

        public Type EnumType
        {
            get { return _enumType; }
            private set
            {
                // The comparison uses the stored type, which is already unwrapped from any
                // Nullable.
                if (_enumType == value)
                    return;

                // Nullable enums are accepted: Color? passes because its underlying type is
                // checked, and that underlying type is stored.
                var enumType = Nullable.GetUnderlyingType(value) ?? value;

                if (!enumType.IsEnum)
                    throw new ArgumentException("Type must be an Enum.");

                _enumType = enumType;
            }
        }

        public IEnumerable<EnumerationMember> GetEnumValues()
        {
            // Values come in the order Enum.GetValues returns them. Select is deferred, so each
            // enumeration builds new member objects.
            return Enum
                .GetValues(EnumType)
                .Cast<Object>()
                .Select(enumValue =>
                        new EnumerationMember(enumValue, EnumType));
        }

        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            // The lazy sequence itself is returned, not a materialized list.
            return GetEnumValues();
        }
    }
}
