/*
 * Pairs a point with the id of a 3D solid.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace RoadSign
{
    public partial class Solid3dData
    {
        public Point3d Point { get; set; }
        public ObjectId SolidId { get; set; }
    }
}
