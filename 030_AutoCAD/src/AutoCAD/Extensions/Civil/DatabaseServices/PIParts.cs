using Autodesk.AutoCAD.Geometry;

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    // The other half of PI: the point and the station it keeps.
    public partial struct PI
    {
        public Point2d PIPoint { get; }
        public double PIStation { get; }
    }
}
