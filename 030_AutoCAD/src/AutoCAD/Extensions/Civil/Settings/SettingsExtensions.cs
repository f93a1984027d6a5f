using System.Globalization;
using Autodesk.Civil;
using Autodesk.Civil.Settings;

namespace AutoCAD.Extensions.Civil.Settings;

/// <summary>
/// Number formats and unit symbols from the drawing's ambient settings.
/// </summary>
public static class SettingsExtensions
{
  /// <summary>
  /// A copy of the given number format (the current culture's when none is given) with the decimal places,
  /// the decimal character and the digit grouping character of the setting.
  /// </summary>
  public static NumberFormatInfo GetNumberFormatInfo(this SettingsAmbient.SettingsFormatNumber settings, NumberFormatInfo numberFormatInfo = null)
  {
    var result = (NumberFormatInfo)(numberFormatInfo ?? NumberFormatInfo.CurrentInfo).Clone();
    result.NumberDecimalDigits = settings.Precision.Value;
    result.NumberDecimalSeparator = settings.DecimalCharacter.Value;
    result.NumberGroupSeparator = settings.DigitGroupingCharacter.Value;
    return result;
  }

  /// <summary>
  /// A format string with the number format's decimal places, grouped when it has a group separator.
  /// </summary>
  public static string GetFormatString(this NumberFormatInfo numberFormatInfo)
  {
    string decimals = numberFormatInfo.NumberDecimalDigits > 0 ? "." + new string('0', numberFormatInfo.NumberDecimalDigits) : string.Empty;
    return (string.IsNullOrEmpty(numberFormatInfo.NumberGroupSeparator) ? "0" : "#,##0") + decimals;
  }

  public static string GetUnitSymbol(this LinearUnitType unit)
  {
    switch (unit)
    {
      case LinearUnitType.Millimeter: return "mm";
      case LinearUnitType.Centimeter: return "cm";
      case LinearUnitType.Kilometer: return "km";
      case LinearUnitType.Foot: return "ft";
      case LinearUnitType.Inch: return "in";
      case LinearUnitType.Mile: return "mi";
      default: return "m";
    }
  }

  public static string GetUnitSymbol(this GradeFormatType format)
  {
    switch (format)
    {
      case GradeFormatType.Percent: return "%";
      case GradeFormatType.Prom: return "‰";
      default: return string.Empty;
    }
  }
}
