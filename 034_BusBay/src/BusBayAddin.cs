/*
 * Registers the add-in with the AutoCAD extensions framework and adds two ribbon commands. The
 * static constructor registers a factory that gives each document its own BusBayLinkManager.
 * CreateBusBay loads the saved user settings into a Settings object and shows BusBayDialog over
 * it. If the dialog is confirmed, it builds the bay from those choices, stores the bay data on the
 * new object and links that object to the chosen main alignment. DeleteBusBays asks for
 * confirmation before removing bays through CivilHelper, and both commands show any exception as a
 * message box instead of letting it propagate.
 */
using AutoCAD.Extensions.Runtime;
using AutoCAD.Extensions.UI.Runtime;
using AutoCAD.Extensions.UI.Runtime.Ribbon;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using BusBay.Model.Common;
using BusBay.Model.Linking;
using BusBay.Model.Model;
using BusBay.Properties;
using BusBay.UI;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

using AutoCADApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
namespace BusBay
{
    /// <summary>
    /// The main class for the BusBay AutoCAD add-in.
    /// Inherits from AutoCADAddin to utilize AutoCAD Extensions framework.
    /// </summary>
#pragma warning disable CS0618 // Type or member is obsolete
    public class BusBayAddin : AutoCADAddin
    {
        /// <summary>
        /// Set by the instance constructor and read by the dialogs' base class and the document
        /// factory, so it is null until an add-in object has been constructed.
        /// </summary>
        public static BusBayAddin Instance { get; private set; }
        /// <summary>
        /// Static constructor to register document-level event handlers.
        /// </summary>
        static BusBayAddin()
        {
            // Register BusBayLinkManager to handle entities and events per document
            DocumentEventHandlers.Register(doc => new BusBayLinkManager(doc, Instance?.Logger));

        }

        public BusBayAddin() : base(typeof(BusBayAddin))
        {
            Settings.CopyResourceFileToSpecialFolder();
            // Assigned after CopyResourceFileToSpecialFolder, so if that call throws, Instance is
            // never set.
            Instance = this;
        }

        /// <summary>
        /// Command to create a BusBay in the current document.
        /// </summary>
        [RibbonButtonFromResource(typeof(Resources), TextKey = nameof(Resources.Create), ToolTipKey = nameof(Resources.CreateBay), Size = RibbonItemSize.Standard,
            Orientation = Orientation.Horizontal, SmallImageKey = nameof(Resources.CreateBusBay))]
        [CommandMethod(nameof(CreateBusBay))]
        public void CreateBusBay()
        {
            try
            {
                // Taken before the dialog opens, so the link belongs to the document that was
                // current when the command started.
                var link = DocumentEventHandlers.Get<BusBayLinkManager>(AutoCADApplication.DocumentManager.CurrentDocument);
                // Load user settings
                var s = new Settings(Settings1.Default.AlignmentStyle, Settings1.Default.AlignmentLabelStyle,
                    Settings1.Default.AlignmentLayer, Settings1.Default.Side, Settings1.Default.Direction, 
                    Settings1.Default.FolderDirectory, Settings1.Default.DynamicLink);
                // ShowModalWindow returns a nullable bool, and only an explicit true continues, so
                // cancelling or closing the window does nothing.
                if (AutoCADApplication.ShowModalWindow(new BusBayDialog(s)) == true)
                {
                    var b = new BusBayMain(s.SelectedBusBay, s.SelectedSide, s.PickedStation, s.SelectedDirection, s.MainAlignment, s.DynamicLink);
                    var id = b.CreateBusBay(s);
                    // A null id means no bay object was created, so nothing is saved or linked.
                    if (!id.IsNull)
                    {
                        // The bay's parameters are written to the new object's extension
                        // dictionary, and the object is then linked to the main alignment through
                        // this document's link manager.
                        ExtensionDictionaryHelper.SaveTo(id, b);
                        link.Link(s.MainAlignment, id);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, including one inside the dialog, ends as a message box; steps that
                // already succeeded are not rolled back here.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Command to delete all BusBays.
        /// </summary>
        [RibbonButtonFromResource(typeof(Resources), TextKey = nameof(Resources.Delete), ToolTipKey = nameof(Resources.DeleteBusBaysToolTip), Size = RibbonItemSize.Standard,
            Orientation = Orientation.Horizontal, SmallImageKey = nameof(Resources.DeleteBusBay))]
        [CommandMethod(nameof(DeleteBusBays))]
        public void DeleteBusBays()
        {
            try
            {
                // Only Yes deletes; No leaves the drawing untouched.
                if (MessageBox.Show(Resources.MessageDelete, Resources.DeleteBusBays, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    CivilHelper.DeleteAllBusBays();
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
