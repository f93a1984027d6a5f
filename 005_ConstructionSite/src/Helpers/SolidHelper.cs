/*
 * Extrudes a region by Depth with zero taper into a new 3D solid, sets its layer and color, and
 * adds it to the given block table record through CivilHelper in the caller's transaction before
 * returning it.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using ConstructionSite.ExtendedData;
namespace ConstructionSite.Helpers
{
    public class SolidHelper
    {

        public static Solid3d GetSolidFromRegion(Region rg, string layername, Autodesk.AutoCAD.Colors.Color color,
            double Depth, Transaction ta,BlockTableRecord blocktablerecord)
        {
            Solid3d solid3D = new Solid3d();
            solid3D.Extrude(rg, Depth, 0);
            solid3D.Layer = layername;
            solid3D.Color = color;
            CivilHelper.AddToDrawing(solid3D, ta, blocktablerecord);

            return solid3D;

        }


    }
}
