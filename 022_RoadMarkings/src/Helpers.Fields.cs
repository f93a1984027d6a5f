using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace RoadMarkings
{
    public partial class OffsetPointS
    {
        public Point3d OffsetPoint;
    }

    public partial class Solid3dData
    {
        public Point3d Point;
        /// <summary>
        /// An ObjectId is only valid within the current drawing session.
        /// </summary>
        public ObjectId SolidId;
    }

    public partial class Extended_List
    {
        public ObjectId IDRef;
    }
}
