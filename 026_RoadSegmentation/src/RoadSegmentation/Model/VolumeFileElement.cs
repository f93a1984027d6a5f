/*
 * Parses a space-separated volume listing into VolumeFileElement rows. The attribute-marked fields
 * define the accepted column names, each under its own name or an AlternateName. ReadFromFile
 * looks for the first line whose tokens contain every such name and maps each field to its column.
 * It then fills one element for each data line after that. GetTypeBasedOnLayer separately
 * classifies a layer name as cut or fill through LayerDictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;

namespace RoadSegmentation.Model
{
    public class VolumeFileElement
    {
        public const char SplitChar = ' ';
        public const string SplitStr = ", ";
        #region Fields
        [IsPropertyOfSegmentedSolid(false, true)] public string Position;
        [IsPropertyOfSegmentedSolid(false, true)] public double Station;
        [IsPropertyOfSegmentedSolid(false, true)] public double Flaeche;
        [IsPropertyOfSegmentedSolid(false, true)] public double Masse;
        [IsPropertyOfSegmentedSolid(false, true)] public double Radius;
        [IsPropertyOfSegmentedSolid(false, true)] public double Ys;
        [IsPropertyOfSegmentedSolid(false, true)][AlternateName("K-FAKTOR")] public double KFactor;
        [IsPropertyOfSegmentedSolid(false, true)][AlternateName("K-MASSE")] public double KMasse;
        [IsPropertyOfSegmentedSolid(false, true)] public double GesamtMasse;
        [IsPropertyOfSegmentedSolid(false, true)] public string Value;
        #endregion
        /// <summary>
        /// Maps a result key to the words that identify it inside a layer name; GetTypeBasedOnLayer
        /// matches these case-insensitively.
        /// </summary>
        public static Dictionary<string, string[]> LayerDictionary = new()
        {
            { "Abtrag", new string[] { "Cut", "Abtrag" } },
            { "Auftrag", new string[] { "Fill", "Auftrag" } },
        };

        /// <summary>
        /// Value is excluded because it is not read from a column but built from the other fields
        /// after parsing. The attribute match is by exact type. Each field maps to its own name
        /// plus any AlternateName, e.g. KFactor to KFactor and K-FAKTOR.
        /// </summary>
        public static Dictionary<FieldInfo, string[]> GetValidFieldNames()
        {
            return typeof(VolumeFileElement).GetFields()
                            .Where(f => f.Name != "Value")
                            .Where(f => f.GetCustomAttributes().Any(a => a.GetType() == typeof(IsPropertyOfSegmentedSolid)))
                            .ToDictionary(@field => @field,
                                        @field =>
                                        {
                                            IList<string> resultList = new List<string>() { @field.Name };
                                            var alternateNameAttr = @field.GetCustomAttributes().FirstOrDefault(c => c.GetType() == typeof(AlternateName));
                                            if (alternateNameAttr != null)
                                                resultList.Add(((AlternateName)alternateNameAttr).AlternativeName);
                                            return resultList.ToArray();
                                        });
        }

        /// <summary>
        /// A header is valid only if every required field is found among its tokens, compared
        /// case-insensitively in the current culture. For each field the first of its names that
        /// appears wins, and the first matching token gives the column index.
        /// </summary>
        public static bool IsValidHeader(List<string> header, out Dictionary<FieldInfo, int> fieldPositions)
        {
            fieldPositions = new();
            foreach (var fieldKVP in GetValidFieldNames())
            {
                var headerIndex = -1;
                var validNames = fieldKVP.Value;
                foreach (var name in validNames)
                {
                    if ((headerIndex = header
                                        .FindIndex(h => string.Equals(name, h, StringComparison.CurrentCultureIgnoreCase)))
                        != -1)
                    {
                        fieldPositions.Add(fieldKVP.Key, headerIndex);
                        break;
                    }
                }

                // Missing any one field rejects the whole line at once; positions already added
                // for earlier fields stay in the out dictionary.
                if (headerIndex == -1)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The whole file is read before returning and the reader is closed on exit, because this
        /// is not an iterator; a blank path or a missing file gives an empty result.
        /// </summary>
        public static IEnumerable<VolumeFileElement> ReadFromFile(string filePath)
        {
            IEnumerable<VolumeFileElement> result = Enumerable.Empty<VolumeFileElement>();

            if (string.IsNullOrWhiteSpace(filePath)) { return result; }
            if (!File.Exists(filePath)) { return result; }

            var fieldPositions = new Dictionary<FieldInfo, int>();
            using (StreamReader sr = new(filePath))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    //Check field header
                    if (IsValidHeader(line.Split(SplitChar).Where(w => !string.IsNullOrWhiteSpace(w)).ToList(),
                                     out fieldPositions))
                    {
                        break;
                    }
                }

                if (fieldPositions.Count == 0)
                {
                    return result;
                }

                while ((line = sr.ReadLine()) != null)
                {
                    var cols = line.Split(SplitChar).Where(w => !string.IsNullOrWhiteSpace(w)).ToList();

                    // Rows too short to reach the highest mapped column are skipped; e.g. with
                    // columns mapped up to index 9, a line of 9 tokens is ignored.
                    if (fieldPositions.Values.Max() >= cols.Count)
                    {
                        continue;
                    }

                    VolumeFileElement element = new();
                    foreach (var fi in fieldPositions)
                    {
                        var stringValue = cols.ElementAt(fi.Value);

                        // Double fields take the parsed number; string fields take the token as it
                        // is.
                        if (fi.Key.FieldType == typeof(double) && double.TryParse(cols.ElementAt(fi.Value), out var doubleValue))
                        {
                            fi.Key.SetValue(element, doubleValue);
                        }
                        else
                        {
                            fi.Key.SetValue(element, stringValue);
                        }
                    }

                    // Value joins the value of every field with ", ", giving one text line for
                    // each row.
                    element.Value = string.Join(SplitStr, GetValidFieldNames().Keys.Select(k => k.GetValue(element).ToString()));

                    result = result.Append(element);
                }
            }

            return result;
        }

        public static string GetTypeBasedOnLayer(string layerName)
        {
            // Returns the key whose words occur in the lowercased layer name, e.g. "Road-CUT-3D"
            // gives Abtrag, or null when no word matches.
            return LayerDictionary.FirstOrDefault(k => k.Value.Any(v => layerName.ToLower().Contains(v.ToLower()))).Key;
        }
    }
}
