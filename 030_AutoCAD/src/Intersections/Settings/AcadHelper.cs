using Autodesk.AutoCAD.DatabaseServices;

namespace Intersections.Settings
{
    /// <summary>
    /// The drawing the commands work on: the one of the active document.
    /// </summary>
    public static class AcadHelper
    {
        public static Database Database => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
    }
}
