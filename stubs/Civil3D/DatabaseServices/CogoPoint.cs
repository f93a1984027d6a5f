// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): COGO points and the document's point collection.
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;

namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>A COGO point: number, location and descriptions.</summary>
    public class CogoPoint : Entity
    {
        private uint _pointNumber;
        private Point3d _location;
        private string _rawDescription = string.Empty;
        public uint PointNumber { get => _pointNumber; set { AssertWriteEnabled(); _pointNumber = value; } }
        public Point3d Location => _location;
        public double Easting => _location.X;
        public double Northing => _location.Y;
        public double Elevation => _location.Z;
        public string RawDescription { get => _rawDescription; set { AssertWriteEnabled(); _rawDescription = value; } }
        protected override IEnumerable<Point3d> BoundingPoints => new[] { _location };
    }

    /// <summary>The ids of the drawing's COGO points.</summary>
    public class CogoPointCollection : IEnumerable<ObjectId>
    {
        private readonly Database _db;
        internal CogoPointCollection(Database db) { _db = db; }
        public int Count => CivilDb.Ids<CogoPoint>(_db).Count;
        public IEnumerator<ObjectId> GetEnumerator() { foreach (ObjectId id in CivilDb.Ids<CogoPoint>(_db)) yield return id; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Autodesk.Civil.ApplicationServices
{
    public partial class CivilDocument
    {
        public CogoPointCollection CogoPoints => new CogoPointCollection(Database);
    }
}
