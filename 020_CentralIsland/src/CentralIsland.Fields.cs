using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace CentralIsland
{
    public partial class CentralIsland
    {
        /// <summary>The drawing the island is built in.</summary>
        protected Database _db;
        /// <summary>The transaction GoWork runs in.</summary>
        protected Transaction OriginTransaction;
        /// <summary>The point of the picked station on the origin alignment.</summary>
        protected Point3d OriginPickPoint;
    }

    public partial class CentralIslandStraight
    {
        private Point3d point, point1A, point1E, rIntersectA, rIntersectE;
        private Point3d radiuspointAnfang1, radiuspointAnfang2, radiuspointEnde1, radiuspointEnde2;
        private Point3d startu, endu, ueberstartleft, ueberstartright;
    }

    public partial class LocalAssemblyData
    {
        public List<Point2d[]> m_lPointList_L, m_lPointList_R, m_lPointList_L_Save, m_lPointList_R_Save;
    }
}
