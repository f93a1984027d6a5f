namespace OkstraExport.Helper
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;

    using OKSTRA.Model.OklabiHelper;

    /// <summary>
    /// The states whose OKSTRA feature catalogue (Fachbedeutungsliste) is installed.
    /// </summary>
    public static class OKLABIHelper
    {
        /// <summary>
        /// One state per catalogue file "fb-&lt;State&gt;-&lt;high&gt;&lt;low&gt;.csv" in the "fbliste" folder
        /// that BundesLand reads its catalogue from, ordered by name; none without the folder.
        /// </summary>
        public static IEnumerable<BundesLand> GetAllStates()
        {
            var folder = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(typeof(BundesLand).Assembly.Location), "fbliste"));
            if (!folder.Exists)
                return [];
            return folder.GetFiles("fb-*.csv")
                .Select(f => Regex.Match(f.Name, @"^fb-(.+)-(\d)(\d+)\.csv$", RegexOptions.IgnoreCase))
                .Where(m => m.Success)
                .Select(m => new BundesLand(m.Groups[1].Value, int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value)))
                .OrderBy(s => s.Name)
                .ToList();
        }
    }
}
