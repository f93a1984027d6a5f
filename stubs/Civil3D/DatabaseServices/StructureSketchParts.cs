// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): what structure sketches read of pipe network
// parts - a structure's shape and sizes (inner size, frame, rim), the flow direction of its pipes (by slope), a pipe's
// cross-sectional shape, the connections at a pressure pipe's ends, the pressure part data as named properties, and
// the drawing's subassemblies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;

namespace Autodesk.Civil.DatabaseServices
{
    public enum BoundingShapeType { Undefined = 0, Cylinder = 1, Box = 2, Sphere = 3, Cone = 4, Freeform = 5 }

    public enum SweptShapeType { Undefined = 0, Circular = 1, CircularEggShaped = 2, CircularSquatted = 3, Rectangular = 4, Egg = 5, Curved = 6, System = 7 }

    public partial class Structure
    {
        private double _innerDiameterOrWidth, _innerLength, _frameDiameter, _rimElevation;
        private BoundingShapeType _boundingShape = BoundingShapeType.Cylinder;
        private string _description = string.Empty;

        public BoundingShapeType BoundingShape => _boundingShape;
        public double InnerDiameterOrWidth => _innerDiameterOrWidth;
        public double InnerLength => _innerLength;
        public double RimElevation { get => _rimElevation; set { AssertWriteEnabled(); _rimElevation = value; } }
        public string Description { get => _description; set { AssertWriteEnabled(); _description = value ?? string.Empty; } }

        /// <summary>The frame (cover) diameter; a structure without a frame has none and throws.</summary>
        public double FrameDiameter => _frameDiameter > 0 ? _frameDiameter : throw new InvalidOperationException("The structure has no frame.");

        /// <summary>
        /// Whether the connected pipe of that index (in GetConnectedPipeNames' order) flows away from this structure:
        /// flow follows the slope, so it flows out when its far end lies lower; a level pipe flows from start to end.
        /// </summary>
        public bool IsConnectedPipeFlowingOut(int connectionIndex)
        {
            string name = GetConnectedPipeNames()[connectionIndex];
            Pipe pipe = CivilDb.All<Pipe>(Database).First(p => p.Name == name && (p.StartStructureId == ObjectId || p.EndStructureId == ObjectId));
            bool startsHere = pipe.StartStructureId == ObjectId;
            double here = startsHere ? pipe.StartPoint.Z : pipe.EndPoint.Z;
            double far = startsHere ? pipe.EndPoint.Z : pipe.StartPoint.Z;
            return here == far ? startsHere : far < here;
        }
    }

    public partial class Pipe
    {
        private SweptShapeType _crossSectionalShape = SweptShapeType.Circular;
        public SweptShapeType CrossSectionalShape => _crossSectionalShape;
    }

    public partial class PressurePipe
    {
        public PressurePartConnection StartConnection => ConnectionAt(StartPoint);
        public PressurePartConnection EndConnection => ConnectionAt(EndPoint);

        /// <summary>The connection at that end: the other part of the network touching it (null id when none).</summary>
        private PressurePartConnection ConnectionAt(Point3d end)
        {
            PressurePart other = CivilDb.All<PressurePart>(Database).FirstOrDefault(p => p.ObjectId != ObjectId && p.NetworkId == NetworkId
                && (p is PressurePipe pp ? pp.StartPoint.DistanceTo(end) < 1e-6 || pp.EndPoint.DistanceTo(end) < 1e-6
                    : p is PressureFitting f && f.Location.DistanceTo(end) < 1e-6));
            return new PressurePartConnection(other?.ObjectId ?? ObjectId.Null) { Position = end };
        }
    }

    /// <summary>A pressure part's data: its fields, seen one by one as named properties.</summary>
    public class PressureNetworkPartData : Collection<PartDataField>
    {
        internal PressureNetworkPartData(IList<PartDataField> fields) : base(fields) { }
    }

    public class PressurePartProperty
    {
        public string Name { get; private set; }
        public string DisplayName => Name;
        public object Value { get; private set; }
        public static explicit operator PressurePartProperty(PartDataField field) => new PressurePartProperty { Name = field.Name, Value = field.Value };
    }

    public class SubassemblyCollection : IEnumerable<ObjectId>
    {
        private readonly Database _db;
        internal SubassemblyCollection(Database db) { _db = db; }
        public IEnumerator<ObjectId> GetEnumerator() => CivilDb.Ids<Subassembly>(_db).Cast<ObjectId>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
