using System.Collections.Generic;
using System.IO;
using NLog;

namespace SightDistances.Model.AvailableSDFile
{
    /// <summary>
    /// This file holds the class for handling text sight distance files
    /// </summary>
    public class SdFileTxt : SDFile
    {
        public const string AlignmentKey = "Alignment:";

        public const string EyePathKey = "Eye Path:";

        public const string ProfileKey = "Profile:";

        public const int SkipLines = 9;

        public static char[] WhiteSpace = { ' ' };

        public SdFileTxt(string name) : base(name)
        {
        }

        /// <summary>
        /// This method checks if the text file is a sight distance file or not
        /// </summary>
        /// <param name="unit">Project unit
        /// </param>
        /// <returns>True and the sight distance model if the file is a sight distance file, otherwise false.</returns>
        public override bool IsSightDistanceFile(string unit, out SightDistanceModel sdData)
        {
            var data = new Dictionary<double, double>();
            sdData = null;
            if (!new FileInfo(Name).Exists)
            {
                return false;
            }

            using (var sw = new StreamReader(Name))
            {
                string myStr;
                while ((myStr = sw.ReadLine()) != null)
                {
                    if (myStr.Contains(AlignmentKey) && myStr.Contains(EyePathKey) && myStr.Contains(ProfileKey))
                    {
                        // The alignment name is the text between "Alignment:" and "Profile:". The
                        // Eye Path part is required to be present but is not read.
                        var alignmentKeyIndexInMyStr = myStr.IndexOf(AlignmentKey) + AlignmentKey.Length;
                        var profileKeyIndexInMyStr = myStr.IndexOf(ProfileKey);

                        var alignmentTextLength = profileKeyIndexInMyStr - alignmentKeyIndexInMyStr;

                        var sAlignment = myStr.Substring(alignmentKeyIndexInMyStr, alignmentTextLength).Trim();

                        var sProfile = myStr.Substring(profileKeyIndexInMyStr + ProfileKey.Length).Trim();

                        // The nine lines after the header are dropped unread. This assumes a fixed
                        // block of column headings between the header and the first data row.
                        for (var i = 0; i < SkipLines; i++)
                        {
                            sw.ReadLine();
                        }

                        // Reads data rows until the first blank or whitespace-only line or end of
                        // file. A repeated station keeps its first row, as the model keeps the
                        // first value read for a station.
                        while (!string.IsNullOrWhiteSpace(myStr = sw.ReadLine()))
                        {
                            var dataArray = myStr.Split(WhiteSpace, System.StringSplitOptions.RemoveEmptyEntries);
                            var stationValue = GetStation(dataArray[0]);
                            if (data.ContainsKey(stationValue))
                            {
                                continue;
                            }

                            // A station is stored with NaN first, so a row holding only a station
                            // keeps NaN as its sight distance.
                            data.Add(stationValue, double.NaN);
                            if (dataArray.Length > 1 && !string.IsNullOrEmpty(dataArray[1]))
                            {
                                data[stationValue] = GetSightDistance(dataArray[1]);
                            }
                        }

                        // Only the first header line holding all three keys is parsed. Any later
                        // group in the file is ignored.
                        sdData = new SightDistanceModel(Name, sAlignment, sProfile, unit, data);

                        return true;
                    }
                }

                // Reached when no line holds all three keys.
                return false;
            }
        }
    }
}
