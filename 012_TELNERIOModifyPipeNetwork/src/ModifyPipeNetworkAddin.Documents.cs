using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Civil.ApplicationServices;

namespace TELNERIO.ModifyPipeNetwork
{
    public partial class ModifyPipeNetworkAddin
    {
        /// <summary>The active drawing the commands work in.</summary>
        private static Document CurrentDoc => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

        /// <summary>The Civil 3D document of the active drawing.</summary>
        private static CivilDocument CivDoc => CivilApplication.ActiveDocument;
    }
}
