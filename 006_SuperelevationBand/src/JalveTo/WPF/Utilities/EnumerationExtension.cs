/*
 * XAML markup extension that turns an enum type into a sequence of EnumerationMember items, one
 * per value, in the order Enum.GetValues returns them. It is suited to binding list sources such
 * as ItemsSource.
 */
using System;
using System.Collections;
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
            if (enumType is null) throw new ArgumentNullException(nameof(enumType));
            EnumType = enumType;
        }

        public Type EnumType
        {
            get { return _enumType; }
            private set
            {
                if (_enumType == value) return;
                // A nullable enum passes the check, and its plain enum type is stored, since
                // Enum.GetValues needs it.
                if (!(Nullable.GetUnderlyingType(value) ?? value).IsEnum) throw new ArgumentException("Type must be an Enum.");
                _enumType = Nullable.GetUnderlyingType(value) ?? value;
            }
        }

        /// <summary>
        /// This is a lazy LINQ query, so each enumeration builds fresh EnumerationMember objects.
        /// </summary>
        public IEnumerable<EnumerationMember> GetEnumValues()
            => Enum.GetValues(EnumType).Cast<object>().Select(enumValue => new EnumerationMember(enumValue, EnumType));

        /// <summary>
        /// The service provider is ignored, so every target context receives the same kind of
        /// sequence.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
            => GetEnumValues();
    }
}
