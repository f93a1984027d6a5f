using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    public static class CogoPointExtensions
    {
        /// <summary>
        /// The COGO point of the document that sits at the location (equal within the global
        /// tolerance, in all three coordinates), or null when there is none.
        /// </summary>
        public static CogoPoint ContainsCogoPtWithLoc(this CivilDocument doc, Point3d location)
        {
            foreach (ObjectId id in doc.CogoPoints)
            {
                if (id.GetObject(OpenMode.ForRead) is CogoPoint point && point.Location.IsEqualTo(location))
                    return point;
            }
            return null;
        }
    }
}
