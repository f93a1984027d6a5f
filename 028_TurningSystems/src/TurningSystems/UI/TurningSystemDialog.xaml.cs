/*
 * Runs a three-page dialog that configures a turning system on an alignment, bound to a
 * TurningSystemModel that is passed in or built from defaults plus saved form data. Handlers keep
 * the schematic view, drawing zoom and preview image in step with model changes. Preview objects
 * are drawn into the open drawing; unless OK or delete cleared _undo, closing issues an undo
 * command and rebuilds the corridor. Every close then saves the model, clears the shared turning
 * system type list and disposes DWGObjects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.UI.Dialogs;
using Autodesk.AutoCAD.ApplicationServices;
using SaveWindowUtility;
using TurningSystems.Extensions;
using TurningSystems.Model;
using TurningSystems.TSTypes;
using TsExtensions = TurningSystems.Extensions.Extensions;

namespace TurningSystems.UI;

public partial class TurningSystemDialog : MultiPageAddinBaseDialog
{
    #region Private Fields

    /// <summary>
    /// Last highlighted parameter, compared by reference so repeated mouse events over the same
    /// item skip redrawing the highlight; reset to null on mouse leave.
    /// </summary>
    private TurningSystems.TSTypes.ParameterValue _highlightedParameter;
    /// <summary>
    /// Width of FirstPanel divided by 600, set once in LoadPreviews; a panel 450 wide gives 0.75.
    /// </summary>
    private double _scale;
    /// <summary>
    /// Stays true until OK or DeleteTs; SaveAndCleanUp undoes the drawing changes only while it is
    /// true.
    /// </summary>
    private bool _undo = true;
    private CommandBinding SaveWindowBinding = new CommandBinding(SaveWindowCmd, SaveWindow);

    #endregion

    #region Public Properties

    public TurningSystemModel DialogData => (TurningSystemModel)DataContext;

    #endregion

    #region Constructors

    public TurningSystemDialog(TurningSystemModel? model = null)
        : base(Addin.Instance)
    {
        /*
             * if model is null then no widgets are selected yet
             */
        if (model == null)
        {
            model = new TurningSystemModel();
            model.SetDefaults();
            // Saved form values overwrite the defaults; passed by ref, so the call may replace the
            // model instance.
            Extensions.DeserializeFormData(ref model);
        }

        // Set before InitializeComponent so the XAML bindings resolve against the model on load;
        // DialogData reads it back by casting.
        DataContext = model;
        InitializeComponent();

        // Add handlers for window availability events
        ContentRendered += LoadPreviews;
        // LoadPreviews waits for ContentRendered because it reads FirstPanel.ActualWidth, known
        // only after layout; model property changes go to ModelUpdated.
        DialogData.PropertyChanged += ModelUpdated;
        Closing += SaveAndCleanUp;

        CommandBindings.Add(SaveWindowBinding);
    }

    #endregion

    #region SaveWindow command

    private static KeyGesture SaveCmdKeyGesture = new KeyGesture(Key.S, ModifierKeys.Control | ModifierKeys.Shift);

    /// <summary>
    /// Routed command for saving window parameters
    /// </summary>
    private static RoutedCommand SaveWindowCmd =
        new RoutedCommand("Save Window", typeof(Window),
            new InputGestureCollection(new KeyGesture[] { SaveCmdKeyGesture }));

    private static void SaveWindow(object o, ExecutedRoutedEventArgs e)
    {
        ((Window)o).ExecuteSaveWindow();
    }

    #endregion

    #region Buttons

    public override void CanOk(object sender, CanExecuteRoutedEventArgs e)
    {
        if (DialogData.IdAlignment.IsNull)
        {
            e.CanExecute = false;
            return;
        }

        e.CanExecute = true;
    }

    public override void CanBack(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = tabControl.SelectedIndex > 0;
    }

    /// <summary>
    /// Pages are indexes 0 to 2, so Next is disabled on the third page and Back on the first.
    /// </summary>
    public override void CanNext(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = tabControl.SelectedIndex < 2;
    }

    public override void OnBack(object sender, ExecutedRoutedEventArgs e)
    {
        tabControl.SelectedIndex--;
    }

    public override void OnNext(object sender, ExecutedRoutedEventArgs e)
    {
        tabControl.SelectedIndex++;
    }

    public override void OnOk(object sender, ExecutedRoutedEventArgs e)
    {
        // Create objects now if Page 3 wasnt visited
        if (DialogData.IsUpdateRequired)
        {
            tabControl.IsEnabled = false;
            // Old preview objects are erased before new ones are created, so they do not pile up
            // in the drawing.
            TsExtensions.DeleteObject(ref DialogData.TempObjects);
            DialogData.CreateObjects();
            tabControl.IsEnabled = true;
        }

        //Save turning system settings for linking
        LinkTurningSystem.SaveTurningSystemSettings(DialogData);

        // Do not undo changes after filling in parameters
        DialogData.TempObjects.Clear();
        // Emptying these lists and clearing _undo keeps the created objects, since SaveAndCleanUp
        // will then skip the undo command.
        DialogData.CreateCorridor.TempStations.Clear();
        _undo = false;

        base.OnOk(sender, e);
    }

    private void SaveAndCleanUp(object? sender, CancelEventArgs e)
    {
        // Runs on Closing; the undo acts on the active document, and afterwards the corridor is
        // rebuilt if the model has one.
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        if (_undo)
        {
            doc.Editor.Command("_u");
            if (DialogData.CreateCorridor != null)
            {
                DialogData.CreateCorridor.RebuildCorridor();
            }
        }

        DialogData.SaveData();

        // Clear temporary turning system list
        TSTypes.TurningSystem.AllTypes.Clear();
        DWGObjects.Dispose();
    }

    #endregion

    #region HandlerMethods

    private void LoadPreviews(object sender, EventArgs e)
    {
        Extensions.ResizeWindow(this);
        _scale = FirstPanel.ActualWidth / 600.0;

        SetTSView();
        // Subscribed here and again whenever the TurningSystem instance is replaced, so Viewbox
        // changes reach viewTS.
        DialogData.TurningSystem.PropertyChanged += TsParameterHighlighted;
    }

    private void TsParameterHighlighted(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "Viewbox")
        {
            viewTS.Content = DialogData.TurningSystem.Viewbox;
        }
    }

    /// <summary>
    /// Scales the viewbox canvas to fit: for a 400 by 200 canvas and scale 0.75 the border is
    /// min(300, 600) = 300 wide and 300 * 200 / 400 = 150 high.
    /// </summary>
    private void SetTSView()
    {
        // Reset view of TS     
        DialogData.TurningSystem.ResetView();

        // Get width and height of picture
        var viewBox = DialogData.TurningSystem.Viewbox;
        var w = ((Canvas)viewBox.Child).Width;
        var h = ((Canvas)viewBox.Child).Height;

        // Resize arrow height to scale if window is changed
        viewBorder.Width = Math.Min(w * _scale, 600);
        viewBorder.Height = (viewBorder.Width * h) / w;
        viewTS.Width = viewBorder.Width;
        viewTS.Height = viewBorder.Height;

        viewTS.Content = viewBox;

        // Set width and height of preview image
        preview.Width = viewTS.Width;
        // Preview height is width divided by 1.618; a 300-wide preview is about 185.4 high, which
        // Convert.ToUInt32 rounds to 185.
        preview.Height = viewTS.Width / 1.618;
        preview.Source =
            (ImageSource)Extensions.CreatePreviewImage(Convert.ToUInt32(preview.Width),
                Convert.ToUInt32(preview.Height));
    }

    /// <summary>
    /// A new turning system redraws the schematic; a new station or new preview ids zoom the
    /// drawing and re-render the preview image at its current size.
    /// </summary>
    private void ModelUpdated(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(DialogData.TurningSystem):
                SetTSView();
                DialogData.TurningSystem.PropertyChanged += TsParameterHighlighted;
                break;

            case nameof(DialogData.Station):
                // Zoom radius is 20 percent of the alignment end distance; an end distance of 500
                // gives 100 around the station point.
                double radius = 0.2 * TsExtensions.GetEndDistance(DialogData.IdAlignment);
                Extensions.ZoomWindow(TsExtensions.GetPoint(DialogData.IdAlignment, DialogData.Station.Value), radius);
                preview.Source =
                    (ImageSource)Extensions.CreatePreviewImage(Convert.ToUInt32(preview.Width),
                        Convert.ToUInt32(preview.Height));
                break;

            case nameof(DialogData.PreviewIds):
                // Preview ids get a tighter zoom of 2 percent, so an end distance of 500 gives 10.
                double previewRadius = 0.02 * TsExtensions.GetEndDistance(DialogData.IdAlignment);
                Extensions.ZoomWindow(DialogData.PreviewIds, previewRadius);
                preview.Source =
                    (ImageSource)Extensions.CreatePreviewImage(Convert.ToUInt32(preview.Width),
                        Convert.ToUInt32(preview.Height));
                break;
        }
    }

    /// <summary>
    /// Toggles the station: 0 becomes double.MaxValue, any positive value becomes 0, a negative
    /// value is left alone, and nothing happens without an alignment.
    /// </summary>
    private void SelectStartEndStation(object sender, RoutedEventArgs e)
    {
        if (DialogData.IdAlignment.IsNull)
        {
            return;
        }

        if (DialogData.Station == 0)
        {
            DialogData.Station = double.MaxValue;
        }
        else if (DialogData.Station > 0)
        {
            DialogData.Station = 0;
        }
    }

    private void HighlightParameter(object sender, MouseEventArgs e)
    {
        // The hovered element's DataContext must be a ParameterValue, or the cast throws.
        var pv = (ParameterValue)((FrameworkElement)sender).DataContext;
        if (ReferenceEquals(pv, _highlightedParameter))
        {
            return;
        }

        DialogData.TurningSystem.Highlight(new List<ParameterValue> { pv });
        _highlightedParameter = pv;
    }

    private void UnhighlightParameter(object sender, MouseEventArgs e)
    {
        DialogData.TurningSystem.ResetView();
        _highlightedParameter = null;
    }

    /// <summary>
    /// Builds preview objects on demand; clearing IsUpdateRequired afterwards lets OnOk skip
    /// rebuilding them.
    /// </summary>
    private void CreatePreview(object sender, RoutedEventArgs e)
    {
        tabControl.IsEnabled = false;
        TsExtensions.DeleteObject(ref DialogData.TempObjects);
        DialogData.CreateObjects();
        DialogData.SetCorridorPageParameters();
        DialogData.IsUpdateRequired = false;
        tabControl.IsEnabled = true;

        //Window needs to be places above AutoCAD, because Windows tends to set it below
        this.Topmost = true;
    }

    private void ResetTurningSystem(object sender, RoutedEventArgs e)
    {
        DialogData.ResetTurningSystem();
    }

    private void ResetAllSettings(object sender, RoutedEventArgs e)
    {
        // Remove all turning system widgets
        Close();
        // Close has already run SaveAndCleanUp before the resource directory is deleted
        // recursively; CreateTurningSystem is then called on the add-in instance.
        TsExtensions.GetResourceDirectory().Delete(recursive: true);
        Addin.Instance.CreateTurningSystem();
    }

    /// <summary>
    /// Removes the preview objects and restores the original corridor; IsUpdateRequired is set so
    /// OK rebuilds the objects unless a later step clears it.
    /// </summary>
    private void ResetPreview(object sender, RoutedEventArgs e)
    {
        tabControl.IsEnabled = false;
        TsExtensions.DeleteObject(ref DialogData.TempObjects);
        DialogData.ResetOriginalCorridor();
        DialogData.SetCorridorPageParameters();
        DialogData.ClearPreviewIds();
        DialogData.IsUpdateRequired = true;
        tabControl.IsEnabled = true;
    }

    private void DeleteTs(object sender, RoutedEventArgs e)
    {
        // ResetPreview removes the temporary objects first; the flag it sets to true is cleared on
        // the next line.
        ResetPreview(sender, e);

        // Delete was pressed
        DialogData.IsUpdateRequired = false;

        // Do not undo as _redo is not possible if tempObjects are deleted
        _undo = false;
        Close();
    }

    private void ValidateAssemblySetFile(object sender, RoutedEventArgs e)
    {
        DialogData.ValidateAssemblyPathAndImport();
    }

    private void ImportAssemblySet(object sender, RoutedEventArgs e)
    {
        // The chosen file name is stored before import, so the following validation works on the
        // newly picked path.
        DialogData.FileNameAssemblySet = Extensions.OpenXmlDialog(DialogData.AssemblySet.FileName);

        // Load new assemblies
        DialogData.ValidateAssemblyPathAndImport();
    }

    private void ExportAssemblySet(object sender, RoutedEventArgs e)
    {
        // A null or empty path ends the export without changing anything.
        string path = Extensions.SaveXmlDialog(DialogData.AssemblySet.FileName);
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        DialogData.AssemblySet.ExportAssemblies(path);
        DialogData.FileNameAssemblySet = DialogData.AssemblySet.FileName;
    }


    #endregion
}
