// Stand-in for the Oklabi OKSTRA class library (Oklabi_NET): a data set of OKSTRA objects, each
// object its class name, id, attribute values (text or geometry) and references to other objects.
using System.Collections.Generic;

namespace Oklabi_NET
{
    public class Objekt
    {
        public string Klasse { get; set; }
        public string Id { get; set; }
        /// <summary>Attribute name and value: a string or a <see cref="Geometrie"/>; a name may repeat (lists).</summary>
        public List<KeyValuePair<string, object>> Attribute { get; } = new List<KeyValuePair<string, object>>();
        /// <summary>Relation name and the id of the object referred to; a name may repeat.</summary>
        public List<KeyValuePair<string, string>> Relationen { get; } = new List<KeyValuePair<string, string>>();
    }

    public class Datenbestand
    {
        private Version _version;
        private FblVersion _fblVersion;

        public List<Objekt> Objekte { get; } = new List<Objekt>();
        public Dictionary<eMetadaten, string> Metadaten { get; } = new Dictionary<eMetadaten, string>();

        public static Datenbestand Erzeuge(Version version, FblVersion fblVersion)
            => new Datenbestand { _version = version, _fblVersion = fblVersion };

        public Version GibVersion() => _version;
        public FblVersion GibFblVersion() => _fblVersion;

        public void FuegeHinzu(Objekt objekt) => Objekte.Add(objekt);
    }
}
