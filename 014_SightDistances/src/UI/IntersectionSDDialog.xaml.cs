/*
 * Editor for an intersection sight-distance table, bound to a new IntersectionSDModel created in
 * the constructor. The user loads a file, adds or deletes rows, and on OK the table is written
 * either to the same file or to one chosen in a save picker before base OnOk is called. Reset
 * rereads the current file and discards edits. Callers read DialogData after a confirmed close.
 */
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;
using SightDistances.Model;
using SightDistances.Properties;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SightDistances.UI
{
    /// <summary>
    /// Interaction logic for IntersectionSDDialog.xaml
    /// </summary>
    public partial class IntersectionSDDialog : AddinBaseDialog
    {
        /// <summary>
        /// Shared by all instances; it closes the dialog as cancelled and fits only this dialog
        /// type because of the cast.
        /// </summary>
        public static CommandBinding CancelBinding = new(ApplicationCommands.Stop, (sender, _) => ((IntersectionSDDialog)sender).DialogResult = false);

        public IntersectionSDDialog() : base(AddinSightDistances.Instance)
        {
            // Initialize dialog
            InitializeComponent();

            // Set dialog data / model
            DataContext = new IntersectionSDModel();

            CommandBindings.Add(CancelBinding);
        }

        public IntersectionSDModel DialogData => (IntersectionSDModel)DataContext;

        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            // Saving comes before base OnOk, so the overwrite prompt and any write error appear
            // while the dialog is still open.
            SaveFile(sender, e);

            base.OnOk(sender, e);
        }
        public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
        {
            base.OnCancel(sender, e);
        }

        private void SaveFile(object sender, RoutedEventArgs e)
        {
            // With the placeholder name there is no file to write, so OK proceeds without saving.
            if (DialogData.FileName.Equals(SightDistances.Properties.Resources.TxtNoFileSelected))
                return;

            // Yes overwrites the current file and No opens a save picker; a failed write is only
            // reported, and OK still continues afterwards.
            var result = MessageBox.Show(string.Format(SightDistances.Properties.Resources.MessageOverwriteFile, DialogData.FileName), SightDistances.Properties.Resources.TitleSD, MessageBoxButton.YesNo, MessageBoxImage.Error);
            switch (result)
            {
                case MessageBoxResult.Yes:
                    if (!DialogData.WriteFile(DialogData.FileName))
                        MessageBox.Show(string.Format(SightDistances.Properties.Resources.ErrorCannotWriteFile, DialogData.FileName), SightDistances.Properties.Resources.TitleSD, MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case MessageBoxResult.No:
                    SaveAsFile(sender, e);
                    break;
                case MessageBoxResult.Cancel:
                default:
                    break;
            }
        }

        private void SaveAsFile(object sender, RoutedEventArgs e)
        {
            if (DialogData.FileName == SightDistances.Properties.Resources.TxtNoFileSelected)
                return;

            // A cancelled picker returns the current name, which is not empty, so the table is
            // then written to the current file.
            string file = Extensions.SaveDialog(DialogData.FileName);
            if (!string.IsNullOrEmpty(file))
                if (!DialogData.WriteFile(file))
                    MessageBox.Show(string.Format(SightDistances.Properties.Resources.ErrorCannotWriteFile, file), SightDistances.Properties.Resources.TitleSD, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void Reset(object sender, RoutedEventArgs e)
        {
            DialogData.ReadFromFile(DialogData.FileName);
        }

        private void DeleteRow(object sender, RoutedEventArgs e)
        {
            // Runs backwards because removing a row also drops it from SelectedItems; a forward
            // loop would skip entries as indices shift.
            for (int ix = ListVisiblitySettings.SelectedItems.Count - 1; ix >= 0; ix--)
                DialogData.IntersectionSDRows.Remove((IntersectionSDRow)ListVisiblitySettings.SelectedItems[ix]);
        }

        private void AddRow(object sender, RoutedEventArgs e)
        {
            // New rows start with an empty name and zero and go to the top of the list.
            var value = new IntersectionSDRow(string.Empty, 0);
            DialogData.IntersectionSDRows.Insert(0, value);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e) => Extensions.ResizeWindow(this);

        private void OpenFile(object sender, RoutedEventArgs e)
        {
            string file = Extensions.OpenDialog(DialogData.FileName);
            if (string.IsNullOrWhiteSpace(file))
                return;

            if (!DialogData.ReadFromFile(file))
            {
                MessageBox.Show(string.Format(SightDistances.Properties.Resources.ErrorISDFile, file, DialogData.FileName), SightDistances.Properties.Resources.TitleSD, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        private void ValidateFile(object sender, RoutedEventArgs e)
        {
            var file = ((TextBox)sender).Text;
            // Compares with the file name in the user settings rather than the model's; a failed
            // read calls ResetFile on the model.
            if (file == User.Default.FileNameIntersectionSD)
                return;

            if (!DialogData.ReadFromFile(file))
            {
                DialogData.ResetFile();
            }
        }
    }
}
