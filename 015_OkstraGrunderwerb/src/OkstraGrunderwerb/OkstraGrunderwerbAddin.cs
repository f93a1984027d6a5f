/*
 * Defines the add-in's ribbon buttons and their commands: creating parcel labels with an optional
 * list report and OKSTRA export, deleting GEW blocks, reloading GEW blocks and showing help. The
 * main command fills a Settings object through a modal dialog. It then runs labeling, the report
 * and the OKSTRA export in that order. Each stage has its own try block, so a failing stage shows
 * a message and the next stage still runs. Both exports use the parcels collected by the same
 * AreaLabels instance, and the block commands delegate to Helpers.
 */
using AutoCAD.Extensions.UI.Runtime;
using Autodesk.Windows;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using OkstraGrunderwerb.Properties;
using AutoCAD.Extensions.DatabaseServices;
using Grunderwerb;
using OkstraGrunderwerb.UI;
using AutoCAD.Extensions.UI.Dialogs;
using Grunderwerb.Reports;
using OkstraExport;
using Grunderwerb.Geospatial.Data;
using NLog.LayoutRenderers;
using SharedCode.AutoCAD.RuleChecker;
using OkstraGrunderwerb.Data;

namespace OkstraGrunderwerb
{
    /// <summary>
    /// AutoCAD Addin class describing the ribbon panel.
    /// This class is basically the definition of the UI and also includes the entry points.
    /// </summary>
    public class OkstraGrunderwerbAddin : AutoCADAddin
    {
        /// <summary>
        /// Set by the constructor and passed by GrunderwerbMainDialog to its base class, so the
        /// add-in must be constructed before that dialog is opened.
        /// </summary>
        public static OkstraGrunderwerbAddin Instance { get; private set; }
        /// <summary>
        /// The constructor
        /// </summary>
        public OkstraGrunderwerbAddin() : base(typeof(OkstraGrunderwerbAddin))
        {
            Instance = this;

        }

        /// <summary>
        /// The Command Line Method to create Area Labels and Extractlists.
        /// </summary>
        [RibbonButtonFromResourceAttribute(typeof(Resources),
            Size = RibbonItemSize.Standard,
            Orientation = Orientation.Horizontal,
            TextKey = nameof(Resources.Create),
            ToolTipKey = nameof(Resources.grunderwerbtooltip),
            SmallImageKey = nameof(Resources.Grunderwerb16))]
        [CommandMethod("grunderwerb")]
        public void CreateGrunderwerb()
        {
            //Read user input
            var settings = new Data.Settings();
            // The dialog binds directly to settings, so the user's entries are in this object when
            // the dialog closes.
            var dialog = new GrunderwerbMainDialog(settings);

            // ShowModalWindow blocks until the dialog closes.
            var result = Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(dialog);
            // Only an explicit false stops the command; any other result continues.
            if (result == false)
                return;

            Mouse.OverrideCursor = Cursors.Wait;
            // Created outside the try so that ParcelsFromDrawing stays reachable for both exports
            // even if CreateLabels throws.
            var labels = new AreaLabels();
            try
            {
                labels.CreateLabels(settings);
            }
            catch
            {
                //Show Error when creation of labels failes
                System.Windows.MessageBox.Show("Beschriftung kann nicht erstellt werden.", "Beschriftung Error!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // The arrow cursor comes back whether labeling succeeded or not.
                Mouse.OverrideCursor = Cursors.Arrow;
            }

            // The report runs whenever it was requested, even if labeling failed.
            if (settings.ExportLists)
            {
                try
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    var reportCreator = new GrunderwerbReport();
                    reportCreator.CreateReport(settings.ExportPathList, labels.ParcelsFromDrawing, settings.Beschreibung1, settings.Beschreibung2, settings.BlattNr);
                    // Opens the written report with its associated application; a failure here is
                    // shown by the same catch as a failure in report creation.
                    Process.Start(new ProcessStartInfo(settings.ExportPathList.ToString()) { UseShellExecute = true });
                }
                catch (System.Exception ex)
                {
                    //Show Error when creation of reports failes
                    System.Windows.MessageBox.Show(ex.ToString(), "Grunderwerbsverzeichnis kann nicht erstellt werden.", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                finally
                {
                    Mouse.OverrideCursor = Cursors.Arrow;
                }
            }

            if (settings.ExportOkstra)
            {
                try
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    // Uses the selected state, Flurstueck layer and IsSAGis flag from the dialog,
                    // with the same parcel list the report received.
                    var okstra = new Create(settings.SelectedState, new FileInfo(settings.ExportPath), labels.ParcelsFromDrawing, settings.SelectedFlurstueckLayer, settings.IsSAGis);
                }
                catch
                {
                    //Show Error when creation of the Okstra file fails
                    System.Windows.MessageBox.Show("Okstra-Datei kann nicht erstellt werden.", "Okstra Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                finally
                {
                    Mouse.OverrideCursor = Cursors.Arrow;
                }
            }

        }

        /// <summary>
        /// The method is assigned to a Ribbon Button
        /// </summary>
        [RibbonButtonFromResourceAttribute(typeof(Resources),
            Size = RibbonItemSize.Standard,
            Orientation = Orientation.Horizontal,
            TextKey = nameof(Resources.Delete),
            ToolTipKey = nameof(Resources.DeleteTooltip),
            SmallImageKey = nameof(Resources.Grunderwerbloeschen16))]
        [CommandMethod("grunderwerbblockdelete")]
        public void DeleteBlock()
        {
            // Create Document messagebox.
            if (System.Windows.MessageBox.Show("Möchten Sie GEW-Blöcke löschen? ", "Achtung!", MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                return;
            //Run Method from Helpers.cs to delete blocks.
            Helpers.DeleteGEWBlocks();
        }

        /// <summary>
        /// This method will be called when clicking the Sync Blocks-Button.
        /// </summary>
        [RibbonButtonFromResourceAttribute(typeof(Resources),
            Size = RibbonItemSize.Standard,
            Orientation = Orientation.Horizontal,
            TextKey = nameof(Resources.Sync),
            ToolTipKey = nameof(Resources.SyncTooltip),
            SmallImageKey = nameof(Resources.Grunderwerbrefresh16))]
        [CommandMethod("grunderwerbblockrefresh")]
        public void RefreshBlocks()
        {
			// Unlike the delete command, this runs without a confirmation prompt, although it also
			// erases existing GEW block references.
			Helpers.RefreshGEWBlocks();
        }

        /// <summary>
        /// This method will be called when clicking the Help-Button.
        /// </summary>
        [RibbonButtonFromResourceAttribute(typeof(Resources), InSlideOut = true,
            Size = RibbonItemSize.Standard,
            Orientation = Orientation.Horizontal,
            TextKey = nameof(Resources.Help),
            ToolTipKey = nameof(Resources.HelpTooltip),
            SmallImageKey = "question")]
        [CommandMethod("grunderwerbhelp")]
        public void CreateHelp()
        {
            ShowHelp();
        }
    }
}
