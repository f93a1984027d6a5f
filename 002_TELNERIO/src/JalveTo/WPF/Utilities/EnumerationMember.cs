/*
 * Wraps one enum value with a display name taken from its attributes. The name is the
 * DisplayAttribute name, else the DisplayAttribute description, else the DescriptionAttribute,
 * else the value's ToString.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace JalveTo.WPF.Utilities
{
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
				throw new ArgumentException("enumType must be Enum", "enumType");
			}
			Value = enumValue;
			// For a field marked only [Description("Left")], both Display lookups return null, so
			// Name becomes "Left".
			string name = TryGetDisplayName(enumValue, enumType) ?? TryGetDisplayDescription(enumValue, enumType) ?? TryGetDescription(enumValue, enumType) ?? enumValue.ToString();
			string text = name;
			Description = name;
			Name = text;
		}

		private static string TryGetDescription(object enumValue, Type enumType)
		{
			// enumValue must be a named member, because its ToString text is used as the field
			// name to look up.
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
			// This returns the raw value's name, not the display Name.
			return Value.ToString();
		}
	}
}
