/*
 * Markup extension that supplies one EnumerationMember per value of an enum type, for example as
 * an ItemsSource in XAML. The type is checked when the extension is constructed, and a nullable
 * enum is unwrapped to its underlying enum.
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

		public Type EnumType
		{
			get
			{
				return _enumType;
			}
			private set
			{
				// Assigning the same type again skips the check.
				if (_enumType != value)
				{
					// Nullable enum types are accepted; the stored type is the underlying
					// enum type, so Enum.GetValues can list its values.
					Type type = Nullable.GetUnderlyingType(value) ?? value;
					if (!type.IsEnum)
					{
						throw new ArgumentException("Type must be an Enum.");
					}
					_enumType = type;
				}
			}
		}

		public EnumerationExtension(Type enumType)
		{
			// Null is rejected here, before the setter validates the type.
			EnumType = enumType ?? throw new ArgumentNullException("enumType");
		}

		public IEnumerable<EnumerationMember> GetEnumValues()
		{
			// The query is deferred, so each time the result is enumerated it builds new
			// EnumerationMember objects.
			return from object enumValue in (IEnumerable)Enum.GetValues(EnumType)
				select new EnumerationMember(enumValue, EnumType);
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return GetEnumValues();
		}
	}
}
