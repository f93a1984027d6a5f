/*
 * Static helpers for a Civil 3D sight-distance add-in. One group manages a resource folder named
 * after the add-in under the current profile's data directory: CopyDefaultResources goes through
 * AddResourceDirectory, which creates that folder on first use before the embedded file is written
 * into it. CreateLayerFromFile reads fixed-layout layer records from a text file and hands each
 * one to AddNewLayerAndSetCurrent. Others add stations and copy targets between corridor baseline
 * regions. The rest are small geometry, string and number conversions, several of which return a
 * fallback value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows.Data;
using Autodesk.Civil.DatabaseServices;
using System.IO;
using System.Reflection;

namespace SightDistances
{
    public static partial class Extensions
    {
        #region Constants

        public const string Resources = "Resources";
        /// <summary>
        /// Prefix for embedded resource names, so a resource "X" is looked up as
        /// "SightDistances.Resources.Default.X".
        /// </summary>
        public const string DefaultResourcesNameSpace = "SightDistances.Resources.Default";

        #endregion

        #region Fields

        /// <summary>
        /// Shared tolerance with equal point and vector tolerances of 0.00001.
        /// </summary>
        public static Tolerance Tolerance = new Tolerance(0.00001, 0.00001);

        #endregion

        #region Methods

        public static DirectoryInfo GetResourceDirectory()
        {
            // Only builds the path; the folder may not exist yet, which is why
            // AddResourceDirectory checks and creates it.
            return new DirectoryInfo(Path.Combine(AutoCAD.Extensions.UI.Runtime.Profile.Current.DataDir.FullName, AddinSightDistances.Instance.AddinName));
        }

        public static string AddResourceDirectory(this string fileName)
        {
            var directory = GetResourceDirectory();

            // Created on demand so callers can write to the returned path right away.
            if (!directory.Exists)
                directory.Create();

            return new FileInfo(Path.Combine(directory.FullName, fileName)).FullName;
        }

        public static void AddStation(double dStation, BaselineRegion oBaselineRegion)
        {
            // The rounded value also forms the name, e.g. 123.45678 becomes 123.457 and
            // "Station_123.457".
            dStation = Math.Round(dStation, 3);
            string sStationName = "Station_" + Convert.ToString(dStation);

            // Any exception from adding the station is discarded, so the caller gets no signal
            // whether the station was added.
            try
            {
                oBaselineRegion.AddStation(dStation, sStationName);
            }

            catch
            { }
        }

        /// <summary>
        /// Strips a trailing parenthesised suffix, e.g. "Design - (2)" gives "Design" and
        /// "Road-(1)" gives "Road". The markers are tried in the order " - (", "-(", "- (". Because
        /// the test is index &gt; 0, a marker at position 0 leaves the name unchanged.
        /// </summary>
        public static string ChangeNextNameBasis(string sSettingName)
        {
            string retval = sSettingName;

            if (sSettingName.Length == 0)
            {
                return retval;
            }

            try
            {
                var index = sSettingName.LastIndexOf(" - (");

                if (index > 0)
                {
                    retval = sSettingName.Substring(0, index);
                }
                else
                {
                    index = sSettingName.LastIndexOf("-(");

                    if (index > 0)
                    {
                        retval = sSettingName.Substring(0, index);
                    }
                    else
                    {
                        index = sSettingName.LastIndexOf("- (");

                        if (index > 0)
                        {
                            retval = sSettingName.Substring(0, index);
                        }
                    }
                }
            }

            catch { }

            return retval;
        }

        public static Point2d ConvertTo2D(this Point3d p) => new Point2d(p.X, p.Y);

        /// <summary>
        /// Z is always set to 0.
        /// </summary>
        public static Point3d ConvertTo3D(this Point2d p) => new Point3d(p.X, p.Y, 0);

        /// <summary>
        /// FileMode.Create overwrites any existing copy, so each call restores the embedded
        /// default; returns the full path of the written file.
        /// </summary>
        public static string CopyDefaultResources(this string resourceName)
        {
            var resourceFile = Extensions.AddResourceDirectory(resourceName);

            using (var reference = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream($@"{DefaultResourcesNameSpace}.{resourceName}"))
            using (var file = new FileStream(resourceFile, FileMode.Create, FileAccess.Write))
            {
                reference.CopyTo(file);
            }

            return resourceFile;
        }

        /// <summary>
        /// For each source target of type eType whose upper-cased assembly group name contains
        /// sDirection (an empty sDirection matches all), its target ids are appended to matching
        /// targets in the destination region. With all false, only the first matching destination
        /// target receives the ids. sDirection must be upper case to match a non-empty name.
        /// </summary>
        public static void CopySurfaceTargets(BaselineRegion oBaselineRegionOrigin, BaselineRegion oBaselineRegion, string sDirection, SubassemblyLogicalNameType eType, bool all = false)
        {
            foreach (SubassemblyTargetInfo oTargetSourceInfo in oBaselineRegionOrigin.GetTargets())
            {
                if (oTargetSourceInfo != null)
                {
                    if (oTargetSourceInfo.TargetType.Equals(eType))
                    {
                        if (oTargetSourceInfo.AssemblyGroupName.ToUpper().IndexOf(sDirection) >= 0 || sDirection.Equals(string.Empty))
                        {
                            // The destination collection is fetched again for each source target,
                            // and SetTargets writes the whole collection back after each append.
                            SubassemblyTargetInfoCollection oTargetInfos = oBaselineRegion.GetTargets();

                            foreach (SubassemblyTargetInfo oTargetInfo in oTargetInfos)
                            {
                                if (oTargetInfo != null)
                                {
                                    if (oTargetInfo.TargetType.Equals(eType))
                                    {
                                        if (oTargetInfo.AssemblyGroupName.ToUpper().IndexOf(sDirection) >= 0 || sDirection.Equals(string.Empty))
                                        {
                                            ObjectIdCollection oTargetIDs = oTargetInfo.TargetIds;

                                            foreach (ObjectId oTargetID in oTargetSourceInfo.TargetIds)
                                            {
                                                oTargetIDs.Add(oTargetID);
                                            }

                                            oTargetInfo.TargetIds = oTargetIDs;

                                            oBaselineRegion.SetTargets(oTargetInfos);

                                            if (!all)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public static IList<string> GetAllHatchPatterns()
        {
            IList<string> list = new List<string>();

            foreach (HatchRibbonItem hatch in HatchPatterns.Instance.AllPatterns)
            {
                // Each pattern is listed by its ToString text.
                list.Add(hatch.ToString());
            }

            return list;
        }

        /// <summary>
        /// Z is dropped, so this is the plan angle in radians of the vector from point1 to point2,
        /// measured from the X axis.
        /// </summary>
        public static Double GetAngleFromXAxis(Point3d point1, Point3d point2)
        {
            return point1.ConvertTo2D().GetVectorTo(point2.ConvertTo2D()).Angle;
        }

        public static IEnumerable<String> CreateLayerFromFile(string file, string layerNameOrPrefix)
        {
            // A missing path or file yields one empty string, not an empty sequence.
            if (string.IsNullOrEmpty(file)) { yield return string.Empty; yield break; }

            if (!File.Exists(file)) { yield return string.Empty; yield break; }

            using (var sr = new StreamReader(file))
            {
                string line;

                while ((line = sr.ReadLine()) != null)
                {
                    if (line.Contains(layerNameOrPrefix))
                    {
                        var layerName = line.Trim();
                        for (var i = 0; i < 5; i++) { sr.ReadLine(); }
                        var lineType = sr.ReadLine().Trim();
                        sr.ReadLine();
                        var weight = sr.ReadLine().Trim();
                        sr.ReadLine();
                        var color = sr.ReadLine().Trim();

                        // Only layers for which AddNewLayerAndSetCurrent returns true are yielded.
                        if (AddNewLayerAndSetCurrent(layerName, lineType, weight, color))
                        {
                            yield return layerName;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the list's own spelling of a case-insensitive match for currentValue, or the
        /// first value when there is no match or currentValue is empty. Returns an empty string for
        /// a null or empty list.
        /// </summary>
        public static string GetValidValue(this IEnumerable<String> values, string currentValue)
        {
            if (values == null) return string.Empty;

            //empty list
            if (values.Count() == 0) { return string.Empty; }
            //empty prompt, take first
            if (string.IsNullOrEmpty(currentValue)) { return values.FirstOrDefault(); }

            //search value from list
            var reply = values.FirstOrDefault(c => c.Equals(currentValue, StringComparison.OrdinalIgnoreCase));

            if (reply != null)
            {
                return reply;
            }
            else
            {
                return values.FirstOrDefault();
            }
        }

        /// <summary>
        /// Digits after the first underscore are an ACI index, e.g. "Color_7" gives index 7. Text
        /// without an underscore, or an empty string, gives black, while non-numeric digits make
        /// Convert.ToInt16 throw.
        /// </summary>
        public static Color GetColor(string color)
        {
            if (!string.IsNullOrEmpty(color))
            {
                var index = color.IndexOf("_");

                if (index >= 0)
                {
                    var colors = Convert.ToInt16(color.Substring(index + 1));

                    return Color.FromColorIndex(ColorMethod.ByAci, colors);
                }
            }

            return Color.FromDictionaryName("black");
        }

        public static LineWeight GetLineWeight(string weight)
        {
            // Pads to three digits to form an enum name, e.g. "25" becomes "LineWeight025". A
            // non-integer makes int.Parse throw.
            weight = "LineWeight" + int.Parse(weight).ToString("D3");

            if (Enum.TryParse(weight, out LineWeight result))
            {
                return result;
            }

            // Numbers without a matching LineWeight member fall back to the default.
            return LineWeight.ByLineWeightDefault;
        }

        /// <summary>
        /// Linear interpolation without clamping, e.g. low 10, high 20, required 15, values 100 and
        /// 200 give 100 + 5 × 100 / 10 = 150. A required value outside low–high extrapolates.
        /// </summary>
        public static double Interpolate(double low, double high, double required, double lowValue, double highValue)
        {
            // Equal bounds would divide by zero, so lowValue is returned instead.
            if (high == low)
            {
                return lowValue;
            }

            return lowValue + (((required - low) * (highValue - lowValue)) / (high - low));
        }

        public static bool IsPointOnCurve(Curve curve, Point2d point)
        {
            try
            {
                // The thrown exception is the test: the point is lifted to Z = 0 and counts as on
                // the curve only if a distance can be measured at it.
                curve.GetDistAtPoint(point.ConvertTo3D());

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Replaces every comma, e.g. "1,5" becomes "1.5".
        /// </summary>
        public static string ReplaceComma(this string str) => str.Replace(',', '.');

        #endregion
    }
}
