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
        private ObjectId _codeSetStyle;
        private string _codeSetStyleName = string.Empty;
        private Autodesk.Civil.CorridorRegionLockType _regionLockMode;
        public BaselineCollection Baselines => new BaselineCollection(this, _baselines);

        /// <summary>The codes of the links of the assemblies its regions apply.</summary>
        public string[] GetLinkCodes()
            => Baselines.SelectMany(b => b.BaselineRegions).Select(r => r.AssemblyId).Distinct().Where(id => !id.IsNull)
                .SelectMany(id => ((Assembly)Database.Open(id, OpenMode.ForRead, false)).GetSubassemblyIds().Cast<ObjectId>())
                .SelectMany(id => ((Subassembly)Database.Open(id, OpenMode.ForRead, false)).Links.SelectMany(l => l.Codes)).Distinct().ToArray();
        public ObjectId CodeSetStyleId { get => _codeSetStyle; set { AssertWriteEnabled(); _codeSetStyle = value; } }
        public string CodeSetStyleName { get => _codeSetStyleName; set { AssertWriteEnabled(); _codeSetStyleName = value ?? string.Empty; } }
        public Autodesk.Civil.CorridorRegionLockType RegionLockMode { get => _regionLockMode; set { AssertWriteEnabled(); _regionLockMode = value; } }

        /// <summary>The stand-in keeps no built model: assemblies are applied when read, solids made when exported.</summary>
        public void Rebuild() => AssertWriteEnabled();

        private List<CorridorSurface> _corridorSurfaces = new List<CorridorSurface>();
        public List<CorridorSurface> CorridorSurfaces => _corridorSurfaces;

        /// <summary>
        /// One solid per region and shape of the region's assembly: the shape's area swept over the region's length,
        /// with property sets naming the corridor, baseline, region and assembly ("Corridor Model Information")
        /// and the shape code ("Corridor Shape Information").
        /// </summary>
        public ObjectIdCollection ExportSolids(ExportCorridorSolidsParams exportParams, Database database)
        {
            // The exportParams argument is ignored, so every shape of every subassembly in every
            // region becomes a solid. Civil 3D uses these parameters to choose what is exported.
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
        public Baseline this[int index] { get { _baselines[index].Corridor = _corridor; return _baselines[index]; } }

        public Baseline Add(string baselineName, ObjectId alignmentId, ObjectId profileId)
        {
            _corridor.AssertWriteEnabled();
            var baseline = new Baseline { Name = baselineName, AlignmentId = alignmentId, ProfileId = profileId, Corridor = _corridor };
            _baselines.Add(baseline);
            return baseline;
        }

        public Baseline Add(string baselineName, string alignmentName, string profileName)
        {
            var alignment = CivilDb.All<Alignment>(_corridor.Database).First(a => a.Name == alignmentName);
            var profile = CivilDb.All<Profile>(_corridor.Database).First(p => p.Name == profileName && p.AlignmentId == alignment.ObjectId);
            return Add(baselineName, alignment.ObjectId, profile.ObjectId);
        }

        public void RemoveAt(int index) { _corridor.AssertWriteEnabled(); _baselines.RemoveAt(index); }
        public void Remove(Baseline baseline) { _corridor.AssertWriteEnabled(); _baselines.Remove(baseline); }
        public void Remove(string baselineName) { _corridor.AssertWriteEnabled(); _baselines.RemoveAll(b => b.Name == baselineName); }
        public IEnumerator<Baseline> GetEnumerator() { foreach (var b in _baselines) b.Corridor = _corridor; return _baselines.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A surface built from the corridor; the TIN surface itself is a drawing object.</summary>
    public class CorridorSurface
    {
        public string Name { get; set; }
        public ObjectId SurfaceId { get; set; }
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

        /// <summary>
        /// An offset baseline reports no stations here, since only Baseline overrides this, whereas
        /// in Civil 3D every baseline gives its sorted stations.
        /// </summary>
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
        public BaselineRegionCollection BaselineRegions => new BaselineRegionCollection(this, _baselineRegions);

        /// <summary>A baseline without an alignment follows a feature line.</summary>
        public bool IsFeatureLineBased() => AlignmentId.IsNull;

        public BaselineFeatureLines MainBaselineFeatureLines => new BaselineFeatureLines(this);

        /// <summary>The regions' ends and the stations every Frequency between them.</summary>
        public override double[] SortedStations() => BaselineRegions.SelectMany(r => r.Stations()).Distinct().OrderBy(s => s).ToArray();

        /// <summary>The assembly of the region at the station, its links placed at the profile's elevation there.</summary>
        public AppliedAssembly GetAppliedAssemblyAtStation(double station)
        {
            var region = BaselineRegions.FirstOrDefault(r => r.StartStation - 1e-9 <= station && station <= r.EndStation + 1e-9)
                ?? throw new System.ArgumentException("No assembly is applied at the station.", nameof(station));
            var profile = (Profile)ProfileId.GetObject(OpenMode.ForRead);
            // The links are the subassemblies' stored points, moved only by the station and the
            // profile's elevation. No targets, superelevation or subassembly logic are applied, as
            // Civil 3D would apply them.
            return new AppliedAssembly(station, profile.ElevationAt(station), (Assembly)region.AssemblyId.GetObject(OpenMode.ForRead));
        }
    }

    /// <summary>
    /// The corridor feature lines of a baseline: per link code, one line through the first point of the links with that
    /// code at each of the baseline's stations that has an assembly applied.
    /// </summary>
    public class BaselineFeatureLines
    {
        private readonly Baseline _baseline;
        internal BaselineFeatureLines(Baseline baseline) { _baseline = baseline; }

        public IEnumerable<FeatureLineCollection> FeatureLineCollectionMap
        {
            get
            {
                var lines = new Dictionary<string, List<FeatureLinePoint>>();
                foreach (double station in _baseline.SortedStations())
                    foreach (var link in _baseline.GetAppliedAssemblyAtStation(station).Links)
                        foreach (string code in link.CorridorCodes)
                        {
                            var soe = link.CalculatedPoints.First().StationOffsetElevationToBaseline;
                            if (!lines.ContainsKey(code)) lines[code] = new List<FeatureLinePoint>();
                            lines[code].Add(new FeatureLinePoint(_baseline.StationOffsetElevationToXYZ(soe)));
                        }
                return lines.Select(l => new FeatureLineCollection(new[] { new CorridorFeatureLine(l.Key, l.Value) }));
            }
        }
    }

    public class FeatureLineCollection : IEnumerable<CorridorFeatureLine>
    {
        private readonly List<CorridorFeatureLine> _items;
        internal FeatureLineCollection(IEnumerable<CorridorFeatureLine> items) { _items = items.ToList(); }
        public IEnumerator<CorridorFeatureLine> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CorridorFeatureLine
    {
        internal CorridorFeatureLine(string codeName, List<FeatureLinePoint> points) { CodeName = codeName; FeatureLinePoints = points; }
        public string CodeName { get; }
        public IEnumerable<FeatureLinePoint> FeatureLinePoints { get; }
    }

    public class FeatureLinePoint
    {
        internal FeatureLinePoint(Point3d xyz) { XYZ = xyz; }
        public Point3d XYZ { get; }
    }

    public class BaselineRegionCollection : IEnumerable<BaselineRegion>
    {
        private readonly Baseline _baseline;
        private readonly List<BaselineRegion> _regions;
        internal BaselineRegionCollection(Baseline baseline, List<BaselineRegion> regions) { _baseline = baseline; _regions = regions; }
        public int Count => _regions.Count;
        public BaselineRegion this[int index] { get { _regions[index].Baseline = _baseline; return _regions[index]; } }
        public void RemoveAt(int index) => _regions.RemoveAt(index);
        public void Remove(BaselineRegion region) => _regions.Remove(region);
        public int IndexOf(BaselineRegion region) => _regions.IndexOf(region);
        public void Insert(int index, BaselineRegion region) { region.Baseline = _baseline; _regions.Insert(index, region); }

        public BaselineRegion Add(string regionName, ObjectId assemblyId, double startStation, double endStation)
        {
            var region = new BaselineRegion { Name = regionName, AssemblyId = assemblyId, StartStation = startStation, EndStation = endStation, Baseline = _baseline };
            // the assembly's targets become the region's targets, none set yet
            foreach (ObjectId subassemblyId in ((Assembly)assemblyId.GetObject(OpenMode.ForRead)).GetSubassemblyIds())
                foreach (var target in ((Subassembly)subassemblyId.GetObject(OpenMode.ForRead)).TargetNames)
                    region._targets.Add(new SubassemblyTargetInfo { DisplayName = target, LogicalName = target, SubassemblyId = subassemblyId });
            _regions.Add(region);
            return region;
        }

        /// <summary>A region applying the assembly along the whole baseline alignment.</summary>
        public BaselineRegion Add(string regionName, ObjectId assemblyId)
        {
            var alignment = (Alignment)_baseline.AlignmentId.GetObject(OpenMode.ForRead);
            return Add(regionName, assemblyId, alignment.StartingStation, alignment.EndingStation);
        }

        /// <summary>A region applying the assembly of that name between the stations.</summary>
        public BaselineRegion Add(string regionName, string assemblyName, double startStation, double endStation)
            => Add(regionName, CivilDb.All<Assembly>(_baseline.Corridor.Database).First(a => a.Name == assemblyName).ObjectId, startStation, endStation);

        public IEnumerator<BaselineRegion> GetEnumerator() { foreach (var r in _regions) r.Baseline = _baseline; return _regions.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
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
            // Stations come only from the region's ends, the steps of Frequency and any added
            // stations. AppliedAssemblySetting is never read, whereas Civil 3D also applies the
            // assembly at geometry points and uses the curve frequencies. For example, start 0,
            // end 25 and Frequency 10 give 0, 10, 20 and 25.
            for (double s = StartStation; s < EndStation - 1e-9; s += Frequency) yield return s;
            yield return EndStation;
            foreach (var s in _stations.Keys) yield return s;
        }
        private SortedDictionary<double, string> _stations = new SortedDictionary<double, string>();
        internal List<SubassemblyTargetInfo> _targets = new List<SubassemblyTargetInfo>();
        public SubassemblyTargetInfoCollection GetTargets() => new SubassemblyTargetInfoCollection(_targets.Select(t => t.Copy()));
        public void SetTargets(SubassemblyTargetInfoCollection targets) => _targets = targets.Select(t => t.Copy()).ToList();
        public AppliedAssemblySetting AppliedAssemblySetting { get; set; } = new AppliedAssemblySetting();
        public void AddStation(double station, string description)
        {
            if (station < StartStation || station > EndStation) throw new System.ArgumentException("Station outside the region.");
            _stations[station] = description;
        }

        public void ClearAdditionalStations() => _stations.Clear();


        /// <summary>Cuts the region at the station; the part after it becomes a new region with the same assembly, targets and settings.</summary>
        public BaselineRegion Split(double station)
        {
            if (station <= StartStation || station >= EndStation) throw new System.ArgumentException("Station outside the region.");
            var region = new BaselineRegion { Name = Name + " (1)", StartStation = station, EndStation = EndStation, AssemblyId = AssemblyId, Frequency = Frequency, _targets = _targets.ToList(), Baseline = Baseline };
            EndStation = station;
            Baseline.BaselineRegions.Insert(Baseline.BaselineRegions.IndexOf(this) + 1, region);
            return region;
        }
    }

    /// <summary>How often a region applies its assembly.</summary>
    public class AppliedAssemblySetting
    {
        public double FrequencyAlongTangents { get; set; } = 10;
        public double FrequencyAlongTargetCurves { get; set; } = 10;
        public double FrequencyAlongCurves { get; set; } = 10;
        public double FrequencyAlongProfileCurves { get; set; } = 10;
        public double FrequencyAlongSpirals { get; set; } = 10;
        public double MODAlongCurves { get; set; } = 0.1;
        public double MODAlongTargetCurves { get; set; } = 0.1;
        public bool AppliedAtSuperelevationCriticalPoints { get; set; } = true;
        public bool AppliedAtProfileGeometryPoints { get; set; } = true;
        public bool AppliedAdjacentToOffsetTargetStartEnd { get; set; } = true;
        public bool AppliedAtHorizontalGeometryPoints { get; set; } = true;
        public bool AppliedAtOffsetTargetGeometryPoints { get; set; } = true;
        public bool AppliedAtProfileHighLowPoints { get; set; } = true;
        public Autodesk.Civil.CorridorAlongCurveOption CorridorAlongCurvesOption { get; set; }
        public Autodesk.Civil.CorridorAlongOffsetTargetCurveOption TargetCurveOption { get; set; }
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

    public enum SubassemblyTargetToOption { Nearest = 0, FirstTwo = 1, HonorEachTarget = 2, AnyTarget = 3, All = 4, BothTracked = 5 }

    /// <summary>One target of a subassembly in a region: the objects it targets.</summary>
    public class SubassemblyTargetInfo
    {
        private List<ObjectId> _targetIds = new List<ObjectId>();
        public string DisplayName { get; set; }
        public ObjectId SubassemblyId { get; set; }
        public SubassemblyTargetToOption TargetToOption { get; set; }
        public SubassemblyLogicalNameType TargetType { get; set; }
        public string AssemblyGroupName { get; set; } = "";
        public ObjectIdCollection TargetIds { get => new ObjectIdCollection(_targetIds); set => _targetIds = value.Cast<ObjectId>().ToList(); }
        internal SubassemblyTargetInfo Copy() { var copy = (SubassemblyTargetInfo)MemberwiseClone(); copy._targetIds = _targetIds.ToList(); return copy; }
        public string LogicalName { get; set; } = "";
        public string SubassemblyName { get; set; } = "";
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
        public Point3d Location { get => _location; set { AssertWriteEnabled(); _location = value; } }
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
        public string DisplayName => Key;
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
        private SubassemblySideType _side = SubassemblySideType.None;
        public SubassemblySideType Side => _side;
        public bool HasSide => _side != SubassemblySideType.None;
        private List<SubassemblyLink> _links = new List<SubassemblyLink>();
        public IList<SubassemblyLink> Links => _links;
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
            AssemblyId = assembly.ObjectId;
            _subassemblies = assembly.GetSubassemblyIds().Cast<ObjectId>()
                .Select(id => new AppliedSubassembly(id, ((Subassembly)id.GetObject(OpenMode.ForRead)).Links
                    .Select(l => new CalculatedLink(l.Codes, l.Points.Select(p => new CalculatedPoint(new Point3d(station, p.X, elevation + p.Y)))))))
                .ToList();
            _links = assembly.GetSubassemblyIds().Cast<ObjectId>()
                .SelectMany(id => ((Subassembly)id.GetObject(OpenMode.ForRead)).Links)
                .Select(l => new CalculatedLink(l.Codes, l.Points.Select(p => new CalculatedPoint(new Point3d(station, p.X, elevation + p.Y)))))
                .ToList();
        }

        public ObjectId AssemblyId { get; }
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
        /// <summary>
        /// Here a shape's codes are the distinct codes of its links, not the shape codes that Civil
        /// 3D reports.
        /// </summary>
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

    public partial class CalculatedPoint
    {
        internal CalculatedPoint(Point3d soe) { StationOffsetElevationToBaseline = soe; }
        /// <summary>The point codes; the stand-in's subassemblies code their links, not their points.</summary>
        public string[] CorridorCodes { get; } = new string[0];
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

    public partial class Network : Entity
    {
        public ObjectIdCollection GetPipeIds() => CivilDb.Ids<Pipe>(Database, p => p.NetworkId == ObjectId);
        public ObjectIdCollection GetStructureIds() => CivilDb.Ids<Structure>(Database, p => p.NetworkId == ObjectId);
        public ObjectIdCollection GetPartIds() => CivilDb.Ids<Part>(Database, p => p.NetworkId == ObjectId);
    }

    public abstract partial class Part : Entity
    {
        private ObjectId _network;
        public ObjectId NetworkId => _network;
    }

    public partial class Pipe : Part
    {
        private Point3d _startPoint, _endPoint;
        public override Point3d StartPoint { get => _startPoint; set { AssertWriteEnabled(); _startPoint = value; } }
        public override Point3d EndPoint { get => _endPoint; set { AssertWriteEnabled(); _endPoint = value; } }
    }

    public partial class Structure : Part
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

    public abstract partial class PressurePart : Entity
    {
        private ObjectId _network;
        private PressurePartType _partType;
        private List<PartDataField> _partData = new List<PartDataField>();
        public ObjectId NetworkId => _network;
        public string NetworkName => ((PressurePipeNetwork)_network.GetObject(OpenMode.ForRead)).Name;
        public PressurePartType PartType => _partType;
        public PressureNetworkPartData PartData => new PressureNetworkPartData(_partData);
    }

    public partial class PressurePipe : PressurePart
    {
        private Point3d _startPoint, _endPoint;
        private double _outerDiameter, _innerDiameter;
        public override Point3d StartPoint { get => _startPoint; set { AssertWriteEnabled(); _startPoint = value; } }
        public override Point3d EndPoint { get => _endPoint; set { AssertWriteEnabled(); _endPoint = value; } }
        public double OuterDiameter => _outerDiameter;
        public double InnerDiameter => _innerDiameter;
        public double WallThickness => (_outerDiameter - _innerDiameter) / 2;
    }

    public partial class PointGroup : DBObject
    {
        private string _name = string.Empty;
        public string Name => _name;
    }

    public partial class PointGroupCollection : IEnumerable<ObjectId>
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
        public ObjectId[] GetPointDescriptionKeyIds() => CivilDb.Ids<PointDescriptionKey>(Database, k => k.OwnerId == ObjectId).Cast<ObjectId>().ToArray();
    }

    public partial class PointDescriptionKey : DBObject
    {
        private string _name = string.Empty;
        public string Name => _name;
        public string DisplayName => _name;
    }

    public static class PointDescriptionKeySetCollection
    {
        public static ObjectId[] GetPointDescriptionKeySets(Database database) => CivilDb.Ids<PointDescriptionKeySet>(database).Cast<ObjectId>().ToArray();
    }
}
