// Stand-in for the Oklabi OKSTRA class library (Oklabi_NET): the geometry values of OKSTRA objects
// (points, lines made of straight runs and arcs, areas made of rings).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Oklabi_NET
{
    public class Koordinate
    {
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }

        public static Koordinate Erzeuge(double x, double y, double z) => new Koordinate { X = x, Y = y, Z = z };
    }

    /// <summary>Base of every geometry; a composite geometry lists its parts as components.</summary>
    public abstract class Geometrie
    {
        /// <summary>The parts: the straight runs and arcs of a line, the rings of an area.</summary>
        public virtual IEnumerable<Geometrie> GibKomponenten() => Enumerable.Empty<Geometrie>();

        /// <summary>Walks the geometry: the points of a line (one after another), the rings of an area.</summary>
        public virtual Enumerator GibEnumerator() => new Enumerator(Enumerable.Empty<object>());
    }

    public class GeoPunkt : Geometrie
    {
        public Koordinate Koordinate { get; private set; }

        public static GeoPunkt Erzeuge(Koordinate koordinate) => new GeoPunkt { Koordinate = koordinate };

        public double X() => Koordinate.X;
        public double Y() => Koordinate.Y;
        public double Z() => Koordinate.Z;

        internal bool GleichOrt(GeoPunkt p) => p != null && p.X() == X() && p.Y() == Y() && p.Z() == Z();
    }

    /// <summary>
    /// A line: either its own points (one straight run) or components, each a straight run (a nested
    /// line) or an arc.
    /// </summary>
    public class GeoLinie : Geometrie
    {
        internal readonly List<GeoPunkt> Punkte = new List<GeoPunkt>();
        internal readonly List<Geometrie> Komponenten = new List<Geometrie>();

        public static GeoLinie Erzeuge() => new GeoLinie();

        public void FuegeHinzu(GeoPunkt punkt) => Punkte.Add(punkt);

        /// <summary>Adds a component: the geometry the value holds, or, for a value of points, those points.</summary>
        public void FuegeHinzu(AnyType wert)
        {
            if (wert.Geometrie != null)
                Komponenten.Add(wert.Geometrie);
            else
                Punkte.AddRange(wert.Punkte);
        }

        public override IEnumerable<Geometrie> GibKomponenten()
        {
            if (Komponenten.Count > 0)
                return Komponenten.ToList();
            // A line of its own points is one straight run.
            return Punkte.Count > 0 ? new Geometrie[] { this } : Enumerable.Empty<Geometrie>();
        }

        /// <summary>All points of the line in order; a point shared by two following parts is given once.</summary>
        public List<GeoPunkt> GibPunkte()
        {
            var punkte = new List<GeoPunkt>();
            IEnumerable<GeoPunkt> alle = Komponenten.Count == 0 ? Punkte
                : Komponenten.SelectMany(k => k is GeoLinie l ? l.GibPunkte()
                    : k is GeoKreisbogen b ? new List<GeoPunkt> { b.GibAnfangsPunkt(), b.GibEndPunkt() } : new List<GeoPunkt>());
            foreach (var p in alle)
                if (punkte.Count == 0 || !punkte[punkte.Count - 1].GleichOrt(p))
                    punkte.Add(p);
            return punkte;
        }

        public GeoPunkt GibAnfangsPunkt() => GibPunkte().FirstOrDefault();
        public GeoPunkt GibEndPunkt() => GibPunkte().LastOrDefault();

        public override Enumerator GibEnumerator() => new Enumerator(GibPunkte());
    }

    /// <summary>An arc through its start point, its end point and the point in its middle.</summary>
    public class GeoKreisbogen : Geometrie
    {
        private GeoPunkt _anfang, _ende, _mitte;

        /// <summary>Made from a value of three points in the order start, end, middle.</summary>
        public static GeoKreisbogen Erzeuge(AnyType punkte)
        {
            if (punkte.Punkte.Count != 3)
                throw new ArgumentException("Ein Kreisbogen braucht drei Punkte (Anfang, Ende, Mitte).");
            return Erzeuge(punkte.Punkte[0], punkte.Punkte[1], punkte.Punkte[2]);
        }

        internal static GeoKreisbogen Erzeuge(GeoPunkt anfang, GeoPunkt ende, GeoPunkt mitte)
            => new GeoKreisbogen { _anfang = anfang, _ende = ende, _mitte = mitte };

        public GeoPunkt GibAnfangsPunkt() => _anfang;
        public GeoPunkt GibEndPunkt() => _ende;
        /// <summary>The point in the middle of the arc.</summary>
        public GeoPunkt GibZentrum() => _mitte;
    }

    /// <summary>An area bounded by rings (closed lines); the first ring is the outer one.</summary>
    public class GeoFlaeche : Geometrie
    {
        internal readonly List<GeoLinie> Ringe = new List<GeoLinie>();

        public static GeoFlaeche Erzeuge() => new GeoFlaeche();

        public void FuegeHinzu(GeoLinie ring) => Ringe.Add(ring);

        public override IEnumerable<Geometrie> GibKomponenten() => Ringe.ToList();

        public override Enumerator GibEnumerator() => new Enumerator(Ringe);
    }

    /// <summary>A value handed to a geometry: a geometry, or a list of points (e.g. for an arc).</summary>
    public class AnyType
    {
        internal Geometrie Geometrie { get; private set; }
        internal readonly List<GeoPunkt> Punkte = new List<GeoPunkt>();

        public static AnyType Erzeuge(Geometrie geometrie) => new AnyType { Geometrie = geometrie };

        /// <summary>A list of points starting with the given one.</summary>
        public static AnyType Erzeuge(GeoPunkt punkt, bool liste)
        {
            var wert = new AnyType();
            wert.Punkte.Add(punkt);
            return wert;
        }

        public void FuegeHinzu(GeoPunkt punkt) => Punkte.Add(punkt);

        public void Setze<T>(T geometrie) where T : Geometrie => Geometrie = geometrie;
    }

    public class Enumerator
    {
        private readonly IEnumerator<object> _inner;

        public Enumerator(IEnumerable<object> elemente) => _inner = elemente.ToList().GetEnumerator();

        public object Current => _inner.Current;

        public bool MoveNext() => _inner.MoveNext();

        public T GibObjekt<T>() where T : class => _inner.Current as T;

        public void Vernichte() => _inner.Dispose();
    }
}
