/*
 * Runs the triangle-creation dialog on a CreateTrianglesModel. The model is restored from the last
 * saved form data and then refreshed from the drawing. It is written back to the form data file on
 * both OK and cancel, so the next opening starts from the same entries. Click and validation
 * handlers keep the intersection sight-distance file name in step with the file actually loaded,
 * and switch off options whose preconditions are unmet. NoSizeDecorator lets a text box or combo
 * box lay out without asking its container for any size beyond a fixed minimum width.
 */
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;
using SightDistances.Model;
using SightDistances.Properties;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SightDistances.UI
{
    /// <summary>
    /// Reports a desired size of zero so the wrapped control never widens its parent; the child
    /// then takes whatever room the parent arranges for it.
    /// </summary>
    public class NoSizeDecorator : Decorator
    {
        protected override Size MeasureOverride(Size constraint)
        {
            // Measure the child without any available space
            Child.Measure(new Size(0, 0));

            // The minimum widths (100 for a text box, 150 for a combo box) are set again on every
            // measure pass, and any other child type gets none.
            if (Child is TextBox txtBox)
            {
                txtBox.MinWidth = 100;
            }
            if (Child is ComboBox cmbBox)
            {
                cmbBox.MinWidth = 150;
            }

            // Return the size that the parent should assume our content takes.
            return new Size(0, 0);
        }
    }

    /// <summary>
    /// Interaction logic for CreateTrianglesDialog.xaml
    /// </summary>
    public partial class CreateTrianglesDialog : AddinBaseDialog
    {
        /// <summary>
        /// Static, so one binding is shared by every dialog instance. The handler casts sender to
        /// this dialog type, so it only fits CreateTrianglesDialog. Setting DialogResult to false
        /// closes the modal window as cancelled.
        /// </summary>
        public static CommandBinding CancelBinding = new(ApplicationCommands.Stop, (sender, _) => ((CreateTrianglesDialog)sender).DialogResult = false);

        public CreateTrianglesModel DialogData => (CreateTrianglesModel)DataContext;

        public CreateTrianglesDialog() : base(AddinSightDistances.Instance)
        {
            InitializeComponent();

            // Set dialog data / model
            DataContext = Extensions.DeserializeFormData<CreateTrianglesModel>();

            // Runs after deserialization so values tied to the current drawing replace stale ones
            // from the saved form data.
            DialogData.ResetValuesFromDrawing();
            CommandBindings.Add(CancelBinding);
        }

        public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
        {
            // Saving on cancel as well keeps the user's entries for the next opening.
            Extensions.SerializeFormData(DialogData);
            base.OnCancel(sender, e);
        }

        public override void CanOk(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            // OK becomes possible only when both alignments are picked and differ. For example,
            // choosing the same alignment twice leaves CanExecute false.
            if (!DialogData.MainAlignmentId.IsNull)
                if (!DialogData.SecondaryAlignmentId.IsNull)
                    if (DialogData.MainAlignmentId != DialogData.SecondaryAlignmentId)
                        e.CanExecute = true;
        }

        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            Extensions.SerializeFormData(DialogData);
            base.OnOk(sender, e);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e) => Extensions.ResizeWindow((Window)sender);

        private void OpenIntersectionSDFile(object sender, RoutedEventArgs e)
        {
            // OpenDialog returns the passed name unchanged when the picker is cancelled. The
            // placeholder resource text is not a real file. In both cases no read is attempted.
            string file = Extensions.OpenDialog(DialogData.FileNameIntersectionSD);
            if (string.IsNullOrEmpty(file))
                return;
            if (file.Equals(SightDistances.Properties.Resources.TxtNoFileSelected))
                return;

            // On a failed read the message shows the attempted file and the model's current file
            // name, and the bound name stays as it was.
            if (!DialogData.IntersectionSDModel.ReadFromFile(file))
            {
                MessageBox.Show(string.Format(SightDistances.Properties.Resources.ErrorISDFile, file, DialogData.IntersectionSDModel.FileName), SightDistances.Properties.Resources.TitleSD, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Copies the model's name back so the field shows the file actually loaded.
            DialogData.FileNameIntersectionSD = DialogData.IntersectionSDModel.FileName;
        }

        private void ValidateIntersectionSDFile(object sender, RoutedEventArgs e)
        {
            // Nothing to do when the typed name already matches the loaded file; if reading the
            // typed name fails, the field reverts to the model's current file name.
            if (DialogData.FileNameIntersectionSD == DialogData.IntersectionSDModel.FileName)
                return;

            if (!DialogData.IntersectionSDModel.ReadFromFile(DialogData.FileNameIntersectionSD))
            {
                DialogData.FileNameIntersectionSD = DialogData.IntersectionSDModel.FileName;
            }
        }

        private void ValidateStation(object sender, RoutedEventArgs e)
        {
            // Station mode needs a secondary alignment; without one the option is switched back
            // off after the error.
            if (DialogData.SecondaryAlignmentId.IsNull)
            {
                MessageBox.Show(SightDistances.Properties.Resources.ErrorStationSelection, SightDistances.Properties.Resources.TitleSD, MessageBoxButton.OK, MessageBoxImage.Error);
                DialogData.IsAtStation = false;
            }
        }

        private void ValidateStreetCategory(object sender, RoutedEventArgs e)
        {
            // When no speed categories are available, no street category can be chosen, so manual
            // ISD entry is forced on.
            if (DialogData.ListSpeedCategories != null && DialogData.ListSpeedCategories.Count > 0)
                return;

            MessageBox.Show(SightDistances.Properties.Resources.ErrorStreetCategorySelection, SightDistances.Properties.Resources.TitleSD, MessageBoxButton.OK, MessageBoxImage.Error);
            DialogData.IsManualISD = true;
        }
    }
}
