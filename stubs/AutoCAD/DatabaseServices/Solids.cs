// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): Solid3d made by extruding a region straight
// up (its volume = region area x height), and Body.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct Solid3dMassProperties
    {
        public double Volume { get; internal set; }
    }

    public class Solid3d : Entity
    {
        private double _area, _height;

        public void Extrude(Region region, double height, double taperAngle)
        {
            AssertWriteEnabled();
            _area = region.Area;
            _height = height;
        }

        public Solid3dMassProperties MassProperties => new Solid3dMassProperties { Volume = System.Math.Abs(_area * _height) };

        /// <summary>Moves and rotates keep the volume; the solid keeps no outline of its own.</summary>
        public override void TransformBy(Matrix3d transform) => AssertWriteEnabled();
    }

    public class Body : Entity { }
}
