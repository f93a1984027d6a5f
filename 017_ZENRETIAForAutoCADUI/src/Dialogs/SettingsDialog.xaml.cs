/*
 * Edits the settings through a SettingsViewModel. The password is copied by hand between the view
 * model and the PasswordBox, on opening and before saving.
 */
using System.Windows;
using ZENRETIA.ForAutoCAD.UI.ViewModels;

namespace ZENRETIA.ForAutoCAD.UI.Dialogs
{
    /// <summary>
    /// The settings of the mapping file and the BIM service; OK saves them, Cancel reloads the saved ones.
    /// </summary>
    public partial class SettingsDialog : Window
    {
        private readonly ZenretiaAddin _addin;
        private readonly SettingsViewModel _viewModel = new();

        public SettingsDialog(ZenretiaAddin addin)
        {
            _addin = addin;
            // This is added before InitializeComponent so the XAML can find the converter while it
            // loads.
            Resources.Add("InverseBoolean", new JalveTo.WPF.Converters.InverseBooleanConverter());
            InitializeComponent();
            DataContext = _viewModel;
            PasswordBox.Password = _viewModel.Password;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // The password is copied before Save, or the old password would be stored.
            _viewModel.Password = PasswordBox.Password;
            _viewModel.Save();
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Reloading drops unsaved edits from the view model.
            _viewModel.Reload();
            DialogResult = false;
        }

        private void Help_Click(object sender, RoutedEventArgs e) => _addin.ShowHelp();
    }
}
