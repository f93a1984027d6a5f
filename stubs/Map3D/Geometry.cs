// Stand-in for the MapGuide geometry API of AutoCAD Map 3D (OSGeo.MapGuide): polygons (with holes), multi-polygons,
// curve polygons of linear and arc segments, with real area and centroid; the AGF reader reads the stand-in's WKT
// (POLYGON, MULTIPOLYGON).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace OSGeo.MapGuide
{
    public static class MgGeometryType
    {
        public const int Point = 1;
        public const int LineString = 2;
        public const int Polygon = 3;
        public const int MultiPoint = 4;
        public const int MultiLineString = 5;
        public const int MultiPolygon = 6;
        public const int MultiGeometry = 7;
        public const int CurveString = 10;
        public const int CurvePolygon = 11;
        public const int MultiCurveString = 12;
        public const int MultiCurvePolygon = 13;
    }

    public class MgCoordinate
    {
        public MgCoordinate(double x, double y, double z = double.NaN) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double GetX() => X;
        public double GetY() => Y;
        public double GetZ() => Z;
    }

    public class MgCoordinateIterator
    {
        private readonly IList<MgCoordinate> _items;
        private int _index = -1;
        internal MgCoordinateIterator(IList<MgCoordinate> items) { _items = items; }
        public bool MoveNext() => ++_index < _items.Count;
        public MgCoordinate GetCurrent() => _items[_index];
        public void Reset() => _index = -1;
    }

    public abstract class MgGeometry
    {
        public abstract int GetGeometryType();
        public int GeometryType => GetGeometryType();

        /// <summary>The outlines (rings as closed point lists, holes after their shell) the area and centroid come from.</summary>
        internal abstract IEnumerable<(List<MgCoordinate> ring, bool hole)> Rings();

        public double Area => Rings().Sum(r => (r.hole ? -1 : 1) * Math.Abs(SignedArea(r.ring)));

        public MgPoint Centroid
        {
            get
            {
                double a = 0, cx = 0, cy = 0;
                foreach (var (ring, hole) in Rings())
                {
                    var s = SignedArea(ring);
                    if (s == 0) continue;
                    var (x, y) = RingCentroid(ring);
                    var w = (hole ? -1 : 1) * Math.Abs(s);
                    a += w; cx += w * x; cy += w * y;
                }
                return a == 0 ? null : new MgPoint(new MgCoordinate(cx / a, cy / a));
            }
        }

        public MgPoint GetCentroid() => Centroid;

        /// <summary>
        /// Always throws NotSupportedException in this stub and ignores offset and measure, whereas
        /// the MapGuide MgGeometry.Buffer returns a new geometry buffered by the offset.
        /// </summary>
        public MgGeometry Buffer(double offset, MgMeasure measure)
            => throw new NotSupportedException("The Map 3D stand-in does not buffer geometries.");

        private static double SignedArea(List<MgCoordinate> ring)
        {
            double s = 0;
            for (int i = 0; i < ring.Count - 1; i++)
                s += ring[i].X * ring[i + 1].Y - ring[i + 1].X * ring[i].Y;
            return s / 2;
        }

        private static (double, double) RingCentroid(List<MgCoordinate> ring)
        {
            double s = 0, x = 0, y = 0;
            for (int i = 0; i < ring.Count - 1; i++)
            {
                var c = ring[i].X * ring[i + 1].Y - ring[i + 1].X * ring[i].Y;
                s += c;
                x += (ring[i].X + ring[i + 1].X) * c;
                y += (ring[i].Y + ring[i + 1].Y) * c;
            }
            return (x / (3 * s), y / (3 * s));
        }
    }

    public class MgPoint : MgGeometry
    {
        private readonly MgCoordinate _coordinate;
        public MgPoint(MgCoordinate coordinate) { _coordinate = coordinate; }
        public MgCoordinate GetCoordinate() => _coordinate;
        public override int GetGeometryType() => MgGeometryType.Point;
        internal override IEnumerable<(List<MgCoordinate>, bool)> Rings() => Enumerable.Empty<(List<MgCoordinate>, bool)>();
    }

    public abstract class MgRing
    {
        public abstract MgCoordinateIterator GetCoordinates();
    }

    public class MgLinearRing : MgRing
    {
        internal MgLinearRing(List<MgCoordinate> coordinates) { Coordinates = coordinates; }
        internal List<MgCoordinate> Coordinates { get; }
        public override MgCoordinateIterator GetCoordinates() => new MgCoordinateIterator(Coordinates);
    }

    public class MgPolygon : MgGeometry
    {
        private readonly MgLinearRing _exterior;
        private readonly List<MgLinearRing> _interior;
        public MgPolygon(MgLinearRing exterior, IEnumerable<MgLinearRing> interior) { _exterior = exterior; _interior = interior?.ToList() ?? new List<MgLinearRing>(); }
        public MgRing GetExteriorRing() => _exterior;
        public MgRing ExteriorRing => _exterior;
        public int GetInteriorRingCount() => _interior.Count;
        public MgRing GetInteriorRing(int index) => _interior[index];
        public override int GetGeometryType() => MgGeometryType.Polygon;
        internal override IEnumerable<(List<MgCoordinate>, bool)> Rings()
            => new[] { (_exterior.Coordinates, false) }.Concat(_interior.Select(r => (r.Coordinates, true)));
    }

    public class MgMultiPolygon : MgGeometry
    {
        private readonly List<MgPolygon> _polygons;
        public MgMultiPolygon(IEnumerable<MgPolygon> polygons) { _polygons = polygons.ToList(); }
        public int GetCount() => _polygons.Count;
        public MgPolygon GetPolygon(int index) => _polygons[index];
        public override int GetGeometryType() => MgGeometryType.MultiPolygon;
        internal override IEnumerable<(List<MgCoordinate>, bool)> Rings() => _polygons.SelectMany(p => p.Rings());
    }

    public abstract class MgCurveSegment
    {
        public abstract MgCoordinate GetStartCoordinate();
        public abstract MgCoordinate GetEndCoordinate();
        /// <summary>The segment's points from start to end, arcs in small steps.</summary>
        internal abstract IEnumerable<MgCoordinate> Points();
    }

    public class MgLinearSegment : MgCurveSegment
    {
        private readonly List<MgCoordinate> _coordinates;
        public MgLinearSegment(IEnumerable<MgCoordinate> coordinates) { _coordinates = coordinates.ToList(); }
        public MgCoordinateIterator GetCoordinates() => new MgCoordinateIterator(_coordinates);
        public override MgCoordinate GetStartCoordinate() => _coordinates[0];
        public override MgCoordinate GetEndCoordinate() => _coordinates[_coordinates.Count - 1];
        internal override IEnumerable<MgCoordinate> Points() => _coordinates;
    }

    /// <summary>A circular arc through its start, a control point on it and its end.</summary>
    public class MgArcSegment : MgCurveSegment
    {
        public MgArcSegment(MgCoordinate start, MgCoordinate end, MgCoordinate control) { StartCoordinate = start; EndCoordinate = end; ControlCoordinate = control; }
        public MgCoordinate StartCoordinate { get; }
        public MgCoordinate ControlCoordinate { get; }
        public MgCoordinate EndCoordinate { get; }
        public override MgCoordinate GetStartCoordinate() => StartCoordinate;
        public override MgCoordinate GetEndCoordinate() => EndCoordinate;

        internal override IEnumerable<MgCoordinate> Points()
        {
            double ax = StartCoordinate.X, ay = StartCoordinate.Y, bx = ControlCoordinate.X, by = ControlCoordinate.Y, cx = EndCoordinate.X, cy = EndCoordinate.Y;
            double d = 2 * (ax * (by - cy) + bx * (cy - ay) + cx * (ay - by));
            if (Math.Abs(d) < 1e-12) return new[] { StartCoordinate, EndCoordinate };
            double ux = ((ax * ax + ay * ay) * (by - cy) + (bx * bx + by * by) * (cy - ay) + (cx * cx + cy * cy) * (ay - by)) / d;
            double uy = ((ax * ax + ay * ay) * (cx - bx) + (bx * bx + by * by) * (ax - cx) + (cx * cx + cy * cy) * (bx - ax)) / d;
            double r = Math.Sqrt((ax - ux) * (ax - ux) + (ay - uy) * (ay - uy));
            double a0 = Math.Atan2(ay - uy, ax - ux), a1 = Math.Atan2(by - uy, bx - ux), a2 = Math.Atan2(cy - uy, cx - ux);
            // Counter-clockwise sweep from start to end; clockwise when the control point is not on it.
            double Ccw(double from, double to) { var s = to - from; while (s < 0) s += 2 * Math.PI; return s; }
            double sweep = Ccw(a0, a2);
            if (Ccw(a0, a1) > sweep) sweep -= 2 * Math.PI;
            const int steps = 64;
            return Enumerable.Range(0, steps + 1).Select(i => new MgCoordinate(ux + r * Math.Cos(a0 + sweep * i / steps), uy + r * Math.Sin(a0 + sweep * i / steps)));
        }
    }

    public class MgCurveRing
    {
        private readonly List<MgCurveSegment> _segments;
        public MgCurveRing(IEnumerable<MgCurveSegment> segments) { _segments = segments.ToList(); }
        public int Count => _segments.Count;
        public int GetCount() => Count;
        public MgCurveSegment GetSegment(int index) => _segments[index];
        internal List<MgCoordinate> Points() => _segments.SelectMany(s => s.Points()).ToList();
    }

    public class MgCurvePolygon : MgGeometry
    {
        public MgCurvePolygon(MgCurveRing exterior, IEnumerable<MgCurveRing> interior) { ExteriorRing = exterior; InteriorRings = interior?.ToList() ?? new List<MgCurveRing>(); }
        public MgCurveRing ExteriorRing { get; }
        private List<MgCurveRing> InteriorRings { get; }
        public int GetInteriorRingCount() => InteriorRings.Count;
        public MgCurveRing GetInteriorRing(int index) => InteriorRings[index];
        public override int GetGeometryType() => MgGeometryType.CurvePolygon;
        internal override IEnumerable<(List<MgCoordinate>, bool)> Rings()
            => new[] { (ExteriorRing.Points(), false) }.Concat(InteriorRings.Select(r => (r.Points(), true)));
    }

    public class MgMultiCurvePolygon : MgGeometry
    {
        private readonly List<MgCurvePolygon> _polygons;
        public MgMultiCurvePolygon(IEnumerable<MgCurvePolygon> polygons) { _polygons = polygons.ToList(); }
        public int GetCount() => _polygons.Count;
        public MgCurvePolygon GetCurvePolygon(int index) => _polygons[index];
        public override int GetGeometryType() => MgGeometryType.MultiCurvePolygon;
        internal override IEnumerable<(List<MgCoordinate>, bool)> Rings() => _polygons.SelectMany(p => p.Rings());
    }

    /// <summary>Reads a geometry from its bytes (the stand-in's WKT: POLYGON, MULTIPOLYGON).</summary>
    public class MgAgfReaderWriter
    {
        /// <summary>
        /// This stub reads the bytes as WKT text and accepts only POLYGON and MULTIPOLYGON,
        /// throwing NotSupportedException for any other type, whereas the MapGuide reader decodes
        /// the binary AGF stream and reads every geometry type.
        /// </summary>
        public MgGeometry Read(MgByteReader reader)
        {
            var text = reader.Text.Trim();
            var open = text.IndexOf('(');
            var kind = text.Substring(0, open).Trim().ToUpperInvariant();
            var body = text.Substring(open);
            switch (kind)
            {
                case "POLYGON": return Polygon(Groups(Strip(body)));
                case "MULTIPOLYGON": return new MgMultiPolygon(Groups(Strip(body)).Select(p => Polygon(Groups(Strip(p)))));
                default: throw new NotSupportedException("Geometry type not read by the Map 3D stand-in: " + kind);
            }
        }

        private static MgPolygon Polygon(List<string> rings)
        {
            var list = rings.Select(r => new MgLinearRing(Strip(r).Split(',').Select(Coordinate).ToList())).ToList();
            return new MgPolygon(list[0], list.Skip(1));
        }

        private static MgCoordinate Coordinate(string text)
        {
            var v = text.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new MgCoordinate(v[0], v[1], v.Length > 2 ? v[2] : double.NaN);
        }

        /// <summary>The text inside the outer parentheses.</summary>
        private static string Strip(string text)
        {
            text = text.Trim();
            return text.Substring(1, text.Length - 2);
        }

        /// <summary>The top-level parenthesised groups of a list.</summary>
        private static List<string> Groups(string text)
        {
            var result = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '(') { if (depth++ == 0) start = i; }
                else if (text[i] == ')' && --depth == 0) result.Add(text.Substring(start, i - start + 1));
            }
            return result;
        }
    }
}
