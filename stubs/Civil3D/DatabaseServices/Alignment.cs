// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): alignments.
// An alignment's path is a chain of vertices and bulges (as a polyline): bulge 0 gives a tangent (AlignmentLine),
// any other bulge an arc (AlignmentArc). A piece named in Spirals is a spiral from its start vertex to its end vertex
// (its chord stands for it in the curve's pieces); runs of spirals and arcs make one entity (SCS, SC, CS, …).
// Stations run from StartingStation along the path; offsets are positive right.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;

namespace Autodesk.Civil
{
    public enum SpiralType { Clothoid = 1, SineHalfWavelengthDiminishTangent = 2, CubicParabola = 3, Bloss = 4, Sinusoidal = 5, JapaneseCubic = 6, Cubic = 7 }

    public enum SpiralDirectionType { DirectionLeft = 1, DirectionRight = 2, ClockWise = DirectionRight }

    public enum SuperelevationCrossSegmentType
    {
        LeftOutShoulderCrossSlope = 0, LeftOutLaneCrossSlope = 1, LeftInLaneCrossSlope = 2, LeftInShoulderCrossSlope = 3,
        RightInShoulderCrossSlope = 4, RightInLaneCrossSlope = 5, RightOutLaneCrossSlope = 6, RightOutShoulderCrossSlope = 7,
        MainLeft = 8, MainRight = 9, Left = 14, Right = 15,
        Lane0Left = 10, Lane0Right = 11, LeftInsideLane = 12, RightInsideLane = 13,
    }

    public enum SpiralCurveType { InCurve = 0, OutCurve = 1 }

    public class EntityNotFoundException : ArgumentException
    {
        public EntityNotFoundException(string message) : base(message) { }
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    [Flags] public enum StationTypes { GeometryPoint = 1, SuperElevationCritical = 2, Major = 4, Minor = 8, DesignSpeed = 16, StationEquation = 32, Station = 64, Pi = 128, Spiral = 256, SpiralStart = 512, SpiralEnd = 1024, SpiralSecantEnd = 2048, SuperTransition = 4096, All = 0x7FFFFFFF }

    public class Station
    {
        internal Station(double rawStation, Point2d location, StationTypes stationType) { RawStation = rawStation; Location = new Point3d(location.X, location.Y, 0); StationType = stationType; }
        public double RawStation { get; }
        public Point3d Location { get; }
        public StationTypes StationType { get; }
    }

    public enum AlignmentType { Centerline = 1, Offset = 2, CurbReturn = 3, Utility = 4, Rail = 5, Miscellaneous = 6 }

    public enum AlignmentEntityType
    {
        Line = 257, Arc = 258, Spiral = 259, SpiralCurveSpiral = 260, SpiralLineSpiral = 261, SpiralLine = 262, LineSpiral = 263,
        SpiralCurve = 264, CurveSpiral = 265, SpiralSpiralCurveSpiralSpiral = 266, SpiralCurveSpiralCurveSpiral = 267,
        SpiralCurveSpiralSpiralCurveSpiral = 268, SpiralSpiral = 269, SpiralSpiralCurve = 270, CurveSpiralSpiral = 271,
        MultipleSegments = 272, CurveLineCurve = 273, CurveReverseCurve = 274, CurveCurveReverseCurve = 275,
    }

    public enum AlignmentSubEntityType { Line = 1, Arc = 2, Spiral = 3 }

    /// <summary>A spiral piece of the path: its length, the radii at its ends (0 = infinite, where it meets a tangent),
    /// the side it turns to and its kind.</summary>
    public class AlignmentSpiralData
    {
        public int Segment;
        public double Length;
        public double RadiusIn;
        public double RadiusOut;
        public SpiralDirectionType Direction = SpiralDirectionType.DirectionLeft;
        public SpiralType SpiralDefinition = SpiralType.Clothoid;
    }

    public partial class Alignment : Feature
    {
        private List<Point2d> _vertices = new List<Point2d>();
        private List<double> _bulges = new List<double>();
        private double _startingStation;
        private AlignmentType _alignmentType = AlignmentType.Centerline;
        private ObjectId _site;
        private ObjectId _parentAlignment;
        private bool _dynamicOffset;
        private List<AlignmentSpiralData> _spirals = new List<AlignmentSpiralData>();
        private string _criteriaFileName = string.Empty;
        private List<DesignSpeed> _designSpeeds = new List<DesignSpeed>();

        /// <summary>
        /// siteName and labelSetName are not used in this stub, unlike Civil 3D, which places the
        /// alignment in that site and applies that label set.
        /// </summary>
        public static ObjectId Create(CivilDocument document, string alignmentName, string siteName, string layerName, string styleName, string labelSetName)
        {
            var alignment = new Alignment();
            alignment.SetDatabaseDefaults(document.Database);
            alignment.Name = alignmentName;
            if (!string.IsNullOrEmpty(layerName)) alignment.Layer = layerName;
            var styles = document.Styles.AlignmentStyles;
            if (styles.Contains(styleName)) alignment.StyleId = styles[styleName];
            return CivilDb.AppendToModelSpace(document.Database, alignment);
        }

        /// <summary>An alignment along the segments of a polyline.</summary>
        public static ObjectId Create(CivilDocument document, PolylineOptions polylineOptions, string alignmentName, ObjectId siteId, ObjectId layerId, ObjectId styleId, ObjectId labelSetId)
        {
            var pline = (Polyline)polylineOptions.PlineId.GetObject(OpenMode.ForRead);
            var alignment = new Alignment();
            alignment.SetDatabaseDefaults(document.Database);
            alignment.Name = alignmentName;
            alignment.LayerId = layerId;
            alignment._site = siteId;
            alignment._styleName = ((Styles.StyleBase)styleId.GetObject(OpenMode.ForRead)).Name;
            // Each polyline segment becomes one piece exactly as it is. AddCurvesBetweenTangents
            // and labelSetId are not used in this stub, unlike Civil 3D, which then adds curves
            // between the tangents and applies the label set.
            for (int i = 0; i + 1 < pline.NumberOfVertices; i++)
                alignment.Append(pline.GetPoint3dAt(i), pline.GetPoint3dAt(i + 1), pline.GetBulgeAt(i));
            if (polylineOptions.EraseExistingEntities) { pline.UpgradeOpen(); pline.Erase(); }
            return CivilDb.AppendToModelSpace(document.Database, alignment);
        }

        private string _styleName;
        public string StyleName { get => _styleName ?? (StyleId.IsNull ? "" : ((Styles.StyleBase)StyleId.GetObject(OpenMode.ForRead)).Name); set { AssertWriteEnabled(); _styleName = value; } }

        internal void ClearPath() { AssertWriteEnabled(); _vertices.Clear(); _bulges.Clear(); _spirals.Clear(); }

        protected internal override IList<Piece> Pieces
        {
            get
            {
                var pieces = new List<Piece>();
                for (int i = 0; i + 1 < _vertices.Count; i++)
                    pieces.Add(Piece.Bulge(new Point3d(_vertices[i].X, _vertices[i].Y, 0), new Point3d(_vertices[i + 1].X, _vertices[i + 1].Y, 0), i < _bulges.Count ? _bulges[i] : 0));
                return pieces;
            }
        }

        public AlignmentType AlignmentType => _alignmentType;
        public ObjectId SiteId => _site;
        public double StartingStation => _startingStation;
        public double Length => SubEntities().Sum(s => s.Length);
        public double EndingStation => _startingStation + Length;
        public string CriteriaFileName { get => _criteriaFileName; set { AssertWriteEnabled(); _criteriaFileName = value; } }
        public DesignSpeedCollection DesignSpeeds => new DesignSpeedCollection(this, _designSpeeds);
        private List<SuperelevationCriticalStation> _superelevation = new List<SuperelevationCriticalStation>();
        public SuperelevationCriticalStationCollection SuperelevationCriticalStations => new SuperelevationCriticalStationCollection(_superelevation.OrderBy(s => s.Station));
        /// <summary>The run of critical stations as one superelevation curve (none without critical stations).</summary>
        public IList<SuperelevationCurve> SuperelevationCurves => _superelevation.Count == 0 ? new List<SuperelevationCurve>()
            : new List<SuperelevationCurve> { new SuperelevationCurve { StartStation = _superelevation.Min(s => s.Station), EndStation = _superelevation.Max(s => s.Station) } };

        /// <summary>The slope of that side as stored (isPositiveSlopeOnRight is not applied), straight-line between the
        /// critical stations around the station (the nearest one's beyond them); an alignment without critical stations
        /// throws, as one whose superelevation was never calculated.</summary>
        public double GetCrossSlopeAtStation(double station, SuperelevationCrossSegmentType crossSegmentType, bool isPositiveSlopeOnRight)
        {
            var s = _superelevation.OrderBy(c => c.Station).ToList();
            if (s.Count == 0) throw new InvalidOperationException("The alignment has no superelevation data.");
            int i = Math.Max(0, Math.Min(s.Count - 2, s.FindLastIndex(c => c.Station <= station)));
            if (s.Count == 1 || station <= s[0].Station || station >= s[s.Count - 1].Station)
                return (station <= s[0].Station ? s[0] : s[s.Count - 1]).GetSlope(crossSegmentType);
            double t = (station - s[i].Station) / (s[i + 1].Station - s[i].Station);
            return s[i].GetSlope(crossSegmentType) + t * (s[i + 1].GetSlope(crossSegmentType) - s[i].GetSlope(crossSegmentType));
        }

        /// <summary>The pieces of the path in order, with their stations.</summary>
        private List<AlignmentSubEntity> SubEntities()
        {
            var pieces = Pieces;
            double station = _startingStation;
            var subs = new List<AlignmentSubEntity>();
            for (int i = 0; i < pieces.Count; i++)
            {
                var p = pieces[i];
                var spiral = _spirals.FirstOrDefault(s => s.Segment == i);
                AlignmentSubEntity sub = spiral != null ? new AlignmentSubEntitySpiral(p.Start, p.End, station, spiral)
                    : p.IsArc ? new AlignmentSubEntityArc(p.Start, p.End, station, p.Length, p.Center, p.Radius, p.Sweep < 0)
                    : (AlignmentSubEntity)new AlignmentSubEntityLine(p.Start, p.End, station, p.Length);
                subs.Add(sub);
                station += sub.Length;
            }
            return subs;
        }

        private static readonly Dictionary<string, AlignmentEntityType> groups = new Dictionary<string, AlignmentEntityType>
        {
            ["C"] = AlignmentEntityType.Arc, ["S"] = AlignmentEntityType.Spiral, ["SCS"] = AlignmentEntityType.SpiralCurveSpiral,
            ["SC"] = AlignmentEntityType.SpiralCurve, ["CS"] = AlignmentEntityType.CurveSpiral, ["SS"] = AlignmentEntityType.SpiralSpiral,
            ["SSC"] = AlignmentEntityType.SpiralSpiralCurve, ["CSS"] = AlignmentEntityType.CurveSpiralSpiral,
            ["SCSCS"] = AlignmentEntityType.SpiralCurveSpiralCurveSpiral, ["SCSSCS"] = AlignmentEntityType.SpiralCurveSpiralSpiralCurveSpiral,
            ["SSCSS"] = AlignmentEntityType.SpiralSpiralCurveSpiralSpiral,
        };

        /// <summary>A tangent is an entity of its own; a run of arcs and spirals is cut into the longest groups Civil 3D
        /// knows (an arc without spirals stays alone).</summary>
        public AlignmentEntityCollection Entities
        {
            get
            {
                var subs = SubEntities();
                string kinds = string.Concat(subs.Select(s => s is AlignmentSubEntityLine ? "L" : s is AlignmentSubEntityArc ? "C" : "S"));
                var entities = new List<AlignmentEntity>();
                for (int i = 0; i < subs.Count;)
                {
                    int n = 1;
                    var type = AlignmentEntityType.Line;
                    if (kinds[i] != 'L')
                    {
                        n = Enumerable.Range(1, Math.Min(6, subs.Count - i)).Reverse().First(k => groups.ContainsKey(kinds.Substring(i, k)));
                        type = groups[kinds.Substring(i, n)];
                    }
                    entities.Add(AlignmentEntity.Create(this, entities.Count + 1, type, subs.GetRange(i, n)));
                    i += n;
                }
                return new AlignmentEntityCollection(this, entities);
            }
        }

        internal void RemoveLastPieces(int count)
        {
            AssertWriteEnabled();
            for (int i = 0; i < count; i++) { _bulges.RemoveAt(_bulges.Count - 1); _vertices.RemoveAt(_vertices.Count - 1); }
            if (_vertices.Count == 1) _vertices.Clear();
        }

        internal void AddDesignSpeed(DesignSpeed speed) { AssertWriteEnabled(); _designSpeeds.Add(speed); }

        /// <summary>Adds a piece to the end of the path, which the new piece must start from.</summary>
        internal void Append(Point3d start, Point3d end, double bulge)
        {
            AssertWriteEnabled();
            var from = new Point2d(start.X, start.Y);
            if (_vertices.Count == 0) _vertices.Add(from);
            else if (!_vertices[_vertices.Count - 1].IsEqualTo(from)) throw new ArgumentException("The entity does not start at the alignment's end.");
            while (_bulges.Count < _vertices.Count - 1) _bulges.Add(0);
            _bulges.Add(bulge);
            _vertices.Add(new Point2d(end.X, end.Y));
        }

        public void StationOffset(double easting, double northing, double tolerance, ref double station, ref double offset) => StationOffset(easting, northing, ref station, ref offset);

        /// <summary>The station and the (right positive) offset of a point; throws when its foot lies beyond the ends.</summary>
        public void StationOffset(double easting, double northing, ref double station, ref double offset)
        {
            var pieces = Pieces;
            var p = new Point3d(easting, northing, 0);
            double best = double.MaxValue, along = 0, bestStation = 0, bestOffset = 0;
            bool found = false;
            foreach (var piece in pieces)
            {
                double t = piece.Project(p, false);
                if (t >= -1e-9 && t <= 1 + 1e-9)
                {
                    t = Math.Max(0, Math.Min(1, t));
                    var foot = piece.At(t);
                    double d = foot.DistanceTo(p);
                    if (d < best)
                    {
                        var tan = piece.Tangent(t);
                        double cross = tan.X * (p.Y - foot.Y) - tan.Y * (p.X - foot.X);
                        best = d; found = true;
                        bestStation = _startingStation + along + piece.Length * t;
                        bestOffset = cross > 0 ? -d : d;
                    }
                }
                along += piece.Length;
            }
            if (!found) throw new PointNotOnEntityException("The point is not on the alignment.");
            station = bestStation;
            offset = bestOffset;
        }

        /// <summary>The point at a station and a (right positive) offset.</summary>
        public void PointLocation(double station, double offset, ref double easting, ref double northing)
        {
            double dist = station - _startingStation;
            if (dist < -1e-9 || dist > Length + 1e-9) throw new ArgumentOutOfRangeException(nameof(station), "The station is not on the alignment.");
            var pieces = Pieces;
            for (int i = 0; i < pieces.Count; i++)
            {
                var piece = pieces[i];
                if (dist <= piece.Length || i == pieces.Count - 1)
                {
                    double t = piece.Length == 0 ? 0 : Math.Min(1, Math.Max(0, dist / piece.Length));
                    var at = piece.At(t);
                    var tan = piece.Tangent(t).GetNormal();
                    easting = at.X + tan.Y * offset;
                    northing = at.Y - tan.X * offset;
                    return;
                }
                dist -= piece.Length;
            }
        }

        /// <summary>The start and end stations of the geometry pieces (StationTypes.GeometryPoint, also Station), the
        /// tangents' intersections at arcs (Pi), the ends of spirals (SpiralStart, SpiralEnd); All adds nothing more here:
        /// the stand-in has no station equations, super elevation transitions or speeds.</summary>
        public Station[] GetStationSet(StationTypes type)
        {
            var stations = new List<Station>();
            foreach (var sub in SubEntities())
            {
                stations.Add(new Station(sub.StartStation, sub.StartPoint, StationTypes.GeometryPoint | StationTypes.Station));
                stations.Add(new Station(sub.StartStation + sub.Length, sub.EndPoint, StationTypes.GeometryPoint | StationTypes.Station));
                if (sub is AlignmentSubEntityArc arc)
                {
                    double station = arc.StartStation + arc.Radius * Math.Tan(arc.Length / arc.Radius / 2), x = 0, y = 0;
                    PointLocation(station, 0, ref x, ref y);
                    stations.Add(new Station(station, new Point2d(x, y), StationTypes.Pi));
                }
                if (sub is AlignmentSubEntitySpiral)
                {
                    stations.Add(new Station(sub.StartStation, sub.StartPoint, StationTypes.SpiralStart));
                    stations.Add(new Station(sub.EndStation, sub.EndPoint, StationTypes.SpiralEnd));
                }
            }
            return stations.Where(s => (s.StationType & type) != 0).GroupBy(s => Math.Round(s.RawStation, 6)).Select(g => g.First()).OrderBy(s => s.RawStation).ToArray();
        }

        /// <summary>A polyline along the alignment (arcs as bulges, spirals as chords), added to model space.</summary>
        public ObjectId GetPolyline()
        {
            var pl = new Polyline();
            pl.SetDatabaseDefaults(Database);
            for (int i = 0; i < _vertices.Count; i++) pl.AddVertexAt(i, _vertices[i], i < _bulges.Count ? _bulges[i] : 0, 0, 0);
            return CivilDb.AppendToModelSpace(Database, pl);
        }

        public ObjectIdCollection GetProfileIds() => CivilDb.Ids<Profile>(Database, p => p.AlignmentId == ObjectId);
        public ObjectIdCollection GetProfileViewIds() => CivilDb.Ids<ProfileView>(Database, v => v.AlignmentId == ObjectId);
        public ObjectIdCollection GetSampleLineGroupIds() => CivilDb.Ids<SampleLineGroup>(Database, g => g.ParentAlignmentId == ObjectId);
        public ObjectIdCollection GetChildOffsetAlignmentIds(bool onlyDynamicUpdate)
            => CivilDb.Ids<Alignment>(Database, a => a._parentAlignment == ObjectId && a._alignmentType == AlignmentType.Offset && (!onlyDynamicUpdate || a._dynamicOffset));
    }

    /// <summary>The alignment's superelevation critical stations, by station.</summary>
    public class SuperelevationCriticalStationCollection : IEnumerable<SuperelevationCriticalStation>
    {
        private readonly List<SuperelevationCriticalStation> _stations;
        internal SuperelevationCriticalStationCollection(IEnumerable<SuperelevationCriticalStation> stations) { _stations = stations.ToList(); }
        public int Count => _stations.Count;
        public SuperelevationCriticalStation this[int index] => _stations[index];
        public IEnumerator<SuperelevationCriticalStation> GetEnumerator() => _stations.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class AlignmentEntityCollection : IEnumerable<AlignmentEntity>
    {
        private readonly Alignment _alignment;
        private readonly List<AlignmentEntity> _entities;
        internal AlignmentEntityCollection(Alignment alignment, List<AlignmentEntity> entities) { _alignment = alignment; _entities = entities; }
        public int Count => _entities.Count;
        public AlignmentEntity this[int index] => _entities[index];

        public AlignmentEntity GetEntityByOrder(int index)
        {
            if (index < 0 || index >= Count) throw new ArgumentException("The index is out of range.", nameof(index));
            return _entities[index];
        }

        public AlignmentLine AddFixedLine(Point3d startPoint, Point3d endPoint)
        {
            _alignment.Append(startPoint, endPoint, 0);
            return (AlignmentLine)_alignment.Entities.Last();
        }

        /// <summary>The arc from the start to the end point through the middle point.</summary>
        public AlignmentArc AddFixedCurve(Point3d startPoint, Point3d passThroughPoint, Point3d endPoint)
        {
            Point3d a = startPoint, m = passThroughPoint, b = endPoint;
            double d = 2 * (a.X * (m.Y - b.Y) + m.X * (b.Y - a.Y) + b.X * (a.Y - m.Y));
            double a2 = a.X * a.X + a.Y * a.Y, m2 = m.X * m.X + m.Y * m.Y, b2 = b.X * b.X + b.Y * b.Y;
            double cx = (a2 * (m.Y - b.Y) + m2 * (b.Y - a.Y) + b2 * (a.Y - m.Y)) / d, cy = (a2 * (b.X - m.X) + m2 * (a.X - b.X) + b2 * (m.X - a.X)) / d;
            // counter-clockwise when the middle point lies right of the chord
            bool ccw = (b.X - a.X) * (m.Y - a.Y) - (b.Y - a.Y) * (m.X - a.X) < 0;
            double sweep = Math.Atan2(b.Y - cy, b.X - cx) - Math.Atan2(a.Y - cy, a.X - cx);
            if (ccw) { while (sweep <= 0) sweep += 2 * Math.PI; }
            else { while (sweep >= 0) sweep -= 2 * Math.PI; }
            _alignment.Append(startPoint, endPoint, Math.Tan(sweep / 4));
            return (AlignmentArc)_alignment.Entities.Last();
        }

        /// <summary>Appended at the end; the previous entity is the last one.</summary>
        public AlignmentLine AddFixedLine(int previousEntityId, Point3d startPoint, Point3d endPoint) => AddFixedLine(startPoint, endPoint);

        /// <summary>The arc through the three points, appended at the end.</summary>
        public AlignmentArc AddFixedCurve(int previousEntityId, Point3d startPoint, Point3d passThroughPoint, Point3d endPoint) => AddFixedCurve(startPoint, passThroughPoint, endPoint);

        /// <summary>The arc of that radius from the start to the end point, turning as given.</summary>
        public AlignmentArc AddFixedCurve(int previousEntityId, Point3d startPoint, Point3d endPoint, double radius, bool isClockwise, bool isGreaterThan180)
        {
            double sweep = 2 * Math.Asin(Math.Min(1, startPoint.DistanceTo(endPoint) / (2 * radius)));
            if (isGreaterThan180) sweep = 2 * Math.PI - sweep;
            return AddArc(startPoint, endPoint, isClockwise ? -sweep : sweep);
        }

        /// <summary>The arc leaving the start point in the direction, to the end point.</summary>
        public AlignmentArc AddFixedCurve(Point3d startPoint, Vector3d startDirection, Point3d endPoint)
            => AddArc(startPoint, endPoint, 2 * Turn(startDirection, endPoint - startPoint));

        /// <summary>The arc from the start point reaching the end point in the direction.</summary>
        public AlignmentArc AddFixedCurve(Point3d startPoint, Point3d endPoint, Vector3d endDirection)
            => AddArc(startPoint, endPoint, 2 * Turn(endPoint - startPoint, endDirection));

        private static double Turn(Vector3d from, Vector3d to) => Math.Atan2(from.X * to.Y - from.Y * to.X, from.X * to.X + from.Y * to.Y);

        private AlignmentArc AddArc(Point3d startPoint, Point3d endPoint, double sweep)
        {
            _alignment.Append(startPoint, endPoint, Math.Tan(sweep / 4));
            return (AlignmentArc)_alignment.Entities.Last();
        }

        /// <summary>Removes an entity from the end of the alignment.</summary>
        public void RemoveAt(int index)
        {
            if (index != Count - 1) throw new NotSupportedException("The stand-in removes entities from the alignment's end only.");
            _alignment.RemoveLastPieces(_entities[index].SubEntityCount);
            _entities.RemoveAt(index);
        }

        public AlignmentEntity EntityAtStation(double station)
            => _entities.FirstOrDefault(e => e[0].StartStation - 1e-9 <= station && station <= e[e.SubEntityCount - 1].EndStation + 1e-9)
               ?? throw new ArgumentException("The station is outside the alignment.", nameof(station));

        public void Clear() => _alignment.ClearPath();

        /// <summary>The arc of that radius, less than a half circle, from the start to the end point.</summary>
        public AlignmentArc AddFixedCurve(Point3d startPoint, Point3d endPoint, double radius, bool isClockwise)
        {
            double sweep = 2 * Math.Asin(Math.Min(1, startPoint.DistanceTo(endPoint) / (2 * radius)));
            _alignment.Append(startPoint, endPoint, (isClockwise ? -1 : 1) * Math.Tan(sweep / 4));
            return (AlignmentArc)_alignment.Entities.Last();
        }

        public IEnumerator<AlignmentEntity> GetEnumerator() => _entities.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DesignSpeed
    {
        public double Station { get; internal set; }
        public double Value { get; internal set; }
    }

    /// <summary>The design speeds of an alignment, in order of station; each holds from its station to the next.</summary>
    public class DesignSpeedCollection : IEnumerable<DesignSpeed>
    {
        private readonly Alignment _alignment;
        private readonly List<DesignSpeed> _speeds;
        internal DesignSpeedCollection(Alignment alignment, List<DesignSpeed> speeds) { _alignment = alignment; _speeds = speeds; }

        private List<DesignSpeed> Sorted => _speeds.OrderBy(d => d.Station).ToList();

        public int Count => _speeds.Count;
        public DesignSpeed this[int index] => Sorted[index];

        public DesignSpeed Add(double station, double value)
        {
            var speed = new DesignSpeed { Station = station, Value = value };
            _alignment.AddDesignSpeed(speed);
            return speed;
        }

        /// <summary>The design speed in force at the station: the last one set at or before it.</summary>
        public DesignSpeed GetDesignSpeed(double station)
            => Sorted.LastOrDefault(x => x.Station <= station + 1e-9) ?? throw new ArgumentException("The design speed is not exist.");

        /// <summary>The highest speed in force anywhere between the two stations (0 when none is set).</summary>
        internal double Highest(double start, double end)
        {
            var speeds = Sorted;
            double v = 0;
            for (int i = 0; i < speeds.Count; i++)
                if (speeds[i].Station <= end + 1e-9 && (i + 1 == speeds.Count || speeds[i + 1].Station > start + 1e-9)) v = Math.Max(v, speeds[i].Value);
            return v;
        }

        public IEnumerator<DesignSpeed> GetEnumerator() => Sorted.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A superelevation critical station: the cross slopes (ratio) of the left and the right side there.</summary>
    public class SuperelevationCurve
    {
        public double StartStation { get; set; }
        public double EndStation { get; set; }
    }

    public class SuperelevationCriticalStation
    {
        public double Station;
        public double Left;
        public double Right;
        public double GetSlope(SuperelevationCrossSegmentType crossSegmentType)
            => crossSegmentType == SuperelevationCrossSegmentType.MainLeft || crossSegmentType == SuperelevationCrossSegmentType.Left || crossSegmentType == SuperelevationCrossSegmentType.Lane0Left
               || crossSegmentType == SuperelevationCrossSegmentType.LeftInsideLane || crossSegmentType < SuperelevationCrossSegmentType.RightInShoulderCrossSlope ? Left : Right;
    }

    public abstract class AlignmentEntity
    {
        private Alignment _alignment;
        private List<AlignmentSubEntity> _subs;

        internal static AlignmentEntity Create(Alignment alignment, int id, AlignmentEntityType type, List<AlignmentSubEntity> subs)
        {
            AlignmentEntity e;
            switch (type)
            {
                case AlignmentEntityType.Line: e = new AlignmentLine(); break;
                case AlignmentEntityType.Arc: e = new AlignmentArc(); break;
                case AlignmentEntityType.Spiral: e = new AlignmentSpiral(); break;
                case AlignmentEntityType.SpiralSpiral: e = new AlignmentSTS(); break;
                case AlignmentEntityType.SpiralCurveSpiralCurveSpiral: e = new AlignmentSCSCS(); break;
                case AlignmentEntityType.SpiralCurveSpiralSpiralCurveSpiral: e = new AlignmentSCSSCS(); break;
                case AlignmentEntityType.SpiralSpiralCurveSpiralSpiral: e = new AlignmentSSCSS(); break;
                default: e = new AlignmentSCS(); break;
            }
            e._alignment = alignment;
            e.EntityId = id;
            e.EntityType = type;
            e._subs = subs;
            return e;
        }

        public int EntityId { get; private set; }
        /// <summary>The ids of the entities before and after along the path (0 at the ends).</summary>
        public int EntityBefore => _alignment.Entities.Any(e => e.EntityId == EntityId - 1) ? EntityId - 1 : 0;
        public int EntityAfter => _alignment.Entities.Any(e => e.EntityId == EntityId + 1) ? EntityId + 1 : 0;
        public AlignmentEntityType EntityType { get; private set; }
        public int SubEntityCount => _subs.Count;
        public AlignmentSubEntity this[int index] => _subs[index];

        /// <summary>The highest design speed in force along the entity.</summary>
        public double HighestDesignSpeed => _alignment.DesignSpeeds.Highest(_subs[0].StartStation, _subs[_subs.Count - 1].EndStation);

        /// <summary>The n-th part of a kind; a group without it throws, as Civil 3D does for a missing part.</summary>
        internal T Part<T>(int n) where T : AlignmentSubEntity
            => _subs.OfType<T>().ElementAtOrDefault(n) ?? throw new InvalidOperationException("The group has no such part.");

        internal T End<T>(bool last) where T : AlignmentSubEntity
            => (last ? _subs[_subs.Count - 1] : _subs[0]) as T ?? throw new InvalidOperationException("The group has no such part.");
    }

    public abstract class AlignmentCurve : AlignmentEntity
    {
        public Point2d StartPoint => this[0].StartPoint;
        public Point2d EndPoint => this[SubEntityCount - 1].EndPoint;
        public double Length => EndStation - StartStation;
        public double StartStation => this[0].StartStation;
        public double EndStation => this[SubEntityCount - 1].EndStation;
    }

    public class AlignmentLine : AlignmentCurve
    {
        internal AlignmentLine() { }
        /// <summary>The line's direction (radians from the X axis, counter-clockwise).</summary>
        public double Direction => ((AlignmentSubEntityLine)this[0]).Direction;
    }

    public class AlignmentArc : AlignmentCurve
    {
        internal AlignmentArc() { }
        private AlignmentSubEntityArc Arc => (AlignmentSubEntityArc)this[0];
        public double StartDirection => Arc.StartDirection;
        public Point2d CenterPoint => Arc.CenterPoint;
        public double Radius => Arc.Radius;
        public bool Clockwise => Arc.Clockwise;
    }

    public class AlignmentSpiral : AlignmentCurve
    {
        internal AlignmentSpiral() { }
        private AlignmentSubEntitySpiral Spiral => (AlignmentSubEntitySpiral)this[0];
        public double StartDirection => Spiral.StartDirection;
        public double A => Spiral.A;
        public double RadiusIn => Spiral.RadiusIn;
        public double RadiusOut => Spiral.RadiusOut;
        public SpiralType SpiralDefinition => Spiral.SpiralDefinition;
        public SpiralDirectionType Direction => Spiral.Direction;
    }

    // Groups of several pieces; the stand-in's alignments form the spiral groups (see Alignment.Entities), never the
    // compound curves (CCRC, CRC, CTC) nor STS with its tangent (a spiral-spiral is an STS without one).
    public class AlignmentCCRC : AlignmentCurve { internal AlignmentCCRC() { } public AlignmentSubEntityArc Arc1 => Part<AlignmentSubEntityArc>(0); public AlignmentSubEntityArc Arc2 => Part<AlignmentSubEntityArc>(1); public AlignmentSubEntityArc Arc3 => Part<AlignmentSubEntityArc>(2); }
    public class AlignmentCRC : AlignmentCurve { internal AlignmentCRC() { } public AlignmentSubEntityArc Arc1 => Part<AlignmentSubEntityArc>(0); public AlignmentSubEntityArc Arc2 => Part<AlignmentSubEntityArc>(1); }
    public class AlignmentCTC : AlignmentCurve { internal AlignmentCTC() { } public AlignmentSubEntityArc Arc1 => Part<AlignmentSubEntityArc>(0); public AlignmentSubEntityLine Tangent => Part<AlignmentSubEntityLine>(0); public AlignmentSubEntityArc Arc2 => Part<AlignmentSubEntityArc>(1); }
    /// <summary>Spiral-curve-spiral, also SC, CS, SSC and CSS, whose missing parts throw.</summary>
    public class AlignmentSCS : AlignmentCurve { internal AlignmentSCS() { } public AlignmentSubEntitySpiral SpiralIn => End<AlignmentSubEntitySpiral>(false); public AlignmentSubEntityArc Arc => Part<AlignmentSubEntityArc>(0); public AlignmentSubEntitySpiral SpiralOut => End<AlignmentSubEntitySpiral>(true); }
    public class AlignmentSCSCS : AlignmentCurve { internal AlignmentSCSCS() { } public AlignmentSubEntitySpiral Spiral1 => Part<AlignmentSubEntitySpiral>(0); public AlignmentSubEntityArc Arc1 => Part<AlignmentSubEntityArc>(0); public AlignmentSubEntitySpiral Spiral2 => Part<AlignmentSubEntitySpiral>(1); public AlignmentSubEntityArc Arc2 => Part<AlignmentSubEntityArc>(1); public AlignmentSubEntitySpiral Spiral3 => Part<AlignmentSubEntitySpiral>(2); }
    public class AlignmentSCSSCS : AlignmentCurve { internal AlignmentSCSSCS() { } public AlignmentSubEntitySpiral Spiral1 => Part<AlignmentSubEntitySpiral>(0); public AlignmentSubEntityArc Arc1 => Part<AlignmentSubEntityArc>(0); public AlignmentSubEntitySpiral Spiral2 => Part<AlignmentSubEntitySpiral>(1); public AlignmentSubEntitySpiral Spiral3 => Part<AlignmentSubEntitySpiral>(2); public AlignmentSubEntityArc Arc2 => Part<AlignmentSubEntityArc>(1); public AlignmentSubEntitySpiral Spiral4 => Part<AlignmentSubEntitySpiral>(3); }
    public class AlignmentSSCSS : AlignmentCurve { internal AlignmentSSCSS() { } public AlignmentSubEntitySpiral Spiral1 => Part<AlignmentSubEntitySpiral>(0); public AlignmentSubEntitySpiral Spiral2 => Part<AlignmentSubEntitySpiral>(1); public AlignmentSubEntityArc Arc => Part<AlignmentSubEntityArc>(0); public AlignmentSubEntitySpiral Spiral3 => Part<AlignmentSubEntitySpiral>(2); public AlignmentSubEntitySpiral Spiral4 => Part<AlignmentSubEntitySpiral>(3); }
    public class AlignmentSTS : AlignmentCurve { internal AlignmentSTS() { } public AlignmentSubEntitySpiral SpiralIn => End<AlignmentSubEntitySpiral>(false); public AlignmentSubEntityLine Tangent => Part<AlignmentSubEntityLine>(0); public AlignmentSubEntitySpiral SpiralOut => End<AlignmentSubEntitySpiral>(true); }

    public abstract class AlignmentSubEntity
    {
        protected AlignmentSubEntity(Point3d start, Point3d end, double startStation, double length)
        {
            StartPoint = new Point2d(start.X, start.Y); EndPoint = new Point2d(end.X, end.Y);
            StartStation = startStation; Length = length;
        }
        public abstract AlignmentSubEntityType SubEntityType { get; }
        public Point2d StartPoint { get; }
        public Point2d EndPoint { get; }
        public double StartStation { get; }
        public double EndStation => StartStation + Length;
        public double Length { get; }

        // Each reading of Alignment.Entities makes the pieces anew: the same piece of the path is the same sub-entity.
        public override bool Equals(object obj) => obj is AlignmentSubEntity o && o.GetType() == GetType() && o.StartStation == StartStation && o.Length == Length && o.StartPoint == StartPoint;
        public override int GetHashCode() => StartStation.GetHashCode() ^ Length.GetHashCode();
    }

    public class AlignmentSubEntityLine : AlignmentSubEntity
    {
        internal AlignmentSubEntityLine(Point3d start, Point3d end, double startStation, double length) : base(start, end, startStation, length) { }
        public override AlignmentSubEntityType SubEntityType => AlignmentSubEntityType.Line;
        public double Direction => Math.Atan2(EndPoint.Y - StartPoint.Y, EndPoint.X - StartPoint.X);
    }

    public class AlignmentSubEntityArc : AlignmentSubEntity
    {
        internal AlignmentSubEntityArc(Point3d start, Point3d end, double startStation, double length, Point3d center, double radius, bool clockwise)
            : base(start, end, startStation, length) { CenterPoint = new Point2d(center.X, center.Y); Radius = radius; Clockwise = clockwise; }
        public override AlignmentSubEntityType SubEntityType => AlignmentSubEntityType.Arc;
        public Point2d CenterPoint { get; }
        public double Radius { get; }
        public bool Clockwise { get; }
        /// <summary>The tangent's direction at the start: square to the radius, turning as the arc turns.</summary>
        public double StartDirection => Math.Atan2(StartPoint.Y - CenterPoint.Y, StartPoint.X - CenterPoint.X) + (Clockwise ? -Math.PI / 2 : Math.PI / 2);
    }

    public class AlignmentSubEntitySpiral : AlignmentSubEntity
    {
        private readonly AlignmentSpiralData _data;
        internal AlignmentSubEntitySpiral(Point3d start, Point3d end, double startStation, AlignmentSpiralData data) : base(start, end, startStation, data.Length) { _data = data; }
        public override AlignmentSubEntityType SubEntityType => AlignmentSubEntityType.Spiral;
        /// <summary>The tangent's direction at the start: the chord's direction less the clothoid's deviation
        /// from its start tangent, L·(2/Rin + 1/Rout)/6, toward the side it turns.</summary>
        public double StartDirection => Math.Atan2(EndPoint.Y - StartPoint.Y, EndPoint.X - StartPoint.X)
            + (Direction == SpiralDirectionType.DirectionLeft ? -1 : 1) * Length * (2 / RadiusIn + 1 / RadiusOut) / 6;
        /// <summary>Radius at the start and the end (infinite where the spiral meets a tangent).</summary>
        public double RadiusIn => _data.RadiusIn == 0 ? double.PositiveInfinity : _data.RadiusIn;
        public double RadiusOut => _data.RadiusOut == 0 ? double.PositiveInfinity : _data.RadiusOut;
        /// <summary>The clothoid's parameter: A² = L / |1/Rout - 1/Rin| (= R·L from or to a tangent).</summary>
        public double A => Math.Sqrt(Length / Math.Abs(1 / RadiusOut - 1 / RadiusIn));
        public SpiralType SpiralDefinition => _data.SpiralDefinition;
        public SpiralDirectionType Direction => _data.Direction;
        /// <summary>In-curve when the curvature grows along the spiral.</summary>
        public SpiralCurveType CurveType => 1 / RadiusOut > 1 / RadiusIn ? SpiralCurveType.InCurve : SpiralCurveType.OutCurve;
        /// <summary>The spiral's change of direction (radians): L · (1/Rin + 1/Rout) / 2.</summary>
        public double SPIAngle => Length * (1 / RadiusIn + 1 / RadiusOut) / 2;
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public class PolylineOptions
    {
        public ObjectId PlineId { get; set; }
        public bool EraseExistingEntities { get; set; }
        public bool AddCurvesBetweenTangents { get; set; }
    }
}
