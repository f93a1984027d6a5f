/*
 * Bundles a reference point, station and direction into one settable object; the constructor
 * copies the three arguments as given, with no checks or derived values.
 */
using Autodesk.AutoCAD.Geometry;
namespace CentralIsland
{
    public class OffsetData
    {
        public OffsetData(Point3d refpoint, double station, double direction)
        {
            ReferencePoint     = refpoint;
            ReferenceDirection = direction;
            ReferenceStation   = station;
        }
        public double  ReferenceStation { get; set; }
        public double  ReferenceDirection { get; set; }
        public Point3d ReferencePoint { get; set; }
    }

}
