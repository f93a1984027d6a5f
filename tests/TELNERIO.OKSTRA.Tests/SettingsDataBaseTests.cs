/*
 * Resets the saved settings once, then checks the settings database that SettingsHelper builds in
 * an empty folder. The static constructor deletes this test assembly's Mono settings folders and
 * reads every setting of both settings classes, so each run starts from their defaults. The single
 * fact opens a database in a new temp folder. It hands the one state its own rows and then checks
 * a direct lookup and the fallback for unknown codes.
 */
using System;
using System.IO;
using System.Linq;
using OKSTRA.Model.OklabiHelper;
using OKSTRA.Model.SettingsDataBase;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TELNERIO.OKSTRA.Tests
{
    public class SettingsDataBaseTests
    {
        /// <summary>
        /// Runs once before the first test of the class, so the defaults are loaded before any test
        /// code can save a setting.
        /// </summary>
        static SettingsDataBaseTests() => ClearSavedSettings();

        /// <summary>
        /// Mono's settings provider saves the values it has not read yet as empty strings: each test run starts from the
        /// settings' defaults and reads them all before the code saves any.
        /// </summary>
        internal static void ClearSavedSettings()
        {
            // Only subfolders whose names start with the test assembly's name are removed, each
            // deleted recursively; other programs' settings stay.
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Mono development team");
            if (Directory.Exists(folder))
                foreach (var d in Directory.GetDirectories(folder, "TELNERIO.OKSTRA.Tests*"))
                    Directory.Delete(d, true);
            foreach (var name in new[] { "OKSTRA.Model.Properties.Settings", "TELNERIO.OKSTRA.UI.Properties.Settings" })
            {
                // Both settings classes are looked up by full name in SettingsHelper's assembly,
                // and their static Default instance is read through reflection.
                var type = typeof(SettingsHelper).Assembly.GetType(name);
                var settings = type.GetProperty("Default").GetValue(null);
                // Filtering on DeclaringType skips the properties inherited from the settings base
                // class; Default is skipped because it is the instance itself.
                foreach (var p in type.GetProperties().Where(p => p.DeclaringType == type && p.Name != "Default"))
                    p.GetValue(settings);
            }
        }

        /// <summary>
        /// Every call gives a fresh empty directory named with a new GUID, so no test sees a
        /// database left by another.
        /// </summary>
        internal static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "okstra-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void NewDatabase_HoldsTheStatesCatalogue_AndFallsBackToSonstiges()
        {
            var db = SettingsHelper.GetDataBase(NewFolder(), false);
            var state = db.GetSortedStatesData().Single();
            Assert.Equal("Bayern", state.Name);
            // The state gets only the rows whose StateDataId matches its Id before the lookups
            // below query it.
            state.UpdateData(db.FachData.Where(f => f.StateDataId == state.Id).ToList());

            Assert.Equal("Bordstein", state.GetSettingDataByFach("2001", FachDataType.Line).Description);
            // an unknown meaning or comparer falls back to the kind's "Sonstiges"
            Assert.Equal("2099", state.GetSettingDataByFach("9999", FachDataType.Line).Fachbedeutung);
            // Point codes fall back to their own kind's entry, 1099, just as line codes fell back
            // to 2099.
            Assert.Equal("1099", state.GetFachbedeutungByComparer("no such code", FachDataType.Point).Fachbedeutung);
        }
    }
}
