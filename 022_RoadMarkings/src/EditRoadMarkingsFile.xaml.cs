using System.IO;
using System.Windows;
using System.Windows.Input;
using AutoCAD.Extensions.UI.Dialogs;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace RoadMarkings
{
    /// <summary>
    /// Settings dialog (Einstellungen): resource directory and country part, the pictogram catalogue (rebuilt from the
    /// catalogue's DWG files) and the editors of the material, line type, cross marking and additional-property files.
    /// </summary>
    public partial class EditRoadMarkingsFile : AddinBaseDialog
    {
        private readonly RoadMarkingsFile RoadMarkingsFile;

        public static CommandBinding CancelBinding = new CommandBinding(ApplicationCommands.Stop, (sender, _) => ((EditRoadMarkingsFile)sender).DialogResult = false);

        public EditRoadMarkingsFile(RoadMarkingsFile dataContext) : base(RoadMarkings.Instance)
        {
            InitializeComponent();
            DataContext = dataContext;
            RoadMarkingsFile = dataContext;
            CommandBindings.Add(CancelBinding);
        }

        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            Properties.Settings.Default.RoadMarkingsDirectory = RoadMarkingsFile.RoadMarkingsDirectory;
            Properties.Settings.Default.Resourcenverzeichnis = RoadMarkingsFile.ResourcenDirectory;
            Properties.Settings.Default.Save();
            base.OnOk(sender, e);
        }

        /// <summary>Rebuilds the catalogue from the DWG folder and writes it as the new catalogue file.</summary>
        public void btnchange_DataFromDWG(object sender, RoutedEventArgs e)
        {
            RoadMarkingsFile.CreateDataFromDWG();
            File.Delete(RoadMarkingsFile.RoadMarkingsdatei);
            RoadMarkingsFile.Write();
        }

        public void btnchange_Material(object sender, RoutedEventArgs e) => Application.ShowModalWindow(new EditFileData(RoadMarkingsFile, RoadMarkingsFile.Oberflaechedatei));

        public void btnchange_Leitlinien(object sender, RoutedEventArgs e) => Application.ShowModalWindow(new EditFileData(RoadMarkingsFile, RoadMarkingsFile.Liniendatei, 1));

        public void btnchange_Quermarkierungen(object sender, RoutedEventArgs e) => Application.ShowModalWindow(new EditFileData(RoadMarkingsFile, RoadMarkingsFile.Quermarkierungsdatei, 6));

        public void btnchange_Zusatzdateien(object sender, RoutedEventArgs e) => Application.ShowModalWindow(new EditFileData(RoadMarkingsFile, RoadMarkingsFile.Zusatzdateien, 1));
    }
}
