/*
 * A modal dialog that edits the forward or backward sight distances of a band settings model, with
 * one row per station. The constructor snapshots the station-to-distance map. Reset, Cancel and
 * the add-row helpers all read from that snapshot, while OK writes the edited rows back into
 * StationSDs. Choosing or typing a file name loads new data through SDFile and SetNew. A rejected
 * file leaves the model untouched and shows an error.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AutoCAD.Extensions.UI.Dialogs;
using SightDistances.Model;
using SightDistances.Model.AvailableSDFile;
using SightDistances.Properties;
using Application = System.Windows.Application;
using File = System.IO.File;
using TextBox = System.Windows.Controls.TextBox;

namespace SightDistances.UI;

/// <summary>
/// Interaktionslogik für SightDistsanceDialog.xaml
/// </summary>
public partial class SightDistanceDialog
{
    /// <summary>
    /// A single shared binding that maps the Stop command to closing with a false DialogResult. The
    /// constructor adds it to each dialog instance.
    /// </summary>
    public static CommandBinding CancelBinding = new (ApplicationCommands.Stop,
        (sender, _) => ((Window)sender).DialogResult = false);

    private string _existingFileName;

    /// <summary>
    /// A copy of StationSDs taken when the dialog opens. It is never written again, so it stays the
    /// baseline for restoring data and for looking up distances.
    /// </summary>
    private readonly Dictionary<double, double> _savedSightDistances;
    private readonly CreateBandsModel _sdBandSettings;

    public SightDistanceModel DialogData => (SightDistanceModel)DataContext;

    public SightDistanceDialog(CreateBandsModel sdBandSettings, bool isForward)
        : base(AddinSightDistances.Instance)
    {
        InitializeComponent();

        _sdBandSettings = sdBandSettings;

        if (isForward)
            DataContext = _sdBandSettings.SightDistancesForward;
        else
            DataContext = _sdBandSettings.SightDistancesBackward;

        _existingFileName = DialogData.FileName;
        // ToDictionary builds a separate dictionary, so edits made through the model cannot change
        // this baseline.
        _savedSightDistances = DialogData.StationSDs.ToDictionary(k => k.Key, k => k.Value);

        CommandBindings.Add(CancelBinding);
    }

    public override void OnOk(object sender, ExecutedRoutedEventArgs e)
    {
        // Rows are turned into a map keyed by station. Two rows with the same station make
        // ToDictionary throw before base.OnOk runs.
        DialogData.StationSDs = DialogData.Rows.ToDictionary(r => r.Station, r => r.SightDistance);
        base.OnOk(sender, e);
    }

    public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
    {
        // Cancelling restores the snapshot and rebuilds the rows, so edits do not leak into the
        // shared settings model.
        Reset(sender, e);
        base.OnCancel(sender, e);
    }

    public void Reset(object sender, RoutedEventArgs e)
    {
        // A fresh copy is assigned, so the snapshot stays separate from the model after a reset.
        // The rows are then rebuilt using the speed for the current speed category.
        DialogData.StationSDs = _savedSightDistances.ToDictionary(k => k.Key, k => k.Value);
        DialogData.PopulateRows(_sdBandSettings.StoppingDistanceModel, _sdBandSettings.StoppingDistanceModel.GetSpeed(_sdBandSettings.SpeedCategory));
    }

    public void ValidateRows(object sender, RoutedEventArgs e)
    {
        foreach (var row in DialogData.Rows) 
            row.ValidateRow();
    }

    public void RemoveRows(object sender, RoutedEventArgs e)
    {
        var selectedRows = listView1.SelectedItems;
        // Removing an item also drops it from SelectedItems. Walking from the last index down
        // keeps the remaining indices valid.
        for (var i = selectedRows.Count - 1; i >= 0; i--)
            DialogData.Rows.Remove((SightDistanceRow)selectedRows[i]!);
    }

    public void AddAllStations(object sender, RoutedEventArgs e)
    {
        foreach (var station in _savedSightDistances.Keys)
        {
            AddRowForStation(station);
        }
    }

    public void AddRow(object sender, RoutedEventArgs e)
    {
        // A station of -1 has no entry in the snapshot, so the new row starts with a sight
        // distance of 0.
        AddRowForStation(-1);
    }

    public void AddStartEndStations(object sender, RoutedEventArgs e)
    {
        AddRowForStation(_sdBandSettings.ProfileStartStation);
        AddRowForStation(_sdBandSettings.ProfileEndStation);
    }

    private void AddRowForStation(double station)
    {
        // When the station is missing, TryGetValue leaves sd at 0. For example, a snapshot of
        // {100: 85} gives 85 for station 100 and 0 for station 250.
        _savedSightDistances.TryGetValue(station, out var sd);
        DialogData.AddRow(_sdBandSettings.StoppingDistanceModel, station, sd, _sdBandSettings.StoppingDistanceModel.GetSpeed(_sdBandSettings.SpeedCategory));
    }

    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
        ((Window)sender).ResizeWindow();
    }

    private void OpenFile(object sender, RoutedEventArgs e)
    {
        var fileName = Extensions.OpenSightDistanceDialog(DialogData.FileName);
        if (string.IsNullOrWhiteSpace(fileName))
            return;

        var newSdModel = SDFile.GetSDData(fileName, DialogData.Unit);

        // When SetNew rejects the data, the message names both the rejected file and the model's
        // current file, and the tracked name is left unchanged.
        if (!DialogData.SetNew(newSdModel))
        {
            MessageBox.Show(string.Format(Properties.Resources.ErrorInvalidSDFile, fileName, DialogData.FileName), Properties.Resources.TitleSD, MessageBoxButton.OK,MessageBoxImage.Error);
            return;
        }

        // The accepted name is remembered so that ValidateFile does not reload the same file.
        _existingFileName = DialogData.FileName;
    }

    private void ValidateFile(object sender, RoutedEventArgs e)
    {
        var fileName = ((TextBox)sender).Text;

        // Leaving the box with the same text skips reloading, which keeps the current edits.
        if (fileName == _existingFileName)
            return;

        var newSdModel = SDFile.GetSDData(fileName, DialogData.Unit);

        // On failure the text box gets the last accepted name back, so it always shows the file
        // that is actually loaded.
        if (!DialogData.SetNew(newSdModel))
        {
            MessageBox.Show(string.Format(Properties.Resources.ErrorInvalidSDFile, fileName, DialogData.FileName), Properties.Resources.TitleSD, MessageBoxButton.OK, MessageBoxImage.Error);
            ((TextBox)sender).Text = _existingFileName;
            return;
        }

        _existingFileName = DialogData.FileName;
    }
}
