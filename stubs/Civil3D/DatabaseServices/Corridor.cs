// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): corridors (baselines with their regions),
// assemblies and subassemblies (with their links, applied at the baseline's stations on its profile), pipe and pressure networks with their parts, point groups and description keys;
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
                .SelectMany(id => ((Assembly)Database.Open(id, OpenMode.ForRead, false)).GetSubassemblyIds().Cast<ObjectId>())
                .SelectMany(id => ((Subassembly)Database.Open(id, OpenMode.ForRead, false)).Links.SelectMany(l => l.Codes)).Distinct().ToArray();

        /// <summary>The stand-in applies the assemblies whenever they are read, so a rebuild has nothing left to do.</summary>
        public void Rebuild() => AssertWriteEnabled();
    }

    /// <summary>The path of a corridor baseline: its alignment and profile.</summary>
    public abstract class BaseBaseline
    {
        public ObjectId AlignmentId { get; set; }
        public ObjectId ProfileId { get; set; }
        [System.NonSerialized] internal Corridor Corridor;
        internal Alignment Alignment => (Alignment)Corridor.Database.Open(AlignmentId, OpenMode.ForRead, false);
        public double StartStation => Alignment.StartingStation;
        public double EndStation => Alignment.EndingStation;

        /// <summary>(station, offset right positive, elevation) to a drawing point.</summary>
        public Point3d StationOffsetElevationToXYZ(Point3d soe)
        {
            double x = 0, y = 0;
            Alignment.PointLocation(soe.X, soe.Y, ref x, ref y);
            return new Point3d(x, y, soe.Z);
        }

        public virtual double[] SortedStations() => new double[0];

        public Vector3d GetDirectionAtStation(double station)
        {
            double x = 0, y = 0, x1 = 0, y1 = 0;
            Alignment.PointLocation(station, 0, ref x, ref y);
            Alignment.PointLocation(station, 1, ref x1, ref y1);
            return new Vector3d(y - y1, x1 - x, 0);
        }
    }

    public enum CorridorBaselineType { AlignmentAndProfile = 1, FeatureLine = 2, NotAutosampled = 3 }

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

    public class Baseline : BaseBaseline
    {
        private List<BaselineRegion> _baselineRegions = new List<BaselineRegion>();
        public string Name { get; set; }
        public List<BaselineRegion> BaselineRegions
        {
            get { foreach (var r in _baselineRegions) r.Baseline = this; return _baselineRegions; }
            set { _baselineRegions = value; }
        }

        /// <summary>The regions' ends and the stations every Frequency between them.</summary>
        public override double[] SortedStations() => BaselineRegions.SelectMany(r => r.Stations()).Distinct().OrderBy(s => s).ToArray();

        /// <summary>The assembly of the region at the station, its links placed at the profile's elevation there.</summary>
        public AppliedAssembly GetAppliedAssemblyAtStation(double station)
        {
            var region = BaselineRegions.FirstOrDefault(r => r.StartStation - 1e-9 <= station && station <= r.EndStation + 1e-9)
                ?? throw new System.ArgumentException("No assembly is applied at the station.", nameof(station));
            var profile = (Profile)ProfileId.GetObject(OpenMode.ForRead);
            return new AppliedAssembly(station, profile.ElevationAt(station), (Assembly)region.AssemblyId.GetObject(OpenMode.ForRead));
        }
    }

    public class BaselineRegion
    {
        private List<OffsetBaseline> _offsetBaselines = new List<OffsetBaseline>();
        [System.NonSerialized] internal Baseline Baseline;
        public string Name { get; set; }
        public double StartStation { get; set; }
        public double EndStation { get; set; }
        public ObjectId AssemblyId { get; set; }
        public double Frequency { get; set; } = 10;
        public ObjectId CorridorId => Baseline.Corridor.ObjectId;
        public List<OffsetBaseline> OffsetBaselines { get { foreach (var o in _offsetBaselines) { o.Corridor = Baseline.Corridor; o.Main = Baseline; } return _offsetBaselines; } }
        public AppliedAssemblyCollection AppliedAssemblies => new AppliedAssemblyCollection(this);

        /// <summary>The region's ends, the stations every Frequency and the added ones.</summary>
        internal IEnumerable<double> Stations()
        {
            for (double s = StartStation; s < EndStation - 1e-9; s += Frequency) yield return s;
            yield return EndStation;
            foreach (var s in _stations.Keys) yield return s;
        }
        private List<SubassemblyTargetInfo> _targets = new List<SubassemblyTargetInfo>();
        private SortedDictionary<double, string> _stations = new SortedDictionary<double, string>();
        public SubassemblyTargetInfoCollection GetTargets() => new SubassemblyTargetInfoCollection(_targets.Select(t => new SubassemblyTargetInfo { TargetType = t.TargetType, AssemblyGroupName = t.AssemblyGroupName, TargetIds = new ObjectIdCollection(t.TargetIds.Cast<ObjectId>().ToArray()) }));
        public void SetTargets(SubassemblyTargetInfoCollection targets) => _targets = targets.ToList();
        public void AddStation(double station, string description)
        {
            if (station < StartStation || station > EndStation) throw new System.ArgumentException("Station outside the region.");
            _stations[station] = description;
        }

        public void ClearAdditionalStations() => _stations.Clear();
    }

    public class AppliedAssemblyCollection : IEnumerable<AppliedAssembly>
    {
        private readonly BaselineRegion _region;
        internal AppliedAssemblyCollection(BaselineRegion region) { _region = region; }
        public double[] Stations() => _region.Stations().Distinct().OrderBy(s => s).ToArray();
        public IEnumerator<AppliedAssembly> GetEnumerator() => Stations().Select(s => _region.Baseline.GetAppliedAssemblyAtStation(s)).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum SubassemblyLogicalNameType { Surface = 0, Alignment = 1, Profile = 2, Elevation = 3, Offset = 4 }

    public class SubassemblyTargetInfo
    {
        public SubassemblyLogicalNameType TargetType { get; set; }
        public string AssemblyGroupName { get; set; } = "";
        public ObjectIdCollection TargetIds { get; set; } = new ObjectIdCollection();
    }

    public class SubassemblyTargetInfoCollection : IEnumerable<SubassemblyTargetInfo>
    {
        private readonly List<SubassemblyTargetInfo> _items;
        internal SubassemblyTargetInfoCollection(IEnumerable<SubassemblyTargetInfo> items) { _items = items.ToList(); }
        public int Count => _items.Count;
        public SubassemblyTargetInfo this[int index] => _items[index];
        public IEnumerator<SubassemblyTargetInfo> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CorridorCollection : IEnumerable<ObjectId>
    {
        private readonly Database _db;
        internal CorridorCollection(Database db) { _db = db; }
        public int Count => CivilDb.All<Corridor>(_db).Count();
        public ObjectId this[string name] => CivilDb.All<Corridor>(_db).FirstOrDefault(c => c.Name == name)?.ObjectId ?? ObjectId.Null;
        public bool Contains(string name) => CivilDb.All<Corridor>(_db).Any(c => c.Name == name);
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
        public Point3d Location => _location;
        public ObjectIdCollection GetSubassemblyIds() => CivilDb.Ids<Subassembly>(Database, s => s.AssemblyId == ObjectId);
        protected override IEnumerable<Point3d> BoundingPoints => new[] { _location };
    }

    public class Subassembly : Entity
    {
        private ObjectId _assembly;
        private Point3d _origin;
        public ObjectId AssemblyId => _assembly;
        public Point3d Origin => _origin;
        private List<SubassemblyLink> _links = new List<SubassemblyLink>();
        public IList<SubassemblyLink> Links => _links;
    }

    /// <summary>A link of a subassembly: its codes and its points as (offset, height) from the assembly's baseline point.</summary>
    public class SubassemblyLink
    {
        public List<string> Codes = new List<string>();
        public List<Point2d> Points = new List<Point2d>();
    }

    public class AppliedAssembly
    {
        private readonly List<CalculatedLink> _links;
        private readonly List<AppliedSubassembly> _subassemblies;

        internal AppliedAssembly(double station, double elevation, Assembly assembly)
        {
            _subassemblies = assembly.GetSubassemblyIds().Cast<ObjectId>()
                .Select(id => new AppliedSubassembly(id, ((Subassembly)id.GetObject(OpenMode.ForRead)).Links
                    .Select(l => new CalculatedLink(l.Codes, l.Points.Select(p => new CalculatedPoint(new Point3d(station, p.X, elevation + p.Y)))))))
                .ToList();
            _links = assembly.GetSubassemblyIds().Cast<ObjectId>()
                .SelectMany(id => ((Subassembly)id.GetObject(OpenMode.ForRead)).Links)
                .Select(l => new CalculatedLink(l.Codes, l.Points.Select(p => new CalculatedPoint(new Point3d(station, p.X, elevation + p.Y)))))
                .ToList();
        }

        public CalculatedLinkCollection Links => new CalculatedLinkCollection(_links);
        public IEnumerable<AppliedSubassembly> GetAppliedSubassemblies() => _subassemblies;
        public CalculatedLinkCollection GetLinksByCode(string code) => new CalculatedLinkCollection(_links.Where(l => l.CorridorCodes.Contains(code)));
    }

    /// <summary>A subassembly as applied at a station: one shape made of all its links.</summary>
    public class AppliedSubassembly
    {
        internal AppliedSubassembly(ObjectId subassemblyId, IEnumerable<CalculatedLink> links)
        {
            SubassemblyId = subassemblyId;
            Shapes = new[] { new CalculatedShape(links) };
        }
        public ObjectId SubassemblyId { get; }
        public IEnumerable<CalculatedShape> Shapes { get; }
    }

    public class CalculatedShape
    {
        internal CalculatedShape(IEnumerable<CalculatedLink> links) { CalculatedLinks = new CalculatedLinkCollection(links); CorridorCodes = links.SelectMany(l => l.CorridorCodes).Distinct().ToArray(); }
        public string[] CorridorCodes { get; }
        public CalculatedLinkCollection CalculatedLinks { get; }
    }

    public class CalculatedLink
    {
        internal CalculatedLink(IEnumerable<string> codes, IEnumerable<CalculatedPoint> points) { CorridorCodes = codes.ToArray(); CalculatedPoints = new CalculatedPointCollection(points); }
        public string[] CorridorCodes { get; }
        public CalculatedPointCollection CalculatedPoints { get; }
    }

    public class CalculatedPoint
    {
        internal CalculatedPoint(Point3d soe) { StationOffsetElevationToBaseline = soe; }
        public Point3d StationOffsetElevationToBaseline { get; }
    }

    public class CalculatedLinkCollection : IEnumerable<CalculatedLink>
    {
        private readonly List<CalculatedLink> _items;
        internal CalculatedLinkCollection(IEnumerable<CalculatedLink> items) { _items = items.ToList(); }
        public int Count => _items.Count;
        public CalculatedLink this[int index] => _items[index];
        public IEnumerator<CalculatedLink> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CalculatedPointCollection : IEnumerable<CalculatedPoint>
    {
        private readonly List<CalculatedPoint> _items;
        internal CalculatedPointCollection(IEnumerable<CalculatedPoint> items) { _items = items.ToList(); }
        public int Count => _items.Count;
        public CalculatedPoint this[int index] => _items[index];
        public IEnumerator<CalculatedPoint> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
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
