using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace TELNERIO.Wedge
{
    public partial class LocalAssemblyData
    {
        /// <summary>Segments left / right of the baseline as (offset, elevation) ends plus label position data.</summary>
        public List<Point2d[]> m_lPointList_L;
        public List<Point2d[]> m_lPointList_R;
        public List<Point2d[]> m_lPointList_L_Save;
        public List<Point2d[]> m_lPointList_R_Save;
        private Point3d m_rPosition;
    }
}
