using Autodesk.AutoCAD.DatabaseServices;

namespace ConstructionSite.Helpers
{
    public partial class CivilHelper
    {
        /// <summary>
        /// The colour the hatch is drawn in: its own, or its layer's when it is ByLayer.
        /// </summary>
        public static Autodesk.AutoCAD.Colors.Color GetColor(Hatch hatch, Transaction ta)
        {
            if (!hatch.Color.IsByLayer)
                return hatch.Color;
            return ((LayerTableRecord)ta.GetObject(hatch.LayerId, OpenMode.ForRead)).Color;
        }
    }
}
