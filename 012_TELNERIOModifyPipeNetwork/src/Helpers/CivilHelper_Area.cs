using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace TELNERIO.ModifyPipeNetwork.Helpers
{
    public partial class CivilHelper
    {
        /// <summary>Surfaces of the drawing by id and name, filled by GetAllSurface.</summary>
        public static Dictionary<ObjectId, string> AllSurfaces = new Dictionary<ObjectId, string>();

        /// <summary>Corners of the last area picked by SelectArea.</summary>
        public static Point3d LeftButtom;
        public static Point3d RightTop;

        /// <summary>Entity erased by CloseLastFormWindow.</summary>
        public static ObjectId id;

        /// <summary>
        /// Lets the user pick an area; null when the picking was cancelled.
        /// </summary>
        public static Polyline GetArea()
        {
            Polyline pl = SelectArea();
            return pl.NumberOfVertices > 0 ? pl : null;
        }

        /// <summary>
        /// Colour of the named layer, or ByLayer when the drawing has no such layer.
        /// </summary>
        public static Color GetColor(string layerName)
        {
            Color color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)ta.GetObject(HostApplicationServices.WorkingDatabase.LayerTableId, OpenMode.ForRead);
                if (!string.IsNullOrEmpty(layerName) && lt.Has(layerName))
                    color = ((LayerTableRecord)ta.GetObject(lt[layerName], OpenMode.ForRead)).Color;
                ta.Commit();
            }
            return color;
        }
    }
}
