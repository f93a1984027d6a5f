/*
 * Plain data classes for a road alignment in OKSTRA and what hangs on it: elements and main
 * points, gradients and horizon lines with their vertices, cross-sections with their lines and
 * points, the pavement book with its lanes and cross-slope bands, width bands and speed bands.
 * They hold no logic; DatenMapper writes each public property as an attribute or a relation.
 * Invers names the property on the other side, which the mapper fills whichever side was set, and
 * KeyTable names the key table that a string property's value comes from.
 */
using Oklabi_NET;
using System;
using System.Collections.Generic;

namespace Oklabi.NET.Wrapper
{
    public class Koordinatenreferenzsystem : OkstraObject
    {
        public string System_2D { get; set; }
        public string System_Hoehe { get; set; }
    }

    public class Trasse : OkstraObject
    {
        public string Bezeichnung { get; set; }
        public Koordinatenreferenzsystem Koordinatenreferenzsystem { get; set; }
    }

    public class Achse : OkstraObject
    {
        public string Bestandsstatus { get; set; }
        public string Bezeichnung { get; set; }
        /// <summary>
        /// The value is kept as plain text; the attribute only names its key table.
        /// </summary>
        [KeyTable("Art_Achse")]
        public string Art_Achse { get; set; }
        public string Informationstext { get; set; }
        [KeyTable("Netzfunktion_Achse")]
        public string Netzfunktion { get; set; }
        [KeyTable("Strassenkategorie_RAS_N_RIN")]
        public string Strassenkategorie { get; set; }
        /// <summary>
        /// Has no inverse, so a Trasse does not list its Achsen.
        /// </summary>
        public Trasse gehoert_zu_Trasse { get; set; }

        /// <summary>
        /// Setting either side is enough: for an Achselement e with gehoert_zu_Achse = a, the
        /// mapper adds e to a.hat_Achselement when writing or reading, and the other way round.
        /// </summary>
        [Invers(nameof(Achselement.gehoert_zu_Achse))]
        public HashSet<Achselement> hat_Achselement { get; set; } = new HashSet<Achselement>();
        [Invers(nameof(Gradiente.gehoert_zu_Achse))]
        public HashSet<Gradiente> hat_Gradiente { get; set; } = new HashSet<Gradiente>();
        [Invers(nameof(Horizontlinie.gehoert_zu_Achse))]
        public HashSet<Horizontlinie> hat_Horizontlinie { get; set; } = new HashSet<Horizontlinie>();
        [Invers(nameof(Querprofil.gehoert_zu_Achse))]
        public HashSet<Querprofil> hat_Querprofil { get; set; } = new HashSet<Querprofil>();
        /// <summary>
        /// Single-valued: the mapper sets it only while it is null, so if two Deckenbuch objects
        /// name the same Achse, the first one met keeps the place.
        /// </summary>
        [Invers(nameof(Deckenbuch.gehoert_zu_Achse))]
        public Deckenbuch hat_Deckenbuch { get; set; }
        /// <summary>
        /// Both sides are sets, so a band can run along several Achsen; each Achse gets its bands
        /// and each band gets its Achsen.
        /// </summary>
        [Invers(nameof(Geschwindigkeitsband.von_Achse))]
        public HashSet<Geschwindigkeitsband> hat_Geschwindigkeitsband { get; set; } = new HashSet<Geschwindigkeitsband>();
    }

    public class Achshauptpunkt : OkstraObject
    {
        public GeoPunkt Punktgeometrie { get; set; }
    }

    public class Achselement : OkstraObject
    {
        /// <summary>Element type key: straight, arc, clothoid … (the numbers of the import/export's element types).</summary>
        public string Elementtyp { get; set; }
        /// <summary>
        /// Doubles are never null, so the writer always emits them; an unset value is written as 0.
        /// </summary>
        public double Anfangsstation_rechnerisch { get; set; }
        public double Laenge { get; set; }
        public double Richtung { get; set; }
        public double Parameter { get; set; }
        public double Radius_zu_Beginn { get; set; }
        public double Radius_am_Ende { get; set; }
        /// <summary>
        /// The main points carry no inverse, so an Achshauptpunkt does not know its elements.
        /// </summary>
        public Achshauptpunkt beginnt_bei_Achshauptpunkt { get; set; }
        public Achshauptpunkt endet_bei_Achshauptpunkt { get; set; }
        public Achse gehoert_zu_Achse { get; set; }
    }

    public class Gradiente : OkstraObject
    {
        public string Bestandsstatus { get; set; }
        public string Bezeichnung { get; set; }
        public string Informationstext { get; set; }
        [KeyTable("Art_Gradiente")]
        public string Art_Gradiente { get; set; }
        public Achse gehoert_zu_Achse { get; set; }
        /// <summary>
        /// Owner side only: a Grad_Koor has no back reference, and the same holds for the vertex
        /// sets of Horizontlinie and Geschwindigkeitsband.
        /// </summary>
        public HashSet<Grad_Koor> hat_Grad_Koor { get; set; } = new HashSet<Grad_Koor>();
    }

    public class Horizontlinie : OkstraObject
    {
        public string Bestandsstatus { get; set; }
        public string Bezeichnung { get; set; }
        public string Informationstext { get; set; }
        public string Art_Horizontlinie { get; set; }
        public Achse gehoert_zu_Achse { get; set; }
        public HashSet<Hor_Koor> hat_Hor_Koor { get; set; } = new HashSet<Hor_Koor>();
    }

    /// <summary>A vertex of a gradient (station, height) with its rounding.</summary>
    public class Grad_Koor : OkstraObject
    {
        public double Station { get; set; }
        public double Hoehe { get; set; }
        /// <summary>
        /// Null when the vertex has no rounding; null relations are not written.
        /// </summary>
        public Ausrundung hat_Ausrundung { get; set; }
    }

    public class Ausrundung : OkstraObject
    {
        public double Scheitelradius { get; set; }
    }

    /// <summary>A vertex of a horizon line (station, height).</summary>
    public class Hor_Koor : OkstraObject
    {
        public double Station { get; set; }
        public double Hoehe { get; set; }
    }

    public class Geschwindigkeitsband : OkstraObject
    {
        public string Art_Geschwindigkeitsband { get; set; }
        /// <summary>
        /// Filled by the mapper from Achse.hat_Geschwindigkeitsband, and it fills that set in turn.
        /// </summary>
        public HashSet<Achse> von_Achse { get; set; } = new HashSet<Achse>();
        public HashSet<V_Koor> hat_V_Koor { get; set; } = new HashSet<V_Koor>();
    }

    /// <summary>A speed from a station on.</summary>
    public class V_Koor : OkstraObject
    {
        public double Station { get; set; }
        public double Geschwindigkeit { get; set; }
    }

    public class Querprofil : OkstraObject
    {
        public double Station { get; set; }
        public Achse gehoert_zu_Achse { get; set; }
        [Invers(nameof(Profillinie.gehoert_zu_Querprofil))]
        public HashSet<Profillinie> hat_Profillinie { get; set; } = new HashSet<Profillinie>();
    }

    public class Profillinie : OkstraObject
    {
        public string Bestandsstatus { get; set; }
        public string Art_des_Horizonts { get; set; }
        public string Bezeichnung { get; set; }
        [KeyTable("Art_Profillinie")]
        public string Art_Profillinie { get; set; }
        /// <summary>
        /// A HashSet holds no order, so the points are not kept in sequence here, unlike the point
        /// lists of Bruchkante.
        /// </summary>
        public HashSet<QP_Punkt> hat_QP_Punkt { get; set; } = new HashSet<QP_Punkt>();
        public Querprofil gehoert_zu_Querprofil { get; set; }
    }

    /// <summary>A point of a cross-section line: offset from the alignment and height.</summary>
    public class QP_Punkt : OkstraObject
    {
        public double Abstand_zur_Achse { get; set; }
        public double Hoehe { get; set; }
    }

    /// <summary>The pavement book of an alignment between two stations, with its lanes.</summary>
    public class Deckenbuch : OkstraObject
    {
        public double Station_1 { get; set; }
        public double Station_2 { get; set; }
        public Achse gehoert_zu_Achse { get; set; }
        /// <summary>
        /// Holds Spur objects too, since Spur derives from verallg_Spur and inherits the inverse.
        /// </summary>
        [Invers(nameof(verallg_Spur.von_Deckenbuch))]
        public HashSet<verallg_Spur> hat_verallg_Spur { get; set; } = new HashSet<verallg_Spur>();
    }

    /// <summary>A general lane; its number counts from the alignment (negative to the left, 0 the alignment's own).</summary>
    public class verallg_Spur : OkstraObject
    {
        public int Spurnummer { get; set; }
        public string Bezeichnung { get; set; }
        [KeyTable("Art_verallg_Spur")]
        public string Art_verallg_Spur { get; set; }
        public Deckenbuch von_Deckenbuch { get; set; }
        [Invers(nameof(Querneigungsband.von_Spur))]
        public Querneigungsband hat_Querneigungsband { get; set; }
    }

    /// <summary>
    /// Adds no members but has its own class name, which is the record's class when written and
    /// selects this type when read.
    /// </summary>
    public class Spur : verallg_Spur
    {
    }

    public class Querneigungsband : OkstraObject
    {
        public HashSet<QN_Punkt> hat_QN_Punkt { get; set; } = new HashSet<QN_Punkt>();
        /// <summary>
        /// Not marked, yet verallg_Spur.hat_Querneigungsband is, so setting either side links both.
        /// </summary>
        public verallg_Spur von_Spur { get; set; }
    }

    /// <summary>A cross slope at a station.</summary>
    public class QN_Punkt : OkstraObject
    {
        public double Station { get; set; }
        public double Querneigung { get; set; }
    }

    public class Breitenband : OkstraObject
    {
        public HashSet<BR_Punkt> hat_BR_Punkt { get; set; } = new HashSet<BR_Punkt>();
        /// <summary>
        /// Neither side is marked, so a lane does not list its width bands.
        /// </summary>
        public verallg_Spur von_Spur { get; set; }
    }

    /// <summary>A width at a station, or the distance to a second alignment.</summary>
    public class BR_Punkt : OkstraObject
    {
        public double Station { get; set; }
        public double Abstand { get; set; }
        public Abstand_Achse_Achse hat_Abstand_Achse_Achse { get; set; }
    }

    public class Abstand_Achse_Achse : OkstraObject
    {
        public double Station_zw_Achse { get; set; }
        /// <summary>
        /// No inverse; the second Achse does not list these distances.
        /// </summary>
        public Achse hat_zweite_Achse { get; set; }
    }
}
