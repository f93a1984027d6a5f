/*
 * Registers the AutoCAD commands and ribbon buttons for import, label deletion and creation,
 * reporting, phase refresh and help. It also adds a phase combo box and a filter toggle to the
 * add-in's ribbon panel. Phase names come from the drawing's custom property "ConstructionPhases"
 * and are kept in one static collection that the combo binds to and the import reads. Choosing a
 * phase or switching the toggle replaces the HasGaebProperties overrule and regenerates the
 * drawing. Both handlers hook document deactivation, which clears the toggle, the alternation flag
 * and the chosen phase. The combo and toggle are held in static properties so that each handler
 * can reach the other control.
 */
using AutoCAD.Extensions.UI.Runtime;
using AutoCAD.Extensions.UI.Utilities;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using GaebImport.Model.Helpers;
using GaebImport.Report;
using GaebImport.UI.Properties;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Windows;

namespace GaebImport.UI;

/// <summary>
/// Represents the main add-in class for the GAEB Import application.
/// </summary>
public class GaebImportAddin : AutoCADAddin
{   
    #region constructor

    /// <summary>
    /// Stores the newly built add-in as Instance, which dialogs such as CorridorDialog pass to
    /// their base class; a later construction would replace it.
    /// </summary>
    public GaebImportAddin() : base(typeof(GaebImportAddin))
    {
        Instance = this;
        
    }

    #endregion

    #region properties

    /// <summary>
    /// Flag that alternates each time the filter toggle is switched on, so successive activations
    /// pass true, then false, then true to AddOverrule. Deactivating a document resets it to false.
    /// </summary>
    static bool IsShowGaebItems = true;

    /// <summary>
    /// Gets the singleton instance of the <see cref="GaebImportAddin"/> class.
    /// </summary>
    public static GaebImportAddin Instance { get; private set; }

    /// <summary>
    /// Set by GetToggleButton and read by the combo handler and the deactivation handler; null
    /// until the ribbon has been built.
    /// </summary>
    private static RibbonToggleButton ribbonToggleButton { get; set; }

    /// <summary>
    /// Set by GetRibbonCombo; the toggle handler reads its Current value as the phase to filter by.
    /// </summary>
    private static RibbonCombo ribbonCombo { get; set; }

    /// <summary>
    /// Gets the collection of construction phases used in the GAEB Import process.
    /// </summary>
    public static ObservableCollection<string> Phases { get; } = new ObservableCollection<string>();

   

    #endregion

    #region CommandMethod

    [RibbonButtonFromResource(typeof(Resources), TextKey = "GAEB-Import", ToolTipKey = "GAEB-Import", LargeImageKey = "gaeb3_32")]
    [Autodesk.AutoCAD.Runtime.CommandMethod("GaebImport")]
    public void ImportGaeb()
    {
        // The shared Phases collection is passed so that the import works with the phases
        // currently offered in the ribbon.
        GaebImport.Execute(Phases);
    }

    [RibbonButtonFromResource(typeof(Resources), Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, TextKey = "Delete", ToolTipKey = "Delete all GAEB Labels", SmallImageKey = "DeletePosition", InSlideOut = true)]
    [Autodesk.AutoCAD.Runtime.CommandMethod("gaeblabelsdelete")]
    public void DeleteLabel()
    {
        GaebImport.ExecuteDeleteCommand();
    }

    [RibbonButtonFromResource(typeof(Resources), Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, TextKey = "Label", ToolTipKey = "Create Gaeb Labels", SmallImageKey = "LabelGroup", InSlideOut = true)]
    [Autodesk.AutoCAD.Runtime.CommandMethod("gaeblabelscreate")]
    public void CreateLabel()
    {
        GaebImport.ExecuteCreateCommand();
    }

    [RibbonButtonFromResource(typeof(Resources), Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, TextKey = "Report", ToolTipKey = "Create Gaeb Report", SmallImageKey = "Reports", InSlideOut = true)]
    [Autodesk.AutoCAD.Runtime.CommandMethod("gaebreportcreate")]
    public void CreatReport()
    {
        Report.Report.Execute();
    }

    [Autodesk.AutoCAD.Runtime.CommandMethod("refreshconstructioncommbobox")]
    [RibbonButtonFromResource(typeof(Resources), Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, TextKey = "Refresh", ToolTipKey = "Refresh Construction Commbobox", SmallImageKey = "refresh_16")]
    public void RefreshCommbobox()
    {
        // Rebuilds the collection in place; because the combo binds to this same instance, its
        // list updates without being recreated.
        RefreshPhases();
    }

    #endregion

    #region Method
    /// <summary>
    /// Adds the combo box and the toggle only once. The combo's text "Select Phase: " marks that
    /// they are already present when the ribbon is built again. The panel's second source item is
    /// expected to be a row panel.
    /// </summary>
    protected override void CreateRibbon()
    {
        base.CreateRibbon();
        try
        {
            Autodesk.AutoCAD.ApplicationServices.Document Doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database DB = Doc?.Database;
            RibbonRowPanel rowPanel = (RibbonRowPanel)Ribbon.AddinPanel.Source.Items[1];
            if (rowPanel.Items.Any(ri => ri.Text == "Select Phase: ") == false)
            {
                rowPanel.Items.Add(new RibbonRowBreak());
                // The combo is created before the toggle, so the static ribbonCombo read by the
                // toggle handler is already set when the toggle exists.
                rowPanel.Items.Add(GetRibbonCombo());
                rowPanel.Items.Add(new RibbonRowBreak());
                rowPanel.Items.Add(GetToggleButton());
            }
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
            MessageBox.Show(ex.Message, "CreateRibbon: Fehler beim Erstellen von RibbonPannel", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    /// <summary>
    /// Fills Phases with an empty first entry and then the stored names; selecting the empty entry
    /// removes the filter in the combo handler. If the property is missing, a default of four
    /// phases is written to the drawing and read back. Any exception is swallowed, leaving whatever
    /// entries were added before it.
    /// </summary>
    private void RefreshPhases()
    {
        try
        {
            Phases.Clear();

            string ConstructionPhases = CustomDrawingProperties.GetCustomProperty("ConstructionPhases");

            Phases.Add("");

            if (ConstructionPhases == null)
            {
                CustomDrawingProperties.SetCustomProperty("ConstructionPhases", "Phase1;Phase2;Phase3;Phase4");
                ConstructionPhases = CustomDrawingProperties.GetCustomProperty("ConstructionPhases");
            }

            // Split keeps empty pieces, so "Phase1;;Phase2" yields "", "Phase1", "", "Phase2" in
            // the collection.
            var ConstructionPhasesList = ConstructionPhases.Split(';').ToList();
            if (ConstructionPhasesList.Count >= 1)
            {
                foreach (var item in ConstructionPhasesList)
                {
                    Phases.Add(item);
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Refreshes the phases first so the combo has its entries at creation; the binding path "."
    /// displays each string as it is.
    /// </summary>
    private RibbonCombo GetRibbonCombo()
    {
        RefreshPhases();

        Autodesk.AutoCAD.ApplicationServices.DocumentCollection docMan = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager; 

        var ribbonCombo = new RibbonCombo
        {
            ItemsSourceBinding = new System.Windows.Data.Binding { Source = GaebImportAddin.Phases },
            ItemTemplateTextBinding = new System.Windows.Data.Binding { Path = new System.Windows.PropertyPath(".") },
            ShowText = true,
            Text = "Select Phase: ",
        };
        GaebImportAddin.ribbonCombo = ribbonCombo;
        
        // Any phase change first unchecks the filter toggle, so a filter state from the previous
        // phase is not carried over.
        ribbonCombo.CurrentChanged += (s, e) =>
        {
            Autodesk.AutoCAD.ApplicationServices.Document Doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            if(ribbonToggleButton.CheckState ==true) ribbonToggleButton.CheckState = false;
            using (Doc.LockDocument())
            {
                RibbonCombo ribbonCombo = s as RibbonCombo;

                // An empty or whitespace choice removes the overrule, regenerates the drawing and
                // stops listening for document deactivation.
                if (string.IsNullOrWhiteSpace(ribbonCombo.Current.ToString()) == true)
                {
                    HasGaebProperties.RemoveOverrule();
                    Doc.Editor.Regen();
                    docMan.DocumentToBeDeactivated -= docMan_DocumentCreated;
                }
                else
                {
                    // The existing overrule is removed before the new one is added, so only the
                    // overrule for the chosen phase remains active.
                    HasGaebProperties.RemoveOverrule();
                    HasGaebProperties.AddOverrule(true, ribbonCombo.Current.ToString());
                    Doc.Editor.Regen();
                    docMan.DocumentToBeDeactivated += docMan_DocumentCreated;
                }
            }
        };
        return ribbonCombo;
    }

    private RibbonToggleButton GetToggleButton()
    {
        Autodesk.AutoCAD.ApplicationServices.DocumentCollection docMan = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager;

        var ribbonToggleButton = new RibbonToggleButton();
        ribbonToggleButton.Text = "Filter";
        ribbonToggleButton.ShowText = true;

        var toolTip = new RibbonToolTip
        {
            Title = ribbonToggleButton.Text,
            Content = "Nur Elemente mit GAEB-Eigenschaften und ohne GAEB-Eigenschaften anzeigen",
            IsHelpEnabled = ribbonToggleButton.HelpSource != null
        };
        ribbonToggleButton.ToolTip = toolTip;

        ribbonToggleButton.Size = RibbonItemSize.Standard;
        ribbonToggleButton.Image = Resources.Switch_Left.ToImageSource();
        ribbonToggleButton.ShowImage = true;
        ribbonToggleButton.Orientation = System.Windows.Controls.Orientation.Horizontal;
        GaebImportAddin.ribbonToggleButton = ribbonToggleButton;

        // Switching off restores the left image, removes the overrule and unhooks deactivation.
        // Switching on replaces the overrule using the current flag and phase, then flips the
        // flag. Example: the first activation passes true and sets the flag to false; switching
        // off and on again passes false and sets it back to true.
        ribbonToggleButton.CheckStateChanged += (s, e) =>
        {
            Autodesk.AutoCAD.ApplicationServices.Document Doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (Doc.LockDocument())
            {
                RibbonToggleButton ribbonToggleButton = s as RibbonToggleButton;

                if (ribbonToggleButton.CheckState == false)
                {
                    ribbonToggleButton.Image = Resources.Switch_Left.ToImageSource();
                    HasGaebProperties.RemoveOverrule();
                    docMan.DocumentToBeDeactivated -= docMan_DocumentCreated;
                }
                else if (IsShowGaebItems)
                {
                    HasGaebProperties.RemoveOverrule();
                    // The current phase is passed along; with no phase selected yet, an empty
                    // phase is passed.
                    HasGaebProperties.AddOverrule(IsShowGaebItems, GaebImportAddin.ribbonCombo.Current?.ToString() ?? "");
                    ribbonToggleButton.Image = Resources.Switch_Right.ToImageSource();
                    docMan.DocumentToBeDeactivated += docMan_DocumentCreated;
                    IsShowGaebItems = false;
                }
                else
                {
                    HasGaebProperties.RemoveOverrule();
                    HasGaebProperties.AddOverrule(IsShowGaebItems, GaebImportAddin.ribbonCombo.Current?.ToString() ?? "");
                    ribbonToggleButton.Image = Resources.Switch_Right.ToImageSource();
                    docMan.DocumentToBeDeactivated += docMan_DocumentCreated;
                    IsShowGaebItems = true;
                }
                // The drawing is regenerated after every branch so the display reflects the
                // overrule that is now in place.
                Doc.Editor.Regen();
            }
        };
        return ribbonToggleButton;
    }

    /// <summary>
    /// Runs when a document is about to lose focus: unchecks the toggle and clears the phase
    /// choice. The flag is set to false, so the next activation of the toggle passes false.
    /// </summary>
    private void docMan_DocumentCreated(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
    {
        if (ribbonToggleButton != null)
        {   
            ribbonToggleButton.CheckState = false;
        }
        IsShowGaebItems = false;
        ribbonCombo.Current = "";     
    }


    [RibbonButtonFromResource(typeof(Resources), Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, TextKey = "Help", ToolTipKey = "Help File", SmallImageKey = "question", InSlideOut = true)]
    [Autodesk.AutoCAD.Runtime.CommandMethod("gaebhelp")]
    public void OpenHelp()
    {
        // Any failure while opening help is ignored without a message.
        try { ShowHelp(); } catch { }
    }


    #endregion
}
