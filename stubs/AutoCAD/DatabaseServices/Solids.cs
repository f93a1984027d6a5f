// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): 3D solids and bodies. A solid here is a
// cross-section swept along a straight path; its volume is area times length. An extruded one keeps its outline and height.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct Solid3dMassProperties
    {
        internal Solid3dMassProperties(double volume) { Volume = volume; }
        public double Volume { get; }
    }

    public class Solid3d : Entity
    {
        private double _area;
        private double _length;

        public Solid3dMassProperties MassProperties => new Solid3dMassProperties(_area * _length);


        /// <summary>Moves and rotates keep the volume; the solid keeps no outline of its own.</summary>
        public override void TransformBy(Autodesk.AutoCAD.Geometry.Matrix3d transform) => AssertWriteEnabled();

        internal void SetSweep(double area, double length)
        {
            AssertWriteEnabled();
            _area = area;
            _length = length;
        }

        private List<Point3d> _outline = new List<Point3d>();
        private double _height;

        internal List<Point3d> Outline => _outline;
        internal double Height => _height;

        /// <summary>The region's outline swept straight up by the height (a prism).</summary>
        public void Extrude(Region region, double height, double taperAngle)
        {
            AssertWriteEnabled();
            _outline = new List<Point3d>(region.Outline);
            _height = height;
            SetSweep(Math.Abs(Twice(_outline)) / 2, Math.Abs(height));
        }

        private static double Twice(List<Point3d> outline)
        {
            double twice = 0;
            for (int i = 0; i < outline.Count; i++)
            {
                Point3d a = outline[i], b = outline[(i + 1) % outline.Count];
                twice += a.X * b.Y - b.X * a.Y;
            }
            return twice;
        }

        /// <summary>Surface area of an extruded solid: both caps and the sides.</summary>
        public double Area
        {
            get
            {
                double perimeter = 0;
                for (int i = 0; i < _outline.Count; i++) perimeter += _outline[i].DistanceTo(_outline[(i + 1) % _outline.Count]);
                return Math.Abs(Twice(_outline)) + perimeter * Math.Abs(_height);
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

    public class Body : Entity { }
}
