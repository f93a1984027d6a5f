using Autodesk.AutoCAD.Geometry;

namespace OKSTRA.Model.CivilHelper
{
    public static class GeoPunktExtensions
    {
        /// <summary>The drawing point of an OKSTRA point.</summary>
        public static Point3d ConvertPoint(this Oklabi_NET.GeoPunkt punkt) => GeometryConverter.ConvertPoint(punkt);
    }
}
