/*
 * Wraps a double as a length whose text form follows the active Civil document's ambient distance
 * settings. Precision, unit and unit symbol are read from those settings on every access, so
 * formatting and parsing need an open active document and reflect setting changes at once. Every
 * ToString overload funnels into the three-argument one, and each TryParse funnels into the
 * matching Parse. Arithmetic, comparison and the implicit double conversions act on Value alone,
 * with no unit check.
 */
using System;
using System.Globalization;
using Autodesk.Aec.DatabaseServices;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.Settings;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.Settings;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;

// ReSharper disable CheckNamespace

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    /// <summary>
    /// The attribute lets TypeDescriptor-based code, such as a property grid, find
    /// DistanceConverter and convert between Distance and double.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(DistanceConverter))]    
    public struct Distance : IComparable<Distance>, IFormattable
    {
        /// <summary>
        /// Builds a custom format with one required integer digit and exactly Precision decimals;
        /// with precision 3 it is "#########0.000", so 2.5 prints as "2.500" and 0.25 as "0.250".
        /// </summary>
        public static string FormatString => $"#########0.{new string('0', Settings.Precision.Value)}";
        /// <summary>
        /// Resolved through CivilApplication.ActiveDocument on each read, so it reflects the
        /// drawing that is active at call time, not the one active when the value was created.
        /// </summary>
        public static SettingsAmbient.SettingsDistance Settings => CivilApplication.ActiveDocument.Settings.DrawingSettings.AmbientSettings.Distance;
        public static LinearUnitType Unit => Settings.Unit.Value;
        public static string UnitSymbol => Unit.GetUnitSymbol();

        public double Value { get; set; }

        /// <summary>
        /// NaN marks an empty value: ToString then returns an empty string with no unit.
        /// </summary>
        public bool IsNan => double.IsNaN(Value);
        
        public Distance(double value)
        {
            Value = value;
        }

        public static implicit operator Distance(double value)
        {
            return new Distance(value);
        }
        public static implicit operator double(Distance value)
        {
            return value.Value;
        }

        /// <summary>
        /// Uses double.CompareTo, which sorts NaN before every number and treats two NaNs as equal,
        /// whereas the == operator below reports NaN unequal to itself.
        /// </summary>
        public int CompareTo(Distance other)
        {
            return Value.CompareTo(other.Value);
        }
        public static Distance Parse(string s)
        {
            // Splits on single spaces: the first token is the number, a second token, if present,
            // must equal UnitSymbol, and any further tokens are ignored. So "12.5" and "12.5"
            // followed by a space and UnitSymbol both give 12.5, a different symbol raises
            // ArgumentException, and an empty string reaches double.Parse and raises
            // FormatException.
            string[] numberAndUnit = s.Split(' ');
            if (numberAndUnit.Length > 1 && numberAndUnit[1] != UnitSymbol)
            {
                throw new ArgumentException($"Expected unit '{UnitSymbol}'.");
            }
            // The number is read with the ambient distance NumberFormatInfo, not with the caller's
            // culture.
            return new Distance(double.Parse(numberAndUnit[0], Settings.GetNumberFormatInfo()));
        }
        public static Distance Parse(string s, NumberStyles style, IFormatProvider provider)
        {
            string[] numberAndUnit = s.Split(' ');
            if(numberAndUnit.Length > 1 && numberAndUnit[1] != UnitSymbol)
            {
                throw new ArgumentException($"Expected unit '{UnitSymbol}'.");
            }
            // Unlike the one-argument overload, the number is read with the caller's style and
            // provider, without the ambient distance settings.
            return new Distance(double.Parse(numberAndUnit[0], style, provider));
        }
        public override string ToString()
        {
            return ToString(FormatString, NumberFormatInfo.CurrentInfo, true);
        }
        public string ToString(bool addUnit)
        {
            return ToString(FormatString, NumberFormatInfo.CurrentInfo, addUnit);
        }
        public string ToString(string format, bool addUnit = true)
        {
            return ToString(format, NumberFormatInfo.CurrentInfo, addUnit);
        }
        public string ToString(IFormatProvider formatProvider, bool addUnit = true)
        {
            return ToString(FormatString, formatProvider, addUnit);
        }
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return ToString(format, formatProvider, true);
        }
        public string ToString(string format, IFormatProvider formatProvider, bool addUnit)
        {
            if (IsNan)
            {
                return string.Empty;
            }
            NumberFormatInfo numberFormatInfo = 
                Settings.GetNumberFormatInfo(NumberFormatInfo.GetInstance(formatProvider));
            // The unit follows after one space, so precision 3 and Value 2.5 give "2.500", a
            // space, then UnitSymbol.
            return Value.ToString(format, numberFormatInfo) + (addUnit ? " " + UnitSymbol : "");
        }
        public static bool TryParse(string s, out Distance result)
        {
            // Only FormatException becomes a false result with 0; the ArgumentException thrown for
            // a wrong unit still reaches the caller.
            try
            {
                result = Parse(s);
                return true;
            }
            catch (FormatException)
            {
                result = 0;
                return false;
            }
        }
        public static bool TryParse(string s, NumberStyles style, IFormatProvider provider, out Distance result)
        {
            try
            {
                result = Parse(s, style, provider);
                return true;
            }
            catch (FormatException)
            {
                result = 0;
                return false;
            }
        }
        public static Distance operator +(Distance left, Distance right)
        {
            // left is a by-value copy of the caller's struct, so changing its Value here leaves
            // the caller's variable unchanged.
            left.Value += right.Value;
            return left;
        }
        public static Distance operator -(Distance left, Distance right)
        {
            left.Value -= right.Value;
            return left;
        }
        public static bool operator >(Distance left, Distance right)
        {
            return left.Value > right.Value;
        }
        public static bool operator >=(Distance left, Distance right)
        {
            return left.Value >= right.Value;
        }
        public static bool operator <(Distance left, Distance right)
        {
            return left.Value < right.Value;
        }
        public static bool operator <=(Distance left, Distance right)
        {
            return left.Value <= right.Value;
        }
        public static bool operator ==(Distance left, Distance right)
        {
            return left.Value == right.Value;
        }
        public static bool operator !=(Distance left, Distance right)
        {
            return left.Value != right.Value;
        }
    }
}
