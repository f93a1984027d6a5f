/*
 * A modal dialog that edits a RoadSignFile passed in as its data context and opens further modal
 * editors for pictograms, extended data, text data and additional-file properties on that same
 * object. The constructor caches the data context in TrafficSignFile, so every button handler and
 * child dialog works on one shared instance. OnOk writes the road sign directory, resource
 * directory and country into the application settings and saves them before closing, while the
 * Stop command closes with DialogResult false. Picking a new resource directory clears the STL
 * settings and rebuilds the data when the folder has subfolders.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using AutoCAD.Extensions.UI.Dialogs;

namespace RoadSign
{
    public partial class EditRoadSignFile : AddinBaseDialog
    {
        /// <summary>
        /// The same object as DataContext, so child dialogs that receive it change the data this
        /// dialog later saves from.
        /// </summary>
        private RoadSignFile TrafficSignFile;
        public EditRoadSignFile(RoadSignFile dataContext) : base(RoadSign.Instance!)
        {
            InitializeComponent();

            Loaded += (_, __) => System.Windows.Window.GetWindow(this);
            DataContext = dataContext;
            // Must follow the DataContext assignment, because GetDialogData only casts DataContext
            // and would yield null before it.
            TrafficSignFile = this.GetDialogData;
            CommandBindings.Add(CancelBinding);
        }
        public RoadSignFile GetDialogData
        {
            get
            {
                return (RoadSignFile)DataContext;
            }
        }

        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            // Save new data
            Properties.Settings.Default.RoadSignDirectory = TrafficSignFile.RoadSignDirectory;
            Properties.Settings.Default.Resourcenverzeichnis = TrafficSignFile.ResourcenDirectory;
            Properties.Settings.Default.Country = TrafficSignFile.Country;
            // Settings are written only here, and OnCancel restores none of the values that child
            // dialogs changed on TrafficSignFile.
            Properties.Settings.Default.Save();

            base.OnOk(sender, e);
        }

        public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
        {
            base.OnCancel(sender, e);
        }

        #region __________UI_________________________________________

        /// <summary>
        /// Static and shared by all instances; the handler casts sender to EditRoadSignFile, so it
        /// only fits dialogs of this type.
        /// </summary>
        public static CommandBinding CancelBinding = new CommandBinding(ApplicationCommands.Stop, (sender, _) => ((EditRoadSignFile)sender).DialogResult = false);

        public void btnchange_RoadSigndatei(object sender, RoutedEventArgs e)
        {
            Application.ShowModalWindow(new EditPictogramFile(TrafficSignFile));
        }

        public void btnchange_ExtendedData(object sender, RoutedEventArgs e)
        {
            // Edit extended data
            Application.ShowModalWindow(new ExtendedDataDialog_Befestigung(new Extended_List(TrafficSignFile, false)));
        }
        public void btnchange_TextData(object sender, RoutedEventArgs e)
        {
            // Edit text data
            Application.ShowModalWindow(new TextDataDialog(new Text_List(TrafficSignFile.ListZusatzdateien, TrafficSignFile)));
        }

        public void btnchange_ExtendedData_VKZ(object sender, RoutedEventArgs e)
        {
            // Edit extended data
            Application.ShowModalWindow(new ExtendedDataDialog_VKZ(new Extended_List(TrafficSignFile, true)));
        }

        public void btnchange_Zusatzdatei(object sender, RoutedEventArgs e)
        {
            TrafficSignFile.DialogHeaderBeschreibung = Properties.Resources.Zusatzeigenschaftenaendern;
            Application.ShowModalWindow(new EditFileData(TrafficSignFile, "Zusatzdateien.txt", "Additionalfiles.txt", 1));
        }


        public void btnchange_Eigenschaft(object sender, RoutedEventArgs e)
        {
            foreach (Zusatzdateien item in TrafficSignFile.ListZusatzdateien)
            {
                // Matches by substring of the sender's text, so every item whose Name appears
                // there opens its own dialog in turn, one after another.
                if (sender.ToString().Contains(item.Name))
                {
                    TrafficSignFile.DialogHeaderBeschreibung = item.Dateiname;

                    Application.ShowModalWindow(new EditFileData(TrafficSignFile, item.Dateiname, "", 0));
                }
            }
        }

        public void btnChange_CountryPart(object sender, RoutedEventArgs e)
        {
            // new country setting, create new paths and lists
            if (!TrafficSignFile.NoChange)
            {
                // Runs only once NoChange is false, which btnOpenResourcesDirectory sets after
                // rebuilding the data.
                TrafficSignFile.CreateNewCountryPart();
            }
        }


        public void btnOpenResourcesDirectory(object sender, RoutedEventArgs e)
        {
            string NeuPfadResources = OpenDiectoryDialog(TrafficSignFile.ResourcenDirectory);

            // A null, empty or unchanged path leaves everything as it was; a cancelled folder
            // dialog returns the current path and so ends here as unchanged.
            if (NeuPfadResources != null && NeuPfadResources.Length > 0 && NeuPfadResources.Equals(TrafficSignFile.ResourcenDirectory) == false)
            {
                // Settings STL leeren
                RoadSignFile.SetSettingsSTLEmpty();

                TrafficSignFile.ResourcenDirectory = NeuPfadResources;

                DirectoryInfo d1 = new DirectoryInfo(NeuPfadResources);

                // An empty folder is still stored as ResourcenDirectory, but only a folder with at
                // least one subfolder triggers MakeNewData and clears NoChange.
                if (d1.GetDirectories("*").Length > 0)
                {
                    TrafficSignFile.MakeNewData(false, false);
                    TrafficSignFile.NoChange = false;
                }
            }
        }
        public string OpenDiectoryDialog(string test)
        {
            // Folder selection dialog

            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = Properties.Resources.SelectVerzeichnis;
            dialog.SelectedPath = test;

            // Compares the name of the DialogResult in upper case with "OK", so only the OK button
            // accepts the chosen path.
            if (dialog.ShowDialog().ToString().ToUpper().Equals("OK"))
            {
                string retvalue = dialog.SelectedPath;
             
                // Creates the chosen folder when it is missing, so on OK the caller always gets a
                // path that exists.
                if (!Directory.Exists(retvalue))
                {
               Directory.CreateDirectory(retvalue);
                }
                return retvalue;
            }
            else
                return test;
        }
        #endregion _____________Event__________




        /// <summary>
        /// Recursively recreates dirCopySource as a folder inside dirCopyTarget, named after its
        /// last path segment. Example: source C:\a\b and target C:\x give C:\x\b, and a subfolder
        /// C:\a\b\c is copied to C:\x\b\c. Substring keeps the leading backslash, so a target
        /// ending in a backslash would produce a doubled one.
        /// </summary>
        private void CopyDirectoryWithIncludedFiles(string dirCopySource, string dirCopyTarget)
        {
            // Copy all folders in folder
            string[] SubDirectories_Row = Directory.GetDirectories(dirCopySource);

            StringBuilder SubDirectories_Target = new StringBuilder();

            SubDirectories_Target.Append(dirCopyTarget);
            SubDirectories_Target.Append(dirCopySource.Substring(dirCopySource.LastIndexOf("\\")));

            if (!Directory.Exists(SubDirectories_Target.ToString()))
            {
                Directory.CreateDirectory(SubDirectories_Target.ToString());
            }

            foreach (string retSubDirectories_Row in SubDirectories_Row)
            {
                string _retSubDirectories_Row = retSubDirectories_Row;

                // Drops a trailing backslash so that LastIndexOf in the recursive call finds the
                // folder name rather than the final character.
                if (_retSubDirectories_Row.LastIndexOf("\\") == (_retSubDirectories_Row.Length - 1))
                {
                    _retSubDirectories_Row = _retSubDirectories_Row.Substring(0, _retSubDirectories_Row.Length - 1);
                }

                CopyDirectoryWithIncludedFiles(_retSubDirectories_Row, SubDirectories_Target.ToString());
            }

            // Copy all files in folder
            string[] Files_Row = Directory.GetFiles(dirCopySource);

            foreach (string retFiles_row in Files_Row)
            {
                StringBuilder destFile = new StringBuilder();

                destFile.Append(SubDirectories_Target);
                // Appending the StringBuilder adds its current text, the target folder, followed
                // by the file name with its leading backslash.
                destFile.Append(retFiles_row.Substring(retFiles_row.LastIndexOf("\\")));

                // The true flag overwrites files that already exist at the destination.
                File.Copy(retFiles_row, destFile.ToString(), true);
            }
        }

    }



}
