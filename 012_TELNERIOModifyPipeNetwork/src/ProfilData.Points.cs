using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace TELNERIO.ModifyPipeNetwork
{
    public partial class ProfilData
    {
        /// <summary>Ends of the pipe section and, for an arc, its centre.</summary>
        public Point3d StartPoint;
        public Point3d EndPoint;
        public Point3d CenterPoint;

        /// <summary>The structures at the two ends (Schacht1, Schacht2).</summary>
        public ObjectId Schacht1ID;
        public ObjectId Schacht2ID;
    }
}
