/*
 * Constructor pairs an AutoCAD object ID with a 3D point, storing both unchanged.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace RoadMarkings
{
    public partial class Solid3dData
    {
      public Solid3dData(ObjectId id, Point3d p)
      {
        Point = p;
        SolidId = id;
      }
    }
}
