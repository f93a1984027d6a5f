using System.Globalization;

namespace AutoCAD.Extensions.Civil.ApplicationServices;

/// <summary>
/// The countries the add-ins tell apart (ISO 3166 codes, as the country folders of their data are named).
/// </summary>
public enum Country
{
  Other,
  DE,
  AT,
  CH,
  GB,
  US
}

public static class ApplicationExtensions
{
  /// <summary>
  /// The country of the running application: the region of the current culture, Other when it is none of the listed.
  /// </summary>
  public static Country Country => Enum.TryParse(RegionInfo.CurrentRegion.TwoLetterISORegionName, out Country country) ? country : Country.Other;
}
