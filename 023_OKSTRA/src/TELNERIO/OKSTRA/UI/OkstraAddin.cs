/*
 * Adds five OKSTRA ribbon buttons and matching AutoCAD commands: import, export, mapping, database
 * settings and help. Each command other than help runs inside HandleException on the current
 * drawing document. Import and export first build a model from the active Civil document. They
 * then show a modal dialog bound to that model, and act on the model only when the dialog is
 * confirmed. The constructor publishes the add-in through a static property so that dialogs can
 * hand it to their base class.
 */
using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.Civil.ApplicationServices;
using AutoCAD.Extensions.UI.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using TELNERIO.OKSTRA.UI.UI;
using NLog;
using OKSTRA.Model.Export;
using OKSTRA.Model.Exporter;
using OKSTRA.Model.Import;
using OKSTRA.Model.Mapper;
using OKSTRA.Model.SettingsDataBase;
using System.Windows.Controls;
using Exception = System.Exception;
using Orientation = System.Windows.Controls.Orientation;

namespace TELNERIO.OKSTRA.UI
{
    public class OkstraAddin : AutoCADAddin
    {
        /// <summary>
        /// Assigned in every constructor call, so it refers to the most recently constructed add-in
        /// and is null until one exists.
        /// </summary>
        public static OkstraAddin Instance
        {
            get;
            private set;
        }
        public OkstraAddin() : base(typeof(OkstraAddin)) { Instance = this; }
        [RibbonButtonFromResource(typeof(Properties.Resources), TextKey = "Import", ToolTipKey = "OKSTRA® Import",
                SmallImageKey = "Okstra_Icon_final_import_16", Orientation = Orientation.Horizontal,
            Size = Autodesk.Windows.RibbonItemSize.Standard)]
        [CommandMethod("OkstraImport")]
        public void ImportOkstra()
        {
            Application.DocumentManager.CurrentDocument.HandleException(() => {
                ImportModel model = new(CivilApplication.ActiveDocument);
                // ShowModalWindow yields a nullable bool. Comparing with true treats both false
                // and null as a cancel, and then no Civil objects are created.
                if (Application.ShowModalWindow(new ImportDialog(model)) == true)
                {
                    // Only the constructor is invoked here; the resulting instance is not kept or
                    // used afterwards.
                    CreateCivilObjects createCivilObjects = new(model);
                }
                // Runs after both confirm and cancel. The null-conditional skips disposal when the
                // model holds no import service.
                model.importService?.DisposeOkstraService();
            });
        }
        [RibbonButtonFromResource(typeof(Properties.Resources), TextKey = "Export", ToolTipKey = "OKSTRA® Export",
                SmallImageKey = "Okstra_Icon_final_export_16", Orientation = Orientation.Horizontal,
            Size = Autodesk.Windows.RibbonItemSize.Standard)]
        [CommandMethod("OkstraExport")]
        public void ExportOkstraNEW()
        {

            Application.DocumentManager.CurrentDocument.HandleException(() => {
                ExportModel exportModel = new(CivilApplication.ActiveDocument);
                if (Application.ShowModalWindow(new ExportDialog(exportModel)) == true)
                {
                    // Reached only on a true dialog result; again only the constructor runs, and
                    // the export model carries the dialog's choices into it.
                    CreateFile createFile = new(exportModel);
                }
            });
        }
        [RibbonButtonFromResource(typeof(Properties.Resources), TextKey = "Mapping", ToolTipKey = "OKSTRA® Mapping",
            SmallImageKey = "Okstra_settings_16", Orientation = Orientation.Horizontal, Size = Autodesk.Windows.RibbonItemSize.Standard)]
        [CommandMethod("OkstraMapping")]
        public void OkstraMappingMethodNew()
        {
            Application.DocumentManager.CurrentDocument.HandleException(() => {
                // The dialog's result is not checked, so nothing further happens here once it
                // closes.
                Application.ShowModalWindow(new MappingUI(new MappingModel()));
            });
        }
        [RibbonButtonFromResource(typeof(Properties.Resources), TextKey = "Datenbank", ToolTipKey = "OKSTRA® Database",
            SmallImageKey = "Okstra_settings_16", InSlideOut = true, Orientation = Orientation.Horizontal, Size = Autodesk.Windows.RibbonItemSize.Standard)]
        [CommandMethod("OkstraDataBase")]
        public void OkstraDataBase()
        {
            Application.DocumentManager.CurrentDocument.HandleException(() => {
                Application.ShowModalWindow(new DabaseDialog(new DataBaseModel(CivilApplication.ActiveDocument)));
            });
        }
        [RibbonButtonFromResource(typeof(Properties.Resources), TextKey = "Help", ToolTipKey = "Help File",
            SmallImageKey = "question", InSlideOut = true, Orientation = Orientation.Horizontal, Size = Autodesk.Windows.RibbonItemSize.Standard)]
        [CommandMethod("OkstraHelp")]
        public void OpenHelp()
        {
            // Help is not wrapped in HandleException. Any exception from ShowHelp is discarded,
            // and the command ends without a message.
            try
            {
                ShowHelp();
            }
            catch { }

        }
    }
}
