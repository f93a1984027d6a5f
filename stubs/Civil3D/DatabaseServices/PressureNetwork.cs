// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices, Autodesk.Civil.ApplicationServices): pressure
// pipe runs, fittings and appurtenances, the part types and part data of pressure parts, and the corridor enums.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;

namespace Autodesk.Civil
{
    public enum CorridorRegionLockType { LockNone = 0, ByFrequency = 1, ByStation = 2 }
    public enum CorridorAlongCurveOption { Increment = 0, Chord = 1, AtStationAndOneHalfTangentLengthPastCurve = 2, ByCurvatureDependentIncrement = 3, AlsoPlaceAdjacentToCurves = 4, Both = 5 }
    public enum CorridorAlongOffsetTargetCurveOption { Curved = 0, Chord = 1, UseOffsetTargetFrequencyAlong = 2, UseBaselineFrequencyAlong = 3, AddAdjacentToTarget = 4 }
}

namespace Autodesk.Civil.ApplicationServices
{
    public static class CivilDocumentPressurePipesExtension
    {
        public static ObjectIdCollection GetPressurePipeNetworkIds(this CivilDocument civilDocument) => civilDocument.GetPressurePipeNetworkIds();
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public enum PressurePartType { PressurePipe = 0, Elbow = 1, Tee = 2, Cross = 3, Reducer = 4, Cap = 5, Appurtenance = 6 }

    /// <summary>One named value of a part's catalog data (e.g. DIAMETER_NOMINAL).</summary>
    public class PartDataField
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public PartContextType Context { get; set; }
    }

    /// <summary>A pipe run: a named chain of parts of a pressure network along its alignment and profile.</summary>
    public class PressurePipeRun
    {
        private List<ObjectId> _partIds = new List<ObjectId>();
        public string Name { get; set; }
        public ObjectId AlignmentId { get; set; }
        public ObjectId ProfileId { get; set; }
        public ObjectIdCollection GetPartIds() => new ObjectIdCollection(_partIds);
    }

    public class PressurePipeRunCollection : IEnumerable<PressurePipeRun>
    {
        private readonly List<PressurePipeRun> _runs;
        internal PressurePipeRunCollection(List<PressurePipeRun> runs) { _runs = runs; }
        public int Count => _runs.Count;
        public IEnumerator<PressurePipeRun> GetEnumerator() => _runs.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>What one connection point of a fitting is joined to.</summary>
    public class PressurePartConnection
    {
        internal PressurePartConnection(ObjectId connectedId) { ConnectedId = connectedId; }
        public ObjectId ConnectedId { get; }
        public Autodesk.AutoCAD.Geometry.Point3d Position { get; internal set; }
    }

    public class PressureFitting : PressurePart
    {
        private Point3d _location;
        private List<ObjectId> _connections = new List<ObjectId>();
        public Point3d Location => _location;
        public int ConnectionCount => _connections.Count;
        public PressurePartConnection GetConnectionAt(int index) => new PressurePartConnection(_connections[index]);
    }

    public class PressureAppurtenance : PressurePart
    {
        private Point3d _location;
        public Point3d Location => _location;
    }
}
