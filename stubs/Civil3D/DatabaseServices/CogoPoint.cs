// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): COGO points with their styles, descriptions
// and user-defined properties (UDP classifications of the document), point groups selecting points by a query on
// the raw description, and the profile type.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;

namespace Autodesk.Civil.DatabaseServices
{
    public class CogoPoint : Entity
    {
        private Point3d _location;
        private uint _pointNumber;
        private string _rawDescription = string.Empty;
        private ObjectId _styleId, _labelStyleId;
        private double _markerRotation;
        private string _descriptionFormat = "$*";
        private Dictionary<string, string> _udpValues = new Dictionary<string, string>();

        public Point3d Location { get => _location; set { AssertWriteEnabled(); _location = value; } }
        public double Easting => _location.X;
        public double Northing => _location.Y;
        public double Elevation { get => _location.Z; set { AssertWriteEnabled(); _location = new Point3d(_location.X, _location.Y, value); } }
        public uint PointNumber { get => _pointNumber; set { AssertWriteEnabled(); _pointNumber = value; } }
        public string RawDescription { get => _rawDescription; set { AssertWriteEnabled(); _rawDescription = value ?? string.Empty; } }
        /// <summary>The description as formatted: the format with $* replaced by the raw description (the raw one when no format is set).</summary>
        public string FullDescription => string.IsNullOrEmpty(_descriptionFormat) ? _rawDescription : _descriptionFormat.Replace("$*", _rawDescription);
        public string DescriptionFormat { get => _descriptionFormat; set { AssertWriteEnabled(); _descriptionFormat = value ?? string.Empty; } }
        public ObjectId StyleId { get => _styleId; set { AssertWriteEnabled(); _styleId = value; } }
        public ObjectId LabelStyleId { get => _labelStyleId; set { AssertWriteEnabled(); _labelStyleId = value; } }
        public double MarkerRotation { get => _markerRotation; set { AssertWriteEnabled(); _markerRotation = value; } }

        public void SetUDPValue(UDPString udp, string value) { AssertWriteEnabled(); _udpValues[udp.Name] = value; }
        public void SetUDPValue(UDPDouble udp, double value) { AssertWriteEnabled(); _udpValues[udp.Name] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
        public string GetUDPValue(UDPString udp) => _udpValues.TryGetValue(udp.Name, out var v) ? v : string.Empty;
        public double GetUDPValue(UDPDouble udp) => _udpValues.TryGetValue(udp.Name, out var v) ? double.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : 0;
        protected override IEnumerable<Point3d> BoundingPoints => new[] { _location };
    }

    /// <summary>The COGO points of a drawing; a new point gets the next free number.</summary>
    public class CogoPointCollection : IEnumerable<ObjectId>
    {
        private readonly Database _db;
        internal CogoPointCollection(Database db) { _db = db; }
        public int Count => CivilDb.All<CogoPoint>(_db).Count();

        public ObjectId Add(Point3d location, bool useNextPointNumSetting)
        {
            // The useNextPointNumSetting argument is ignored here. The number is always one above
            // the highest existing point number, and 1 in a drawing with none, since
            // DefaultIfEmpty gives 0. Civil 3D instead takes the drawing's next point number
            // setting when the flag is true.
            var number = CivilDb.All<CogoPoint>(_db).Select(p => p.PointNumber).DefaultIfEmpty(0u).Max() + 1;
            var point = new CogoPoint();
            point.Location = location;
            point.PointNumber = number;
            return CivilDb.AppendToModelSpace(_db, point);
        }

        public IEnumerator<ObjectId> GetEnumerator() => CivilDb.All<CogoPoint>(_db).Select(p => p.ObjectId).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class UDP
    {
        public string Name { get; internal set; }
    }

    public class UDPString : UDP { }
    public class UDPDouble : UDP { }

    public abstract class AttributeTypeInfo
    {
        protected AttributeTypeInfo(string name) { Name = name; }
        public string Name { get; }
        internal abstract UDP Create();
    }

    public class AttributeTypeInfoString : AttributeTypeInfo
    {
        public AttributeTypeInfoString(string name) : base(name) { }
        internal override UDP Create() => new UDPString { Name = Name };
    }

    public class AttributeTypeInfoDouble : AttributeTypeInfo
    {
        public AttributeTypeInfoDouble(string name) : base(name) { }
        internal override UDP Create() => new UDPDouble { Name = Name };
    }

    /// <summary>A named group of user-defined properties, kept in the drawing's named object dictionary.</summary>
    public class UDPClassification : DBObject
    {
        private string _name = string.Empty;
        private List<string> _stringUdps = new List<string>();
        private List<string> _doubleUdps = new List<string>();
        public string Name => _name;
        internal static UDPClassification Named(string name) => new UDPClassification { _name = name };

        public UDP CreateUDP(AttributeTypeInfo info)
        {
            AssertWriteEnabled();
            var udp = info.Create();
            (udp is UDPDouble ? _doubleUdps : _stringUdps).Add(info.Name);
            return udp;
        }

        internal IEnumerable<UDP> UDPs => _stringUdps.Select(n => (UDP)new UDPString { Name = n }).Concat(_doubleUdps.Select(n => new UDPDouble { Name = n }));
    }

    public class UDPClassificationCollection : IEnumerable<UDPClassification>
    {
        private readonly Database _db;
        internal UDPClassificationCollection(Database db) { _db = db; }
        private IEnumerable<UDPClassification> All => CivilDb.All<UDPClassification>(_db);
        public bool Contains(string name) => All.Any(c => c.Name == name);
        public UDPClassification this[string name] => All.First(c => c.Name == name);

        public UDPClassification Add(string name)
        {
            var classification = UDPClassification.Named(name);
            CivilDb.Add(_db, classification);
            return classification;
        }

        public IEnumerator<UDPClassification> GetEnumerator() => All.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CustomPointGroupQuery
    {
        public string QueryString { get; set; } = string.Empty;
    }

    public partial class PointGroup
    {
        private string _queryString = string.Empty;

        internal static PointGroup Named(string name) => new PointGroup { _name = name };

        public void SetQuery(CustomPointGroupQuery query) { AssertWriteEnabled(); _queryString = query.QueryString; }

        /// <summary>The points the query selects: (RawDescription = 'x') terms joined by OR.</summary>
        public uint[] GetPointNumbers()
        {
            // Only the RawDescription = 'x' terms of the query are read, and any other condition
            // in it is ignored, whereas Civil 3D evaluates the whole query. For example, a query
            // holding the terms for TREE and POLE selects the points whose raw description equals
            // TREE or equals POLE exactly.
            var values = Regex.Matches(_queryString, @"RawDescription\s*=\s*'([^']*)'").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            return CivilDb.All<CogoPoint>(Database).Where(p => values.Contains(p.RawDescription)).Select(p => p.PointNumber).ToArray();
        }
    }

    public partial class PointGroupCollection
    {
        public bool Contains(string name) => CivilDb.All<PointGroup>(_db).Any(g => g.Name == name);
        public ObjectId this[string name] => CivilDb.All<PointGroup>(_db).First(g => g.Name == name).ObjectId;
        public ObjectId Add(string name) => CivilDb.Add(_db, PointGroup.Named(name));
    }

    public enum ProfileType { EG = 0, FG = 1, Offset = 2, Other = 3 }

    public partial class Profile
    {
        private ProfileType _profileType = ProfileType.FG;

        /// <summary>Layout profiles are finished grade (FG); a drawing may give another type.</summary>
        public ProfileType ProfileType => _profileType;
    }
}

namespace Autodesk.Civil.ApplicationServices
{
    using Autodesk.Civil.DatabaseServices;

    public partial class CivilDocument
    {
        public CogoPointCollection CogoPoints => new CogoPointCollection(Database);
        public UDPClassificationCollection PointUDPClassifications => new UDPClassificationCollection(Database);
        /// <summary>The user-defined properties of all point classifications.</summary>
        public IEnumerable<UDP> PointUDPs => PointUDPClassifications.SelectMany(c => c.UDPs).ToList();
    }
}
