/*
 * Gathers the superelevation of every alignment in the working database for export, and defines
 * the row layout of a superelevation CSV. GetSuperelevationInformation reads each alignment's
 * critical stations and turns the slope of every cross-segment type into a list of station and
 * percent values per lane. It appends an ExportableSuperelevation to ListofSuperelevations only
 * when at least one lane has data. SuperElevationCSV is a plain record: its CsvHelper attributes
 * give the column headers, and its constructor fills every column with a zero default.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using OKSTRA.Model.Export;
using OKSTRA.Model.Import;
using System;
using System.Linq;

namespace OKSTRA.Model.CivilHelper
{
    public partial class SuperelevationHelper
    {
        #region Export

        /// <summary>
        /// Returns nothing; its results go into ListofSuperelevations, which this method only
        /// appends to. Calling it twice without that list being cleared adds each alignment twice.
        /// </summary>
        public static void GetSuperelevationInformation(Transaction ta)
        {
            foreach (var alignmentId in HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Alignment>())
            {
                var alignment = (Alignment)ta.GetObject(alignmentId, OpenMode.ForRead);

                // An alignment is skipped whether its critical-station collection is null or
                // empty.
                if (alignment.SuperelevationCriticalStations == null || alignment.SuperelevationCriticalStations.Count == 0)
                {
                    //No SE found
                    continue;
                }
                var SuperelevationToBeAdded = new ExportableSuperelevation(alignmentId)
                {
                    AlignmentName = alignment.Name,
                    StartStation = alignment.StartingStation,
                    EndStation = alignment.EndingStation,

                    AllAlignments = AllAlignments
                };
                // This axis entry, with Spur number 0 and no slope data, is always added first.
                // That is why the check at the end requires more than one entry.
                var offsetAligmentAchse = new OffsetAlignmentData()
                {
                    SpurName = SpurMapping.Achselage.ToString(),
                    OkstraSpurNumber = 0,
                    SpurC3D = SpurMapping.Achselage
                };

                SuperelevationToBeAdded.OffsetAlignmentData.Add(offsetAligmentAchse);

                foreach (SuperelevationCrossSegmentType type in Enum.GetValues(typeof(SuperelevationCrossSegmentType)))
                {
                    // Pairs the segment type with the SpurMapping member of the same name, whose
                    // integer value becomes the OKSTRA Spur number. First throws
                    // InvalidOperationException if no SpurMapping member has that name.
                    var TypeToMap = Helpers.ExtensionMethods.extensionMethods.GetEnumValues<SpurMapping>().First(t => t.ToString() == type.ToString());
                    var ToBeAddedoffsetAligment = new OffsetAlignmentData()
                    {
                        SpurName = TypeToMap.ToString(),
                        OkstraSpurNumber = (int)TypeToMap,
                        SpurC3D = TypeToMap
                    };
                    foreach (var item in alignment.SuperelevationCriticalStations)
                    {
                        try
                        {
                            var SpurIdent = type;
                            // Slopes are read as ratios and stored in percent, so -0.025 becomes
                            // -2.5. A station whose slope cannot be read for this segment throws
                            // and is skipped, so a lane may have fewer entries than there are
                            // critical stations.
                            var Slop = item.GetSlope(SpurIdent);
                            var toBeaddedSEData = new SEData()
                            {
                                Station = item.Station,
                                Slope = Slop * 100,
                            };
                            ToBeAddedoffsetAligment.SuperElevationData.Add(toBeaddedSEData);
                        }
                        catch(Exception ex) { }

                    }
                    // Sorted by station because the values are collected in the order of the
                    // critical-station collection.
                    ToBeAddedoffsetAligment.SuperElevationData = ToBeAddedoffsetAligment.SuperElevationData.OrderBy(s => s.Station).ToList();

                    // A segment type with no readable slopes is dropped rather than exported as an
                    // empty lane.
                    if (ToBeAddedoffsetAligment.SuperElevationData.Count > 0)
                    {
                        SuperelevationToBeAdded.OffsetAlignmentData.Add(ToBeAddedoffsetAligment);
                    }

                }
                // More than one entry means at least one lane besides the axis, so an alignment
                // whose slope reads all failed is not exported.
                if (SuperelevationToBeAdded.OffsetAlignmentData.Count > 1)
                {
                    ListofSuperelevations.Add(SuperelevationToBeAdded);
                }

            }
        }

        #endregion Export

    }

    /// <summary>
    /// Every column is a string, so values are written as already formatted text under the header
    /// named in each Name attribute.
    /// </summary>
    public class SuperElevationCSV
    {
        [CsvHelper.Configuration.Attributes.Name("Superelevation Region")]
        public string SuperelevationRegion { set; get; }
        [CsvHelper.Configuration.Attributes.Name("Station")]
        public string Station { set; get; }
        [CsvHelper.Configuration.Attributes.Name("Description")]
        public string Description { set; get; }
        [CsvHelper.Configuration.Attributes.Name("Smoothing Curve Length")]
        public string SmoothingCurveLength { set; get; }

        [CsvHelper.Configuration.Attributes.Name("Left Outside Shoulder")]
        public string LeftOutShoulderCrossSlope { set; get; }
        [CsvHelper.Configuration.Attributes.Name("Left Outside Lane")]
        public string LeftOutLaneCrossSlope { set; get; }
        [CsvHelper.Configuration.Attributes.Name("Left Inside Lane")]
        public string LeftInLaneCrossSlope { set; get; }
        [CsvHelper.Configuration.Attributes.Name("Left Inside Shoulder")]
        public string LeftInShoulderCrossSlope { set; get; }
        [CsvHelper.Configuration.Attributes.Name("Right Outside Shoulder")]
        public string RightOutShoulderCrossSlope { set; get; }
        [CsvHelper.Configuration.Attributes.Name("Right Outside Lane")]
        public string RightOutLaneCrossSlope { set; get; }
        [CsvHelper.Configuration.Attributes.Name("Right Inside Lane")]
        public string RightInLaneCrossSlope { set; get; }
        [CsvHelper.Configuration.Attributes.Name("Right Inside Shoulder")]
        public string RightInShoulderCrossSlope { set; get; }

        public SuperElevationCSV()
        {
            SuperelevationRegion = "";
            Station = "0m";
            Description = "";
            SmoothingCurveLength = "0.00";

            // With the invariant culture, format "p" renders 0.0 as "0.00 %"; removing the space
            // gives "0.00%", the default for every slope column.
            LeftOutShoulderCrossSlope = 0.0.ToString("p", System.Globalization.CultureInfo.InvariantCulture).Replace(" ", "");
            LeftOutLaneCrossSlope = 0.0.ToString("p", System.Globalization.CultureInfo.InvariantCulture).Replace(" ", "");
            LeftInLaneCrossSlope = 0.0.ToString("p", System.Globalization.CultureInfo.InvariantCulture).Replace(" ", "");
            LeftInShoulderCrossSlope = 0.0.ToString("p", System.Globalization.CultureInfo.InvariantCulture).Replace(" ", "");
            RightOutShoulderCrossSlope = 0.0.ToString("p", System.Globalization.CultureInfo.InvariantCulture).Replace(" ", "");
            RightOutLaneCrossSlope = 0.0.ToString("p", System.Globalization.CultureInfo.InvariantCulture).Replace(" ", "");
            RightInLaneCrossSlope = 0.0.ToString("p", System.Globalization.CultureInfo.InvariantCulture).Replace(" ", "");
            RightInShoulderCrossSlope = 0.0.ToString("p", System.Globalization.CultureInfo.InvariantCulture).Replace(" ", "");
        }
    }

}
