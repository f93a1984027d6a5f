/*
 * Reads a comma-separated sight-distance export. It scans lines up to the first blank one for a
 * header naming the alignment and profile, and discards the three lines after that header. It then
 * reads station and sight-distance pairs until the next blank line or the end of the file, and
 * wraps them in a SightDistanceModel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SightDistances.Properties;

namespace SightDistances.Model.AvailableSDFile
{
    public class SDFileCsv : SDFile
    {
        public SDFileCsv(string name) : base(name) { }

        public static char[] Comma = { ',' };

        public const string AlignmentKey = "Alignment,";

        public const string EyePathKey = "EyePath ";

        public const string ProfileKey = "Profile,";

        public const int SkipLines = 3;

        public override bool IsSightDistanceFile(string unit, out SightDistanceModel sdData)
        {
            var dic = new Dictionary<double, double>();
            sdData = null;
            var info = new FileInfo(Name);
            if (!info.Exists)
            {
                return false;
            }
            using (StreamReader reader = new StreamReader(Name))
            {
                string csvLine;
                // A blank line before any header ends the search and rejects the file.
                while (!String.IsNullOrWhiteSpace(csvLine = reader.ReadLine()))
                {
                    if (csvLine.Contains(AlignmentKey) && csvLine.Contains(EyePathKey) && csvLine.Contains(ProfileKey))
                    {
                        // Names are taken by position. For example,
                        // "Alignment,Main,Profile,Design,EyePath 1" gives Main and Design, so the
                        // header needs at least four fields.
                        string[] header = csvLine.Split(Comma);
                        var alignmentName = header[1].Trim();
                        var profileName = header[3].Trim();
                        for (int i = 0; i < SkipLines; i++)
                        {
                            reader.ReadLine();
                        }
                        while (!String.IsNullOrWhiteSpace(csvLine = reader.ReadLine()))
                        {
                            var fields = csvLine.Split(Comma);
                            var station = GetStation(fields[0]);
                            // A repeated station keeps its first row, as the model keeps the first
                            // value read for a station.
                            if (dic.ContainsKey(station))
                            {
                                continue;
                            }
                            // Each station is entered as NaN first, so a row with no
                            // sight-distance column, or an empty one, keeps NaN.
                            dic.Add(
                                    station,
                                    Double.NaN);
                            var s = fields.Length > 1 ? fields[1] : null;
                            if (!String.IsNullOrEmpty(s))
                            {
                                dic[station] = GetSightDistance(s);
                            }
                        }
                        sdData = new SightDistanceModel(Name, alignmentName, profileName, unit, dic);
                        // Only the first matching header is read; any later block in the file is
                        // ignored.
                        return true;
                    }
                }
                return false;

            }
        }
    }
}
