// Stand-in for the Civil 3D .NET API (Autodesk.Civil.*): descriptions of Civil objects, the alignment's reference point,
// alignment creation with a type, spirals (not laid out by the stand-in), PVIs with a circular vertical curve,
// world points of corridor points, a feature line's base curve, TIN surfaces made by name and style with build options,
// standard break lines and 3D faces, point and surface styles, point label styles, point description key codes,
// the object layer settings of the drawing, and the superelevation import from a CSV file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices.Styles;

namespace Autodesk.Civil.DatabaseServices
{
    public abstract partial class Entity
    {
        private string _description = string.Empty;
        public string Description { get => _description; set { AssertWriteEnabled(); _description = value ?? string.Empty; } }
    }

    public partial class Alignment
    {
        private Point2d _referencePoint;
        private double _referencePointStation;
        public Point2d ReferencePoint { get => _referencePoint; set { AssertWriteEnabled(); _referencePoint = value; } }
        public double ReferencePointStation { get => _referencePointStation; set { AssertWriteEnabled(); _referencePointStation = value; } }

        /// <summary>
        /// The critical stations of a superelevation CSV (header row; "Station" as 0+100.00, slopes as -2.50%):
        /// the slope of the left and the right inside lane at each station.
        /// </summary>
        internal void ImportSuperelevationCsv(string[] lines, bool overwrite)
        {
            AssertWriteEnabled();
            if (lines.Length < 1) return;
            var header = lines[0].Split(',').Select(h => h.Trim('"', ' ')).ToList();
            int station = header.IndexOf("Station"), left = header.IndexOf("Left Inside Lane"), right = header.IndexOf("Right Inside Lane");
            if (overwrite) _superelevation.Clear();
            double Value(string[] f, int i) => i >= 0 && i < f.Length && f[i].Trim('"', ' ').Length > 0
                ? double.Parse(f[i].Trim('"', ' ', '%'), CultureInfo.InvariantCulture) / 100 : 0;
            foreach (var line in lines.Skip(1).Where(l => l.Trim().Length > 0))
            {
                var f = line.Split(',');
                _superelevation.Add(new SuperelevationCriticalStation
                {
                    Station = double.Parse(f[station].Trim('"', ' ').Replace("+", ""), CultureInfo.InvariantCulture),
                    Left = Value(f, left),
                    Right = Value(f, right),
                });
            }
        }

        public static ObjectId Create(CivilDocument document, string alignmentName, ObjectId siteId, ObjectId layerId, ObjectId styleId, ObjectId labelSetId, AlignmentType alignmentType)
        {
            var id = Create(document, alignmentName, siteId, layerId, styleId, labelSetId);
            ((Alignment)id.GetObject(OpenMode.ForWrite))._alignmentType = alignmentType;
            return id;
        }
    }

    public partial class AlignmentEntityCollection
    {
        private static NotSupportedException NoSpirals() => new NotSupportedException("Spirals are not laid out by the stand-in.");

        public AlignmentArc AddFixedCurve(int previousEntityId, Point3d startPoint, Point3d endPoint, double radius, bool isClockwise, bool isGreaterThan180 = false, bool flipReferenceTangent = false)
            => AddFixedCurve(previousEntityId, startPoint, endPoint, radius, isClockwise, isGreaterThan180);
        public AlignmentSpiral AddFloatSpiral(int previousEntityId, double radius, double length, bool isClockwise, SpiralType spiralType) => throw NoSpirals();
        public AlignmentSpiral AddFloatSpiral(double radius, double length, int nextEntityId, bool isClockwise, SpiralType spiralType) => throw NoSpirals();
        public AlignmentSpiral AddFixedSpiral(int previousEntityId, double radiusIn, double radiusOut, double length, SpiralType spiralType) => throw NoSpirals();
        public AlignmentSpiral AddFixedSpiral(int previousEntityId, Point3d startPoint, Point3d spiralPI, double radiusIn, double radiusOut, double length, bool isClockwise, SpiralType spiralType) => throw NoSpirals();
    }

    public partial class ProfilePVICollection
    {
        /// <summary>A PVI with a circular vertical curve of that radius: its length is the radius times the change of grade.</summary>
        public ProfilePVI AddPVIArc(double station, double elevation, double radius)
        {
            var pvi = AddPVI(station, elevation);
            var pvis = _profile._pVIs.OrderBy(p => p.Station).ToList();
            int i = pvis.IndexOf(pvi);
            if (i > 0 && i < pvis.Count - 1)
            {
                double g1 = (pvi.Elevation - pvis[i - 1].Elevation) / (pvi.Station - pvis[i - 1].Station);
                double g2 = (pvis[i + 1].Elevation - pvi.Elevation) / (pvis[i + 1].Station - pvi.Station);
                pvi.VerticalCurveLength = radius * Math.Abs(g2 - g1);
            }
            return pvi;
        }
    }

    public partial class CalculatedPoint
    {
        /// <summary>The point's elevation as Z; X and Y are its station and offset (the stand-in keeps no world position).</summary>
        public Point3d XYZ => StationOffsetElevationToBaseline;
    }

    public partial class FeatureLine
    {
        /// <summary>The feature line as a polyline (its points in plan, with their bulges, at the first point's elevation).</summary>
        public Curve BaseCurve
        {
            get
            {
                var polyline = new Polyline();
                for (int i = 0; i < _points.Count; i++)
                    polyline.AddVertexAt(i, new Point2d(_points[i].X, _points[i].Y), i < _bulges.Count ? _bulges[i] : 0, 0, 0);
                polyline.Elevation = _points.Count > 0 ? _points[0].Z : 0;
                return polyline;
            }
        }
    }

    /// <summary>A corridor feature line made automatically; the stand-in never makes one.</summary>
    public class AutoCorridorFeatureLine : FeatureLine { }

    public partial class PointDescriptionKey
    {
        private string _code = string.Empty;
        /// <summary>The raw description the key matches ("*" for any text).</summary>
        public string Code => string.IsNullOrEmpty(_code) ? _name : _code;
    }

    public partial class PointGroup
    {
        /// <summary>The group's points follow its query at once in the stand-in; nothing to bring up to date.</summary>
        public void Update() { }
    }

    public partial class TinSurface
    {
        private SurfaceBuildOptions _buildOptions = new SurfaceBuildOptions();
        private List<List<Point3d>> _breaklines = new List<List<Point3d>>();
        private List<string> _breaklineDescriptions = new List<string>();

        /// <summary>A new TIN surface of that name and style in the working drawing.</summary>
        public static ObjectId Create(string surfaceName, ObjectId styleId)
        {
            var id = Create(HostApplicationServices.WorkingDatabase, surfaceName);
            ((TinSurface)id.GetObject(OpenMode.ForWrite)).StyleId = styleId;
            return id;
        }

        public SurfaceBuildOptions BuildOptions => _buildOptions;
        public SurfaceDefinitionBreaklines BreaklinesDefinition => new SurfaceDefinitionBreaklines(this);
        public SurfaceDefinitionDrawingObjects DrawingObjectsDefinition => new SurfaceDefinitionDrawingObjects(this);

        internal List<List<Point3d>> Breaklines => _breaklines;
        internal List<string> BreaklineDescriptions => _breaklineDescriptions;
        internal void AddPoints(IEnumerable<Point3d> points) { AssertWriteEnabled(); foreach (var p in points) if (!_points.Contains(p)) _points.Add(p); }
    }

    public class SurfaceBuildOptions
    {
        public bool UseMaximumAngle { get; set; }
        public double MaximumAngleBetweenAdjacentTinLines { get; set; } = Math.PI;
        public bool ExecludeMinimumElevation { get; set; }
        public double MinimumElevation { get; set; }
        public bool ExecludeMaximumElevation { get; set; }
        public double MaximumElevation { get; set; }
    }

    public partial class TinSurfaceVertex { public bool IsValid => true; }
    public partial class TinSurfaceTriangle { public bool IsValid => true; }

    /// <summary>The break lines of a surface, one operation per added set; their points join the surface.</summary>
    public class SurfaceDefinitionBreaklines : IEnumerable<SurfaceOperationAddBreakline>
    {
        private readonly TinSurface _surface;
        internal SurfaceDefinitionBreaklines(TinSurface surface) { _surface = surface; }
        public int Count => _surface.Breaklines.Count;
        public SurfaceOperationAddBreakline this[int index] => new SurfaceOperationAddBreakline(_surface, index);

        public SurfaceOperationAddBreakline AddStandardBreaklines(Point3dCollection points, double midOrdinateDistance, double maximumDistance, double weedingDistance, double weedingAngle)
        {
            var line = points.Cast<Point3d>().ToList();
            _surface.AddPoints(line);
            _surface.Breaklines.Add(line);
            _surface.BreaklineDescriptions.Add(string.Empty);
            return this[Count - 1];
        }

        public IEnumerator<SurfaceOperationAddBreakline> GetEnumerator() => Enumerable.Range(0, Count).Select(i => this[i]).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SurfaceOperationAddBreakline
    {
        private readonly TinSurface _surface;
        private readonly int _index;
        internal SurfaceOperationAddBreakline(TinSurface surface, int index) { _surface = surface; _index = index; }
        public int Count => 1;
        public SurfaceBreakline this[int index] => new SurfaceBreakline(_surface.Breaklines[_index]);
        public string Description { get => _surface.BreaklineDescriptions[_index]; set => _surface.BreaklineDescriptions[_index] = value ?? string.Empty; }
    }

    public class SurfaceBreakline
    {
        internal SurfaceBreakline(List<Point3d> vertices) { Vertices = new Point3dCollection(vertices.ToArray()); }
        public Point3dCollection Vertices { get; }
    }

    /// <summary>Drawing objects added to a surface: the corners of 3D faces become its points.</summary>
    public class SurfaceDefinitionDrawingObjects
    {
        private readonly TinSurface _surface;
        internal SurfaceDefinitionDrawingObjects(TinSurface surface) { _surface = surface; }

        public void AddFrom3DFaces(ObjectIdCollection faceIds, bool maintainEdges, string description)
        {
            foreach (ObjectId id in faceIds)
            {
                var face = (Face)id.GetObject(OpenMode.ForRead);
                _surface.AddPoints(new[] { face.GetVertexAt(0), face.GetVertexAt(1), face.GetVertexAt(2), face.GetVertexAt(3) });
            }
        }
    }

    /// <summary>The superelevation of alignments.</summary>
    public static class SuperelevationCurveCollection
    {
        /// <summary>Reads the critical stations from a CSV file (station; then a slope per cross segment, in percent) into the alignment.</summary>
        public static void ImportSuperelevationDataFromFile(string path, ObjectId alignmentId, bool overwrite)
        {
            if (!File.Exists(path)) throw new FileNotFoundException(path);
            var alignment = (Alignment)alignmentId.GetObject(OpenMode.ForWrite);
            alignment.ImportSuperelevationCsv(File.ReadAllLines(path), overwrite);
        }
    }
}

namespace Autodesk.Civil.DatabaseServices.Styles
{
    public class PointStyle : StyleBase { }
    public class SurfaceStyle : StyleBase { }

    public class PointStyleCollection : StyleCollectionBase
    {
        internal PointStyleCollection(Database db, string key) : base(db, key) { }
        public ObjectId Add(string name) => Add(new PointStyle(), name);
    }

    public class SurfaceStyleCollection : StyleCollectionBase
    {
        internal SurfaceStyleCollection(Database db, string key) : base(db, key) { }
        public ObjectId Add(string name) => Add(new SurfaceStyle(), name);
    }

    public class PointLabelStylesRoot
    {
        private readonly Database _db;
        internal PointLabelStylesRoot(Database db) { _db = db; }
        public LabelStyleCollection LabelStyles => new LabelStyleCollection(_db, "PointLabelStyles");
    }

    public partial class StylesRoot
    {
        public PointStyleCollection PointStyles => new PointStyleCollection(_db, "PointStyles");
        public SurfaceStyleCollection SurfaceStyles => new SurfaceStyleCollection(_db, "SurfaceStyles");
    }

    public partial class LabelStylesRoot
    {
        public PointLabelStylesRoot PointLabelStyles => new PointLabelStylesRoot(_db);
    }
}

namespace Autodesk.Civil.Settings
{
    public enum SettingsObjectLayerType { Alignment = 1, Profile = 2, Surface = 3, Point = 4 }

    /// <summary>The layer new objects of a type go to (layer 0 unless the drawing names one).</summary>
    public class SettingsObjectLayer
    {
        internal SettingsObjectLayer(ObjectId layerId) { LayerId = layerId; }
        public ObjectId LayerId { get; }
    }

    public class SettingsObjectLayers
    {
        private readonly Database _db;
        private readonly Dictionary<SettingsObjectLayerType, string> _layers;
        internal SettingsObjectLayers(Database db, Dictionary<SettingsObjectLayerType, string> layers) { _db = db; _layers = layers; }

        public SettingsObjectLayer GetObjectLayerSetting(SettingsObjectLayerType type)
        {
            using var ta = _db.TransactionManager.StartTransaction();
            var table = (LayerTable)ta.GetObject(_db.LayerTableId, OpenMode.ForRead);
            var id = _layers.TryGetValue(type, out var name) && table.Has(name) ? table[name] : _db.LayerZero;
            ta.Commit();
            return new SettingsObjectLayer(id);
        }
    }

    public partial class SettingsDrawing
    {
        private Dictionary<SettingsObjectLayerType, string> _objectLayers = new Dictionary<SettingsObjectLayerType, string>();
        public SettingsObjectLayers ObjectLayerSettings => new SettingsObjectLayers(Database, _objectLayers);
    }
}
