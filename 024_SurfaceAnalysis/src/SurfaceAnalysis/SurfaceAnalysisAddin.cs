/*
 * Registers the SwapElevationColors command and its ribbon button, shows the swap dialog and then
 * recolours the chosen surface. The constructor publishes the instance through a static property,
 * which the dialog passes to its base class.
 */
using System;
using Autodesk.AutoCAD.Runtime;
using AutoCAD.Extensions.UI.Runtime;
using SurfaceAnalysis.Helper;
using Autodesk.Civil.ApplicationServices;
using SurfaceAnalysis.UI;
using SurfaceAnalysis.Model;

namespace SurfaceAnalysis
{
    public class SurfaceAnalysisAddin : AutoCADAddin
    {
        public static SurfaceAnalysisAddin Instance { get; private set; }

        public SurfaceAnalysisAddin() : base(typeof(SurfaceAnalysisAddin))
        {
            Instance = this;
        }
 

        [RibbonButtonFromResource(typeof(Properties.Resources),
            TextKey = "Swap", ToolTipKey = "SwapSurfaceAnalaysisElevationColor",
            LargeImageKey ="ChangeL")]
        [CommandMethod("SwapElevationColors")]
        public void SwapElevationColors()
        {
            try
            {
                var doc = CivilApplication.ActiveDocument;

                var model = new SwapSettings();
                var swapDialog = new SwapDialog(model);
                var dr = swapDialog.ShowModal(returnDialogResult: true);
                // Only a true dialog result runs a swap; a false or missing result leaves the
                // drawing untouched.
                if(dr.HasValue && dr.Value)
                {
                    if (model.IsFromOtherDrawing)
                    {
                        CivilHelper.SwapColorsExternal(model.SelectedExternalSurface, model.SecondarySurfaceID.OId);  
                    }
                    else
                        CivilHelper.SwapColors(model.MainSurfaceID.OId, model.SecondarySurfaceID.OId);
                }
            }

            catch (System.Exception exe)
            {
                // Any failure is shown to the user in a message box instead of being raised to the
                // host.
                System.Windows.MessageBox.Show(exe.Message);
            }
        }
    }
}
