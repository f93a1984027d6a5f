/*
 * Code-behind for the main dialog, which edits a Settings object shared with the caller. The two
 * browse handlers let the user pick the OKSTRA XML path and the HTML list path through save
 * dialogs seeded from the current values. OnOk stores the selected state in the user settings
 * before the dialog closes.
 */
using AutoCAD.Extensions.UI.Dialogs;
using OkstraGrunderwerb.Data;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;

namespace OkstraGrunderwerb.UI
{
    /// <summary>
    /// Interaktionslogik für GrunderwerbMainDialog.xaml
    /// </summary>
    public partial class GrunderwerbMainDialog : AddinBaseDialog
    {
        /// <summary>
        /// Same instance as the DataContext and the caller's object, so paths chosen here reach the
        /// command that opened the dialog.
        /// </summary>
        private Settings _Settings = null;

        public GrunderwerbMainDialog(Settings settings)
            : base(OkstraGrunderwerbAddin.Instance)
        {
            this.InitializeComponent();
            this.DataContext = settings;
            _Settings = settings;


        }





        /// <summary>
        /// UI Eingabe für die Fachdateien.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BrowseOKSTRAFile(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog();
            dialog.Title = ("Exportieren nach...");
            dialog.Filter = ("*.xml|*.xml");
            // Only the bare name is preset; the folder goes to InitialDirectory, and only when
            // that folder exists.
            dialog.FileName = Path.GetFileNameWithoutExtension(_Settings.ExportPath);

            if (Directory.Exists(Path.GetDirectoryName(_Settings.ExportPath)))
            {
                dialog.InitialDirectory = Path.GetDirectoryName(_Settings.ExportPath);
            }

            //returns true when pressed OK button
            var okPressed = dialog.ShowDialog();

            // ShowDialog returns a nullable bool; only true replaces the stored path, so closing
            // the dialog any other way keeps the old value.
            if (okPressed == true)
            {
                _Settings.ExportPath = dialog.FileName;
            }
        }

        /// <summary>
        /// UI Eingabe für die Datei (Html) der Grunderwerbsverzeichnis.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BrowseGEWFile(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog();
            dialog.Title = ("Exportieren nach...");
            dialog.Filter = ("HTML|*.html;");
            dialog.FileName = Path.GetFileNameWithoutExtension(_Settings.ExportPathList);

            if (Directory.Exists(Path.GetDirectoryName(_Settings.ExportPathList)))
            {
                dialog.InitialDirectory = Path.GetDirectoryName(_Settings.ExportPathList);
            }
            //returns true when pressed OK button
            var okPressed = dialog.ShowDialog();

            if (okPressed == true)
            {
                _Settings.ExportPathList = dialog.FileName;
            }
        }

        /// <summary>
        /// Only the selected state is saved between sessions; the other fields of Settings are not
        /// written here, and the save happens before base.OnOk.
        /// </summary>
        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            //Save Setting
            Properties.Settings.Default.States = _Settings.SelectedState.ToString();
            Properties.Settings.Default.Save();

            base.OnOk(sender, e);
        }


    }
}
