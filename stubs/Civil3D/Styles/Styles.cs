// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices.Styles): styles as objects of the drawing.
// A style names the collection it belongs to ("Collection": e.g. "GeneralNoteLabelStyles"); the roots below hand out
// those named collections. Label styles hold their components (text components with their contents), table styles
// their column styles, band styles the label styles of their parts.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>A value of a style or setting.</summary>
    public class Property<T>
    {
        public Property() { }
        internal Property(T value) { Value = value; }
        public T Value { get; set; }
    }
}

namespace Autodesk.Civil.DatabaseServices.Styles
{
    public abstract class StyleBase : DBObject
    {
        private string _name = string.Empty;
        private string _collection;
        public string Name { get => _name; set { AssertWriteEnabled(); _name = value; } }
        internal string Collection { get => _collection; set => _collection = value; }

        /// <summary>Copies the style into the same collection of another drawing; a style of that name there is kept
        /// (UseExistingStyle) or overwritten (Override).</summary>
        public void ExportTo(Database destinationDb, StyleConflictResolverType conflictResolver)
        {
            var existing = CivilDb.All<StyleBase>(destinationDb).FirstOrDefault(s => s.Collection == _collection && s.Name == _name);
            if (existing == null) CivilDb.Add(destinationDb, DrawingFormat.CreateCopy(this));
            else if (conflictResolver == StyleConflictResolverType.Override) DrawingFormat.Load(existing, DrawingFormat.Save(this));
        }
    }

    public class DisplayStyle
    {
        public string Layer { get; set; } = "0";
        public bool Visible { get; set; } = true;
        public Autodesk.AutoCAD.Colors.Color Color { get; set; } = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 256);
    }

    public enum SuperelevationDataDisplayStyleType { BandBorder = 0, TitleBorder = 1, LeftLabels = 2, RightLabels = 3 }

    public enum ProfileDataDisplayStyleType { Header = 0, MajorStationTick = 1, MinorStationTick = 2, Title = 3 }

    /// <summary>The styles of one named collection.</summary>
    public abstract class StyleCollectionBase : IEnumerable<ObjectId>
    {
        private readonly Database _db;
        private readonly string _key;
        internal StyleCollectionBase(Database db, string key) { _db = db; _key = key; }
        private IEnumerable<StyleBase> Styles => CivilDb.All<StyleBase>(_db).Where(s => s.Collection == _key);
        public int Count => Styles.Count();
        public bool Contains(string name) => Styles.Any(s => s.Name == name);
        public ObjectId this[string name] => Styles.FirstOrDefault(s => s.Name == name)?.ObjectId ?? throw new System.ArgumentException("No style named " + name);
        public ObjectId this[int index] => Styles.ElementAt(index).ObjectId;
        protected ObjectId Add(StyleBase style, string name)
        {
            style.Name = name;
            style.Collection = _key;
            return CivilDb.Add(_db, style);
        }
        public IEnumerator<ObjectId> GetEnumerator() => Styles.Select(s => s.ObjectId).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class LabelStyleCollection : StyleCollectionBase
    {
        internal LabelStyleCollection(Database db, string key) : base(db, key) { }
        public ObjectId Add(string name) => Add(new LabelStyle(), name);
    }

    public class TableStyleCollection : StyleCollectionBase { internal TableStyleCollection(Database db, string key) : base(db, key) { } }
    public class BandStyleCollection : StyleCollectionBase { internal BandStyleCollection(Database db, string key) : base(db, key) { } }
    public class FeatureLineStyleCollection : StyleCollectionBase { internal FeatureLineStyleCollection(Database db, string key) : base(db, key) { } }
    public class StyleCollection : StyleCollectionBase { internal StyleCollection(Database db, string key) : base(db, key) { } }

    public partial class StylesRoot
    {
        private readonly Database _db;
        internal StylesRoot(Database db) { _db = db; }
        public LabelStylesRoot LabelStyles => new LabelStylesRoot(_db);
        public TableStylesRoot TableStyles => new TableStylesRoot(_db);
        public BandStylesRoot BandStyles => new BandStylesRoot(_db);
        public FeatureLineStyleCollection FeatureLineStyles => new FeatureLineStyleCollection(_db, "FeatureLineStyles");
        public LabelSetStylesRoot LabelSetStyles => new LabelSetStylesRoot(_db);
        public StyleCollection CodeSetStyles => new StyleCollection(_db, "CodeSetStyles");
        public StyleCollection AlignmentStyles => new StyleCollection(_db, "AlignmentStyles");
        public StyleCollection ProfileStyles => new StyleCollection(_db, "ProfileStyles");
    }

    public class LabelSetStylesRoot
    {
        private readonly Database _db;
        internal LabelSetStylesRoot(Database db) { _db = db; }
        public StyleCollection AlignmentLabelSetStyles => new StyleCollection(_db, "AlignmentLabelSetStyles");
        public StyleCollection ProfileLabelSetStyles => new StyleCollection(_db, "ProfileLabelSetStyles");
    }


    public partial class LabelStylesRoot
    {
        private readonly Database _db;
        internal LabelStylesRoot(Database db) { _db = db; }
        public LabelStyleCollection GeneralNoteLabelStyles => new LabelStyleCollection(_db, "GeneralNoteLabelStyles");
        public SurfaceLabelStylesRoot SurfaceLabelStyles => new SurfaceLabelStylesRoot(_db);
        public PressureAppurtenanceLabelStylesRoot GetPressureAppurtenanceLabelStyles() => new PressureAppurtenanceLabelStylesRoot(_db);
        public PressureFittingLabelStylesRoot GetPressureFittingLabelStyles() => new PressureFittingLabelStylesRoot(_db);
        public PressurePipeLabelStylesRoot GetPressurePipeLabelStyles() => new PressurePipeLabelStylesRoot(_db);
    }

    public class SurfaceLabelStylesRoot
    {
        private readonly Database _db;
        internal SurfaceLabelStylesRoot(Database db) { _db = db; }
        public LabelStyleCollection ElevationLabelStyles => new LabelStyleCollection(_db, "SurfaceElevationLabelStyles");
        public LabelStyleCollection SlopeLabelStyles => new LabelStyleCollection(_db, "SurfaceSlopeLabelStyles");
    }

    public class PressureAppurtenanceLabelStylesRoot
    {
        private readonly Database _db;
        internal PressureAppurtenanceLabelStylesRoot(Database db) { _db = db; }
        public LabelStyleCollection LabelStyles => new LabelStyleCollection(_db, "PressureAppurtenanceLabelStyles");
    }

    public class PressureFittingLabelStylesRoot
    {
        private readonly Database _db;
        internal PressureFittingLabelStylesRoot(Database db) { _db = db; }
        public LabelStyleCollection LabelStyles => new LabelStyleCollection(_db, "PressureFittingLabelStyles");
    }

    public class PressurePipeLabelStylesRoot
    {
        private readonly Database _db;
        internal PressurePipeLabelStylesRoot(Database db) { _db = db; }
        public LabelStyleCollection CrossingProfileLabelStyles => new LabelStyleCollection(_db, "PressurePipeCrossingProfileLabelStyles");
        public LabelStyleCollection CrossingSectionLabelStyles => new LabelStyleCollection(_db, "PressurePipeCrossingSectionLabelStyles");
        public LabelStyleCollection PlanProfileLabelStyles => new LabelStyleCollection(_db, "PressurePipePlanProfileLabelStyles");
    }

    public class TableStylesRoot
    {
        private readonly Database _db;
        internal TableStylesRoot(Database db) { _db = db; }
        public TableStyleCollection PipeTableStyles => new TableStyleCollection(_db, "PipeTableStyles");
        public TableStyleCollection StructureTableStyles => new TableStyleCollection(_db, "StructureTableStyles");
        public TableStyleCollection GetPressureAppurtenanceTableStyles() => new TableStyleCollection(_db, "PressureAppurtenanceTableStyles");
        public TableStyleCollection GetPressureFittingTableStyles() => new TableStyleCollection(_db, "PressureFittingTableStyles");
        public TableStyleCollection GetPressurePipeTableStyles() => new TableStyleCollection(_db, "PressurePipeTableStyles");
    }

    public class BandStylesRoot
    {
        private readonly Database _db;
        internal BandStylesRoot(Database db) { _db = db; }
        public BandStyleCollection ProfileDataBandStyles => new BandStyleCollection(_db, "ProfileDataBandStyles");
        public BandStyleCollection ProfileViewProfileDataBandStyles => ProfileDataBandStyles;
        public BandStyleCollection VerticalGeometryBandStyles => new BandStyleCollection(_db, "VerticalGeometryBandStyles");
        public BandStyleCollection HorizontalGeometryBandStyles => new BandStyleCollection(_db, "HorizontalGeometryBandStyles");
        public BandStyleCollection SuperelevationBandStyles => new BandStyleCollection(_db, "SuperelevationBandStyles");
        public BandStyleCollection SectionDataBandStyles => new BandStyleCollection(_db, "SectionDataBandStyles");
        public BandStyleCollection SectionSegmentBandStyles => new BandStyleCollection(_db, "SectionSegmentBandStyles");
        public BandStyleCollection PipeNetworkBandStyles => new BandStyleCollection(_db, "PipeNetworkBandStyles");
        public BandStyleCollection SectionalDataBandStyles => new BandStyleCollection(_db, "SectionalDataBandStyles");
        public BandStyleCollection GetProfileViewPressureNetworkBandStyles() => new BandStyleCollection(_db, "PressureNetworkBandStyles");
    }

    public enum LabelStyleComponentType { Text, TextForEach, ReferenceText, Line, Block, Tick, DirectionArrow }

    public class LabelStyle : StyleBase
    {
        private List<ObjectId> _components = new List<ObjectId>();
        public ObjectIdCollection GetComponents(LabelStyleComponentType componentType)
            => new ObjectIdCollection(_components.Where(id => ((LabelStyleComponent)id.GetObject(OpenMode.ForRead)).ComponentType == componentType).ToArray());
    }

    public abstract class LabelStyleComponent : DBObject
    {
        private string _name = string.Empty;
        public string Name => _name;
        internal abstract LabelStyleComponentType ComponentType { get; }
    }

    public class LabelStyleTextComponentText
    {
        private Property<string> _contents = new Property<string>(string.Empty);
        public Property<string> Contents => _contents;
    }

    public class LabelStyleTextComponent : LabelStyleComponent
    {
        private LabelStyleTextComponentText _text = new LabelStyleTextComponentText();
        public LabelStyleTextComponentText Text => _text;
        internal override LabelStyleComponentType ComponentType => LabelStyleComponentType.Text;
    }

    public class LabelStyleTextForEachComponent : LabelStyleComponent
    {
        private LabelStyleTextComponentText _text = new LabelStyleTextComponentText();
        public LabelStyleTextComponentText Text => _text;
        internal override LabelStyleComponentType ComponentType => LabelStyleComponentType.TextForEach;
    }

    public class LabelStyleReferenceTextComponent : LabelStyleComponent
    {
        private LabelStyleTextComponentText _text = new LabelStyleTextComponentText();
        public LabelStyleTextComponentText Text => _text;
        internal override LabelStyleComponentType ComponentType => LabelStyleComponentType.ReferenceText;
    }

    public class FeatureLineStyle : StyleBase { }
    public class CodeSetStyle : StyleBase { }
    public class AlignmentStyle : StyleBase { }
    public class ProfileStyle : StyleBase { }
    public class AlignmentLabelSetStyle : StyleBase { }
    public class ProfileLabelSetStyle : StyleBase { }

    public enum TableSegmentDataType { UpDownInclinationDirectionBasedOnStylesFormat, InclinationPercentBasedOnStylesFormat, FlowDirectionSymbol }

    public class TableStyle : StyleBase
    {
        private List<ColumnStyle> _columnStyles = new List<ColumnStyle>();
        public IList<ColumnStyle> ColumnStyles => _columnStyles;
    }

    public class ColumnStyle
    {
        public string ContentStringFormatted { get; set; } = string.Empty;
    }

    public class ColumnStyleComponent
    {
        public string Content { get; set; } = string.Empty;
    }

    public class StructureColumnStyle : ColumnStyle
    {
        private List<ColumnStyleComponent> _components = new List<ColumnStyleComponent>();
        public List<ColumnStyleComponent> GetComponents() => _components.Select(c => new ColumnStyleComponent { Content = c.Content }).ToList();
        public void SetComponents(List<ColumnStyleComponent> components) => _components = components.ToList();
    }

    public class SegmentColumnStyle : ColumnStyle
    {
        private Dictionary<TableSegmentDataType, string> _contents = new Dictionary<TableSegmentDataType, string>();
        public string GetContentStringFormatted(TableSegmentDataType type) => _contents.TryGetValue(type, out var s) ? s : string.Empty;
        public void SetContentStringFormatted(TableSegmentDataType type, string content) => _contents[type] = content;
    }

    public abstract class BandStyle : StyleBase
    {
        public abstract BandType BandType { get; }
        public ObjectId TitleTextLabelStyleId { get; set; }
        public double BandHeight { get; set; }
        public double TextBoxWidth { get; set; }

        /// <summary>The band style of that name; ProfileViewBand takes any band kind of a profile view. None: ArgumentException.</summary>
        public static ObjectId GetBandStyleId(Database db, BandType bandType, string name)
        {
            var kinds = new[] { BandType.Profile, BandType.ProfileVerticalGeometry, BandType.AlignmentGeometry, BandType.Superelevation, BandType.ProfileViewPipeNetwork, BandType.ProfileViewPressureNetwork };
            var style = CivilDb.All<BandStyle>(db).FirstOrDefault(s => s.Name == name && (s.BandType == bandType || bandType == BandType.ProfileViewBand && kinds.Contains(s.BandType)));
            if (style == null) throw new System.ArgumentException("No band style named " + name);
            return style.ObjectId;
        }
    }

    public class ProfileDataBandStyle : BandStyle
    {
        public override BandType BandType => BandType.Profile;
        public ObjectId IncrementalDistanceLabelStyleId { get; set; }
        public ObjectId StationEquationLabelStyleId { get; set; }
        public ObjectId VGPLabelStyleId { get; set; }
        public ObjectId HGPLabelStyleId { get; set; }
        public ObjectId MinorIncrementLabelStyleId { get; set; }
        public ObjectId MajorIncrementLabelStyleId { get; set; }
        private List<DisplayStyle> _displayStylesPlan = new List<DisplayStyle>();
        public DisplayStyle GetDisplayStylePlan(ProfileDataDisplayStyleType type)
        {
            while (_displayStylesPlan.Count <= (int)type) _displayStylesPlan.Add(new DisplayStyle());
            return _displayStylesPlan[(int)type];
        }
    }

    public class VerticalGeometryBandStyle : BandStyle
    {
        public override BandType BandType => BandType.ProfileVerticalGeometry;
        public ObjectId SagCurveLabelStyleId { get; set; }
        public ObjectId CrestCurveLabelStyleId { get; set; }
        public ObjectId DownhillTangentLabelStyleId { get; set; }
        public ObjectId UphillTangentLabelStyleId { get; set; }
    }

    public class HorizontalGeometryBandStyle : BandStyle
    {
        public override BandType BandType => BandType.AlignmentGeometry;
        public ObjectId PointOfIntersectionLabelStyleId { get; set; }
        public ObjectId SpiralLabelStyleId { get; set; }
        public ObjectId CurveLabelStyleId { get; set; }
        public ObjectId TangentLabelStyleId { get; set; }
    }

    public class SuperelevationDataBandStyle : BandStyle
    {
        public override BandType BandType => BandType.Superelevation;
        private List<DisplayStyle> _displayStylesPlan = new List<DisplayStyle>();
        public DisplayStyle GetDisplayStylePlan(SuperelevationDataDisplayStyleType type)
        {
            while (_displayStylesPlan.Count <= (int)type) _displayStylesPlan.Add(new DisplayStyle());
            return _displayStylesPlan[(int)type];
        }
        public ObjectId SlopeTransitionRegionLabelStyleId { get; set; }
        public ObjectId ShoulderCriticalPointsLabelStyleId { get; set; }
        public ObjectId FullSuperLabelStyleId { get; set; }
        public ObjectId ReverseCrownLabelStyleId { get; set; }
        public ObjectId LevelCrownLabelStyleId { get; set; }
        public ObjectId NormalCrownLabelStyleId { get; set; }
    }

    public class SectionDataBandStyle : BandStyle
    {
        public override BandType BandType => BandType.SectionData;
        public ObjectId IncrementalDistanceLabelStyleId { get; set; }
        public ObjectId GradeBreaksLabelStyleId { get; set; }
        public ObjectId SampleLineVerticesLabelStyleId { get; set; }
        public ObjectId CenterlineLabelStyleId { get; set; }
        public ObjectId MinorIncrementLabelStyleId { get; set; }
        public ObjectId MajorIncrementLabelStyleId { get; set; }
    }

    public class SectionSegmentBandStyle : BandStyle
    {
        public override BandType BandType => BandType.SectionSegment;
        public ObjectId SegmentsLabelStyleId { get; set; }
    }

    public class PipeNetworkBandStyle : BandStyle
    {
        public override BandType BandType => BandType.ProfileViewPipeNetwork;
        public ObjectId PipeLabelStyleId { get; set; }
        public ObjectId StructureLabelStyleId { get; set; }
    }

    public class SectionalDataBandStyle : BandStyle
    {
        public override BandType BandType => BandType.SectionView;
        public ObjectId IncrementalSectionDataLabelStyleId { get; set; }
        public ObjectId SampleLineStationLabelStyleId { get; set; }
    }

    public class PressureNetworkBandStyle : BandStyle
    {
        public override BandType BandType => BandType.ProfileViewPressureNetwork;
        public ObjectId AppurtenanceLabelStyleId { get; set; }
        public ObjectId FittingLabelStyleId { get; set; }
        public ObjectId PressurePipeLabelStyleId { get; set; }
    }
}
