using Oklabi.NET.Wrapper.Models.Daten;
using Oklabi_NET;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Oklabi.NET.Wrapper
{
    /// <summary>Writes an Oklabi data set to an OKSTRA XML file.</summary>
    public class ExportService
    {
        private readonly Datenbestand _datenbestand;

        public ExportService(Datenbestand datenbestand) => _datenbestand = datenbestand;

        public void Write(FileInfo file, Dictionary<eMetadaten, string> metadata)
        {
            foreach (var m in metadata)
                _datenbestand.Metadaten[m.Key] = m.Value;
            var converter = XMLAusgabeKonverter.Erzeuge(file.FullName);
            try
            {
                converter.Schreibe(_datenbestand);
            }
            finally
            {
                converter.Vernichte();
            }
        }
    }

    /// <summary>Reads an OKSTRA XML file into OKSTRA objects.</summary>
    public class ImportService
    {
        private XMLInputConverter _converter;

        /// <summary>The data set read last; its version selects the key tables.</summary>
        public Datenbestand Datenbestand { get; private set; }

        /// <summary>The state whose catalogue the file uses (empty when the file names none).</summary>
        public string BundesLand => Datenbestand?.GibFblVersion()?.Land ?? string.Empty;

        /// <summary>
        /// The objects of the file, relations filled on both sides; null when the file's schema
        /// version is not one of the given versions.
        /// </summary>
        public HashSet<OkstraObject> Read(FileInfo file, params string[] versions)
        {
            DisposeOkstraService();
            _converter = new XMLInputConverter(new InputData { DateiEingabe = file.FullName });
            Datenbestand = _converter.OkstraConveter.Lies();
            if (versions.Length > 0 && !versions.Contains(Datenbestand.GibVersion().Text))
                return null;
            return DatenMapper.FromDatenbestand(Datenbestand);
        }

        /// <summary>Releases the reader of the file read last.</summary>
        public void DisposeOkstraService()
        {
            _converter?.Dispose();
            _converter = null;
        }
    }

    /// <summary>A tree genus from the key table Baumgattung.</summary>
    public class BaumGattung
    {
        public string Key { get; set; }
        public string GermanName { get; set; }
    }

    /// <summary>The schema's key tables.</summary>
    public static class Schluesseltabelle
    {
        /// <summary>Key → text of the named key table; empty when the version has no such table.</summary>
        public static Dictionary<string, string> GetTable(string name, Version version)
        {
            var table = Oklabi_NET.Schluesseltabelle.Erzeuge(name, version);
            return table == null ? new Dictionary<string, string>() : table.Eintraege.ToDictionary(e => e.Key, e => e.Value);
        }

        public static IEnumerable<BaumGattung> GetBaumGattungTable(Version version)
            => GetTable("Baumgattung", version).Select(e => new BaumGattung { Key = e.Key, GermanName = e.Value });
    }
}
namespace Oklabi.NET.Wrapper
{
    public static class OkstraVersion
    {
        /// <summary>The schema version of the given text, e.g. "2.022".</summary>
        public static Oklabi_NET.Version Parse(string text) => Oklabi_NET.Version.Erzeuge(text);
    }
}
