using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;

namespace TELNERIO.ModifyPipeNetwork.UI;

public partial class ChangeHeightDialog
{
    /// <summary>
    /// Lets the user pick a pipe of the selected network in the drawing; it becomes the selected pipe, and the
    /// structure nearer to the picked point becomes the start.
    /// </summary>
    private void PickPipe(string message)
    {
        Editor editor = Acap.DocumentManager.MdiActiveDocument.Editor;
        using (editor.StartUserInteraction(new System.Windows.Interop.WindowInteropHelper(this).Handle))
        {
            var options = new PromptEntityOptions("\n" + message);
            options.SetRejectMessage("\n" + Properties.Resources.Select);
            options.AddAllowedClass(typeof(Pipe), true);
            PromptEntityResult result = editor.GetEntity(options);
            if (result.Status != PromptStatus.OK || NetWorkData.AllPipes == null || !NetWorkData.AllPipes.Any(p => p.Key == result.ObjectId))
                return;

            NetWorkData.SelectedPipeId = NetWorkData.AllPipes.First(p => p.Key == result.ObjectId);
            using (Transaction ta = result.ObjectId.Database.TransactionManager.StartTransaction())
            {
                NetWorkData.SetNearestStructure((Pipe)ta.GetObject(result.ObjectId, OpenMode.ForRead), result.PickedPoint);
                ta.Commit();
            }
        }
    }
}
