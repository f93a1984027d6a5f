/*
 * An Entity Framework Core context over a SQLite file at DbPath, holding the states and their
 * meanings as two sets.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;

namespace OKSTRA.Model.SettingsDataBase
{
    /// <summary>The settings database (SQLite): the states' catalogues and their mappings.</summary>
    public class SettingsContext : DbContext
    {
        public string DbPath { get; }

        public DbSet<StateData> States { get; set; }
        public DbSet<SettingData> FachData { get; set; }

        public SettingsContext(string dbPath)
        {
            DbPath = dbPath;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder options)
            => options.UseSqlite("Data Source=" + DbPath);

        /// <summary>
        /// Sorted by state name, then high and low version; ToList runs the query at once.
        /// </summary>
        public IEnumerable<StateData> GetSortedStatesData() => States.OrderBy(s => s.StateName).ThenBy(s => s.VersionHigh).ThenBy(s => s.VersionLow).ToList();
    }
}
