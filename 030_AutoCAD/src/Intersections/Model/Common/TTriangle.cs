/*
 * Holds three 3D points as a triangle's vertices, set by the constructor and each replaceable
 * afterwards.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Intersections.Model.Common
{
    public class TTriangle
    {
        public Point3d V1 { get; set; }
        public Point3d V2 { get; set; }
        public Point3d V3 { get; set; }
        public TTriangle(Point3d v1,Point3d v2,Point3d v3) 
        {
            V1 = v1;
            V2 = v2;
            V3 = v3;
        }
    }
}
