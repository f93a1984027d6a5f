/*
 * Fills the settings context from the catalogue CSV files, creating a state per file name when
 * none exists yet and adding the meanings it lacks. Each file name gives the state's name and its
 * two version numbers. The creator type decides which files count and whether existing meanings
 * are removed first. All changes are saved together at the end.
 */
using OKSTRA.Model.OklabiHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace OKSTRA.Model.SettingsDataBase
{
    /// <summary>
    /// Fills the settings database from the catalogue files beside the assembly
    /// (fbliste/fb-State-HighLow.csv): New adds every state, Update adds the meanings the selected
    /// state's catalogue has gained (mappings kept), Reset rebuilds the selected state (all states
    /// when none is selected) without mappings.
    /// </summary>
    public class DataBaseSeeder
    {
        public DataBaseSeeder(SettingsContext context, DBCreatorType type, StateData? selectedState)
        {
            string folder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!, "fbliste");
            // A missing folder yields no files, but SaveChanges still runs.
            var files = Directory.Exists(folder) ? Directory.GetFiles(folder, "fb-*.csv") : new string[0];
            foreach (var file in files)
            {
                // One digit for the high version and the rest for the low one: "fb-Bayern-24"
                // gives Bayern, 2, 4, and "fb-Bayern-210" gives Bayern, 2, 10.
                var match = Regex.Match(Path.GetFileNameWithoutExtension(file), @"^fb-(.+)-(\d)(\d+)$");
                if (!match.Success)
                    continue;
                var land = new BundesLand(match.Groups[1].Value, int.Parse(match.Groups[2].Value), int.Parse(match.Groups[3].Value));
                var state = context.States.FirstOrDefault(s => s.StateName == land.StateName && s.VersionHigh == land.VersionHigh && s.VersionLow == land.VersionLow);
                // For Update and Reset with a selected state, every file except that state's own
                // name and version is skipped; New, or no selected state, takes every file.
                if (type != DBCreatorType.New && selectedState != null && state?.Id != selectedState.Id)
                    continue;
                var rows = ReadCatalogue(file);
                // A catalogue with no usable rows creates no state.
                if (rows.Count == 0)
                    continue;
                if (state == null)
                {
                    state = new StateData { Name = land.StateName, StateName = land.StateName, VersionHigh = land.VersionHigh, VersionLow = land.VersionLow };
                    context.States.Add(state);
                }
                // A state created just above still has Id 0, so it gets no existing meanings.
                var existing = context.FachData.Where(f => f.StateDataId == state.Id && state.Id != 0).ToList();
                if (type == DBCreatorType.Reset)
                {
                    context.FachData.RemoveRange(existing);
                    existing.Clear();
                }
                foreach (var row in rows)
                {
                    // A meaning is skipped when one with the same Fachbedeutung and data type is
                    // already stored for the state.
                    if (existing.Any(f => f.Fachbedeutung == row.Fachbedeutung && f.DataType == row.GetFachDataType()))
                        continue;
                    state.FachData.Add(new SettingData { Fachbedeutung = row.Fachbedeutung, Description = row.Bezeichnung, Name = row.Name, DataType = row.GetFachDataType() });
                }
            }
            context.SaveChanges();
        }

        /// <summary>The rows of a catalogue file (ISO-8859-1, ";"-separated, columns Fachbedeutung, Bezeichnung, Symbolart).</summary>
        private static List<CSVDATA> ReadCatalogue(string file)
        {
            var lines = File.ReadAllLines(file, Encoding.GetEncoding("ISO-8859-1"));
            if (lines.Length == 0)
                return new List<CSVDATA>();
            var header = lines[0].Split(';').ToList();
            // Columns are found by header text, so their order in the file does not matter.
            int fach = header.FindIndex(h => h.Contains("Fachbedeutung")), bez = header.FindIndex(h => h.Contains("Bezeichnung")), art = header.FindIndex(h => h.Contains("Symbolart"));
            // Rows with too few fields to reach the highest of the three column indexes are
            // dropped.
            return lines.Skip(1).Select(l => l.Split(';')).Where(f => f.Length > Math.Max(fach, Math.Max(bez, art)))
                .Select(f => new CSVDATA { Fachbedeutung = f[fach], Bezeichnung = f[bez], Symbolart = f[art], Name = f[bez] + "; " + f[fach] })
                .ToList();
        }
    }
}
