/*
 * A modal editor for a stopping-distance table held in a new StoppingDistanceModel. Its rows are
 * grouped by category in the list view. Rows can be added, deleted, reloaded from the current file
 * or replaced by opening another file. A successful open also stores the file name in user
 * settings. Confirming the dialog first runs the save prompt, which can overwrite the file, save
 * to a new name or skip saving.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AutoCAD.Extensions.UI.Dialogs;
using SightDistances.Model;
using SightDistances.Properties;
using Window = System.Windows.Window;

namespace SightDistances.UI;

/// <summary>
/// Interaktionslogik für StoppingDistanceDialog.xaml
/// </summary>
public partial class StoppingDistanceDialog
{
    /// <summary>
    /// A shared static binding that closes any dialog it is attached to with a false DialogResult
    /// when the Stop command runs. The constructor registers it.
    /// </summary>
    public static CommandBinding CancelBinding = new (ApplicationCommands.Stop,
        (sender, _) => ((Window)sender).DialogResult = false);

    public StoppingDistanceModel DialogData => (StoppingDistanceModel)DataContext;

    public StoppingDistanceDialog()
        : base(AddinSightDistances.Instance)
    {
        InitializeComponent();
        // The model must exist before grouping, because CreateGroupViewForSightDistances reads
        // DialogData.Rows.
        DataContext = new StoppingDistanceModel();
        CreateGroupViewForSightDistances();
        CommandBindings.Add(CancelBinding);
    }

    public override void OnOk(object sender, ExecutedRoutedEventArgs e)
    {
        // The dialog closes after the save prompt whatever the user chooses, including Cancel.
        SaveFile(sender, e);
        base.OnOk(sender, e);
    }

    public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
    {
        base.OnCancel(sender, e);
    }

    private void CreateGroupViewForSightDistances()
    {
        // Grouping is set up only when there are rows. A model that starts empty gets no group
        // description until a later read or reset calls this method again.
        if (DialogData.Rows is { Count: > 0 })
        {
            var groupedRows = (CollectionView)CollectionViewSource.GetDefaultView(DialogData.Rows);
            var groupDescription = new PropertyGroupDescription(nameof(StoppingDistanceRow.Category));
            groupedRows.GroupDescriptions.Add(groupDescription);
        }
    }

    private void OpenFile(object sender, RoutedEventArgs e)
    {
        var fileName = Extensions.OpenDialog(DialogData.FileName);
        if (string.IsNullOrWhiteSpace(fileName))
            return;
        if (DialogData.ReadFromFile(fileName))
        {
            // Only a successful read is persisted to user settings, so the next session starts
            // from a file that could be read.
            User.Default.FileNameStoppingDistance = fileName;
            User.Default.Save();
            // The default view is fetched again after reading, so the rows now present get grouped
            // by category.
            CreateGroupViewForSightDistances();
            return;
        }
        MessageBox.Show(string.Format(Properties.Resources.ErrorStoppingDistanceFile, fileName, DialogData.FileName), Properties.Resources.TitleSD, MessageBoxButton.OK, MessageBoxImage.Error);
    }

    private void AddRow(object sender, RoutedEventArgs e)
    {
        // A new row starts with an empty category and zero values, and it is inserted at the top
        // so it is visible at once.
        var newRow = new StoppingDistanceRow(string.Empty, 0d, 0d, 0d);
        DialogData.Rows.Insert(0, newRow);
    }

    private void DeleteRow(object sender, RoutedEventArgs e)
    {
        var selectedRows = ListStoppingDistances.SelectedItems;
        // Iterating backwards keeps indices valid while removed rows leave SelectedItems.
        for (var i = selectedRows.Count - 1; i >= 0; i--)
            DialogData.Rows.Remove((StoppingDistanceRow)selectedRows[i]!);
    }
        
    private void Reset(object sender, RoutedEventArgs e)
    {
        // Rereading the current file discards unsaved row edits. The read's result is not checked.
        DialogData.ReadFromFile(DialogData.FileName);
        CreateGroupViewForSightDistances();
    }

    private void SaveFile(object sender, RoutedEventArgs e)
    {
        // With the placeholder instead of a real file name there is no target, so saving is
        // skipped without a prompt.
        if (DialogData.FileName == Properties.Resources.TxtNoFileSelected)
            return;

        var result = MessageBox.Show(string.Format(Properties.Resources.MessageOverwriteFile, DialogData.FileName), Properties.Resources.TitleSD,
            MessageBoxButton.YesNoCancel, MessageBoxImage.Error);
        // Yes overwrites the current file, No goes to the save-as flow, and Cancel or closing the
        // box writes nothing.
        switch (result)
        {
            case MessageBoxResult.Yes:
                if (!DialogData.WriteFile(DialogData.FileName))
                    MessageBox.Show(string.Format(Properties.Resources.ErrorCannotWriteFile, DialogData.FileName), Properties.Resources.TitleSD, MessageBoxButton.OK, MessageBoxImage.Error);
                break;
            case MessageBoxResult.No:
                SaveAsFile(sender, e);
                break;
        }
    }

    private void SaveAsFile(object sender, RoutedEventArgs e)
    {
        if (DialogData.FileName == Properties.Resources.TxtNoFileSelected)
            return;

        // An empty result from the save dialog means no file was chosen, and nothing is written.
        var newFileName = Extensions.SaveDialog(DialogData.FileName);
        if (!string.IsNullOrEmpty(newFileName))
            if (!DialogData.WriteFile(newFileName))
                MessageBox.Show(string.Format(Properties.Resources.ErrorCannotWriteFile, newFileName), Properties.Resources.TitleSD, MessageBoxButton.OK, MessageBoxImage.Error);
    }

    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
        ((Window)sender).ResizeWindow();
    }

    private void ValidateFile(object sender, RoutedEventArgs e)
    {
        var fileName = ((TextBox)sender).Text;

        // An unchanged text means there is nothing to read, so edited rows are kept.
        if (fileName == DialogData.FileName)
            return;

        // A name that cannot be read makes the model reset its file state instead of keeping the
        // typed text.
        if (!DialogData.ReadFromFile(fileName))
            DialogData.ResetFile();
    }
}
