// Stand-in for the Oklabi OKSTRA class library (Oklabi_NET): dates, schema and catalogue versions,
// metadata keys and the library's settings.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Oklabi_NET
{
    public class Datum
    {
        public DateTime Wert { get; private set; }

        public static Datum Erzeuge(int jahr, int monat, int tag, int stunde, int minute, int sekunde, int millisekunde)
            => new Datum { Wert = new DateTime(jahr, monat, tag, stunde, minute, sekunde, millisekunde) };

        public static Datum Erzeuge(string text)
            => new Datum { Wert = DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) };

        public override string ToString() => Wert.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
    }

    /// <summary>An OKSTRA schema version such as 2.022.</summary>
    public class Version
    {
        public string Text { get; private set; }

        public static Version Erzeuge(string text) => new Version { Text = text.Trim() };

        public override string ToString() => Text;
        public override bool Equals(object obj) => obj is Version v && v.Text == Text;
        public override int GetHashCode() => Text.GetHashCode();
    }

    /// <summary>The version of a state's catalogue of technical meanings (Fachbedeutungsliste).</summary>
    public class FblVersion
    {
        public short Hauptversion { get; private set; }
        public short Unterversion { get; private set; }
        public string Land { get; private set; }

        public static FblVersion Erzeuge(short hauptversion, short unterversion, string land)
            => new FblVersion { Hauptversion = hauptversion, Unterversion = unterversion, Land = land };
    }

    public enum eMetadaten
    {
        ANWENDUNGSPROGRAMM
    }

    public enum eEinstellung
    {
        /// <summary>Decimal places of coordinates written to a file.</summary>
        KOORDINATEN_PRAEZISION
    }

    public static class Umgebung
    {
        private static readonly Dictionary<eEinstellung, int> _einstellungen = new Dictionary<eEinstellung, int>
        {
            { eEinstellung.KOORDINATEN_PRAEZISION, 3 }
        };

        public static void SetzeEinstellung(eEinstellung einstellung, int wert) => _einstellungen[einstellung] = wert;

        public static int GibEinstellung(eEinstellung einstellung) => _einstellungen[einstellung];
    }
}
