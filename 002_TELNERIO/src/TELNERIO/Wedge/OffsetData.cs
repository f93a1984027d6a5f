/*
 * Reference point, station and direction that LocalAssemblyData attaches to a segment whose first
 * point lies within 0.01 of ReferenceStation.
 */
using Autodesk.AutoCAD.Geometry;

namespace TELNERIO.Wedge
{
    public class OffsetData
    {
        public OffsetData(Point3d refpoint, double station, double direction)
        {
            ReferencePoint = refpoint;
            ReferenceDirection = direction;
            ReferenceStation = station;
        }

        public double ReferenceStation { get; set; }

        public double ReferenceDirection { get; set; }

        public Point3d ReferencePoint { get; set; }
    }
}
