/*
 * Settings dialog over a SettingsModel supplied by the caller. Each reset handler asks for
 * confirmation and then copies default resource files via CopyDefaultResources. It stores the
 * returned paths in the user settings and replaces the affected models so the dialog shows the
 * defaults. Reset all also erases the saved form data of the band and triangle dialogs, so those
 * open with fresh values.
 */
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;
using SightDistances.Model;
using SightDistances.Properties;
using System.Windows;
using System.Windows.Input;

namespace SightDistances.UI
{
    /// <summary>
    /// Interaction logic for SettingsDialog.xaml
    /// </summary>
    public partial class SettingsDialog : AddinBaseDialog
    {
        public const string TxtFilter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";

        public static CommandBinding CancelBinding = new(ApplicationCommands.Stop, (sender, _) => ((SettingsDialog)sender).DialogResult = false);

        public SettingsDialog(SettingsModel dialogData) : base(AddinSightDistances.Instance)
        {

            InitializeComponent();

            // Set dialog data / model
            DataContext = dialogData;

            CommandBindings.Add(CancelBinding);
        }

        public SettingsModel DialogData => (SettingsModel)DataContext;

        private void WindowLoaded(object sender, RoutedEventArgs e) => Extensions.ResizeWindow((Window)sender);

        private void ResetIntersectionSDFile(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show(string.Format(SightDistances.Properties.Resources.MessageResetFiles, User.Default.FileNameIntersectionSD), SightDistances.Properties.Resources.TitleSD, MessageBoxButton.YesNo, MessageBoxImage.Question);
            // Any answer other than No goes ahead with the reset.
            if (result == MessageBoxResult.No)
                return;

            User.Default.FileNameIntersectionSD = SightDistances.Extensions.CopyDefaultResources(global::SightDistances.Properties.Settings.Default.FileNameIntersectionSD);
            // Assigning a new model to one property keeps the rest of the settings model as it is.
            DialogData.IntersectionSDModel = new();
        }
        private void ResetStoppingDistanceFile(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show(string.Format(SightDistances.Properties.Resources.MessageResetFiles, User.Default.FileNameStoppingDistance), SightDistances.Properties.Resources.TitleSD, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.No)
                return;

            User.Default.FileNameStoppingDistance = SightDistances.Extensions.CopyDefaultResources(global::SightDistances.Properties.Settings.Default.FileNameStoppingDistance);
            DialogData.StoppingDistanceModel = new();
        }

        private void ResetAll(object sender, RoutedEventArgs e)
        {
            // One confirmation lists all four files, separated by blank lines.
            var result = MessageBox.Show(string.Format(SightDistances.Properties.Resources.MessageResetFiles, string.Join("\n\n", User.Default.FileNameStoppingDistance, User.Default.FileNameIntersectionSD, User.Default.FileNameLayer, User.Default.FileNameStyle)), SightDistances.Properties.Resources.TitleSD, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.No)
                return;

            User.Default.FileNameStoppingDistance = SightDistances.Extensions.CopyDefaultResources(global::SightDistances.Properties.Settings.Default.FileNameStoppingDistance);
            User.Default.FileNameIntersectionSD = SightDistances.Extensions.CopyDefaultResources(global::SightDistances.Properties.Settings.Default.FileNameIntersectionSD);
            User.Default.FileNameLayer = SightDistances.Extensions.CopyDefaultResources(global::SightDistances.Properties.Settings.Default.FileNameLayer);
            User.Default.FileNameStyle = SightDistances.Extensions.CopyDefaultResources(global::SightDistances.Properties.Settings.Default.FileNameStyle);
            // After erasing, the next DeserializeFormData for these models finds no file and
            // returns new instances.
            SightDistances.UI.Extensions.EraseFormData<CreateBandsModel>();
            SightDistances.UI.Extensions.EraseFormData<CreateTrianglesModel>();
            // Unlike the single resets, the whole SettingsModel is replaced, so the instance
            // passed to the constructor is no longer the DataContext and callers must read
            // DialogData.
            DataContext = new SettingsModel();
        }
    }
}
