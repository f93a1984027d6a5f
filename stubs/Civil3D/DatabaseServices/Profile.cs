// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): profiles, profile views with their bands,
// sample line groups and sample lines. A profile is its PVIs (station, elevation, parabolic curve length).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil
{
    public enum BandType
    {
        Profile, ProfileVerticalGeometry, AlignmentGeometry, Superelevation, SectionData, SectionSegment,
        ProfileViewPipeNetwork, SectionView, ProfileViewPressureNetwork, PipeNetwork = ProfileViewPipeNetwork,
        /// <summary>Any band of a profile view (style lookup by name).</summary>
        ProfileViewBand
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public class ProfilePVI
    {
        public double Station { get; set; }
        public double Elevation { get; set; }
        public double VerticalCurveLength { get; set; }
        public double RawStation => Station;
    }

    /// <summary>The PVIs of a profile in station order; AddPVI adds to the profile.</summary>
    public partial class ProfilePVICollection : List<ProfilePVI>
    {
        private readonly Profile _profile;
        internal ProfilePVICollection(Profile profile, IEnumerable<ProfilePVI> pvis) : base(pvis) { _profile = profile; }

        public ProfilePVI AddPVI(double station, double elevation)
        {
            _profile.AssertWriteEnabled();
            var pvi = new ProfilePVI { Station = station, Elevation = elevation };
            // The PVI goes into the profile but not into this collection, which is a
            // station-ordered snapshot; it shows up only when PVIs is read again. In Civil 3D the
            // PVI collection reflects the profile's PVIs directly.
            _profile._pVIs.Add(pvi);
            return pvi;
        }
    }

    public partial class Profile : Feature
    {
        private ObjectId _alignment;
        internal List<ProfilePVI> _pVIs = new List<ProfilePVI>();

        public ObjectId AlignmentId => _alignment;
        public ProfilePVICollection PVIs => new ProfilePVICollection(this, _pVIs.OrderBy(p => p.Station));

        public double StartingStation => _pVIs.Count == 0 ? 0 : _pVIs.Min(p => p.Station);
        public double EndingStation => _pVIs.Count == 0 ? 0 : _pVIs.Max(p => p.Station);
        public ProfileEntityCollection Entities => new ProfileEntityCollection(this);

        /// <summary>The elevation on the tangents between the PVIs, with a parabola of the PVI's curve length around it.</summary>
        public double ElevationAt(double station)
        {
            var pvis = PVIs;
            if (pvis.Count == 0 || station < pvis[0].Station - 1e-9 || station > pvis[pvis.Count - 1].Station + 1e-9)
                throw new ArgumentException("The station is outside the profile.", nameof(station));
            int i = 0;
            while (i < pvis.Count - 2 && station > pvis[i + 1].Station) i++;
            double Grade(int k) => (pvis[k + 1].Elevation - pvis[k].Elevation) / (pvis[k + 1].Station - pvis[k].Station);
            double tangent = pvis.Count == 1 ? pvis[0].Elevation : pvis[i].Elevation + Grade(i) * (station - pvis[i].Station);
            // a vertical curve around an inner PVI replaces the tangents within half its length on either side
            for (int k = 1; k < pvis.Count - 1; k++)
            {
                double half = pvis[k].VerticalCurveLength / 2;
                if (half <= 0 || station < pvis[k].Station - half || station > pvis[k].Station + half) continue;
                // Every vertical curve is worked out as a symmetric parabola of the PVI's curve
                // length. Civil 3D profiles can also have asymmetric parabolic and circular
                // vertical curves, which this stub does not model.
                double g1 = Grade(k - 1), g2 = Grade(k), x = station - (pvis[k].Station - half);
                return pvis[k].Elevation - g1 * half + g1 * x + (g2 - g1) / (4 * half) * x * x;
            }
            return tangent;
        }
    }

    public partial class Profile
    {
        internal void ClearPVIs() { AssertWriteEnabled(); _pVIs.Clear(); }

        internal void AddPVI(double station, double elevation)
        {
            AssertWriteEnabled();
            if (!_pVIs.Any(p => Math.Abs(p.Station - station) < 1e-9)) _pVIs.Add(new ProfilePVI { Station = station, Elevation = elevation });
        }


        /// <summary>The slope of the profile at the station (from the elevations a millimetre to either side).</summary>
        public double GradeAt(double station)
        {
            double a = Math.Max(StartingStation, station - 1e-3), b = Math.Min(EndingStation, station + 1e-3);
            return (ElevationAt(b) - ElevationAt(a)) / (b - a);
        }
    }

    public partial class ProfileView : Feature
    {
        private ObjectId _alignment;
        private ProfileViewBandSet _bands = new ProfileViewBandSet();
        private Point3d _location;
        private double _stationStart;
        private double _stationEnd;
        private double _height;
        public ObjectId AlignmentId => _alignment;
        public ProfileViewBandSet Bands => _bands;
        public string DisplayName => Name;
        public double StationStart => _stationStart;
        public double StationEnd => _stationEnd;
        /// <summary>The bottom edge of the grid, from the start station to the end station.</summary>
        protected internal override IList<Piece> Pieces => new[] { Piece.Line(_location, _location + new Vector3d(_stationEnd - _stationStart, 0, 0)) };
        /// <summary>The grid from its lower left corner, one drawing unit a station unit.</summary>
        protected override IEnumerable<Point3d> BoundingPoints => new[] { _location, _location + new Vector3d(_stationEnd - _stationStart, _height, 0) };

        // where the view's lower left corner (StationStart, ElevationMin) lies, and how much heights are exaggerated
        private double _elevationMin;
        private double _verticalExaggeration = 1;
        public Autodesk.AutoCAD.Geometry.Point3d Location => _location;
        public double ElevationMin => _elevationMin;

        public bool FindXYAtStationAndElevation(double station, double elevation, ref double x, ref double y)
        {
            x = _location.X + station - _stationStart;
            y = _location.Y + (elevation - _elevationMin) * _verticalExaggeration;
            return true;
        }

        public bool FindStationAndElevationAtXY(double x, double y, ref double station, ref double elevation)
        {
            station = _stationStart + x - _location.X;
            elevation = _elevationMin + (y - _location.Y) / _verticalExaggeration;
            return true;
        }
    }

    public enum BandLocationType { Top, Bottom }

    public class ProfileViewBandSet
    {
        private List<ProfileViewBandItem> _top = new List<ProfileViewBandItem>();
        private List<ProfileViewBandItem> _bottom = new List<ProfileViewBandItem>();
        public ProfileViewBandItemCollection GetTopBandItems() => new ProfileViewBandItemCollection(_top.Select(b => b.Copy()));
        public ProfileViewBandItemCollection GetBottomBandItems() => new ProfileViewBandItemCollection(_bottom.Select(b => b.Copy()));
        public void SetTopBandItems(ProfileViewBandItemCollection items) => _top = items.Select(b => b.Copy()).ToList();
        public void SetBottomBandItems(ProfileViewBandItemCollection items) => _bottom = items.Select(b => b.Copy()).ToList();
    }

    public class ProfileViewBandItem
    {
        public BandType BandType { get; set; }
        public ObjectId BandStyleId { get; set; }
        public ObjectId DataSourceId { get; set; }
        public ObjectId Profile1Id { get; set; }
        public ObjectId Profile2Id { get; set; }
        public double Gap { get; set; }
        internal ProfileViewBandItem Copy() => (ProfileViewBandItem)MemberwiseClone();
    }

    public class ProfileViewBandItemCollection : IEnumerable<ProfileViewBandItem>
    {
        private readonly List<ProfileViewBandItem> _items;
        internal ProfileViewBandItemCollection(IEnumerable<ProfileViewBandItem> items) { _items = items.ToList(); }
        public int Count => _items.Count;
        public ProfileViewBandItem this[int index] => _items[index];
        public void Add(ObjectId styleId) => _items.Add(new ProfileViewBandItem { BandStyleId = styleId, BandType = ((Styles.BandStyle)styleId.GetObject(OpenMode.ForRead)).BandType });
        public IEnumerator<ProfileViewBandItem> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SampleLineGroup : DBObject
    {
        private string _name = string.Empty;
        private ObjectId _parentAlignment;
        public string Name { get => _name; set { AssertWriteEnabled(); _name = value; } }
        public ObjectId ParentAlignmentId => _parentAlignment;
        public ObjectIdCollection GetSampleLineIds() => CivilDb.Ids<SampleLine>(Database, s => s.GroupId == ObjectId);
    }

    public partial class SampleLine : Entity
    {
        private ObjectId _group;
        private double _station;
        private List<SampleLineVertex> _vertices = new List<SampleLineVertex>();
        public ObjectId GroupId => _group;
        public double Station => _station;
        public IEnumerable<SampleLineVertex> Vertices => _vertices;
    }

    public enum SampleLineVertexSideType { Left = 0, Center = 1, Right = 2 }

    public class SampleLineVertex
    {
        public Autodesk.AutoCAD.Geometry.Point3d Location { get; set; }
        public SampleLineVertexSideType Side { get; set; }
    }
}
