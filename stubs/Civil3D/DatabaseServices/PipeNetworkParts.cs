// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): the members of gravity pipe network parts
// (connections, sizes, part data by context) and the parts lists with their families and sizes, kept in the drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;

namespace Autodesk.Civil.DatabaseServices
{
    public enum PartType { Undefined, Pipe, Conduit, Wire, Channel, StructGeneral, StructEquipment, StructNull, StructJunction, StructInletOutlet }

    public enum PartContextType { Undefined, H, OD, ID, L, H1, A, W, B, W1, B1, V, RinF, Di, Material, PipeInnerDiameter, PipeInnerHeight, PipeInnerWidth }

    public enum PipeSubEntityType { Straight, Arc }

    public abstract partial class Part
    {
        private ObjectId _partFamily;
        private string _partSizeName = string.Empty;
        private double _wallThickness;
        private PartDataRecord _partData = new PartDataRecord();

        public ObjectId PartFamilyId => _partFamily;
        public string PartSizeName => _partSizeName;
        public double WallThickness => _wallThickness;
        public PartDataRecord PartData => _partData;
        public PartType PartType => _partFamily.IsNull ? PartType.Undefined : ((PartFamily)_partFamily.GetObject(OpenMode.ForRead)).PartType;
        public string NetworkName => NetworkId.IsNull ? string.Empty : ((Network)NetworkId.GetObject(OpenMode.ForRead)).Name;

        /// <summary>Gives the part the family and size: the size's name and data.</summary>
        public void SwapPartFamilyAndSize(ObjectId partFamilyId, ObjectId partSizeId)
        {
            AssertWriteEnabled();
            var size = (PartSize)partSizeId.GetObject(OpenMode.ForRead);
            _partFamily = partFamilyId;
            _partSizeName = size.Name;
            // Only the family, the size name and the part data change in this stub. WallThickness
            // and a pipe's inner diameter and inner height keep their old values, whereas in Civil
            // 3D swapping the size resizes the part.
            _partData = new PartDataRecord { Fields = size.SizeDataRecord.Fields.Select(f => new PartDataField { Context = f.Context, Value = f.Value }).ToList() };
        }
    }

    public partial class Pipe
    {
        private ObjectId _startStructure, _endStructure;
        private double _innerDiameterOrWidth, _innerHeight;

        public ObjectId StartStructureId => _startStructure;
        public ObjectId EndStructureId => _endStructure;
        public double InnerDiameterOrWidth => _innerDiameterOrWidth;
        public double InnerHeight => _innerHeight;
        public double Length2DCenterToCenter => new Point2d(StartPoint.X, StartPoint.Y).GetDistanceTo(new Point2d(EndPoint.X, EndPoint.Y));
        /// <summary>
        /// This stub always gives a straight segment between the two end points, so a curved pipe,
        /// which Civil 3D supports, comes out as its chord.
        /// </summary>
        public Curve2d Curve2d => new LineSegment2d(new Point2d(StartPoint.X, StartPoint.Y), new Point2d(EndPoint.X, EndPoint.Y));

        /// <summary>Rise over 2D length from start to end.</summary>
        public double Slope => Length2DCenterToCenter == 0 ? 0 : (EndPoint.Z - StartPoint.Z) / Length2DCenterToCenter;
    }

    public partial class Structure
    {
        private double _sumpElevation, _diameterOrWidth, _length, _height, _rotation;

        public Point3d Location => Position;
        public double SumpElevation { get => _sumpElevation; set { AssertWriteEnabled(); _sumpElevation = value; } }
        public double DiameterOrWidth => _diameterOrWidth;
        public double Length => _length;
        public double Height => _height;
        public double Rotation { get => _rotation; set { AssertWriteEnabled(); _rotation = value; } }

        /// <summary>Names of the pipes that start or end at this structure.</summary>
        public string[] GetConnectedPipeNames()
            => CivilDb.All<Pipe>(Database).Where(p => p.StartStructureId == ObjectId || p.EndStructureId == ObjectId).Select(p => p.Name).ToArray();
    }

    public partial class Network
    {
        private string _partsListName = string.Empty;
        public string PartsListName => _partsListName;
    }

    /// <summary>The size data of a part: values by context.</summary>
    public class PartDataRecord
    {
        public List<PartDataField> Fields = new List<PartDataField>();
        public PartDataField GetDataFieldBy(PartContextType context)
            => Fields.FirstOrDefault(f => f.Context == context) ?? throw new ArgumentException("No field of context " + context);
    }

    public class PartsListCollection : IEnumerable<ObjectId>
    {
        private readonly Database _db;
        internal PartsListCollection(Database db) { _db = db; }
        public IEnumerator<ObjectId> GetEnumerator() => CivilDb.Ids<PartsList>(_db).Cast<ObjectId>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class PartsList : DBObject
    {
        private string _name = string.Empty;
        public string Name => _name;
        private List<ObjectId> Families => CivilDb.All<PartFamily>(Database).Where(f => f.OwnerId == ObjectId).Select(f => f.ObjectId).ToList();
        public int PartFamilyCount => Families.Count;
        public ObjectId this[int index] => Families[index];
    }

    public class PartFamily : DBObject
    {
        private string _name = string.Empty;
        private PartType _partType;
        public string Name => _name;
        public PartType PartType => _partType;
        private List<ObjectId> Sizes => CivilDb.All<PartSize>(Database).Where(s => s.OwnerId == ObjectId).Select(s => s.ObjectId).ToList();
        public int PartSizeCount => Sizes.Count;
        public ObjectId this[int index] => Sizes[index];
    }

    public class PartSize : DBObject
    {
        private string _name = string.Empty;
        private PartDataRecord _sizeDataRecord = new PartDataRecord();
        public string Name => _name;
        public PartDataRecord SizeDataRecord => _sizeDataRecord;
    }
}

namespace Autodesk.Civil.DatabaseServices.Styles
{
    public partial class StylesRoot
    {
        public PartsListCollection PartsListSet => new PartsListCollection(_db);
    }
}
