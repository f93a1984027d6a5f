/*
 * Prompts the user to pick a corridor, body or 3D solid and deletes the objects recorded for it,
 * doing all of this in the constructor. An object is accepted only if ExtensionDataHelper reports
 * that this add-in created it. The stored extension data is then read and handed to
 * DeleteEntities, which decides what is removed.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using ModifyPressurePipeNetwork;
using ModifyPressurePipeNetwork.Helpers;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.ApplicationServices;


namespace ModifyPressurePipeNetwork.Solid
{
    public partial class DeleteCorridor
    {
        public DeleteCorridor()
        {
            Editor editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            PromptEntityOptions selOpt = new PromptEntityOptions("\nSelect Pressure Pipe Corridor or its Solid Object");
            selOpt.SetRejectMessage("\n,Select Pressure Pipe Corridor or its Solid Object");
            // The second argument is exact match, so only these classes can be picked, not classes
            // derived from them.
            selOpt.AddAllowedClass(typeof(Corridor), true);
            selOpt.AddAllowedClass(typeof(Body), true);
            selOpt.AddAllowedClass(typeof(Solid3d), true);

            PromptEntityResult selRes = editor.GetEntity(selOpt);
            if (selRes.Status != PromptStatus.OK)
            {
                // A cancelled or failed pick ends the command quietly.
                return;
            }
            if (!ExtensionDataHelper.IsObjectCreatedFromModifyPressurePipeNetwork(selRes.ObjectId))
            {
                // Objects without this add-in's marker are refused before any data is read, so
                // DeleteEntities only ever sees stored data from this add-in.
                System.Windows.Forms.MessageBox.Show("Selected Object Is Not From ModifyPressurePipeNetwork");
                return;
            }
            DataToStore data = ExtensionDataHelper.GetExtensionData(selRes.ObjectId);
            DeleteEntities(data);
        }


    }
}
