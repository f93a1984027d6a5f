/*
 * A user control that shows a StoppingDistanceModel supplied as its data context. It lets the user
 * pick a file, type a file name or open the editing dialog. A file is read through ReadFromFile;
 * browsing reports failure in a message box, while typing silently reverts the text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SightDistances.Model;
using SightDistances.Properties;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Window = System.Windows.Window;

namespace SightDistances.UI;

/// <summary>
/// Interaktionslogik für StoppingDistanceControl.xaml
/// </summary>
public partial class StoppingDistanceControl
{
    public StoppingDistanceControl()
    {
        InitializeComponent();
    }

    public StoppingDistanceModel DialogData => (StoppingDistanceModel)DataContext;

    private void OpenFile(object sender, RoutedEventArgs e)
    {
        var fileName = Extensions.OpenDialog(DialogData.FileName);
        if (string.IsNullOrEmpty(fileName))
            return;
        // The placeholder text for no selection is treated like a cancelled dialog, and nothing is
        // read.
        if (fileName.Equals(Properties.Resources.TxtNoFileSelected))
            return;
        if (!DialogData.ReadFromFile(fileName))
        {
            MessageBox.Show(string.Format(Properties.Resources.ErrorStoppingDistanceFile, fileName, DialogData.FileName), Properties.Resources.TitleSD, MessageBoxButton.OK,MessageBoxImage.Error);
        }
    }

    private void ValidateFile(object sender, RoutedEventArgs e)
    {
        var textBox = (TextBox)sender;
        var fileName = textBox.Text;
        // An unchanged name triggers no reread.
        if (fileName == DialogData.FileName)
            return;
        if (!DialogData.ReadFromFile(fileName))
        {
            // A failed read puts back the stopping-distance file name stored in user settings, not
            // the name that was shown before.
            textBox.Text = User.Default.FileNameStoppingDistance;
        }
    }

    private void EditData(object sender, RoutedEventArgs e)
    {
        var dialog = new StoppingDistanceDialog();

        if (Application.ShowModalWindow((Window)dialog) != true)
            return;

        // The control takes the dialog's model only when the dialog was confirmed.
        DataContext = dialog.DialogData;
    }
}
