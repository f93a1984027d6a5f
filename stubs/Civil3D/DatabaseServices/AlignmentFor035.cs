// Stand-in for the Civil 3D .NET API (Autodesk.Civil.*, Autodesk.Aec) as far as part 035 (VerificaNormativa) calls it:
// the Civil document, alignments as ordered entities made of line / arc / spiral sub-entities (stations, points,
// radii, spiral A), design speeds, profiles (elevation at a station) and the product version. Kept in a file of its
// own so it can be joined with the full Civil stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;

namespace Autodesk.Aec
{
    public static class ProductInformation
    {
        /// <summary>The release id of the running Civil 3D; the stand-in reports a current release.</summary>
        public static double VersionIdAsDouble => 13.7;
    }
}

namespace Autodesk.Civil
{
    public enum SpiralType { Clothoid = 1, SineHalfWavelengthDiminishTangent = 2, CubicParabola = 3, Bloss = 4, Sinusoidal = 5, JapaneseCubic = 6, Cubic = 7 }

    public enum SpiralDirectionType { DirectionLeft = 1, DirectionRight = 2 }

    public enum SuperelevationCrossSegmentType
    {
        LeftOutShoulderCrossSlope = 0, LeftOutLaneCrossSlope = 1, LeftInLaneCrossSlope = 2, LeftInShoulderCrossSlope = 3,
        RightInShoulderCrossSlope = 4, RightInLaneCrossSlope = 5, RightOutLaneCrossSlope = 6, RightOutShoulderCrossSlope = 7,
    }

    public class EntityNotFoundException : ArgumentException
    {
        public EntityNotFoundException(string message) : base(message) { }
    }
}

namespace Autodesk.Civil.ApplicationServices
{
    public static class CivilApplication
    {
        public static CivilDocument ActiveDocument
        {
            get
            {
                var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                return doc == null ? null : new CivilDocument(doc.Database);
            }
        }
    }

    public class CivilDocument
    {
        internal CivilDocument(Database database) { Database = database; }

        internal Database Database { get; }

        /// <summary>The alignments of the drawing, in the order they were added.</summary>
        public ObjectIdCollection GetAlignmentIds()
        {
            var ids = new ObjectIdCollection();
            var ms = (BlockTableRecord)Database.ModelSpaceId.Open(OpenMode.ForRead);
            foreach (ObjectId id in ms)
                if (!id.IsErased && id.Open(OpenMode.ForRead) is Autodesk.Civil.DatabaseServices.Alignment) ids.Add(id);
            return ids;
        }
    }
}

namespace Autodesk.Civil.DatabaseServices.Styles
{
    public class StyleBase : DBObject
    {
        public string Name { get; set; }
    }
}

namespace Autodesk.Civil.Settings
{
    public class SettingsRoot
    {
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public enum AlignmentEntityType
    {
        Line = 257, Arc = 258, Spiral = 259, SpiralCurveSpiral = 260, SpiralLineSpiral = 261, SpiralLine = 262, LineSpiral = 263,
        SpiralCurve = 264, CurveSpiral = 265, SpiralSpiralCurveSpiralSpiral = 266, SpiralCurveSpiralCurveSpiral = 267,
        SpiralCurveSpiralSpiralCurveSpiral = 268, SpiralSpiral = 269, SpiralSpiralCurve = 270, CurveSpiralSpiral = 271,
        MultipleSegments = 272, CurveLineCurve = 273, CurveReverseCurve = 274, CurveCurveReverseCurve = 275,
    }

    public enum AlignmentSubEntityType { Line = 1, Arc = 2, Spiral = 3 }

    /// <summary>One piece of an alignment: a line (no curvature), an arc (constant curvature) or a clothoid (curvature
    /// changing linearly). Curvature is signed, positive turning left.</summary>
    public class AlignmentSegmentData
    {
        public AlignmentSubEntityType Kind;
        public Point2d StartPoint;
        public double Direction;
        public double Length;
        public double CurvatureIn;
        public double CurvatureOut;
        public SpiralType SpiralDefinition = SpiralType.Clothoid;

        /// <summary>Point and direction after a run of s along the piece (closed form for lines and arcs, Simpson's rule
        /// for spirals).</summary>
        internal Point2d PointAt(double s, out double direction)
        {
            double k0 = CurvatureIn, dk = Length > 0 ? (CurvatureOut - CurvatureIn) / Length : 0;
            direction = Direction + k0 * s + dk * s * s / 2;
            if (Kind != AlignmentSubEntityType.Spiral)
            {
                if (Math.Abs(k0) < 1e-12) return StartPoint + new Vector2d(Math.Cos(Direction), Math.Sin(Direction)) * s;
                return new Point2d(StartPoint.X + (Math.Sin(direction) - Math.Sin(Direction)) / k0, StartPoint.Y - (Math.Cos(direction) - Math.Cos(Direction)) / k0);
            }
            const int n = 200;
            double h = s / n, x = 0, y = 0;
            for (int i = 0; i <= n; i++)
            {
                double t = i * h, a = Direction + k0 * t + dk * t * t / 2, w = i == 0 || i == n ? 1 : i % 2 == 1 ? 4 : 2;
                x += w * Math.Cos(a); y += w * Math.Sin(a);
            }
            return new Point2d(StartPoint.X + x * h / 3, StartPoint.Y + y * h / 3);
        }
    }

    public class AlignmentEntityData
    {
        public int Id;
        public AlignmentEntityType Type;
        public List<AlignmentSegmentData> Segments = new List<AlignmentSegmentData>();
    }

    public class DesignSpeedData
    {
        public double Station;
        public double Value;
    }

    public class Alignment : Entity
    {
        private string _name = "";
        private string _criteriaFileName = "";
        private double _startingStation;
        private List<AlignmentEntityData> _entities = new List<AlignmentEntityData>();
        private List<DesignSpeedData> _designSpeeds = new List<DesignSpeedData>();

        public static ObjectId Create(CivilDocument document, string alignmentName, string siteName, string layerName, string styleName, string labelSetName)
        {
            var db = document.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(db.ModelSpaceId, OpenMode.ForWrite);
                var alignment = new Alignment { _name = alignmentName };
                alignment.SetDatabaseDefaults(db);
                var id = ms.AppendEntity(alignment);
                tr.AddNewlyCreatedDBObject(alignment, true);
                tr.Commit();
                return id;
            }
        }

        public string Name { get => _name; set { AssertWriteEnabled(); _name = value; } }
        public string CriteriaFileName { get => _criteriaFileName; set { AssertWriteEnabled(); _criteriaFileName = value; } }
        public double StartingStation => _startingStation;
        public double EndingStation => _startingStation + _entities.SelectMany(e => e.Segments).Sum(s => s.Length);
        public AlignmentEntityCollection Entities => new AlignmentEntityCollection(this);
        public DesignSpeedCollection DesignSpeeds => new DesignSpeedCollection(this);

        /// <summary>No superelevation is computed for the stand-in's alignments, as for an alignment whose superelevation
        /// was never calculated.</summary>
        public double GetCrossSlopeAtStation(double station, Autodesk.Civil.SuperelevationCrossSegmentType crossSegmentType, bool isPositiveSlopeOnRight)
            => throw new InvalidOperationException("The alignment has no superelevation data.");

        internal List<AlignmentEntityData> EntityData => _entities;
        internal List<DesignSpeedData> DesignSpeedData => _designSpeeds;
        internal void WriteCheck() => AssertWriteEnabled();

        /// <summary>Start station of each piece, in order along the alignment.</summary>
        internal double StationOf(AlignmentSegmentData segment)
        {
            double st = _startingStation;
            foreach (var s in _entities.SelectMany(e => e.Segments))
            {
                if (s == segment) return st;
                st += s.Length;
            }
            throw new Autodesk.Civil.EntityNotFoundException("The sub-entity is not part of the alignment.");
        }

        protected override IEnumerable<Point3d> BoundingPoints
            => _entities.SelectMany(e => e.Segments).SelectMany(s => new[] { s.StartPoint, s.PointAt(s.Length, out _) }).Select(p => new Point3d(p.X, p.Y, 0));
    }

    public class DesignSpeed
    {
        internal DesignSpeed(DesignSpeedData data) { Station = data.Station; Value = data.Value; }
        public double Station { get; }
        public double Value { get; }
    }

    public class DesignSpeedCollection : IEnumerable<DesignSpeed>
    {
        private readonly Alignment _alignment;
        internal DesignSpeedCollection(Alignment alignment) { _alignment = alignment; }

        private IEnumerable<DesignSpeedData> Sorted => _alignment.DesignSpeedData.OrderBy(d => d.Station);

        public int Count => _alignment.DesignSpeedData.Count;
        public DesignSpeed this[int index] => new DesignSpeed(Sorted.ElementAt(index));

        public DesignSpeed Add(double station, double value)
        {
            _alignment.WriteCheck();
            var data = new DesignSpeedData { Station = station, Value = value };
            _alignment.DesignSpeedData.Add(data);
            return new DesignSpeed(data);
        }

        /// <summary>The design speed in force at the station: the last one set at or before it.</summary>
        public DesignSpeed GetDesignSpeed(double station)
        {
            var d = Sorted.LastOrDefault(x => x.Station <= station + 1e-9);
            if (d == null) throw new ArgumentException("The design speed is not exist.");
            return new DesignSpeed(d);
        }

        /// <summary>The highest speed in force anywhere between the two stations (0 when none is set).</summary>
        internal double Highest(double start, double end)
        {
            double v = 0;
            var speeds = Sorted.ToList();
            for (int i = 0; i < speeds.Count; i++)
            {
                double from = speeds[i].Station, to = i + 1 < speeds.Count ? speeds[i + 1].Station : double.PositiveInfinity;
                if (from <= end + 1e-9 && to > start + 1e-9) v = Math.Max(v, speeds[i].Value);
            }
            return v;
        }

        public IEnumerator<DesignSpeed> GetEnumerator() => Sorted.Select(d => new DesignSpeed(d)).GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AlignmentEntityCollection : IEnumerable<AlignmentEntity>
    {
        private readonly Alignment _alignment;
        internal AlignmentEntityCollection(Alignment alignment) { _alignment = alignment; }

        public int Count => _alignment.EntityData.Count;

        public AlignmentEntity GetEntityByOrder(int index)
        {
            if (index < 0 || index >= Count) throw new ArgumentException("The index is out of range.");
            return AlignmentEntity.Wrap(_alignment, _alignment.EntityData[index]);
        }

        public AlignmentLine AddFixedLine(Point3d startPoint, Point3d endPoint)
        {
            var v = new Vector2d(endPoint.X - startPoint.X, endPoint.Y - startPoint.Y);
            return (AlignmentLine)Add(AlignmentEntityType.Line, new AlignmentSegmentData
            {
                Kind = AlignmentSubEntityType.Line, StartPoint = new Point2d(startPoint.X, startPoint.Y), Direction = Math.Atan2(v.Y, v.X), Length = v.Length,
            });
        }

        /// <summary>The arc through three points.</summary>
        public AlignmentArc AddFixedCurve(Point3d startPoint, Point3d passThroughPoint, Point3d endPoint)
        {
            var arc = new CircularArc2d(new Point2d(startPoint.X, startPoint.Y), new Point2d(passThroughPoint.X, passThroughPoint.Y), new Point2d(endPoint.X, endPoint.Y));
            double r = arc.Radius, sweep = arc.EndAngle - arc.StartAngle;
            double k = arc.IsClockWise ? -1 / r : 1 / r;
            var toStart = new Vector2d(startPoint.X - arc.Center.X, startPoint.Y - arc.Center.Y);
            double dir = Math.Atan2(toStart.Y, toStart.X) + (arc.IsClockWise ? -Math.PI / 2 : Math.PI / 2);
            return (AlignmentArc)Add(AlignmentEntityType.Arc, new AlignmentSegmentData
            {
                Kind = AlignmentSubEntityType.Arc, StartPoint = new Point2d(startPoint.X, startPoint.Y), Direction = dir, Length = r * Math.Abs(sweep), CurvatureIn = k, CurvatureOut = k,
            });
        }

        private AlignmentEntity Add(AlignmentEntityType type, AlignmentSegmentData segment)
        {
            _alignment.WriteCheck();
            var data = new AlignmentEntityData { Id = _alignment.EntityData.Select(e => e.Id).DefaultIfEmpty(0).Max() + 1, Type = type };
            data.Segments.Add(segment);
            _alignment.EntityData.Add(data);
            return AlignmentEntity.Wrap(_alignment, data);
        }

        public IEnumerator<AlignmentEntity> GetEnumerator() { for (int i = 0; i < Count; i++) yield return GetEntityByOrder(i); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class AlignmentEntity
    {
        internal Alignment _alignment;
        internal AlignmentEntityData _data;

        internal static AlignmentEntity Wrap(Alignment alignment, AlignmentEntityData data)
        {
            AlignmentEntity e;
            switch (data.Type)
            {
                case AlignmentEntityType.Line: e = new AlignmentLine(); break;
                case AlignmentEntityType.Arc: e = new AlignmentArc(); break;
                case AlignmentEntityType.Spiral: e = new AlignmentSpiral(); break;
                case AlignmentEntityType.SpiralLineSpiral:
                case AlignmentEntityType.SpiralLine:
                case AlignmentEntityType.LineSpiral: e = new AlignmentSTS(); break;
                case AlignmentEntityType.SpiralCurveSpiralCurveSpiral:
                case AlignmentEntityType.SpiralCurveSpiralSpiralCurveSpiral: e = new AlignmentSCSSCS(); break;
                default: e = new AlignmentSCS(); break;
            }
            e._alignment = alignment;
            e._data = data;
            return e;
        }

        public int EntityId => _data.Id;
        public AlignmentEntityType EntityType => _data.Type;
        public int SubEntityCount => _data.Segments.Count;

        public AlignmentSubEntity this[int index] => AlignmentSubEntity.Wrap(_alignment, _data.Segments[index]);

        /// <summary>The highest design speed in force along the entity.</summary>
        public double HighestDesignSpeed => _alignment.DesignSpeeds.Highest(First.StartStation, Last.EndStation);

        internal AlignmentSubEntity First => this[0];
        internal AlignmentSubEntity Last => this[SubEntityCount - 1];

        /// <summary>The n-th sub-entity of a kind (null when the entity has fewer).</summary>
        internal T Nth<T>(int n) where T : AlignmentSubEntity
            => Enumerable.Range(0, SubEntityCount).Select(i => this[i]).OfType<T>().ElementAtOrDefault(n);
    }

    public abstract class AlignmentCurve : AlignmentEntity
    {
        public double StartStation => First.StartStation;
        public double EndStation => Last.EndStation;
        public double Length => EndStation - StartStation;
        public Point2d StartPoint => First.StartPoint;
        public Point2d EndPoint => Last.EndPoint;
    }

    public class AlignmentLine : AlignmentCurve { }

    public class AlignmentArc : AlignmentCurve
    {
        public double Radius => ((AlignmentSubEntityArc)First).Radius;
    }

    public class AlignmentSpiral : AlignmentCurve
    {
        private AlignmentSubEntitySpiral S => (AlignmentSubEntitySpiral)First;
        public double A => S.A;
        public double RadiusIn => S.RadiusIn;
        public double RadiusOut => S.RadiusOut;
        public SpiralType SpiralDefinition => S.SpiralDefinition;
        public SpiralDirectionType Direction => S.Direction;
    }

    /// <summary>Spiral-curve-spiral groups (also SC and CS, where one spiral is missing).</summary>
    public class AlignmentSCS : AlignmentCurve
    {
        public AlignmentSubEntitySpiral SpiralIn => First as AlignmentSubEntitySpiral;
        public AlignmentSubEntityArc Arc => Nth<AlignmentSubEntityArc>(0);
        public AlignmentSubEntitySpiral SpiralOut => Last as AlignmentSubEntitySpiral;
    }

    /// <summary>Spiral-tangent-spiral groups (also ST and TS).</summary>
    public class AlignmentSTS : AlignmentCurve
    {
        public AlignmentSubEntitySpiral SpiralIn => First as AlignmentSubEntitySpiral;
        public AlignmentSubEntityLine Tangent => Nth<AlignmentSubEntityLine>(0);
        public AlignmentSubEntitySpiral SpiralOut => Last as AlignmentSubEntitySpiral;
    }

    public class AlignmentSCSSCS : AlignmentCurve
    {
        public AlignmentSubEntitySpiral Spiral1 => Nth<AlignmentSubEntitySpiral>(0);
        public AlignmentSubEntityArc Arc1 => Nth<AlignmentSubEntityArc>(0);
        public AlignmentSubEntitySpiral Spiral2 => Nth<AlignmentSubEntitySpiral>(1);
        public AlignmentSubEntitySpiral Spiral3 => Nth<AlignmentSubEntitySpiral>(2);
        public AlignmentSubEntityArc Arc2 => Nth<AlignmentSubEntityArc>(1);
        public AlignmentSubEntitySpiral Spiral4 => Nth<AlignmentSubEntitySpiral>(3);
    }

    public abstract class AlignmentSubEntity
    {
        internal AlignmentSegmentData _data;
        internal double _startStation;

        internal static AlignmentSubEntity Wrap(Alignment alignment, AlignmentSegmentData data)
        {
            AlignmentSubEntity s = data.Kind == AlignmentSubEntityType.Line ? new AlignmentSubEntityLine()
                : data.Kind == AlignmentSubEntityType.Arc ? (AlignmentSubEntity)new AlignmentSubEntityArc() : new AlignmentSubEntitySpiral();
            s._data = data;
            s._startStation = alignment.StationOf(data);
            return s;
        }

        public AlignmentSubEntityType SubEntityType => _data.Kind;
        public double StartStation => _startStation;
        public double EndStation => _startStation + _data.Length;
        public double Length => _data.Length;
        public Point2d StartPoint => _data.StartPoint;
        public Point2d EndPoint => _data.PointAt(_data.Length, out _);
    }

    public class AlignmentSubEntityLine : AlignmentSubEntity { }

    public class AlignmentSubEntityArc : AlignmentSubEntity
    {
        public double Radius => 1 / Math.Abs(_data.CurvatureIn);
    }

    public class AlignmentSubEntitySpiral : AlignmentSubEntity
    {
        /// <summary>Radius at the start and the end (infinite where the spiral meets a tangent).</summary>
        public double RadiusIn => _data.CurvatureIn == 0 ? double.PositiveInfinity : 1 / Math.Abs(_data.CurvatureIn);
        public double RadiusOut => _data.CurvatureOut == 0 ? double.PositiveInfinity : 1 / Math.Abs(_data.CurvatureOut);
        /// <summary>The clothoid parameter: A² = L / |1/Rout - 1/Rin|.</summary>
        public double A => Math.Sqrt(_data.Length / Math.Abs(_data.CurvatureOut - _data.CurvatureIn));
        public SpiralType SpiralDefinition => _data.SpiralDefinition;
        public SpiralDirectionType Direction => _data.CurvatureIn + _data.CurvatureOut >= 0 ? SpiralDirectionType.DirectionLeft : SpiralDirectionType.DirectionRight;
    }

    public class Profile : Entity
    {
        private string _name = "";
        private List<Point2d> _pvis = new List<Point2d>();

        public string Name { get => _name; set { AssertWriteEnabled(); _name = value; } }

        /// <summary>Elevation at a station, interpolated between the profile's points of intersection (tangents only).</summary>
        public double ElevationAt(double station)
        {
            var p = _pvis.OrderBy(x => x.X).ToList();
            if (p.Count == 0 || station < p[0].X - 1e-9 || station > p[p.Count - 1].X + 1e-9) throw new ArgumentException("The station is out of the profile's range.");
            for (int i = 1; i < p.Count; i++)
                if (station <= p[i].X) return p[i - 1].Y + (p[i].Y - p[i - 1].Y) * (station - p[i - 1].X) / (p[i].X - p[i - 1].X);
            return p[p.Count - 1].Y;
        }
    }
}
