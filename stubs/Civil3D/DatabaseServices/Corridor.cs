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
        private ObjectId _codeSetStyle;
        private Autodesk.Civil.CorridorRegionLockType _regionLockMode;
        public BaselineCollection Baselines => new BaselineCollection(this, _baselines);
        public ObjectId CodeSetStyleId { get => _codeSetStyle; set { AssertWriteEnabled(); _codeSetStyle = value; } }
        public Autodesk.Civil.CorridorRegionLockType RegionLockMode { get => _regionLockMode; set { AssertWriteEnabled(); _regionLockMode = value; } }

        /// <summary>The stand-in keeps no built model: the solids are made from the regions when exported.</summary>
        public void Rebuild() => AssertWriteEnabled();

        /// <summary>
        /// One solid per region and shape of the region's assembly: the shape's area swept over the region's length,
        /// with property sets naming the corridor, baseline, region and assembly ("Corridor Model Information")
        /// and the shape code ("Corridor Shape Information").
        /// </summary>
        public ObjectIdCollection ExportSolids(ExportCorridorSolidsParams exportParams, Database database)
        {
            var ids = new ObjectIdCollection();
            foreach (var baseline in _baselines)
                foreach (var region in baseline.BaselineRegions)
                {
                    var assembly = (Assembly)region.AssemblyId.GetObject(OpenMode.ForRead);
                    foreach (ObjectId subassemblyId in assembly.GetSubassemblyIds())
                        foreach (var shape in ((Subassembly)subassemblyId.GetObject(OpenMode.ForRead)).Shapes)
                        {
                            var solid = new Solid3d();
                            solid.SetSweep(shape.Value, System.Math.Abs(region.EndStation - region.StartStation));
                            var id = CivilDb.AppendToModelSpace(database, solid);
                            Autodesk.Aec.PropertyData.DatabaseServices.PropertyDataServices.AttachValues(solid, "Corridor Model Information",
                                ("Corridor Name", Name), ("Baseline Name", baseline.Name), ("Region Name", region.Name), ("Assembly Name", assembly.Name));
                            Autodesk.Aec.PropertyData.DatabaseServices.PropertyDataServices.AttachValues(solid, "Corridor Shape Information", ("Code Name", shape.Key));
                            ids.Add(id);
                        }
                }
            return ids;
        }
    }

    public class ExportCorridorSolidsParams { }

    public class BaselineCollection : IEnumerable<Baseline>
    {
        private readonly Corridor _corridor;
        private readonly List<Baseline> _baselines;
        internal BaselineCollection(Corridor corridor, List<Baseline> baselines) { _corridor = corridor; _baselines = baselines; }
        public int Count => _baselines.Count;

        public Baseline Add(string baselineName, ObjectId alignmentId, ObjectId profileId)
        {
            _corridor.AssertWriteEnabled();
            var baseline = new Baseline { Name = baselineName, AlignmentId = alignmentId, ProfileId = profileId };
            _baselines.Add(baseline);
            return baseline;
        }

        public IEnumerator<Baseline> GetEnumerator() => _baselines.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Baseline
    {
        private List<BaselineRegion> _regions = new List<BaselineRegion>();
        public string Name { get; set; }
        public ObjectId AlignmentId { get; set; }
        public ObjectId ProfileId { get; set; }
        public BaselineRegionCollection BaselineRegions => new BaselineRegionCollection(_regions);
    }

    public class BaselineRegionCollection : IEnumerable<BaselineRegion>
    {
        private readonly List<BaselineRegion> _regions;
        internal BaselineRegionCollection(List<BaselineRegion> regions) { _regions = regions; }
        public int Count => _regions.Count;

        public BaselineRegion Add(string regionName, ObjectId assemblyId, double startStation, double endStation)
        {
            var region = new BaselineRegion { Name = regionName, AssemblyId = assemblyId, StartStation = startStation, EndStation = endStation };
            // the assembly's targets become the region's targets, none set yet
            foreach (ObjectId subassemblyId in ((Assembly)assemblyId.GetObject(OpenMode.ForRead)).GetSubassemblyIds())
                foreach (var target in ((Subassembly)subassemblyId.GetObject(OpenMode.ForRead)).TargetNames)
                    region.Targets.Add(new SubassemblyTargetInfo { DisplayName = target, SubassemblyId = subassemblyId });
            _regions.Add(region);
            return region;
        }

        public IEnumerator<BaselineRegion> GetEnumerator() => _regions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BaselineRegion
    {
        public string Name { get; set; }
        public double StartStation { get; set; }
        public double EndStation { get; set; }
        public ObjectId AssemblyId { get; set; }
        public AppliedAssemblySetting AppliedAssemblySetting { get; set; } = new AppliedAssemblySetting();
        internal List<SubassemblyTargetInfo> Targets { get; set; } = new List<SubassemblyTargetInfo>();
        public SubassemblyTargetInfoCollection GetTargets() => new SubassemblyTargetInfoCollection(Targets.Select(t => t.Copy()));
        public void SetTargets(SubassemblyTargetInfoCollection targets) => Targets = targets.Select(t => t.Copy()).ToList();
    }

    /// <summary>How often and where the assembly is applied along a region.</summary>
    public class AppliedAssemblySetting
    {
        public double FrequencyAlongTangents { get; set; }
        public double FrequencyAlongCurves { get; set; }
        public double FrequencyAlongSpirals { get; set; }
        public double FrequencyAlongProfileCurves { get; set; }
        public double FrequencyAlongTargetCurves { get; set; }
        public double MODAlongCurves { get; set; }
        public double MODAlongTargetCurves { get; set; }
        public bool AppliedAtHorizontalGeometryPoints { get; set; }
        public bool AppliedAtSuperelevationCriticalPoints { get; set; }
        public bool AppliedAtProfileGeometryPoints { get; set; }
        public bool AppliedAtProfileHighLowPoints { get; set; }
        public bool AppliedAtOffsetTargetGeometryPoints { get; set; }
        public bool AppliedAdjacentToOffsetTargetStartEnd { get; set; }
        public Autodesk.Civil.CorridorAlongCurveOption CorridorAlongCurvesOption { get; set; }
        public Autodesk.Civil.CorridorAlongOffsetTargetCurveOption TargetCurveOption { get; set; }
    }

    public enum SubassemblyTargetToOption { Nearest = 0, FirstTwo = 1 }

    /// <summary>One target of a subassembly in a region: the objects it targets.</summary>
    public class SubassemblyTargetInfo
    {
        private List<ObjectId> _targetIds = new List<ObjectId>();
        public string DisplayName { get; set; }
        public ObjectId SubassemblyId { get; set; }
        public SubassemblyTargetToOption TargetToOption { get; set; }
        public ObjectIdCollection TargetIds { get => new ObjectIdCollection(_targetIds); set => _targetIds = value.Cast<ObjectId>().ToList(); }
        internal SubassemblyTargetInfo Copy() { var copy = (SubassemblyTargetInfo)MemberwiseClone(); copy._targetIds = _targetIds.ToList(); return copy; }
    }

    public class SubassemblyTargetInfoCollection : IEnumerable<SubassemblyTargetInfo>
    {
        private readonly List<SubassemblyTargetInfo> _targets;
        internal SubassemblyTargetInfoCollection(IEnumerable<SubassemblyTargetInfo> targets) { _targets = targets.ToList(); }
        public int Count => _targets.Count;
        public SubassemblyTargetInfo this[int index] => _targets[index];
        public IEnumerator<SubassemblyTargetInfo> GetEnumerator() => _targets.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CorridorCollection : IEnumerable<ObjectId>
    {
        private readonly Database _db;
        internal CorridorCollection(Database db) { _db = db; }
        public int Count => CivilDb.All<Corridor>(_db).Count();
        public ObjectId this[string name] => CivilDb.All<Corridor>(_db).FirstOrDefault(c => c.Name == name)?.ObjectId ?? ObjectId.Null;

        public ObjectId Add(string corridorName) => CivilDb.AppendToModelSpace(_db, new Corridor { Name = corridorName });
        public IEnumerator<ObjectId> GetEnumerator() => CivilDb.Ids<Corridor>(_db).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AssemblyCollection : IEnumerable<ObjectId>
    {
        private readonly Database _db;
        internal AssemblyCollection(Database db) { _db = db; }

        public ObjectId Add(string assemblyName, AssemblyType assemblyType, Point3d location, ObjectId styleId, ObjectId codeSetStyleId)
            => CivilDb.AppendToModelSpace(_db, new Assembly(assemblyType, location, codeSetStyleId) { Name = assemblyName, StyleId = styleId });

        public IEnumerator<ObjectId> GetEnumerator() => CivilDb.Ids<Assembly>(_db).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum AssemblyType { Undefined = 0, Road = 1, Rail = 2, Other = 3 }

    public class Assembly : Entity
    {
        private Point3d _location;
        private AssemblyType _assemblyType;
        private ObjectId _codeSetStyle;
        private string _description = string.Empty;
        public Assembly() { }
        internal Assembly(AssemblyType type, Point3d location, ObjectId codeSetStyleId) { _assemblyType = type; _location = location; _codeSetStyle = codeSetStyleId; }
        public Point3d Location => _location;
        public AssemblyType Type => _assemblyType;
        public ObjectId CodeSetStyleId => _codeSetStyle;
        public string Description { get => _description; set { AssertWriteEnabled(); _description = value; } }
        public ObjectIdCollection GetSubassemblyIds() => CivilDb.Ids<Subassembly>(Database, s => s.AssemblyId == ObjectId);

        /// <summary>The groups of the assembly: its subassemblies by their group names.</summary>
        public IEnumerable<AssemblyGroup> Groups => GetSubassemblyIds().Cast<ObjectId>().Select(id => ((Subassembly)id.GetObject(OpenMode.ForRead)).GroupName).Distinct().Select(n => new AssemblyGroup(this, n)).ToList();

        /// <summary>Copies the subassembly into this assembly, in a group of its own.</summary>
        public AssemblyGroup CopySubassembly(ObjectId subassemblyId)
        {
            AssertWriteEnabled();
            var copy = ((Subassembly)subassemblyId.GetObject(OpenMode.ForRead)).CopyTo(ObjectId, "Group - (" + (Groups.Count() + 1) + ")");
            CivilDb.AppendToModelSpace(Database, copy);
            return new AssemblyGroup(this, copy.GroupName);
        }

        protected override IEnumerable<Point3d> BoundingPoints => new[] { _location };
    }

    public class AssemblyGroup
    {
        private readonly Assembly _assembly;
        private string _name;
        internal AssemblyGroup(Assembly assembly, string name) { _assembly = assembly; _name = name; }
        private IEnumerable<Subassembly> Members => _assembly.GetSubassemblyIds().Cast<ObjectId>().Select(id => (Subassembly)id.GetObject(OpenMode.ForRead)).Where(s => s.GroupName == _name);

        public string Name
        {
            get => _name;
            set { foreach (var s in Members.ToList()) { s.UpgradeOpen(); s.GroupName = value; } _name = value; }
        }

        public ObjectIdCollection GetSubassemblyIds() => new ObjectIdCollection(Members.Select(s => s.ObjectId));
    }

    /// <summary>A named double parameter of a subassembly.</summary>
    public class ParamDouble
    {
        private readonly Subassembly _owner;
        internal ParamDouble(Subassembly owner, string key) { _owner = owner; Key = key; }
        public string Key { get; }
        public double Value { get => _owner._paramsDouble[Key]; set { _owner.AssertWriteEnabled(); _owner._paramsDouble[Key] = value; } }
    }

    /// <summary>
    /// A subassembly as data: its parameters, the targets it asks for and the shapes it builds (code and cross-section
    /// area), since the stand-in runs no subassembly code.
    /// </summary>
    public class Subassembly : Entity
    {
        private ObjectId _assembly;
        private Point3d _origin;
        private string _groupName = string.Empty;
        internal Dictionary<string, double> _paramsDouble = new Dictionary<string, double>();
        private List<string> _targetNames = new List<string>();
        private Dictionary<string, double> _shapes = new Dictionary<string, double>();
        public ObjectId AssemblyId => _assembly;
        public Point3d Origin => _origin;
        internal string GroupName { get => _groupName; set { AssertWriteEnabled(); _groupName = value; } }
        internal IEnumerable<string> TargetNames => _targetNames;
        internal IEnumerable<KeyValuePair<string, double>> Shapes => _shapes;
        public IEnumerable<ParamDouble> ParamsDouble => _paramsDouble.Keys.ToList().Select(k => new ParamDouble(this, k));

        internal Subassembly CopyTo(ObjectId assemblyId, string groupName)
        {
            var copy = (Subassembly)DrawingFormat.CreateCopy(this);
            copy._assembly = assemblyId;
            copy._groupName = groupName;
            return copy;
        }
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
        private List<PressurePipeRun> _pipeRuns = new List<PressurePipeRun>();
        public ObjectIdCollection GetPipeIds() => CivilDb.Ids<PressurePipe>(Database, p => p.NetworkId == ObjectId);
        public ObjectIdCollection GetFittingIds() => CivilDb.Ids<PressureFitting>(Database, p => p.NetworkId == ObjectId);
        public ObjectIdCollection GetAppurtenanceIds() => CivilDb.Ids<PressureAppurtenance>(Database, p => p.NetworkId == ObjectId);
        public bool HasPipeRun => _pipeRuns.Count > 0;
        public PressurePipeRunCollection PipeRuns => new PressurePipeRunCollection(_pipeRuns);
    }

    public abstract class PressurePart : Entity
    {
        private ObjectId _network;
        private PressurePartType _partType;
        private List<PartDataField> _partData = new List<PartDataField>();
        public ObjectId NetworkId => _network;
        public string NetworkName => ((PressurePipeNetwork)_network.GetObject(OpenMode.ForRead)).Name;
        public PressurePartType PartType => _partType;
        public IList<PartDataField> PartData => _partData;
    }

    public class PressurePipe : PressurePart
    {
        private Point3d _startPoint, _endPoint;
        private double _outerDiameter, _innerDiameter;
        public override Point3d StartPoint { get => _startPoint; set { AssertWriteEnabled(); _startPoint = value; } }
        public override Point3d EndPoint { get => _endPoint; set { AssertWriteEnabled(); _endPoint = value; } }
        public double OuterDiameter => _outerDiameter;
        public double InnerDiameter => _innerDiameter;
        public double WallThickness => (_outerDiameter - _innerDiameter) / 2;
    }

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
