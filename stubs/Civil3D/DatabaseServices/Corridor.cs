// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): corridors (baselines with their regions),
// assemblies and subassemblies, pipe and pressure networks with their parts, point groups and description keys;
// all plain data kept in the drawing.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    public class Corridor : Feature
    {
        private List<Baseline> _baselines = new List<Baseline>();
        public IEnumerable<Baseline> Baselines { get { foreach (var b in _baselines) b.Corridor = this; return _baselines; } }

        /// <summary>The codes of the links of the assemblies its regions apply.</summary>
        public string[] GetLinkCodes()
            => Baselines.SelectMany(b => b.BaselineRegions).Select(r => r.AssemblyId).Distinct().Where(id => !id.IsNull)
                .SelectMany(id => ((Assembly)Database.Open(id, OpenMode.ForRead, false)).Links.SelectMany(l => l.Codes)).Distinct().ToArray();

        /// <summary>Applies the assemblies again: each region at its start, end, every Frequency and its added stations.</summary>
        public void Rebuild()
        {
            AssertWriteEnabled();
            foreach (var region in Baselines.SelectMany(b => b.BaselineRegions)) region.Apply();
        }
    }

    /// <summary>The path of a corridor baseline: its alignment and profile.</summary>
    public abstract class BaseBaseline
    {
        public ObjectId AlignmentId { get; set; }
        public ObjectId ProfileId { get; set; }
        [System.NonSerialized] internal Corridor Corridor;
        internal Database Db => Corridor.Database;
        internal Alignment Alignment => (Alignment)Db.Open(AlignmentId, OpenMode.ForRead, false);
        public double StartStation => Alignment.StartingStation;
        public double EndStation => Alignment.EndingStation;

        internal Profile Profile => (Profile)Db.Open(ProfileId, OpenMode.ForRead, false);

        /// <summary>(station, offset right positive, elevation) to a drawing point.</summary>
        public Point3d StationOffsetElevationToXYZ(Point3d soe)
        {
            double x = 0, y = 0;
            Alignment.PointLocation(soe.X, soe.Y, ref x, ref y);
            return new Point3d(x, y, soe.Z);
        }

        public Vector3d GetDirectionAtStation(double station)
        {
            double x = 0, y = 0, x1 = 0, y1 = 0;
            Alignment.PointLocation(station, 0, ref x, ref y);
            Alignment.PointLocation(station, 1, ref x1, ref y1);
            return new Vector3d(y - y1, x1 - x, 0);
        }
    }

    public enum CorridorBaselineType { AlignmentAndProfile = 1, FeatureLine = 2, NotAutosampled = 3 }

    public class Baseline : BaseBaseline
    {
        private List<BaselineRegion> _baselineRegions = new List<BaselineRegion>();
        public string Name { get; set; }
        public List<BaselineRegion> BaselineRegions
        {
            get { foreach (var r in _baselineRegions) r.Baseline = this; return _baselineRegions; }
            set { _baselineRegions = value; }
        }

        /// <summary>The assembly applied at the station; throws where the corridor applies none.</summary>
        public AppliedAssembly GetAppliedAssemblyAtStation(double station)
        {
            var region = BaselineRegions.FirstOrDefault(r => r.AppliedStations.Any(s => System.Math.Abs(s - station) < 1e-6));
            if (region == null) throw new System.ArgumentException("No assembly is applied at this station.", nameof(station));
            return new AppliedAssembly(region, station);
        }
    }

    /// <summary>An offset baseline of a region: its own alignment and profile beside the main baseline's.</summary>
    public class OffsetBaseline : BaseBaseline
    {
        public CorridorBaselineType BaselineType { get; set; } = CorridorBaselineType.AlignmentAndProfile;
        [System.NonSerialized] internal Baseline Main;

        public double MainBaselineStationToOffsetBaselineStation(double mainBaselineStation)
        {
            var p = Main.StationOffsetElevationToXYZ(new Point3d(mainBaselineStation, 0, 0));
            double station = 0, offset = 0;
            Alignment.StationOffset(p.X, p.Y, ref station, ref offset);
            return station;
        }
    }

    public class BaselineRegion
    {
        private List<double> _additionalStations = new List<double>();
        private List<double> _appliedStations = new List<double>();
        private List<OffsetBaseline> _offsetBaselines = new List<OffsetBaseline>();
        [System.NonSerialized] internal Baseline Baseline;
        public string Name { get; set; }
        public double StartStation { get; set; }
        public double EndStation { get; set; }
        public ObjectId AssemblyId { get; set; }
        /// <summary>The sampling interval of the region (Civil 3D's frequency along tangents).</summary>
        public double Frequency { get; set; } = 25;
        public ObjectId CorridorId => Baseline.Corridor.ObjectId;
        public List<OffsetBaseline> OffsetBaselines { get { foreach (var o in _offsetBaselines) { o.Corridor = Baseline.Corridor; o.Main = Baseline; } return _offsetBaselines; } }
        public AppliedAssemblyCollection AppliedAssemblies => new AppliedAssemblyCollection(this);
        internal IList<double> AppliedStations => _appliedStations;

        /// <summary>Adds a sample station (applied with the next rebuild); throws outside the region.</summary>
        public void AddStation(double station, string description)
        {
            if (station < StartStation - 1e-9 || station > EndStation + 1e-9) throw new System.ArgumentException("The station is outside the region.", nameof(station));
            if (!_additionalStations.Contains(station)) _additionalStations.Add(station);
        }

        public void ClearAdditionalStations() => _additionalStations.Clear();

        internal void Apply()
        {
            var stations = new List<double> { StartStation, EndStation };
            if (Frequency > 0)
                for (double s = StartStation + Frequency; s < EndStation - 1e-9; s += Frequency) stations.Add(s);
            stations.AddRange(_additionalStations);
            _appliedStations = stations.Distinct().OrderBy(s => s).ToList();
        }
    }

    public class CorridorCollection : IEnumerable<ObjectId>
    {
        private readonly Database _db;
        internal CorridorCollection(Database db) { _db = db; }
        public int Count => CivilDb.All<Corridor>(_db).Count();
        public ObjectId this[string name] => CivilDb.All<Corridor>(_db).FirstOrDefault(c => c.Name == name)?.ObjectId ?? ObjectId.Null;
        public IEnumerator<ObjectId> GetEnumerator() => CivilDb.Ids<Corridor>(_db).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AssemblyCollection : IEnumerable<ObjectId>
    {
        private readonly Database _db;
        internal AssemblyCollection(Database db) { _db = db; }
        public IEnumerator<ObjectId> GetEnumerator() => CivilDb.Ids<Assembly>(_db).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Assembly : Entity
    {
        private Point3d _location;
        private List<AssemblyLink> _links = new List<AssemblyLink>();
        public Point3d Location => _location;
        /// <summary>The links of its subassemblies, as the stand-in's drawing gives them.</summary>
        internal IList<AssemblyLink> Links => _links;
        public ObjectIdCollection GetSubassemblyIds() => CivilDb.Ids<Subassembly>(Database, s => s.AssemblyId == ObjectId);
        protected override IEnumerable<Point3d> BoundingPoints => new[] { _location };
    }

    public class Subassembly : Entity
    {
        private ObjectId _assembly;
        private Point3d _origin;
        public ObjectId AssemblyId => _assembly;
        public Point3d Origin => _origin;
    }

    public class Network : Entity
    {
        public ObjectIdCollection GetPipeIds() => CivilDb.Ids<Pipe>(Database, p => p.NetworkId == ObjectId);
        public ObjectIdCollection GetStructureIds() => CivilDb.Ids<Structure>(Database, p => p.NetworkId == ObjectId);
        public ObjectIdCollection GetPartIds() => CivilDb.Ids<Part>(Database, p => p.NetworkId == ObjectId);
    }

    public abstract class Part : Entity
    {
        private ObjectId _network;
        public ObjectId NetworkId => _network;
    }

    public class Pipe : Part
    {
        private Point3d _startPoint, _endPoint;
        public override Point3d StartPoint { get => _startPoint; set { AssertWriteEnabled(); _startPoint = value; } }
        public override Point3d EndPoint { get => _endPoint; set { AssertWriteEnabled(); _endPoint = value; } }
    }

    public class Structure : Part
    {
        private Point3d _position;
        public Point3d Position => _position;
    }

    public class PressurePipeNetwork : Entity
    {
        public ObjectIdCollection GetPipeIds() => CivilDb.Ids<PressurePipe>(Database, p => p.NetworkId == ObjectId);
    }

    public abstract class PressurePart : Entity
    {
        private ObjectId _network;
        public ObjectId NetworkId => _network;
    }

    public class PressurePipe : PressurePart { }

    public class PointGroup : DBObject
    {
        private string _name = string.Empty;
        public string Name => _name;
    }

    public class PointGroupCollection : IEnumerable<ObjectId>
    {
        private readonly Database _db;
        internal PointGroupCollection(Database db) { _db = db; }
        public IEnumerator<ObjectId> GetEnumerator() => CivilDb.Ids<PointGroup>(_db).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class PointDescriptionKeySet : DBObject
    {
        private string _name = string.Empty;
        public string Name => _name;
        public ObjectIdCollection GetPointDescriptionKeyIds() => CivilDb.Ids<PointDescriptionKey>(Database, k => k.OwnerId == ObjectId);
    }

    public class PointDescriptionKey : DBObject
    {
        private string _name = string.Empty;
        public string Name => _name;
        public string DisplayName => _name;
    }

    public static class PointDescriptionKeySetCollection
    {
        public static ObjectIdCollection GetPointDescriptionKeySets(Database database) => CivilDb.Ids<PointDescriptionKeySet>(database);
    }
}
