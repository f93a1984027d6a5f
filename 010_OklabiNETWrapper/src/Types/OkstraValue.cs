/*
 * Converts attribute values to file text and back using the invariant culture, so the result does
 * not depend on the machine's locale. ToText and FromText are meant as a pair: doubles and floats
 * are written with the round-trip "R" format, booleans as "true"/"false", and dates through their
 * own text form.
 */
using System;
using System.Globalization;

namespace Oklabi.NET.Types
{
    /// <summary>Attribute values of OKSTRA objects as the text written in a file, and back.</summary>
    public static class OkstraValue
    {
        public static string ToText(object value)
        {
            switch (value)
            {
                case double d:
                    return d.ToString("R", CultureInfo.InvariantCulture);
                case float f:
                    return f.ToString("R", CultureInfo.InvariantCulture);
                case bool b:
                    return b ? "true" : "false";
                case Oklabi_NET.Datum datum:
                    return datum.ToString();
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        public static object FromText(string text, Type type)
        {
            // A nullable target such as int? is converted as int, because Convert.ChangeType
            // cannot target Nullable<T> directly.
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string))
                return text;
            if (type == typeof(Oklabi_NET.Datum))
                return Oklabi_NET.Datum.Erzeuge(text);
            // Any text other than "true" or "1", such as "yes" or "True", reads as false.
            if (type == typeof(bool))
                return text == "true" || text == "1";
            if (type.IsEnum)
                return Enum.Parse(type, text);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
