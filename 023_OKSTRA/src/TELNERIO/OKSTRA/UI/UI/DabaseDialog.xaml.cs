/*
 * Code-behind for a settings dialog whose controls bind to a DataBaseModel set as the DataContext.
 * Button handlers change that same model directly. They pick the database folder, tick or untick
 * every entry of one of four mapping lists, or start a reset or update of the database. Confirming
 * the dialog saves the model's settings before the base dialog closes.
 */
using AutoCAD.Extensions.UI.Dialogs;
using OKSTRA.Model.SettingsDataBase;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;

namespace TELNERIO.OKSTRA.UI.UI
{
    /// <summary>
    /// Interaction logic for DabaseDialog.xaml
    /// </summary>
    public partial class DabaseDialog : AddinBaseDialog
    {
        /// <summary>
        /// The same object as the DataContext, so the handlers below edit the instance the controls
        /// are bound to.
        /// </summary>
        DataBaseModel _model;
        /// <summary>
        /// Passes the add-in instance to the base dialog, so OkstraAddin must already have been
        /// constructed.
        /// </summary>
        public DabaseDialog(DataBaseModel dataBaseModel) : base(OkstraAddin.Instance)
        {
            _model = dataBaseModel;
            InitializeComponent();
            DataContext = dataBaseModel;
        }
        void Select_DBFolder(object sender, RoutedEventArgs e)
        {
            using var dialog = new FolderBrowserDialog
            {
                Description = "Please select a folder.",
                ShowNewFolderButton = true
            };

            // DBdirectory changes only when the user presses OK and the chosen path is not blank.
            // Cancel or an empty path leaves the previous folder unchanged.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && !string.IsNullOrWhiteSpace(dialog.SelectedPath))
                _model.DBdirectory = dialog.SelectedPath;
        }
        void CheckAllPoints(object sender, RoutedEventArgs e)
        {
            // Sets the flag on each entry; an empty list makes this a no-op. The other seven
            // handlers follow the same pattern for their own list and value.
            foreach (var point in _model.MappingPoints) point.IsChecked = true;
        }
        void UnCheckAllPoints(object sender, RoutedEventArgs e)
        {
            foreach (var point in _model.MappingPoints) point.IsChecked = false;
        }
        void CheckAllLines(object sender, RoutedEventArgs e)
        {
            foreach (var point in _model.MappingLines) point.IsChecked = true;
        }
        void UnCheckAllLines(object sender, RoutedEventArgs e)
        {
            foreach (var point in _model.MappingLines) point.IsChecked = false;
        }
        void CheckAllHatches(object sender, RoutedEventArgs e)
        {
            foreach (var point in _model.MappingHatches) point.IsChecked = true;
        }
        void UnCheckAllHatches(object sender, RoutedEventArgs e)
        {
            foreach (var point in _model.MappingHatches) point.IsChecked = false;
        }
        void CheckAllText(object sender, RoutedEventArgs e)
        {
            foreach (var point in _model.MappingText) point.IsChecked = true;
        }
        void UnCheckAllText(object sender, RoutedEventArgs e)
        {
            foreach (var point in _model.MappingText) point.IsChecked = false;
        }
        /// <summary>
        /// Saves the settings, then closes the dialog as OK.
        /// </summary>
        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            // Saving comes first. If SaveSettings throws, base.OnOk is never reached and the
            // dialog stays open.
            _model.SaveSettings();
            base.OnOk(sender, e);
        }
        void Reset_DBFolder(object sender, RoutedEventArgs e)
        {
            // Reset and update share one model method and differ only in the DBCreatorType value
            // passed.
            _model.ResetAndUpdateDadaBase(DBCreatorType.Reset);
        }
        void Update_DBFolder(object sender, RoutedEventArgs e)
        {
            _model.ResetAndUpdateDadaBase(DBCreatorType.Update);
        }
    }
}
