/*
 * Finds and parses sight-distance files for the active drawing. GetSDData hands one path to three
 * parser subclasses in turn and returns the first model a parser accepts, or null. LookupDirectory
 * runs GetSDData over every .txt and .xml file in the saved drawing's folder and keeps the models
 * that parse. The protected helpers GetStation and GetSightDistance, and the public
 * ConvertToDouble, turn station and distance texts into numbers for the subclasses;
 * SightDistanceModel also reuses ConvertToDouble.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using SightDistances.Properties;

namespace SightDistances.Model.AvailableSDFile
{
    public abstract class SDFile
    {
        public readonly string Name;

        /// <summary>
        /// Starts as an empty sequence rather than null, so callers can enumerate it before any
        /// lookup.
        /// </summary>
        public IEnumerable<SightDistanceModel> Data;

        public const int RInt = 3;

        public const string ExtensionMessage = "Sichtweitendatei (*.txt;*xml)|*.txt;*xml|Alle Dateien (*.*)|*.*";

        /// <summary>
        /// Reads Name as this subclass's format. On success it returns true with the parsed model
        /// in sdData, otherwise false.
        /// </summary>
        public abstract bool IsSightDistanceFile(string unit, out SightDistanceModel sdData);

        public SDFile(string name)
        {
            Name = name;
            Data = Enumerable.Empty<SightDistanceModel>();
        }

        public static SightDistanceModel GetSDData(
        string name,
        string unit)
        {
            // The first parser that accepts the file wins, so a file matching several formats is
            // read by the earliest.
            if (new SdFileTxt(name).IsSightDistanceFile(unit, out var sdData))
            {
                return sdData;
            }

            if (new SDFileCsv(name).IsSightDistanceFile(unit, out sdData))
            {
                return sdData;
            }

            if (new SDFileXml(name).IsSightDistanceFile(unit, out sdData))
            {
                return sdData;
            }

            return null;
        }
        public static IEnumerable<SightDistanceModel> LookupDirectory(string unit)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            // An unsaved drawing has no folder to search, so nothing is returned.
            if (!doc.IsNamedDrawing)
            {
                return Enumerable.Empty<SightDistanceModel>();
            }

            // Extensions are matched case-insensitively. Each candidate still goes through all
            // parsers, so CSV-style content in a .txt file can be read by SDFileCsv.
            var files = Directory.GetFiles(Path.GetDirectoryName(doc.Name)).Where(f => ExtensionFilter.Any(e => Path.GetExtension(f).Equals(e, StringComparison.OrdinalIgnoreCase)));
            var models = new List<SightDistanceModel>();
            foreach (string file in files)
            {
                var model = GetSDData(file, unit);
                if (model != null)
                {
                    models.Add(model);
                }
            }

            return models;
        }

        public void SetSightDistanceData(string unit)
        {
            // Fills Data from the whole folder; the file in Name plays no part.
            Data = LookupDirectory(unit);
        }

        public static string[] ExtensionFilter = new[] { ".txt", ".xml" };

        public virtual void SetArrays(
        ref ProfileView pv,
        ref Point3d[] ptsV,
        ref Point3d[] ptsR,
        double dProfileView_Start,
        double dProfileView_End)
        { }

        public virtual void GenerateStations(ref List<double> dStations)
        { }

        protected static double GetStation(string station)
        {
            var result = 0.0;
            var colonIndex = 0;
            var sign = 1;
            var plus = station.IndexOf("+");
            // Separators are checked in the order +, -, _, space, each by its first occurrence.
            // colonIndex points just past the one found, or stays 0 when none is present.
            if (plus >= 0)
            {
                colonIndex = plus + 1;
            }
            else
            {
                var minus = station.IndexOf("-");
                if (minus >= 0)
                {
                    sign = -1;
                    colonIndex = minus + 1;
                }
                else
                {
                    var underscore = station.IndexOf("_");
                    if (underscore >= 0)
                    {
                        colonIndex = underscore + 1;
                    }
                    else
                    {
                        var space = station.IndexOf(" ");
                        if (space >= 0)
                        {
                            colonIndex = space + 1;
                        }
                    }
                }
            }

            var stationIndex = station.IndexOf(".");
            // IndexOf gives -1 for an absent symbol, so Max picks whichever unit text occurs last.
            // With none found, the check below fails and the station is 0.
            var sectionIndex = Math.Max(station.IndexOf(Resources.SymbolMeter), Math.Max(station.IndexOf(Resources.TxtFeet), station.IndexOf(Resources.SymbolFeet)));
            if (stationIndex < 0)
            {
                // Without a '.', the scaling runs up to the unit symbol, so "1+234" followed by
                // the unit scales the prefix by 10^3.
                stationIndex = sectionIndex;
            }

            if (sectionIndex - colonIndex > 0)
            {
                // A parse failure is swallowed, so the result keeps whatever was assigned before
                // the failure, or 0.
                try
                {
                    var section = station.Substring(colonIndex, sectionIndex - colonIndex);
                    if (section.Length > 0)
                    {
                        result = ConvertToDouble(section);
                    }

                    // With no separator, the whole text before the unit is the station; a
                    // separator at index 0 leaves no prefix.
                    if (colonIndex > 1)
                    {
                        var meter = station.Substring(0, colonIndex - 1);
                        if (meter.Length > 0)
                        {
                            // Example: "1+234.5" followed by the unit symbol gives colonIndex 2,
                            // stationIndex 5 and section 234.5, so 1 × 10^3 + 234.5 = 1234.5. With
                            // '-' instead, the section is subtracted: 1000 − 234.5 = 765.5.
                            result = ConvertToDouble(meter) * Math.Pow(10, stationIndex - colonIndex) + sign * result;
                        }
                    }
                }
                catch
                {
                    // ignored
                }
            }

            return Math.Round(result, RInt);
        }

        /// <summary>
        /// Returns the number written before the last-placed unit symbol. With no symbol, a symbol
        /// at index 0, or unparsable digits, it returns 0.
        /// </summary>
        protected static double GetSightDistance(string sSichtweite)
        {
            var result = 0.0;
            var index = Math.Max(
                                 sSichtweite.IndexOf(Resources.SymbolMeter),
                                 Math.Max(
                                          sSichtweite.IndexOf(Resources.SymbolFeet),
                                          sSichtweite.IndexOf(Resources.TxtFeet)));
            if (index > 0)
            {
                var s = sSichtweite.Substring(0, index);
                if (s.Length > 0)
                {
                    try
                    {
                        result = ConvertToDouble(s);
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Null gives 0. An Exception is thrown only when all three parse attempts fail.
        /// </summary>
        public static double ConvertToDouble(string s)

        {
            char systemSpecificSeparator =
            System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalSeparator[0];
            double value = 0;

            try
            {
                if (s != null)
                {
                    // Comma-free text is read with invariant culture, so "12.5" gives 12.5
                    // everywhere. Otherwise both '.' and ',' become the current culture's currency
                    // decimal separator before a current-culture parse.
                    if (!s.Contains(","))
                        value = double.Parse(
                        s,
                        System.Globalization.CultureInfo.InvariantCulture);
                    else
                        value = double.Parse(s.Replace(".", systemSpecificSeparator.ToString()).Replace(
                            ",",
                            systemSpecificSeparator.ToString())); //Kommas werden je nach System ersetzt
                }
            }
            catch
            {
                try
                {
                    value = double.Parse(s);
                }
                catch
                {
                    try
                    {
                        // The last attempt swaps commas and dots through ';': "1.234,5" becomes
                        // "1,234.5", which the invariant parse reads as 1234.5, taking the comma
                        // as a group separator.
                        value = double.Parse(
                        s.Replace(",", ";").Replace(".", ",").Replace(";", "."),
                        System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        throw new Exception("Wrong string-to-double format");
                    }
                }
            }

            return value;
        }
    }
}
