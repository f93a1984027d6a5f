// Stand-in for the Oklabi OKSTRA class library (Oklabi_NET): reads and writes a data set as OKSTRA XML
// (objects as elements named after their class, attributes as child elements, geometry as GML,
// references as xlink:href to the object's gml:id).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Oklabi_NET
{
    internal static class OkstraXml
    {
        public static readonly XNamespace Gml = "http://www.opengis.net/gml/3.2";
        public static readonly XNamespace XLink = "http://www.w3.org/1999/xlink";

        /// <summary>The schema namespace of a version: 2.022 gives http://schema.okstra.de/2022/okstra.</summary>
        public static XNamespace Okstra(Version version)
        {
            var teile = version.Text.Split('.');
            var jahr = teile.Length == 2 ? "2" + teile[1] : version.Text;
            return "http://schema.okstra.de/" + jahr + "/okstra";
        }

        public static string Zahl(double wert, int stellen) => Math.Round(wert, stellen).ToString("0.#########", CultureInfo.InvariantCulture);
        public static double Zahl(string text) => double.Parse(text, CultureInfo.InvariantCulture);
    }

    public class XMLAusgabeKonverter
    {
        private string _datei;

        public static XMLAusgabeKonverter Erzeuge(string datei) => new XMLAusgabeKonverter { _datei = datei };

        public void Schreibe(Datenbestand bestand)
        {
            var ok = OkstraXml.Okstra(bestand.GibVersion());
            int stellen = Umgebung.GibEinstellung(eEinstellung.KOORDINATEN_PRAEZISION);
            var metadaten = new XElement(ok + "Metadaten",
                bestand.Metadaten.Select(m => new XElement(ok + Name(m.Key), m.Value)));
            var fbl = bestand.GibFblVersion();
            if (fbl != null)
                metadaten.Add(new XElement(ok + "Fachbedeutungsliste",
                    new XAttribute("Land", fbl.Land ?? ""), new XAttribute("Hauptversion", fbl.Hauptversion), new XAttribute("Unterversion", fbl.Unterversion)));
            var wurzel = new XElement(ok + "OKSTRA",
                new XAttribute(XNamespace.Xmlns + "okstra", ok.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "gml", OkstraXml.Gml.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "xlink", OkstraXml.XLink.NamespaceName),
                new XAttribute("version", bestand.GibVersion().Text),
                metadaten);
            foreach (var objekt in bestand.Objekte)
            {
                var element = new XElement(ok + objekt.Klasse, new XAttribute(OkstraXml.Gml + "id", objekt.Id));
                foreach (var a in objekt.Attribute)
                {
                    // "Owner/Name" is the value Name within the value Owner.
                    var parent = element;
                    var path = a.Key.Split('/');
                    for (int i = 0; i < path.Length - 1; i++)
                    {
                        var inner = parent.Element(ok + path[i]);
                        if (inner == null)
                            parent.Add(inner = new XElement(ok + path[i]));
                        parent = inner;
                    }
                    parent.Add(new XElement(ok + path[path.Length - 1], a.Value is Geometrie g ? Gml(g, stellen) : (object)a.Value));
                }
                foreach (var r in objekt.Relationen)
                    element.Add(new XElement(ok + r.Key, new XAttribute(OkstraXml.XLink + "href", "#" + r.Value)));
                wurzel.Add(new XElement(ok + "Objekt", element));
            }
            new XDocument(new XDeclaration("1.0", "UTF-8", null), wurzel).Save(_datei);
        }

        public void Vernichte() { }

        private static string Name(eMetadaten m) => m == eMetadaten.ANWENDUNGSPROGRAMM ? "Anwendungsprogramm" : m.ToString();

        private static XElement Gml(Geometrie geometrie, int stellen)
        {
            var gml = OkstraXml.Gml;
            string Pos(IEnumerable<GeoPunkt> punkte) => string.Join(" ", punkte.Select(p =>
                OkstraXml.Zahl(p.X(), stellen) + " " + OkstraXml.Zahl(p.Y(), stellen) + " " + OkstraXml.Zahl(p.Z(), stellen)));
            XElement Kurve(GeoLinie linie) => new XElement(gml + "Curve", new XAttribute("srsDimension", 3), new XElement(gml + "segments",
                linie.GibKomponenten().Select(k => k is GeoKreisbogen b
                    // GML gives an arc as start, middle, end.
                    ? new XElement(gml + "ArcString", new XElement(gml + "posList", Pos(new[] { b.GibAnfangsPunkt(), b.GibZentrum(), b.GibEndPunkt() })))
                    : new XElement(gml + "LineStringSegment", new XElement(gml + "posList", Pos(((GeoLinie)k).GibPunkte()))))));
            switch (geometrie)
            {
                case GeoPunkt p:
                    return new XElement(gml + "Point", new XAttribute("srsDimension", 3), new XElement(gml + "pos", Pos(new[] { p })));
                case GeoLinie l:
                    return Kurve(l);
                case GeoFlaeche f:
                    return new XElement(gml + "Polygon", new XAttribute("srsDimension", 3), f.Ringe.Select((r, i) =>
                        new XElement(gml + (i == 0 ? "exterior" : "interior"), new XElement(gml + "Ring", new XElement(gml + "curveMember", Kurve(r))))));
                default:
                    throw new NotSupportedException(geometrie.GetType().Name);
            }
        }
    }

    public class XMLEingabeKonverter
    {
        private string _datei;

        /// <summary>A reader of the given file; the file must exist.</summary>
        public static XMLEingabeKonverter Erzeuge(string datei)
        {
            if (!File.Exists(datei))
                throw new FileNotFoundException("OKSTRA-Datei nicht gefunden", datei);
            return new XMLEingabeKonverter { _datei = datei };
        }

        public Datenbestand Lies()
        {
            var wurzel = XDocument.Load(_datei).Root;
            if (wurzel == null || wurzel.Name.LocalName != "OKSTRA")
                throw new InvalidDataException("Keine OKSTRA-Datei: " + _datei);
            FblVersion fbl = null;
            var metadaten = wurzel.Elements().FirstOrDefault(e => e.Name.LocalName == "Metadaten");
            var fblElement = metadaten?.Elements().FirstOrDefault(e => e.Name.LocalName == "Fachbedeutungsliste");
            if (fblElement != null)
                fbl = FblVersion.Erzeuge(short.Parse((string)fblElement.Attribute("Hauptversion") ?? "0"),
                    short.Parse((string)fblElement.Attribute("Unterversion") ?? "0"), (string)fblElement.Attribute("Land"));
            var bestand = Datenbestand.Erzeuge(Version.Erzeuge((string)wurzel.Attribute("version") ?? ""), fbl);
            var programm = metadaten?.Elements().FirstOrDefault(e => e.Name.LocalName == "Anwendungsprogramm");
            if (programm != null)
                bestand.Metadaten[eMetadaten.ANWENDUNGSPROGRAMM] = programm.Value;
            foreach (var element in wurzel.Elements().Where(e => e.Name.LocalName == "Objekt").SelectMany(e => e.Elements()))
            {
                var objekt = new Objekt { Klasse = element.Name.LocalName, Id = (string)element.Attribute(OkstraXml.Gml + "id") };
                LiesWerte(objekt, element, "");
                bestand.FuegeHinzu(objekt);
            }
            return bestand;
        }

        public void Vernichte() { }

        /// <summary>The values of an element: references, geometry (GML), texts, and values of values ("Owner/Name").</summary>
        private static void LiesWerte(Objekt objekt, XElement element, string praefix)
        {
            foreach (var kind in element.Elements())
            {
                var name = praefix + kind.Name.LocalName;
                var href = (string)kind.Attribute(OkstraXml.XLink + "href");
                if (href != null)
                    objekt.Relationen.Add(new KeyValuePair<string, string>(name, href.TrimStart('#')));
                else if (kind.HasElements && kind.Elements().First().Name.Namespace == OkstraXml.Gml)
                    objekt.Attribute.Add(new KeyValuePair<string, object>(name, Geometrie(kind.Elements().First())));
                else if (kind.HasElements)
                    LiesWerte(objekt, kind, name + "/");
                else
                    objekt.Attribute.Add(new KeyValuePair<string, object>(name, kind.Value));
            }
        }

        private static List<GeoPunkt> Punkte(XElement liste)
        {
            var zahlen = liste.Value.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(OkstraXml.Zahl).ToList();
            int dim = (int?)liste.Attribute("srsDimension") ?? (int?)liste.Ancestors().Select(a => a.Attribute("srsDimension")).FirstOrDefault(a => a != null) ?? 3;
            var punkte = new List<GeoPunkt>();
            for (int i = 0; i + dim - 1 < zahlen.Count; i += dim)
                punkte.Add(GeoPunkt.Erzeuge(Koordinate.Erzeuge(zahlen[i], zahlen[i + 1], dim > 2 ? zahlen[i + 2] : 0)));
            return punkte;
        }

        private static GeoLinie Kurve(XElement kurve)
        {
            var linie = GeoLinie.Erzeuge();
            if (kurve.Name.LocalName == "LineString")
            {
                foreach (var p in Punkte(kurve.Elements().First()))
                    linie.FuegeHinzu(p);
                return linie;
            }
            foreach (var segment in kurve.Descendants().Where(d => d.Name.LocalName == "LineStringSegment" || d.Name.LocalName == "ArcString" || d.Name.LocalName == "Arc"))
            {
                var punkte = Punkte(segment.Elements().First(e => e.Name.LocalName == "posList"));
                if (segment.Name.LocalName == "LineStringSegment")
                {
                    var gerade = GeoLinie.Erzeuge();
                    punkte.ForEach(gerade.FuegeHinzu);
                    linie.FuegeHinzu(AnyType.Erzeuge(gerade));
                }
                else
                    linie.FuegeHinzu(AnyType.Erzeuge(GeoKreisbogen.Erzeuge(punkte[0], punkte[2], punkte[1])));
            }
            return linie;
        }

        private static Geometrie Geometrie(XElement gml)
        {
            switch (gml.Name.LocalName)
            {
                case "Point":
                    return Punkte(gml.Elements().First())[0];
                case "Curve":
                case "LineString":
                    return Kurve(gml);
                case "Polygon":
                    var flaeche = GeoFlaeche.Erzeuge();
                    foreach (var ring in gml.Elements().Where(e => e.Name.LocalName == "exterior" || e.Name.LocalName == "interior"))
                        flaeche.FuegeHinzu(Kurve(ring.Descendants().First(d => d.Name.LocalName == "Curve" || d.Name.LocalName == "LineString")));
                    return flaeche;
                default:
                    throw new InvalidDataException("Unbekannte Geometrie: " + gml.Name.LocalName);
            }
        }
    }
}
