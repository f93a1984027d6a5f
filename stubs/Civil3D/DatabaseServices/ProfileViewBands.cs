// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): where the bands of a profile view lie, the
// exploded profile view, the label groups of its sectional-data bands, sample line numbers and sample line label groups.
// Bottom bands hang below the grid, top bands stand above it, each after its gap and as high as its style's BandHeight,
// across the view's stations. Exploding a profile view gives its grid frame (a closed polyline) and each band's window
// border as a Face, coloured as the band style's border display style says (left out while that style is hidden).
// A sectional-data band labels the sample lines of its data source (a sample line group) in the view's station range:
// one label a sample line, in the middle of the band at its station; each label may carry a text override.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices.Styles;

namespace Autodesk.Civil.DatabaseServices
{
    public partial class ProfileView
    {
        private ProfileViewBandItemCollection BandItems(BandLocationType location)
            => location == BandLocationType.Bottom ? _bands.GetBottomBandItems() : _bands.GetTopBandItems();

        /// <summary>The lower and upper edge (y) of a band, counted from the grid outwards.</summary>
        internal (double Bottom, double Top) BandEdges(BandLocationType location, int index)
        {
            var items = BandItems(location);
            double edge = location == BandLocationType.Bottom ? _location.Y : _location.Y + _height, bottom = edge, top = edge;
            for (int i = 0; i <= index; i++)
            {
                double height = items[i].BandStyleId.IsNull ? 0 : ((BandStyle)items[i].BandStyleId.GetObject(OpenMode.ForRead)).BandHeight;
                if (location == BandLocationType.Bottom) { top = edge - items[i].Gap; bottom = edge = top - height; }
                else { bottom = edge + items[i].Gap; top = edge = bottom + height; }
            }
            return (bottom, top);
        }

        public override void Explode(DBObjectCollection entitySet)
        {
            double left = _location.X, right = _location.X + _stationEnd - _stationStart;
            var frame = new Polyline();
            frame.AddVertexAt(0, new Point2d(left, _location.Y), 0, 0, 0);
            frame.AddVertexAt(1, new Point2d(right, _location.Y), 0, 0, 0);
            frame.AddVertexAt(2, new Point2d(right, _location.Y + _height), 0, 0, 0);
            frame.AddVertexAt(3, new Point2d(left, _location.Y + _height), 0, 0, 0);
            frame.Closed = true;
            entitySet.Add(frame);
            foreach (var location in new[] { BandLocationType.Bottom, BandLocationType.Top })
            {
                var items = BandItems(location);
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].BandStyleId.IsNull) continue;
                    var style = (BandStyle)items[i].BandStyleId.GetObject(OpenMode.ForRead);
                    var border = style is SectionalDataBandStyle sectional ? sectional.GetDisplayStylePlan(SectionalDataDisplayStyleType.BandWindowBorder) : new DisplayStyle();
                    if (!border.Visible) continue;
                    var (bottom, top) = BandEdges(location, i);
                    entitySet.Add(new Face(new Point3d(left, bottom, 0), new Point3d(right, bottom, 0), new Point3d(right, top, 0), new Point3d(left, top, 0), true, true, true, true) { Color = border.Color });
                }
            }
        }
    }

    /// <summary>The labels of one band of a profile view, the band given by its side and its place in that side's list.</summary>
    public class SectionalDataBandLabelGroup : Entity
    {
        private ObjectId _view;
        private BandLocationType _location;
        private int _index;
        private List<string> _textOverrides = new List<string>();

        public ObjectId ViewId => _view;

        public LabelGroupSubEntityCollection SubEntities
        {
            get
            {
                var labels = new List<LabelGroupSubEntity>();
                var view = (ProfileView)_view.GetObject(OpenMode.ForRead);
                var items = view.Bands.GetBottomBandItems();
                if (_location == BandLocationType.Top) items = view.Bands.GetTopBandItems();
                if (_index < items.Count && !items[_index].DataSourceId.IsNull && items[_index].DataSourceId.GetObject(OpenMode.ForRead) is SampleLineGroup group)
                {
                    var (bottom, top) = view.BandEdges(_location, _index);
                    var stations = group.GetSampleLineIds().Cast<ObjectId>().Select(id => ((SampleLine)id.GetObject(OpenMode.ForRead)).Station)
                        .Where(s => s >= view.StationStart - 1e-9 && s <= view.StationEnd + 1e-9).OrderBy(s => s);
                    foreach (double station in stations)
                    {
                        double x = 0, y = 0;
                        view.FindXYAtStationAndElevation(station, view.ElevationMin, ref x, ref y);
                        labels.Add(new LabelGroupSubEntity(this, labels.Count, new Point3d(x, (bottom + top) / 2, 0)));
                    }
                }
                return new LabelGroupSubEntityCollection(labels);
            }
        }

        internal string TextOverrideAt(int index) => index < _textOverrides.Count ? _textOverrides[index] : null;

        internal void SetTextOverride(int index, string text)
        {
            AssertWriteEnabled();
            while (_textOverrides.Count <= index) _textOverrides.Add(null);
            _textOverrides[index] = text;
        }
    }

    /// <summary>One label of a label group: where it stands, and the text that replaces its style's text (null: none).</summary>
    public class LabelGroupSubEntity
    {
        private readonly SectionalDataBandLabelGroup _group;
        private readonly int _index;
        internal LabelGroupSubEntity(SectionalDataBandLabelGroup group, int index, Point3d location) { _group = group; _index = index; LabelLocation = location; }
        public Point3d LabelLocation { get; }
        public string TextOverride { get => _group.TextOverrideAt(_index); set => _group.SetTextOverride(_index, value); }
    }

    public class LabelGroupSubEntityCollection : ReadOnlyCollection<LabelGroupSubEntity>
    {
        internal LabelGroupSubEntityCollection(IList<LabelGroupSubEntity> labels) : base(labels) { }
    }

    public partial class SampleLine
    {
        private int _number;
        public int Number => _number;
    }

    /// <summary>The label of a sample line (its Feature) in plan.</summary>
    public class SampleLineLabelGroup : Label { }
}
