/*
 * Wraps a double as a position along an alignment, parsed and printed through the active Civil
 * document's ambient station settings. The shorter Parse and TryParse overloads all end in
 * Parse(string, NumberStyles, IFormatProvider), which layers the station settings over the
 * caller's provider. Settings are read from the active document on each call. Arithmetic,
 * comparison, equality and the implicit double conversions act on Value only.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using AutoCAD.Extensions.Civil.Settings;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.Settings;

// ReSharper disable CheckNamespace

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    /// <summary>
    /// The attribute lets TypeDescriptor-based code find StationConverter and convert between
    /// Station and double.
    /// </summary>
    [TypeConverter(typeof(StationConverter))]
    public struct Station : IFormattable, IComparable<Station>
    {

        /// <summary>
        /// Permits surrounding whitespace, a leading or trailing sign, parentheses as a minus sign,
        /// a decimal point and group separators, but no exponent or currency symbol; with '.' as
        /// decimal separator both "(12.5)" and "12.5-" parse as -12.5.
        /// </summary>
        public static NumberStyles ParsingNumberStyle =>
            NumberStyles.AllowLeadingWhite |
            NumberStyles.AllowTrailingWhite |
            NumberStyles.AllowLeadingSign |
            NumberStyles.AllowTrailingSign |
            NumberStyles.AllowParentheses |
            NumberStyles.AllowDecimalPoint |
            NumberStyles.AllowThousands;


        public static SettingsAmbient.SettingsStation Settings
        {
            get
            {
                return CivilApplication.ActiveDocument.Settings.DrawingSettings.AmbientSettings.Station;
            }
        }

        public double Value { get; set; }

        public Station(double value)
        {
            Value = value;
        }

        public static implicit operator Station(double value)
        {
            return new Station(value);
        }
        public static implicit operator double(Station value)
        {
            return value.Value;
        }

        /// <summary>
        /// NaN compares below every number and equal to another NaN here, while the == operator
        /// reports NaN unequal to itself.
        /// </summary>
        public int CompareTo(Station other)
        {
            return Value.CompareTo(other.Value);
        }
        public static Station Parse(string s)
        {
            return Parse(s, ParsingNumberStyle, NumberFormatInfo.CurrentInfo);
        }
        public static Station Parse(string s, IFormatProvider formatProvider)
        {
            return Parse(s, ParsingNumberStyle, formatProvider);
        }
        public static Station Parse(string s, NumberStyles style)
        {
            return Parse(s, style, NumberFormatInfo.CurrentInfo);
        }
        public static Station Parse(string s, NumberStyles style, IFormatProvider formatProvider)
        {
            // The provider is reduced to a NumberFormatInfo and then passed through the ambient
            // station settings, so the separators used are those of the NumberFormatInfo the
            // settings return.
            NumberFormatInfo numberFormatInfo =
                Settings.GetNumberFormatInfo(NumberFormatInfo.GetInstance(formatProvider));
            // A null s throws ArgumentNullException from double.Parse; an empty or malformed one
            // throws FormatException.
            return new Station(double.Parse(s, style, numberFormatInfo));
        }
        public static bool TryParse(string s, out Station result)
        {
            // Supplies the ambient station NumberFormatInfo as the provider, which Parse then runs
            // through the station settings a second time.
            return TryParse(s, ParsingNumberStyle, Settings.GetNumberFormatInfo(), out result);
        }
        public static bool TryParse(string s, NumberStyles style, IFormatProvider provider, out Station result)
        {
            try
            {
                result = Parse(s, style, provider);
                return true;
            }
            catch (FormatException)
            {
                // Only FormatException yields false and 0; other exceptions from Parse reach the
                // caller.
                result = 0;
                return false;
            }
        }

        public override string ToString()
        {
            // The format string comes from the station settings, but the provider is null, so
            // Value.ToString uses the current culture's NumberFormatInfo.
            return ToString(Settings.GetNumberFormatInfo().GetFormatString(), default(IFormatProvider));
        }
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return Value.ToString(format, formatProvider);
        }

        public static Station operator +(Station left, Station right)
        {
            // left is a by-value copy, so the caller's operand stays unchanged.
            left.Value += right.Value;
            return left;
        }
        public static Station operator -(Station left, Station right)
        {
            left.Value -= right.Value;
            return left;
        }

        public static bool operator >(Station left, Station right)
        {
            return left.Value > right.Value;
        }
        public static bool operator >=(Station left, Station right)
        {
            return left.Value >= right.Value;
        }
        public static bool operator <(Station left, Station right)
        {
            return left.Value < right.Value;
        }
        public static bool operator <=(Station left, Station right)
        {
            return left.Value <= right.Value;
        }

        public static bool operator ==(Station left, Station right)
        {
            return left.Value == right.Value;
        }
        public static bool operator !=(Station left, Station right)
        {
            return left.Value != right.Value;
        }
    }
}
