using System.Collections.ObjectModel;

namespace RoadSign
{
    /// <summary>
    /// The extended data written with the signs (IsVKZ) or with their fastenings: the additional
    /// properties of the catalogue, each with its chosen value.
    /// </summary>
    public class Extended_List
    {
        public RoadSignFile RoadSignFile { get; }
        public bool IsVKZ { get; }
        public string Header { get; }
        public ObservableCollection<Zusatzdateien> ExtendedList { get; }

        public Extended_List(RoadSignFile roadSignFile, bool isVKZ)
        {
            RoadSignFile = roadSignFile;
            IsVKZ = isVKZ;
            Header = isVKZ ? Properties.Resources.Erweiterte_Daten_Schilder : Properties.Resources.Erweiterte_Daten_Befestigung;
            ExtendedList = new ObservableCollection<Zusatzdateien>();
            roadSignFile.GetZusatzdateien(ExtendedList, roadSignFile.Zusatzdateien);
        }

        /// <summary>The chosen values become the saved optional property values.</summary>
        public void Save()
        {
            RoadSignFile.SetPropertieZusatzdateien(ExtendedList);
            Properties.Settings.Default.Save();
        }
    }
}
