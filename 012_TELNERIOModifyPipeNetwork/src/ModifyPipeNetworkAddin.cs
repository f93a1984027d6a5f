/*
 * Registers Civil 3D pipe-network commands with AutoCAD and places each one on the add-in's ribbon
 * panel. The slope, material, height and cover commands share one path: return if there is no
 * Civil document, build a NetWorkData for the matching ModifyDialogType, stop if it yields no
 * structure id list, show the modal dialog, and save the user settings only on a true result. The
 * three profile commands hand their work to other classes inside the document's exception handler.
 * CreateRibbon adds a toggle button that switches Settings.Default.AllStructure between applying
 * to all structures and applying to a selected area.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using AutoCAD.Extensions.UI.Runtime;
using AutoCAD.Extensions.UI.Utilities;
using TELNERIO.ModifyPipeNetwork.Properties;
using TELNERIO.ModifyPipeNetwork.UI;

namespace TELNERIO.ModifyPipeNetwork
{
    public partial class ModifyPipeNetworkAddin : AutoCADAddin
    {

        /// <summary>
        /// Assigned in the constructor, so it points to the most recently constructed add-in
        /// object.
        /// </summary>
        public static ModifyPipeNetworkAddin Instance;

        /// <summary>
        /// Keeps the toggle built by GetToggleButton so it is reachable outside the ribbon panel.
        /// </summary>
        private static RibbonToggleButton ribbonToggleButton { get; set; }

        /// <summary>
        /// The base class is given this type, and the constructor then publishes the new object
        /// through Instance.
        /// </summary>
        public ModifyPipeNetworkAddin() : base(typeof(ModifyPipeNetworkAddin))
        {
            Instance = this;
        }

        /// <summary>
        ///     Ändere Neigung
        /// </summary>
        [RibbonButtonFromResource(typeof(Resources), Size = RibbonItemSize.Standard, Orientation = Orientation.Horizontal, TextKey = "CreateText", ToolTipKey = "CreateTooltip", SmallImageKey = "Gefaelle_test3")]
        [CommandMethod("ModifyPipeNetworkSlope")]
        public void ChangeSlope()
        {

            // Runs the command inside the current document's exception handler, so errors raised
            // here are handled there rather than thrown out of the command method.
            CurrentDoc.HandleException(() =>
            {
                if ((DisposableWrapper)CivDoc == null)
                    return;
                // The dialog type tells NetWorkData which modification it is gathering data for; a
                // null ListNetworkStructureIds ends the command before any dialog opens.
                NetWorkData netWorkData = new NetWorkData(ModifyDialogType.Gefaelle);
                if (netWorkData.ListNetworkStructureIds == null)
                    return;
                // ShowModalWindow returns a nullable bool, and GetValueOrDefault turns null into
                // false. Settings are therefore persisted only when the dialog closes with true.
                if (Acap.ShowModalWindow(new ChangePipeSlopeDialog(netWorkData)).GetValueOrDefault())
                    Settings.Default.Save();
            });
        }

        /// <summary>
        ///     Ändere Material
        /// </summary>
        [RibbonButtonFromResource(typeof(Resources), Size = RibbonItemSize.Standard, Orientation = Orientation.Horizontal, TextKey = "CreateMaterial", ToolTipKey = "CreateMaterial", SmallImageKey = "Material_32u16")]
        [CommandMethod("ModifyPipeNetworkMaterial")]
        public void Material()
        {
            // Follows the same check, load, dialog and save sequence as ChangeSlope, but with the
            // material dialog type and dialog.
            CurrentDoc.HandleException(() =>
            {
                if (CivDoc == null)
                    return;
                NetWorkData netWorkData = new NetWorkData(ModifyDialogType.Material);
                if (netWorkData.ListNetworkStructureIds == null)
                    return;
                if (Acap.ShowModalWindow(new ChangeMaterialDialog(netWorkData)).GetValueOrDefault())
                    Settings.Default.Save();
            });
        }


        /// <summary>
        ///     Ändere Höhen
        /// </summary>
        [RibbonButtonFromResource(typeof(Resources), Size = RibbonItemSize.Standard, Orientation = Orientation.Horizontal, TextKey = "CreateHeight", ToolTipKey = "CreateHeight", SmallImageKey = "Hoehe_32u16")]
        [CommandMethod("ModifyPipeNetworkHeight")]
        public void Hoehe()
        {
            // Follows the same sequence as ChangeSlope, but for heights through
            // ChangeHeightDialog.
            CurrentDoc.HandleException(() =>
            {

                if (CivDoc == null)
                    return;
                NetWorkData netWorkData = new NetWorkData(ModifyDialogType.Hoehe);
                if (netWorkData.ListNetworkStructureIds == null)
                    return;
                if (Acap.ShowModalWindow(new ChangeHeightDialog(netWorkData)).GetValueOrDefault())
                    Settings.Default.Save();
            });
        }

        /// <summary>
        ///     Ändere Deckel
        /// </summary>
        [RibbonButtonFromResource(typeof(Resources), Size = RibbonItemSize.Standard, Orientation = Orientation.Horizontal, TextKey = "Cover", ToolTipKey = "Cover", SmallImageKey = "Kanaldeckel_32u16", InSlideOut = true)]
        [CommandMethod("ModifyPipeNetworkStructureCoverChange")]
        public void Deckel()
        {
            // Follows the same sequence as ChangeSlope, but for covers. Its ribbon attribute sets
            // InSlideOut, which places it in the panel's slide-out area.
            CurrentDoc.HandleException(() =>
            {
                if (CivDoc == null)
                    return;
                NetWorkData netWorkData = new NetWorkData(ModifyDialogType.Deckel);
                if (netWorkData.ListNetworkStructureIds == null)
                    return;
                if (Acap.ShowModalWindow(new ChangeCoverDialog(netWorkData)).GetValueOrDefault())
                    Settings.Default.Save();
            });
        }

        /// <summary>
        ///     Erzeuge Profilansichten
        /// </summary>
        [RibbonButtonFromResource(typeof(Resources), Size = RibbonItemSize.Standard, Orientation = Orientation.Horizontal, TextKey = "Profile", ToolTipKey = "Profile", SmallImageKey = "Volumen_32u16")]
        [CommandMethod("ModifyPipeNetworkCreatePipeProfiles")]
        public void Profiles()
        {
            // The constructor of CreateProfilesPipe does the work, and the created object is
            // discarded.
            CurrentDoc.HandleException(() => _ = new CreateProfilesPipe());

        }

        /// <summary>
        ///     Ausgabe der Profilmengen
        /// </summary>
        [RibbonButtonFromResource(typeof(Resources), Size = RibbonItemSize.Standard, Orientation = Orientation.Horizontal, TextKey = "Mengen", ToolTipKey = "Mengen", SmallImageKey = "Menge32u16")]
        [CommandMethod("ModifyPipeNetworkProfilesOutput")]
        public void Output()
        {
            // Passes the static Run method as a method group to the same exception handler used by
            // the other commands.
            CurrentDoc.HandleException(CreateProfilesOutput.Run);

            

        }

        /// <summary>
        ///     Lösche alle Profilansichten
        /// </summary>
        [RibbonButtonFromResource(typeof(Resources), Size = RibbonItemSize.Standard, Orientation = Orientation.Horizontal, TextKey = "Delete", ToolTipKey = "Profile", SmallImageKey = "loeschen_32u16")]
        [CommandMethod("ModifyPipeNetworkDeletePipeProfiles")]
        public void DeleteProfiles()
        {
            // As with Profiles, constructing DeleteProfilePipe performs the deletion and the
            // object is discarded.
            CurrentDoc.HandleException(() => _ = new DeleteProfilePipe());
            
        }

        /// <summary>
        /// Gives the folder that contains this add-in's assembly file.
        /// </summary>
        public static DirectoryInfo InstallDir => new FileInfo(typeof(ModifyPipeNetworkAddin).Assembly.Location).Directory;

        /// <summary>
        /// The base ribbon must exist first because the toggle is inserted into a panel row created
        /// there.
        /// </summary>
        protected override void CreateRibbon()
        {
            // run base process first
            base.CreateRibbon();

            try
            {
                
                // Takes the fourth item of the add-in panel's source and casts it to a row panel;
                // the toggle and a row break are appended to that row.
                var button = (RibbonRowPanel)Ribbon.AddinPanel.Source.Items[3];
                // If an item in that row already has the Komplett text, the method returns, so
                // calling CreateRibbon again does not add a second toggle.
                if (button.Items.Any(b => b.Text == Resources.Komplett)) return;
                button.Items.Add(GetToggleButton());
                button.Items.Add(new RibbonRowBreak());



            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // Only Autodesk.AutoCAD.Runtime.Exception is caught here, and its message is shown
                // in an error message box.
                MessageBox.Show(ex.Message, @"CreateRibbon: Fehler beim Erstellen von RibbonPannel", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Creates a toggle button
        /// </summary>
        /// <returns>Returns a toggle button</returns>
        private RibbonToggleButton GetToggleButton()
        {
            // The button starts unchecked with the Switch_Right image, so the setting is forced to
            // true to match that state.
            Settings.Default.AllStructure = true;
            // The local dm is not used again in this method.
            DocumentCollection dm = Acap.DocumentManager;
            RibbonToggleButton button = new RibbonToggleButton
            {
                Text = Resources.Komplett,
                ShowText = true
            };
            // The tooltip content follows the current mode and is replaced in the handler whenever
            // the state changes.
            button.ToolTip = new RibbonToolTip
            {
                Title = button.Text,
                Content = Resources.Komplett,
                IsHelpEnabled = button.HelpSource != null
            };
            button.Size = RibbonItemSize.Standard;
            button.Image = Resources.Switch_Right.ToImageSource();
            button.ShowImage = true;
            button.Orientation = Orientation.Horizontal;
            ribbonToggleButton = button;

            // Each state change rewrites the image, the AllStructure setting, the text of item
            // index 2 in the same row panel, and the tooltip, so all four stay in step.
            button.CheckStateChanged += (s, e) =>
            {
                Document doc = Acap.DocumentManager.MdiActiveDocument;
                var value = ((RibbonToggleButton)s).CheckState;
                // CheckState is a nullable bool here, so only an explicit true selects the area
                // mode; false or null both fall through to the branch that applies changes to all
                // structures.
                if (value == true)
                //ob die Funktion nur für ausgewählten Leitungen oder für alle gilt
                {
                    // Checked means area mode: the Switch_Left image, AllStructure set to false,
                    // and the Bereich text.
                    button.Image = Resources.Switch_Left.ToImageSource();
                    Settings.Default.AllStructure = false;
                    //Tooltip im Ribbon ändern
                    (Ribbon.AddinPanel.Source.Items[3] as RibbonRowPanel).Items[2].Text = Resources.Bereich;
                    button.ToolTip = new RibbonToolTip
                    {
                        Title = button.Text,
                        Content = Resources.Bereich,
                        IsHelpEnabled = button.HelpSource != null
                    };
                }
                else
                {
                    // The reverse of the checked branch: the Switch_Right image, AllStructure set
                    // to true, and the Komplett text.
                    button.Image = Resources.Switch_Right.ToImageSource();
                    Settings.Default.AllStructure = true;
                    //Tooltip im Ribbon ändern
                    (Ribbon.AddinPanel.Source.Items[3] as RibbonRowPanel).Items[2].Text = Resources.Komplett;
                    button.ToolTip = new RibbonToolTip
                    {
                        Title = button.Text,
                        Content = Resources.Komplett,
                        IsHelpEnabled = button.HelpSource != null
                    };
                }
            };
            // The returned button has its handler attached but is not yet in a panel; CreateRibbon
            // adds it.
            return button;
        }
    }
}
