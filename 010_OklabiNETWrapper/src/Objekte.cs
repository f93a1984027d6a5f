/*
 * Data classes for communication objects, embankments, trees, symbols, colours and label styles,
 * each written by DatenMapper like any OkstraObject. A relation to another object, such as a label
 * style's font colour, is written only when the object referred to was also added to the same
 * Database.
 */
using Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using Oklabi_NET;
using System.Collections.Generic;

namespace Oklabi.NET.Wrapper
{
    /// <summary>Extra information tied to OKSTRA objects: a description and its value (status).</summary>
    public class Kommunikationsobjekt : OkstraObject
    {
        public string Beschreibung { get; set; }
        public string Status { get; set; }
        public Datum Datum { get; set; }
        public Datum Uhrzeit { get; set; }
        public string Sachbearbeiter { get; set; }
        /// <summary>
        /// Takes objects of any class; when reading, any related record of a known class is added.
        /// </summary>
        public HashSet<OkstraObject> zu_OKSTRA_Objekt { get; set; } = new HashSet<OkstraObject>();
    }

    public class Boeschung : OkstraObject
    {
        public string Bestandsstatus { get; set; }
        [KeyTable("Art_Boeschung")]
        public string Art_Boeschung { get; set; }
        /// <summary>
        /// Two marked sets point at the same class with different inverse names, so a
        /// Boeschungskantenabschnitt can be the upper edge of one Boeschung and the lower edge of
        /// another.
        /// </summary>
        [Invers(nameof(Boeschungskantenabschnitt.ist_Oberkante_zu))]
        public HashSet<Boeschungskantenabschnitt> hat_Oberkante { get; set; } = new HashSet<Boeschungskantenabschnitt>();
        [Invers(nameof(Boeschungskantenabschnitt.ist_Unterkante_zu))]
        public HashSet<Boeschungskantenabschnitt> hat_Unterkante { get; set; } = new HashSet<Boeschungskantenabschnitt>();
    }

    /// <summary>The geometry of an object that may be a point, a line or an area.</summary>
    public class Multigeometrie
    {
        /// <summary>
        /// Not an OkstraObject, so it is no record of its own: its non-null properties are written
        /// on the holder as Multigeometrie/Punktgeometrie and so on, and reading creates it when
        /// such a name appears.
        /// </summary>
        public GeoPunkt Punktgeometrie { get; set; }
        public GeoLinie Liniengeometrie { get; set; }
        public GeoFlaeche Flaechengeometrie { get; set; }
    }

    public class Baum : OkstraObject
    {
        public Multigeometrie Multigeometrie { get; set; }
        [KeyTable("Baumgattung")]
        public string Baumgattung { get; set; }
        public double Kronendurchmesser { get; set; }
        public double Stammumfang { get; set; }
    }

    /// <summary>A symbol drawn at a point, sized by its widths and heights around the point.</summary>
    public class Symbol : OkstraObject
    {
        public GeoPunkt Punktgeometrie { get; set; }
        public string Symbolbedeutung { get; set; }
        public double Breite_links { get; set; }
        public double Breite_rechts { get; set; }
        public double Hoehe_oben { get; set; }
        public double Hoehe_unten { get; set; }
        public string Einheit { get; set; }
        public double Drehwinkel { get; set; }
        public allgemeines_Punktobjekt mit_Bezug_auf_allg_Punktobjekt { get; set; }
    }

    public class RGB_Farbe : OkstraObject
    {
        public int Farbwert_rot { get; set; }
        public int Farbwert_gruen { get; set; }
        public int Farbwert_blau { get; set; }
    }

    /// <summary>How a label is drawn: font, height, colour, box and alignment.</summary>
    public class Textausgestaltung : OkstraObject
    {
        public string Beschriftungsfahne { get; set; }
        public double Breite { get; set; }
        public double Hoehe { get; set; }
        public string Einheit { get; set; }
        public string Schriftart { get; set; }
        public double Schrifthoehe { get; set; }
        /// <summary>
        /// A relation, not a value: the RGB_Farbe is a record of its own.
        /// </summary>
        public RGB_Farbe Schriftfarbe { get; set; }
        /// <summary>
        /// A bool is never null, so false is written as well.
        /// </summary>
        public bool Kasten { get; set; }
        public string vertikale_Ausrichtung { get; set; }
        public string horizontale_Ausrichtung { get; set; }
        public string Einfuegeposition { get; set; }
    }
}
