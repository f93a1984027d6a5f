// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): building corridors (baselines and regions added
// by name, applied assembly settings, target options), assemblies copied with their groups and subassembly parameters.
// Exporting a corridor's solids is not modelled (it throws).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;

namespace Autodesk.Civil
{
    public enum CorridorAlongCurveOption { IncrementOnly = 0, AlsoPlaceAdjacentToCurves = 1 }

    public enum CorridorAlongOffsetTargetCurveOption { IncrementOnly = 0, AddAdjacentToTarget = 1 }

    public enum AssemblyType { Undefined = 0, Other = 0, RailwayPart = 1, DividedCrownedRoad = 2, UndividedCrownedRoad = 3, UndividedPlanarRoad = 4 }
}

namespace Autodesk.Civil.DatabaseServices
{
    public enum SubassemblyTargetToOption { Nearest = 0, AnyTarget = 1 }

    public partial class SubassemblyTargetInfo
    {
        public string DisplayName { get; set; } = "";
        public SubassemblyTargetToOption TargetToOption { get; set; }
    }

    public class BaselineCollection : IEnumerable<Baseline>
    {
        private readonly Corridor _corridor;
        private readonly List<Baseline> _items;
        internal BaselineCollection(Corridor corridor, List<Baseline> items) { _corridor = corridor; _items = items; }
        public int Count => _items.Count;
        public Baseline this[int index] => _items[index];

        public void RemoveAt(int index) { _corridor.AssertWriteEnabled(); _items.RemoveAt(index); }

        public Baseline Add(string baselineName, ObjectId alignmentId, ObjectId profileId)
        {
            _corridor.AssertWriteEnabled();
            var baseline = new Baseline { Name = baselineName, AlignmentId = alignmentId, ProfileId = profileId, Corridor = _corridor };
            _items.Add(baseline);
            return baseline;
        }

        public IEnumerator<Baseline> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BaselineRegionCollection : List<BaselineRegion>
    {
        [System.NonSerialized] internal Baseline Owner;

        /// <summary>A region applying the named assembly between the stations.</summary>
        public BaselineRegion Add(string regionName, string assemblyName, double startStation, double endStation)
        {
            var db = Owner.Corridor.Database;
            var assembly = CivilDb.All<Assembly>(db).FirstOrDefault(a => a.Name == assemblyName)
                ?? throw new System.ArgumentException("No assembly " + assemblyName, nameof(assemblyName));
            var region = new BaselineRegion { Name = regionName, AssemblyId = assembly.ObjectId, StartStation = startStation, EndStation = endStation, Baseline = Owner };
            Add(region);
            return region;
        }
    }

    public class AppliedAssemblySetting
    {
        public double FrequencyAlongTangents { get; set; } = 25;
        public double FrequencyAlongCurves { get; set; } = 25;
        public double FrequencyAlongSpirals { get; set; } = 25;
        public double FrequencyAlongTargetCurves { get; set; } = 25;
        public double FrequencyAlongProfileCurves { get; set; } = 25;
        public double MODAlongCurves { get; set; } = 1;
        public double MODAlongTargetCurves { get; set; } = 1;
        public bool AppliedAtHorizontalGeometryPoints { get; set; }
        public bool AppliedAtSuperelevationCriticalPoints { get; set; }
        public bool AppliedAtProfileGeometryPoints { get; set; }
        public bool AppliedAtProfileHighLowPoints { get; set; }
        public bool AppliedAtOffsetTargetGeometryPoints { get; set; }
        public bool AppliedAdjacentToOffsetTargetStartEnd { get; set; }
        public CorridorAlongCurveOption CorridorAlongCurvesOption { get; set; }
        public CorridorAlongOffsetTargetCurveOption TargetCurveOption { get; set; }
    }

    public partial class BaselineRegion
    {
        private AppliedAssemblySetting _appliedAssemblySetting = new AppliedAssemblySetting();

        /// <summary>The region's frequencies; tangents' frequency is the region's Frequency.</summary>
        public AppliedAssemblySetting AppliedAssemblySetting => _appliedAssemblySetting;
    }

    public class ExportCorridorSolidsParams { }

    public partial class Corridor
    {
        private string _codeSetStyleName = string.Empty;
        public string CodeSetStyleName { get => _codeSetStyleName; set { AssertWriteEnabled(); _codeSetStyleName = value ?? string.Empty; } }

        public ObjectIdCollection ExportSolids(ExportCorridorSolidsParams exportParams, Database database)
            => throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.NotImplementedYet, "ExportSolids is not available in the stand-in");
    }

    public partial class CorridorCollection
    {
        public ObjectId Add(string corridorName)
        {
            var corridor = new Corridor();
            corridor.SetDatabaseDefaults(_db);
            corridor.Name = corridorName;
            return CivilDb.AppendToModelSpace(_db, corridor);
        }
    }

    public class ParamDouble
    {
        public string DisplayName { get; set; }
        public double Value { get; set; }
    }

    public class AssemblyGroup
    {
        public string Name { get; set; }
        public List<ObjectId> SubassemblyIds = new List<ObjectId>();
        public ObjectIdCollection GetSubassemblyIds() => new ObjectIdCollection(SubassemblyIds);
    }

    public partial class Subassembly
    {
        private List<ParamDouble> _paramsDouble = new List<ParamDouble>();
        public IList<ParamDouble> ParamsDouble => _paramsDouble;
    }

    public partial class Assembly
    {
        private AssemblyType _type;
        private ObjectId _codeSetStyle;
        private string _description = string.Empty;
        private List<AssemblyGroup> _groups = new List<AssemblyGroup>();

        public AssemblyType Type => _type;
        public ObjectId CodeSetStyleId => _codeSetStyle;
        public string Description { get => _description; set { AssertWriteEnabled(); _description = value ?? string.Empty; } }

        /// <summary>Its groups; an assembly without groups holds all its subassemblies in one.</summary>
        public IEnumerable<AssemblyGroup> Groups => _groups.Count > 0 ? _groups
            : new[] { new AssemblyGroup { Name = Name, SubassemblyIds = GetSubassemblyIds().Cast<ObjectId>().ToList() } };

        /// <summary>A copy of the subassembly attached to this assembly, in a new group.</summary>
        public AssemblyGroup CopySubassembly(ObjectId subassemblyId)
        {
            AssertWriteEnabled();
            var copy = (Subassembly)((Subassembly)subassemblyId.GetObject(OpenMode.ForRead)).Clone();
            copy.AttachTo(ObjectId, _location);
            var group = new AssemblyGroup { Name = copy.Name, SubassemblyIds = { CivilDb.AppendToModelSpace(Database, copy) } };
            _groups.Add(group);
            return group;
        }

        internal static Assembly Create(string name, AssemblyType type, Point3d location, ObjectId styleId, ObjectId codeSetStyleId)
            => new Assembly { Name = name, _type = type, _location = location, StyleId = styleId, _codeSetStyle = codeSetStyleId };
    }

    public partial class Subassembly
    {
        internal void AttachTo(ObjectId assemblyId, Point3d origin) { _assembly = assemblyId; _origin = origin; }
    }

    public partial class AssemblyCollection
    {
        public ObjectId Add(string assemblyName, AssemblyType assemblyType, Point3d location, ObjectId styleId, ObjectId codeSetStyleId)
        {
            var assembly = Assembly.Create(assemblyName, assemblyType, location, styleId, codeSetStyleId);
            assembly.SetDatabaseDefaults(_db);
            return CivilDb.AppendToModelSpace(_db, assembly);
        }
    }
}
