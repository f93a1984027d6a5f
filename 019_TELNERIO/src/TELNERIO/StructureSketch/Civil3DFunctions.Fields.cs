using Autodesk.AutoCAD.Geometry;

namespace TELNERIO.StructureSketch
{
    public partial class Civil3DFunctions
    {
        /// <summary>The point picked on the alignment, in plan.</summary>
        private Point2d _pickpoint2D;
    }
}
