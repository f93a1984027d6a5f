// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): 3D solids and bodies. A solid here is a
// cross-section swept along a straight path; its volume is area times length.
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

        /// <summary>The region extruded straight up by the height.</summary>
        public void Extrude(Region region, double height, double taperAngle) => SetSweep(region.Area, System.Math.Abs(height));

        /// <summary>Moves and rotates keep the volume; the solid keeps no outline of its own.</summary>
        public override void TransformBy(Autodesk.AutoCAD.Geometry.Matrix3d transform) => AssertWriteEnabled();

        internal void SetSweep(double area, double length)
        {
            AssertWriteEnabled();
            _area = area;
            _length = length;
        }
    }

    public class Body : Entity { }
}
