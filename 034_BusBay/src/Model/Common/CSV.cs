using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BusBay.Model.Common
{
    /// <summary>
    /// The bay types of a folder: every *.csv file in it, one type a line "Name;R1;R2;R3;R4;a;l;b;t".
    /// New types are written to BusBays.csv.
    /// </summary>
    public static class CSV
    {
        private const string FileName = "BusBays.csv";

        public static List<BayDefination> GetBusBays(string folder)
            => Directory.GetFiles(folder, "*.csv").SelectMany(File.ReadAllLines).Where(l => !string.IsNullOrWhiteSpace(l)).Select(Parse).ToList();

        /// <summary>The folder's types, with the given type added when none of them equals it.</summary>
        public static List<BayDefination> GetBusBays(BayDefination bay, string folder)
        {
            var bays = GetBusBays(folder);
            if (!bays.Any(b => b.Equals(bay)))
                bays.Add(bay);
            return bays;
        }

        public static void AddEntity(BayDefination bay, string folder)
            => File.AppendAllLines(Path.Combine(folder, FileName), new[] { Format(bay) });

        public static void EditEntity(BayDefination oldBay, BayDefination newBay, string folder)
            => Rewrite(folder, oldBay, Format(newBay));

        public static void DeleteEntity(BayDefination bay, string folder)
            => Rewrite(folder, bay, null);

        /// <summary>Replaces the lines holding the given type, or drops them when there is no replacement.</summary>
        private static void Rewrite(string folder, BayDefination bay, string replacement)
        {
            foreach (var file in Directory.GetFiles(folder, "*.csv"))
            {
                var lines = File.ReadAllLines(file);
                var kept = lines.Select(l => !string.IsNullOrWhiteSpace(l) && Parse(l).Equals(bay) ? replacement : l).Where(l => l != null).ToArray();
                if (!kept.SequenceEqual(lines))
                    File.WriteAllLines(file, kept);
            }
        }

        private static BayDefination Parse(string line)
        {
            var f = line.Split(';');
            double D(int i) => double.Parse(f[i], CultureInfo.InvariantCulture);
            return new BayDefination(f[0], D(1), D(2), D(3), D(4), D(5), D(6), D(7), D(8));
        }

        private static string Format(BayDefination b)
            => string.Join(";", new[] { b.Name }.Concat(new[] { b.R1, b.R2, b.R3, b.R4, b.a, b.l, b.b, b.t }.Select(v => v.ToString(CultureInfo.InvariantCulture))));
    }
}
