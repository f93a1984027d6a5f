using Autodesk.AutoCAD.Geometry;

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    /// <summary>
    /// Convenience structure to be equivalent to the CivilDb.PI in Civil 3D.   
    /// </summary>
    public partial struct PI
    {
        /// <summary>
        /// Keeps a point and a station together, the pair that defines one PI.
        /// </summary>
        public PI( Point2d piPoint, double piStation )
        {
            PIPoint = piPoint;
            PIStation = piStation;
        }
    }
}
