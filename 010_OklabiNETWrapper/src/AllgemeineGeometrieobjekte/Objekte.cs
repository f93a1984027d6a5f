using Oklabi_NET;
using System.Collections.Generic;

namespace Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte
{
    public class allgemeines_Punktobjekt : OkstraObject
    {
        public GeoPunkt Punktgeometrie { get; set; }
        public string fachliche_Bedeutung { get; set; }
        public string Punktnummer { get; set; }
        [Invers(nameof(Symbol.mit_Bezug_auf_allg_Punktobjekt))]
        public HashSet<Symbol> hat_Symbol { get; set; } = new HashSet<Symbol>();
    }

    public class allgemeines_Linienobjekt : OkstraObject
    {
        public GeoLinie Liniengeometrie { get; set; }
        public string fachliche_Bedeutung { get; set; }
    }

    public class allgemeines_Flaechenobjekt : OkstraObject
    {
        public GeoFlaeche Flaechengeometrie { get; set; }
        public string fachliche_Bedeutung { get; set; }
    }

    /// <summary>A label: its text at a point, turned by an angle, drawn as its Textausgestaltung says.</summary>
    public class Beschriftung : OkstraObject
    {
        public GeoPunkt Punktgeometrie { get; set; }
        public GeoPunkt Bezugsposition { get; set; }
        public string Text { get; set; }
        public string Textbedeutung { get; set; }
        public double Drehwinkel { get; set; }
        public Textausgestaltung Textausgestaltung { get; set; }
    }

    /// <summary>A digital terrain model of triangles and break lines.</summary>
    public class DGM : OkstraObject
    {
        [KeyTable("Art_DGM")]
        public string Art_DGM { get; set; }
        public string Bezeichnung { get; set; }
        public string Informationstext { get; set; }
        [Invers(nameof(Dreieck.in_DGM))]
        public HashSet<Dreieck> hat_Dreiecke { get; set; } = new HashSet<Dreieck>();
        [Invers(nameof(Bruchkante.in_DGM))]
        public HashSet<Bruchkante> hat_Bruchkante { get; set; } = new HashSet<Bruchkante>();
    }

    /// <summary>A triangle of a terrain model: its three points in order and a property per side.</summary>
    public class Dreieck : OkstraObject
    {
        public int Dreiecksnummer { get; set; }
        public DGM in_DGM { get; set; }
        public List<allgemeines_Punktobjekt> hat_Punkte { get; set; } = new List<allgemeines_Punktobjekt>();
        public List<string> Seiteneigenschaft { get; set; } = new List<string>();
    }

    /// <summary>A break line of a terrain model through its points in order.</summary>
    public class Bruchkante : OkstraObject
    {
        public DGM in_DGM { get; set; }
        public string fachliche_Bedeutung { get; set; }
        public List<allgemeines_Punktobjekt> hat_Punkt { get; set; } = new List<allgemeines_Punktobjekt>();
    }
}
