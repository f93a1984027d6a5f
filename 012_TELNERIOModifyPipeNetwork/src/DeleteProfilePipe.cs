/*
 * Lets the user pick a corridor, alignment, body or 3D solid, confirms from its extension data
 * that ModifyPipeNetwork created it, and passes the stored settings name to DeleteEntities. The
 * public Origin fields are not assigned in this constructor.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using AutoCAD.Extensions.Geometry;
using TELNERIO.ModifyPipeNetwork.Helpers;
using TELNERIO.ModifyPipeNetwork.Properties;
using TELNERIO.ModifyPipeNetwork.UI;
using System.Windows;
using System.Windows.Forms;
using Autodesk.Civil;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.Data;
using TELNERIO.ModifyPipeNetwork;

namespace TELNERIO.ModifyPipeNetwork
{
    public partial class DeleteProfilePipe
    {
        public string OriginCorridor;
        public string OriginRegion;
        public double OriginStartStation;
        public double OriginEndStation;
        public DeleteProfilePipe()
        {
            Editor editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            var selectOptions = new PromptEntityOptions($"\n{Resources.Auswaehlen}");
            // AutoCAD requires SetRejectMessage to be called before AddAllowedClass, otherwise
            // adding the allowed classes throws.
            selectOptions.SetRejectMessage($"\n,{Resources.Select}");
            // Passing true requires an exact class match, so types derived from these classes are
            // rejected at the prompt.
            selectOptions.AddAllowedClass(typeof(Corridor), true);
            selectOptions.AddAllowedClass(typeof(Alignment), true);
            selectOptions.AddAllowedClass(typeof(Body), true);
            selectOptions.AddAllowedClass(typeof(Solid3d), true);
            var selectResult = editor.GetEntity(selectOptions);
            // Cancel, Escape or any other non-OK status ends the command silently.
            if (selectResult.Status != PromptStatus.OK)
                return;

            if (!ExtensionDataHelper.IsObjectCreatedFromModifyPipeNetwork(selectResult.ObjectId))
            {
                System.Windows.Forms.MessageBox.Show("Selected Object Is Not From ModifyPipeNetwork");
                return;
            }
            // The settings name stored on the picked object identifies which generated entities
            // DeleteEntities removes.
            var dataToStore = ExtensionDataHelper.GetExtensionData(selectResult.ObjectId);
            DeleteEntities(dataToStore.SettingsName);
        }
    }
}
