/*
 * Wraps a double as a slope ratio and prints it according to the active Civil document's ambient
 * grade settings, scaling the stored ratio for the Percent, Decimal or Prom display form. Format,
 * precision and unit symbol are read from the active document on each use, so formatting needs an
 * open document. All ToString overloads funnel into the three-argument one; unlike the distance
 * and station types there is no parsing, no conversion back to double and no equality operator.
 */
using System;
using System.Globalization;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.Settings;
using AutoCAD.Extensions.Civil.Settings;
// ReSharper disable CheckNamespace

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    public struct Grade : IComparable<Grade>, IFormattable
    {
        public static SettingsAmbient.SettingsGrade Settings
        {
            get
            {
                return CivilApplication.ActiveDocument.Settings.DrawingSettings.AmbientSettings.Grade;
            }
        }
        /// <summary>
        /// With precision 2 this is "##0.00", so a stored 0.025 shown in Percent form prints as
        /// "2.50".
        /// </summary>
        public static string FormatString => $"##0.{new string('0', Settings.Precision.Value)}";

        public double Value { get; set; }

        /// <summary>
        /// Instance members that still read global settings, so two Grades with different Values
        /// share the same format and symbol.
        /// </summary>
        public GradeFormatType GradeFormat => Settings.Format.Value;
        public string UnitSymbol => GradeFormat.GetUnitSymbol();

        public bool IsNan => double.IsNaN(Value);

        public Grade(double value)
        {
            Value = value;
        }

        public static implicit operator Grade(double value)
        {
            return new Grade(value);
        }

        public int CompareTo(Grade other)
        {
            return Value.CompareTo(other.Value);
        }
        public override string ToString()
        {
            return ToString(FormatString, NumberFormatInfo.CurrentInfo);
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
            // NaN returns an empty string before any unit is added.
            if(IsNan)
            {
                return string.Empty;
            }
            NumberFormatInfo numberFormatInfo =
                Settings.GetNumberFormatInfo(NumberFormatInfo.GetInstance(formatProvider));
            string? resultString;
            // Value keeps the raw ratio; only the printed number is scaled. For 0.025 with
            // "##0.00", Percent gives "2.50" and Prom gives "25.00".
            switch (GradeFormat)
            {
                case GradeFormatType.Percent:
                    resultString = (Value * 100d).ToString(format, numberFormatInfo);
                    break;
                case GradeFormatType.Decimal:
                    resultString = Value.ToString(format, numberFormatInfo);
                    break;
                case GradeFormatType.Prom:
                    resultString = (Value * 1000).ToString(format, numberFormatInfo);
                    break;
                // An unknown format yields an empty number, but the unit symbol is still appended
                // when addUnit is true.
                default:
                    resultString = string.Empty;
                    break;
            }
            if(addUnit)
            {
                resultString += $" {UnitSymbol}";
            }
            return resultString;
        }
        public static Grade operator +(Grade left, Grade right)
        {
            // left is a by-value copy, so the caller's operand is not modified.
            left.Value += right.Value;
            return left;
        }
        public static Grade operator -(Grade left, Grade right)
        {
            left.Value -= right.Value;
            return left;
        }
        public static bool operator >(Grade left, Grade right)
        {
            return left.Value > right.Value;
        }
        public static bool operator >=(Grade left, Grade right)
        {
            return left.Value >= right.Value;
        }
        public static bool operator <(Grade left, Grade right)
        {
            return left.Value < right.Value;
        }
        public static bool operator <=(Grade left, Grade right)
        {
            return left.Value <= right.Value;
        }
    }
}
