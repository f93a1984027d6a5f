// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): 3D solids made by extruding a region (a prism
// of the region's outline and a height), sub-entity paths. Surface area is computed from outline and height.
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

    public class Solid3d : Entity
    {
        private List<Point3d> _outline = new List<Point3d>();
        private double _height;

        internal List<Point3d> Outline => _outline;
        internal double Height => _height;

        public void Extrude(Region region, double height, double taperAngle)
        {
            AssertWriteEnabled();
            _outline = new List<Point3d>(region.Outline);
            _height = height;
        }

        public double Area
        {
            get
            {
                double twice = 0, perimeter = 0;
                for (int i = 0; i < _outline.Count; i++)
                {
                    Point3d a = _outline[i], b = _outline[(i + 1) % _outline.Count];
                    twice += a.X * b.Y - b.X * a.Y;
                    perimeter += a.DistanceTo(b);
                }
                return Math.Abs(twice) + perimeter * Math.Abs(_height);
            }
        }

        /// <summary>Subtract/intersect/unite consume the other solid (it is left empty), as in AutoCAD.</summary>
        public void BooleanOperation(BooleanOperationType operation, Solid3d solid)
        {
            AssertWriteEnabled();
            if (operation == BooleanOperationType.BoolUnite) _outline.AddRange(solid._outline);
            solid._outline = new List<Point3d>();
            solid._height = 0;
        }
    }
}
