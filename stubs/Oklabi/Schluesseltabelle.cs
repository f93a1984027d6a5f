// Stand-in for the Oklabi OKSTRA class library (Oklabi_NET): the schema's key tables (key and its
// text), read from a small table file shipped with the stand-in (Schluesseltabellen.xml).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Oklabi_NET
{
    public class Schluesseltabelle
    {
        private static XDocument _tabellen;

        public string Name { get; private set; }
        /// <summary>Key and text of each entry, in the table's order.</summary>
        public List<KeyValuePair<string, string>> Eintraege { get; } = new List<KeyValuePair<string, string>>();

        /// <summary>The key table of the given name in the given schema version; null when the schema has none.</summary>
        public static Schluesseltabelle Erzeuge(string name, Version version)
        {
            if (_tabellen == null)
                using (var s = typeof(Schluesseltabelle).Assembly.GetManifestResourceStream("Oklabi_NET.Schluesseltabellen.xml"))
                    _tabellen = XDocument.Load(s);
            var tabelle = _tabellen.Root.Elements("Tabelle").FirstOrDefault(t => (string)t.Attribute("Name") == name
                && ((string)t.Attribute("Versionen") ?? version.Text).Split(' ').Contains(version.Text));
            if (tabelle == null)
                return null;
            var ergebnis = new Schluesseltabelle { Name = name };
            foreach (var e in tabelle.Elements("Eintrag"))
                ergebnis.Eintraege.Add(new KeyValuePair<string, string>((string)e.Attribute("Schluessel"), (string)e.Attribute("Text")));
            return ergebnis;
        }
    }
}
