/*
 * Code-behind for the band creation dialog, bound to a CreateBandsModel that is restored from
 * saved form data on open and saved again on OK and cancel. OK is enabled only when both forward
 * and backward sight distance files are chosen. Button handlers open or edit those files, import
 * band styles and layers from files, and remember those file paths in user settings. Text box
 * handlers check a typed file path and either apply it or put the previous name back.
 */
using AutoCAD.Extensions;
using AutoCAD.Extensions.UI.Dialogs;
using Autodesk.AutoCAD.ApplicationServices.Core;
using SightDistances.Model;
using SightDistances.Properties;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using FontFamily = System.Windows.Media.FontFamily;
using MessageBox = System.Windows.MessageBox;

namespace SightDistances.UI;

public partial class CreateBandsDialog : AddinBaseDialog
{
    /// <summary>
    /// Static and shared by all instances, but added to each new dialog's bindings in the
    /// constructor. Stop closes the dialog with a false result.
    /// </summary>
    public new static CommandBinding CancelBinding = new CommandBinding(
        ApplicationCommands.Stop,
        (sender, _) => { ((CreateBandsDialog)sender).DialogResult = false; });

    public CreateBandsDialog() : base(AddinSightDistances.Instance)
    {
        // RefreshFieldsFromSavedData runs before the model becomes the DataContext, so bindings
        // see the refreshed values from the start.
        var formData = Extensions.DeserializeFormData<CreateBandsModel>();
        formData.RefreshFieldsFromSavedData();
        DataContext = formData;
        InitializeComponent();
        CommandBindings.Add(CancelBinding);
    }

    public CreateBandsModel DialogData => (CreateBandsModel)DataContext;

    public override void OnOk(object sender, ExecutedRoutedEventArgs e)
    {
        Extensions.SerializeFormData(DialogData);
        base.OnOk(sender, e);
    }

    /// <summary>
    /// Starts as false and returns at the first missing model, missing forward or backward data, or
    /// placeholder "no file" name.
    /// </summary>
    public override void CanOk(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = false;
        if (DialogData == null)
        {
            return;
        }

        if (DialogData.SightDistancesBackward == null) return;
        if (DialogData.SightDistancesForward == null) return;

        if (DialogData.SightDistancesForward.FileName.Equals(Properties.Resources.TxtNoFileSelected)) return;
        if (DialogData.SightDistancesBackward.FileName.Equals(Properties.Resources.TxtNoFileSelected)) return;
        e.CanExecute = true;
    }

    public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
    {
        Extensions.SerializeFormData(DialogData);
        base.OnCancel(sender, e);
    }

    /// <summary>
    /// Needs alignment and profile names. An empty result from the file dialog returns true, so no
    /// error is shown. The "no file" placeholder, or data rejected by SetNew, returns false, and
    /// the caller then shows an invalid-file message.
    /// </summary>
    private bool OpenSightDistanceFile(bool isForward)
    {
        var sd = isForward ? DialogData.SightDistancesForward : DialogData.SightDistancesBackward;
        if (sd == null)
        {
            return false;
        }

        if (string.IsNullOrEmpty(sd.AlignmentName)) return false;
        if (string.IsNullOrEmpty(sd.ProfileName)) return false;
        var fileName = Extensions.OpenSightDistanceDialog(sd.FileName);
        if (string.IsNullOrEmpty(fileName)) return true;
        if (fileName.Equals(Properties.Resources.TxtNoFileSelected))
            return false;
        var availableSd = Model.AvailableSDFile.SDFile.GetSDData(fileName, DialogData.Unit);
        if (sd.SetNew(availableSd))
        {
            DialogData.SetSDModel(availableSd, isForward);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Requires a file already chosen. Returns true while a file is still chosen after the edit
    /// dialog closes, whether or not it was confirmed.
    /// </summary>
    private bool EditSightDistanceFile(bool isForward)
    {
        var sd = isForward ? DialogData.SightDistancesForward : DialogData.SightDistancesBackward;
        if (sd == null)
        {
            return false;
        }

        if (sd.FileName.Equals(Properties.Resources.TxtNoFileSelected))
            return false;
        var dialog = new SightDistanceDialog(DialogData, isForward);
        var outcome = Application.ShowModalWindow(dialog);
        if (outcome == true)
        {
            // The edited data replaces the model only when the edit dialog returns true.
            DialogData.SetSDModel(dialog.DialogData, isForward);
        }

        return !sd.FileName.Equals(Properties.Resources.TxtNoFileSelected);
    }

    private void OpenForwardSDFile(object sender, RoutedEventArgs e)
    {
        if (OpenSightDistanceFile(true))
        {
            return;
        }

        MessageBox.Show(Properties.Resources.ErrorInvalidSDFile);
    }

    private void OpenBackwardSDFile(object sender, RoutedEventArgs e)
    {
        if (OpenSightDistanceFile(false))
        {
            return;
        }

        MessageBox.Show(Properties.Resources.ErrorInvalidSDFile);
    }

    private void EditSDForward(object sender, RoutedEventArgs e)
    {
        if (EditSightDistanceFile(true))
        {
            return;
        }

        MessageBox.Show(Properties.Resources.ErrorInvalidSDFile);
    }

    private void EditSDBackward(object sender, RoutedEventArgs e)
    {
        if (EditSightDistanceFile(false))
        {
            return;
        }

        MessageBox.Show(Properties.Resources.ErrorInvalidSDFile);
    }

    private void ImportStyle(object sender, RoutedEventArgs e)
    {
        Mouse.SetCursor(Cursors.Wait);
        // Picks a starting path in this order: the saved user path, the default file in the
        // resource directory, then a freshly copied default.
        var styleFileName = User.Default.FileNameStyle;
        var styleFileExists = new FileInfo(styleFileName).Exists;
        if (!styleFileExists)
        {
            styleFileName = SightDistances.Extensions.AddResourceDirectory(Settings.Default.FileNameStyle);
            styleFileExists = new FileInfo(styleFileName).Exists;
        }

        if (!styleFileExists)
        {
            styleFileName = SightDistances.Extensions.CopyDefaultResources(Settings.Default.FileNameStyle);
        }

        styleFileName = Extensions.OpenDrawingDialog(styleFileName);
        if (!string.IsNullOrEmpty(styleFileName))
        {
            var importedStyles = BandStyleData.ImportProfileBandStylesFromFile(styleFileName).ToList();
            if (importedStyles.Any())
            {
                // The path is remembered only when the file yielded at least one style.
                User.Default.FileNameStyle = styleFileName;
                User.Default.Save();
            }

            // Adds only names that are not already listed. BandStyle is then set through
            // GetValidValue with the sight distance band name.
            DialogData.BandStyles.AddRange(importedStyles
                .Where(x => !DialogData.BandStyles.Contains(x.Name))
                .Select(s => s.Name));
            DialogData.BandStyle = SightDistances.Extensions.GetValidValue(DialogData.BandStyles, Properties.Resources.NameSightDistanceBand);
        }

        Mouse.SetCursor(Cursors.Arrow);
    }

    private void ImportLayer(object sender, RoutedEventArgs e)
    {
        Mouse.SetCursor(Cursors.Wait);
        var layerFileName = User.Default.FileNameLayer;
        var layerFileExists = new FileInfo(layerFileName).Exists;
        if (!layerFileExists)
        {
            // Same three-step fallback as ImportStyle, using the layer file settings.
            layerFileName = SightDistances.Extensions.AddResourceDirectory(Settings.Default.FileNameLayer);
            layerFileExists = new FileInfo(layerFileName).Exists;
        }

        if (!layerFileExists)
        {
            layerFileName = SightDistances.Extensions.CopyDefaultResources(Settings.Default.FileNameLayer);
        }

        layerFileName = Extensions.OpenLayerDialog(layerFileName);
        if (!string.IsNullOrEmpty(layerFileName))
        {
            // Created layers use the sight distance layer prefix. They are added to the list and
            // applied through SetLayers before the path is saved.
            var answer = SightDistances.Extensions.CreateLayerFromFile(layerFileName, Properties.Resources.LayerSDPrefix);
            DialogData.Layers.AddRange(answer);
            DialogData.SetLayers();
            if (answer.Any())
            {
                User.Default.FileNameLayer = layerFileName;
                User.Default.Save();
            }
        }

        Mouse.SetCursor(Cursors.Arrow);
    }

    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
        Extensions.ResizeWindow((Window)sender);
    }

    /// <summary>
    /// Skips work when the text still equals the current file name. Otherwise it loads the typed
    /// file and checks it against the dialog's alignment and profile for the forward direction. If
    /// it fails, the text goes back to the old name.
    /// </summary>
    private void ValidateAvailableSDFileForward(object sender, RoutedEventArgs e)
    {
        var textBox = (TextBox)sender;
        if (textBox.Text == DialogData.SightDistancesForward.FileName) return;
        var sd = Model.AvailableSDFile.SDFile.GetSDData(textBox.Text, DialogData.Unit);
        if (sd != null && sd.IsValid(DialogData.AlignmentName, DialogData.ProfileName, true))
        {
            DialogData.SetSightDistancesForward(sd);
            return;
        }

        textBox.Text = DialogData.SightDistancesForward.FileName;
    }

    /// <summary>
    /// Backward counterpart of the forward check. It passes false to IsValid and updates the
    /// backward data.
    /// </summary>
    private void ValidateAvailableSDFileBackward(object sender, RoutedEventArgs e)
    {
        var textBox = (TextBox)sender;
        if (textBox.Text == DialogData.SightDistancesBackward.FileName) return;
        var sd = Model.AvailableSDFile.SDFile.GetSDData(textBox.Text, DialogData.Unit);
        if (sd != null && sd.IsValid(DialogData.AlignmentName, DialogData.ProfileName, false))
        {
            DialogData.SetSightDistancesBackward(sd);
            return;
        }

        textBox.Text = DialogData.SightDistancesBackward.FileName;
    }
}
