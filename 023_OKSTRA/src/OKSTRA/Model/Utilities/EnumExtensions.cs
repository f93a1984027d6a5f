/*
 * Adds GetDescription to any enum value by reading the DescriptionAttribute on the value's field,
 * falling back to the value's name when no such attribute or field exists.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace OKSTRA.Model.Utilities
{
    public static class EnumExtensions
    {
        /// <summary>The [Description] of an enum value, else its name.</summary>
        public static string GetDescription(this Enum value)
            => value.GetType().GetField(value.ToString())?.GetCustomAttributes(typeof(DescriptionAttribute), false)
                   .Cast<DescriptionAttribute>().FirstOrDefault()?.Description ?? value.ToString();
    }
}
