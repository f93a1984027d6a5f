using Autodesk.AutoCAD.DatabaseServices;

using TELNERIO.ModifyPipeNetwork.Helpers;

namespace TELNERIO.ModifyPipeNetwork
{
    public partial class PipeCorridor
    {
        /// <summary>Shows the WPF message box. Kept in its own method so that the constructor, which shows it only on
        /// failure, compiles where WPF is absent (Mono).</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ShowMessage(string text) => System.Windows.MessageBox.Show(text);

        /// <summary>
        /// True when the drawing already holds an object made for this structure of the network (its solid), so it is
        /// not made twice.
        /// </summary>
        bool IsInsideDrawing(string networkName, string structureName)
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                var modelSpace = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                foreach (ObjectId id in modelSpace)
                {
                    if (ExtensionDataHelper.GetExtensionData(id, networkName, structureName).Item1)
                    {
                        ta.Commit();
                        return true;
                    }
                }
                ta.Commit();
            }
            return false;
        }
    }
}
