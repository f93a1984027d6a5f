/*
 * Describes a state's Fach data catalogue and loads it from a semicolon-separated CSV file. A
 * BundesLand is built either from a state name and version numbers or by parsing a text such as
 * "Nord 2.5". From either it derives its display Name and the catalogue file name.
 * CSVDATA.ReadData reads that file once and splits its rows by Symbolart into point, line, text
 * and hatch lists on the BundesLand. GetFachData then looks up an entry by Fachbedeutung, falling
 * back to the entry named Sonstiges.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.Configuration.Attributes;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;

namespace OKSTRA.Model.OklabiHelper
{
    public class BundesLand
    {
        public const string SontigesName = "Sonstiges";
        public string Name { get; set; }
        public string StateName {  get; set; }
        public int VersionHigh { get; set; }
        public int VersionLow { get; set; }
        public string FileName { get; set; }
        public List<CSVDATA> PointsData { get; set; }
        public List<CSVDATA> LineData { get; set; }
        public List<CSVDATA> TextData { get; set; }
        public List<CSVDATA> HatchData { get; set; } 
        public BundesLand(string stateName, int VH,int VL) 
        {
            StateName = stateName;
            VersionLow = VL;
            VersionHigh = VH;
            Name = StateName + " " + VersionHigh.ToString() + "." + VersionLow.ToString();
            SetFileName();
        }
        /// <summary>
        /// Splits at the last space: the part before is the state name and the part after is the
        /// version. For "Nord 2.5" the version text is "2.5", so VersionHigh is 2 from its first
        /// character and VersionLow is 5 from the third character on. Any parse error is caught and
        /// leaves the remaining properties unset.
        /// </summary>
        public BundesLand(string CustomProperty)
        {
            try
            {
                StateName = CustomProperty?.Substring(0, CustomProperty.LastIndexOf(' ')) ?? "";
                string Vs = CustomProperty?.Substring(CustomProperty.LastIndexOf(' ') + 1) ?? "";
                VersionLow = System.Convert.ToInt32(Vs?.Substring(2) ?? "0");
                VersionHigh = System.Convert.ToInt32(Vs?.Substring(0, 1) ?? "0");
                Name = StateName + " " + VersionHigh.ToString() + "." + VersionLow.ToString();
                SetFileName();
            }
            catch { }

        }
        /// <summary>
        /// Returns the first entry of the given type whose Fachbedeutung matches, else the entry
        /// whose Bezeichnung is "Sonstiges", else null. A type outside the four cases returns a new
        /// empty CSVDATA. The lists must have been filled by ReadData first.
        /// </summary>
        public CSVDATA GetFachData(string Fachbedeutung, FachDataType fachDataType)
        {
            CSVDATA fachData = new();
            switch (fachDataType)
            {
                case FachDataType.Point:
                    fachData = PointsData
                        .Where(p => p.Fachbedeutung == Fachbedeutung).FirstOrDefault()
                        ?? PointsData.Where(f => f.Bezeichnung == SontigesName).FirstOrDefault();
                    break;
                case FachDataType.Line:
                    fachData = LineData
                        .Where(p => p.Fachbedeutung == Fachbedeutung).FirstOrDefault()
                        ?? LineData.Where(f => f.Bezeichnung == SontigesName).FirstOrDefault();
                    break;
                case FachDataType.Hatch:
                    fachData = HatchData
                        .Where(p => p.Fachbedeutung == Fachbedeutung).FirstOrDefault()
                        ?? HatchData.Where(f => f.Bezeichnung == SontigesName).FirstOrDefault();
                    break;
                case FachDataType.Text:
                    fachData = TextData
                        .Where(p => p.Fachbedeutung == Fachbedeutung).FirstOrDefault()
                        ?? TextData.Where(f => f.Bezeichnung == SontigesName).FirstOrDefault();
                    break;
            }
            return fachData;
        }


        void SetFileName ()
        {
            // For StateName "Nord", VersionHigh 2 and VersionLow 5 this gives "fb-Nord-25.csv".
            FileName = "fb-" + StateName + "-" + VersionHigh.ToString() + VersionLow.ToString() + ".csv";
        }
        public override string ToString()
        {
            return StateName + " " + VersionHigh.ToString() + "." + VersionLow.ToString();
        }
    }
    public class CSVDATA
    {
        [Name("Fachbedeutung")]
        public string Fachbedeutung { get; set; }
        [Name("Bezeichnung")]
        public string Bezeichnung { get; set; }
        [Name("Symbolart")]
        public string Symbolart { get; set; }
        /// <summary>
        /// Filled by ReadData as "Bezeichnung; Fachbedeutung", the same text that ToString returns.
        /// </summary>
        public string Name { get; set; }
        public static void ReadData(BundesLand State)
        {
            // Once all four lists are set the file is not read again. A missing file returns
            // before any list is set, so a later call tries again.
            if (State.HatchData != null && State.PointsData != null && State.TextData != null && State.LineData != null)
                return;

            var config = new Configuration()
            {
                HasHeaderRecord = true,
                Delimiter = ";"
            };
            string fileDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The file is looked up in an fbliste folder next to the running assembly.
            string filePath = Path.Combine(Path.Combine(fileDirectory, "fbliste"), State.FileName);
            if (!File.Exists(filePath))
            {
                System.Windows.MessageBox.Show("Unable to Find File: " + filePath);
                return;
            }
            List<CSVDATA> allRecords = new();
            using (var reader = new StreamReader(filePath, Encoding.GetEncoding("ISO-8859-1")))
            using (var csv = new CsvReader(reader, config))
            {
                csv.Read();
                csv.ReadHeader();
                var headers = csv.Context.HeaderRecord;
                // Headers are found by substring, so a header that only contains the column name
                // still matches. These lookups sit outside the per-row try block, so a missing
                // column ends ReadData with an exception.
                string fachBedeutungHeader = headers.First(h => h.Contains("Fachbedeutung"));
                string bezeichnungHeader = headers.First(h => h.Contains("Bezeichnung"));
                string symbolartHeader = headers.First(h => h.Contains("Symbolart"));

                while (csv.Read())
                {
                    // A row that fails to read is skipped without notice.
                    try
                    {
                        var Data = new CSVDATA()
                        {
                            Fachbedeutung = csv.GetField(fachBedeutungHeader),
                            Bezeichnung = csv.GetField(bezeichnungHeader),
                            Symbolart = csv.GetField(symbolartHeader),
                        };
                        Data.Name = Data.Bezeichnung + "; " + Data.Fachbedeutung;
                        allRecords.Add(Data);


                    }
                    catch
                    { }
                }
            };
            // Rows are split by their exact Symbolart text and each list is sorted by Bezeichnung.
            // Rows with any other Symbolart are dropped.
            State.PointsData = allRecords.Where(d => d.Symbolart == "Punkt").ToList().OrderBy(d => d.Bezeichnung).ToList();
            State.LineData = allRecords.Where(d => d.Symbolart == "Linie").ToList().OrderBy(d => d.Bezeichnung).ToList();
            State.TextData = allRecords.Where(d => d.Symbolart == "Text").ToList().OrderBy(d => d.Bezeichnung).ToList();
            State.HatchData = allRecords.Where(d => d.Symbolart == "Flaeche").ToList().OrderBy(d => d.Bezeichnung).ToList();
        }
        /// <summary>
        /// Any Symbolart other than the four known values is treated as a point.
        /// </summary>
        public FachDataType GetFachDataType()
        {
            if (Symbolart == "Punkt")
                return FachDataType.Point;
            if (Symbolart == "Linie")
                return FachDataType.Line;
            if (Symbolart == "Text")
                return FachDataType.Text;
            if (Symbolart == "Flaeche")
                return FachDataType.Hatch;
            return FachDataType.Point;
        }
        public override string ToString()
        {
            return Bezeichnung + "; " + Fachbedeutung;
        }
        /// <summary>
        /// Only Fachbedeutung is compared, so two entries with different Bezeichnung or Symbolart
        /// but the same Fachbedeutung are equal.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj == null)
                return false;

            if (obj is not CSVDATA)
                return false;
            return Fachbedeutung == ((CSVDATA)obj).Fachbedeutung;
        }
        /// <summary>
        /// The hash uses Fachbedeutung alone, matching Equals. A null Fachbedeutung hashes to
        /// zero.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;

            hash ^= Fachbedeutung?.GetHashCode() ?? 0;

            return hash;
        }
    }
}
