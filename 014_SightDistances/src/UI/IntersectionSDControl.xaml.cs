/*
 * Embeds the intersection sight-distance table in other views and works on whatever
 * IntersectionSDModel sits in its DataContext. A file can be picked, typed in, or edited in a
 * separate dialog. Replacing DataContext swaps the data for every binding inside the control.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using SightDistances.Model;
using SightDistances.Properties;
using System.Windows;
using System.Windows.Controls;

namespace SightDistances.UI
{
    /// <summary>
    /// Interaction logic for IntersectionSDControl.xaml
    /// </summary>
    public partial class IntersectionSDControl : UserControl
    {
        /// <summary>
        /// Does nothing except initializing the component.
        /// </summary>
        public IntersectionSDControl()
        {
            InitializeComponent();
        }

        public IntersectionSDModel DialogData => (IntersectionSDModel)DataContext;

        private void OpenFile(object sender, RoutedEventArgs e)
        {
            // A cancelled picker returns the current name, and the placeholder text is no file, so
            // neither case triggers a read.
            string file = Extensions.OpenDialog(DialogData.FileName);
            if (string.IsNullOrEmpty(file))
                return;
            if (file.Equals(SightDistances.Properties.Resources.TxtNoFileSelected))
                return;

            if (!DialogData.ReadFromFile(file))
                MessageBox.Show(string.Format(SightDistances.Properties.Resources.ErrorISDFile, file, DialogData.FileName), SightDistances.Properties.Resources.TitleSD, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void ValidateFile(object sender, RoutedEventArgs e)
        {
            var tb = (TextBox)sender;
            // If reading the typed path fails, the text box falls back to the file name kept in
            // the user settings, not to the model's current file.
            if (tb.Text == DialogData.FileName)
                return;

            if (!DialogData.ReadFromFile(tb.Text))
            {
                tb.Text = User.Default.FileNameIntersectionSD;
            }
        }
        /// <summary>
        /// The editor dialog builds its own new model, and this control adopts that model only
        /// when the editor was confirmed.
        /// </summary>
        private void EditData(object sender, RoutedEventArgs e)
        {
            var dlg = new IntersectionSDDialog();
            if (Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(dlg) != true)
                return;
            DataContext = dlg.DialogData;
        }
    }
}
