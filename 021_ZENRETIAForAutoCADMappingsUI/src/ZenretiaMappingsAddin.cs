/*
 * Registers two AutoCAD commands, each also shown as a ribbon button. One opens the DIN BIM Cloud
 * mapping dialog and the other the quantity mapping dialog, both modally and both inside the
 * current document's HandleException wrapper. A static NLog LogFactory supplies the add-in's
 * logger and is disposed in Terminate.
 */
using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.NLog;
using AutoCAD.Extensions.UI.Runtime;

using Autodesk.AutoCAD.Runtime;

using ZENRETIA.ForAutoCAD.Mappings.UI.Dialogs;

using NLog;

using System;
using System.IO;
using System.Windows;

using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace ZENRETIA.ForAutoCAD.Mappings.UI;

public class ZenretiaMappingsAddin : AutoCADAddin {
    /// <summary>
    /// Created once per type load and shared by every instance, so disposing it in Terminate
    /// affects them all.
    /// </summary>
    private static readonly LogFactory logFactory = ConfigureExtensions.CreateLogFactory(typeof(ZenretiaMappingsAddin));
    public ZenretiaMappingsAddin() : base(typeof(ZenretiaMappingsAddin), logFactory.GetLogger("ZENRETIA.ForAutoCAD.Mappings")) { }

    [CommandMethod("zenretiaDINBIMCloudMapping")]
    [RibbonButton("pack://application:,,,/ZENRETIA.ForAutoCAD.Mappings.UI;component/Resources/din-bim-cloud.ico",
        Text = "DIN BIM Cloud\nMapping")]
    public void DINBIMCloudMapping() {
        // An IOException while opening the dialog is shown as an error message box. Other
        // exceptions are left to HandleException.
        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument.HandleException(() => {
            try {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(new DinBimCloudMappingDialog());
            } catch (IOException ex) {
                MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        });
    }

    [CommandMethod("zenretiaQuantityMapping")]
    [RibbonButton(Text = "Quantity\nMapping")]
    public void QuantityMapping() {
        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument.HandleException(() => {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(new QuantityMappingDialog());
        });
    }

	/// <summary>
	/// The log factory is disposed only after base.Terminate has returned.
	/// </summary>
	public override void Terminate() {
        base.Terminate();
        logFactory.Dispose();
    }
}
