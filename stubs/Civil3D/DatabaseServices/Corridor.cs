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
        public IEnumerable<Baseline> Baselines => _baselines;
    }

    public class Baseline
    {
        public string Name { get; set; }
        public ObjectId AlignmentId { get; set; }
        public ObjectId ProfileId { get; set; }
        public List<BaselineRegion> BaselineRegions { get; set; } = new List<BaselineRegion>();

        /// <summary>The regions' ends and the stations every Frequency between them.</summary>
        public double[] SortedStations() => BaselineRegions.SelectMany(r => r.Stations()).Distinct().OrderBy(s => s).ToArray();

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
        public string Name { get; set; }
        public double StartStation { get; set; }
        public double EndStation { get; set; }
        public ObjectId AssemblyId { get; set; }
        public double Frequency { get; set; } = 10;

        internal IEnumerable<double> Stations()
        {
            for (double s = StartStation; s < EndStation - 1e-9; s += Frequency) yield return s;
            yield return EndStation;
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

        internal AppliedAssembly(double station, double elevation, Assembly assembly)
        {
            _links = assembly.GetSubassemblyIds().Cast<ObjectId>()
                .SelectMany(id => ((Subassembly)id.GetObject(OpenMode.ForRead)).Links)
                .Select(l => new CalculatedLink(l.Codes, l.Points.Select(p => new CalculatedPoint(new Point3d(station, p.X, elevation + p.Y)))))
                .ToList();
        }

        public CalculatedLinkCollection GetLinksByCode(string code) => new CalculatedLinkCollection(_links.Where(l => l.CorridorCodes.Contains(code)));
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
