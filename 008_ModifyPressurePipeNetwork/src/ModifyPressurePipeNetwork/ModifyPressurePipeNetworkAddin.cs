/*
 * Registers three AutoCAD commands, each with a ribbon button, that act on Civil 3D pressure pipe
 * networks: renaming parts, building a solid along the network, and deleting that solid. The
 * add-in keeps its own instance in a static property so that the dialogs can pass it to their base
 * class. Each command takes the current document and runs its body through HandleException. The
 * rename and volume commands build a model, show a modal dialog bound to it, and act only when the
 * dialog returns true. The delete command only constructs DeleteCorridor, whose constructor does
 * all of the work.
 */
using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.UI.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using ModifyPressurePipeNetwork.Model;
using ModifyPressurePipeNetwork.Properties;
using ModifyPressurePipeNetwork.Solid;
using ModifyPressurePipeNetwork.UI;

namespace ModifyPressurePipeNetwork
{
    /// <summary>
    /// Main AutoCAD Addin class. Contains command methods for AutoCAD.
    /// </summary>
    public class ModifyPressurePipeNetworkAddin : AutoCADAddin
    {
        /// <summary>
        /// Set by the constructor and passed by every dialog in this add-in to AddinBaseDialog, so
        /// it must be set before any command opens a dialog.
        /// </summary>
        public static ModifyPressurePipeNetworkAddin Instance { get; private set; }

        public ModifyPressurePipeNetworkAddin() : base(typeof(ModifyPressurePipeNetworkAddin))
        {
            Instance = this;
        }
        /// <summary>
        /// Rename the Pressure Part that belong to selected PressurePIpeNetwork
        /// </summary>
        [RibbonButtonFromResource(typeof(Resources), Size = RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, TextKey = "Rename", ToolTipKey = "", SmallImageKey = "RenameIcon")]
        [CommandMethod("ModifyPressurePipeNetworkRename")]
        public void ModifyPressurePipeNetworkRename()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument;
            doc.HandleException(() =>
            {
                
                RenamePressureNetworkModel model = new RenamePressureNetworkModel();
                // ShowModalWindow returns a nullable bool, so comparing it with true makes both
                // false and null count as a cancel, and nothing is renamed.
                if (Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(new RenamePressureNetworkDialog(model)) == true)
                {
                    // The model supplies both the renaming object and the data it uses, including
                    // the templates edited in the dialog.
                    model.NameChanger.RenameParts(model);
                }
            });
        }

        /// <summary>
        /// Creates a solid in the shape of a Pressure Pipe Network so that the volume can be obtained
        /// </summary>
        [RibbonButtonFromResource(typeof(Resources), Size = RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, TextKey = "Solid", ToolTipKey = "", SmallImageKey = "Volumen_16")]
        [CommandMethod("ModifyPressurePipeNetworkVolume")]
        public void ModifyPressurePipeNetworkVolume()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument;
            doc.HandleException(() =>
            {
                
                SolidPressureNetworkModel model = new SolidPressureNetworkModel();
                if (Application.ShowModalWindow(new SolidPressureNetworkDialog(model)) == true)
                {
                    // The instance is not kept; everything the constructor does happens within
                    // this call, before the settings are saved.
                    NetworkCorridor networkCorridor = new NetworkCorridor(model);
                    // Settings are saved only after the corridor has been built, and only when the
                    // dialog was confirmed.
                    model.SaveSettings();                 
                }
            });
        }

        /// <summary>
        /// Deletes the Solid Created for Pressure Pipe Network
        /// </summary>
        [RibbonButtonFromResource(typeof(Resources), Size = RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, TextKey = "Delete", ToolTipKey = "DeleteToolTip", SmallImageKey = "loeschen_16")]
        [CommandMethod("ModifyPipeNetworkDeletePressurePipe")]
        public void ModifyPipeNetworkDeletePressurePipe()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument;
            doc.HandleException(() =>
            {
            
                // The constructor prompts for the object and deletes it, so nothing else is needed
                // here.
                DeleteCorridor deleteCorridor = new DeleteCorridor();
            });
        }


    }
}
