// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): sub-entity paths and boolean operation types.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum BooleanOperationType { BoolUnite = 0, BoolIntersect = 1, BoolSubtract = 2 }

    public enum SubentityType { Null = 0, Face = 1, Edge = 2, Vertex = 3, WholeEntity = 100 }

    public struct SubentityId
    {
        public SubentityId(SubentityType type, IntPtr index) { Type = type; IndexPtr = index; }
        public SubentityType Type { get; }
        public IntPtr IndexPtr { get; }
    }

    public struct FullSubentityPath
    {
        private readonly ObjectId[] _ids;
        public FullSubentityPath(ObjectId[] objectIds, SubentityId subentId) { _ids = objectIds; SubentId = subentId; }
        public SubentityId SubentId { get; }
        public ObjectId[] GetObjectIds() => _ids ?? new ObjectId[0];
    }
}
