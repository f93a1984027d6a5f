/*
 * Builds an editable list of five attribute rows and moves their values to and from
 * Properties.Settings.Default. Each row ties an InternalName key to three settings: a label, a
 * _Draw flag and a _Count integer. It also carries a DescriptionName taken from PartsList_Data.
 * The expected order is SetSettingsStart to fill empty labels, then GetTextDefinitionList to read
 * rows, then SetSettings to write edited rows back by key. Rows and settings are not linked while
 * editing: changing a row touches no setting until SetSettings runs, and changing a setting does
 * not update rows already built.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RoadSign
{
    /// <summary>
    /// Each instance is both a row and the factory for rows. The instance the caller builds holds
    /// the shared references, and GetTextDefinitionList returns new instances rather than including
    /// itself.
    /// </summary>
    public class STLDefinition_Befestigung : INotifyPropertyChanged
    {
        /// <summary>
        /// Kept only to be handed to each row created by GetTextDefinitionList; no code in this
        /// class reads it otherwise.
        /// </summary>
        private RoadSignFile RoadSignFile;
        /// <summary>
        /// Source of the default labels and of each row's DescriptionName. GetTextDefinitionList
        /// and SetSettingsStart dereference it without a null check, so it must be set.
        /// </summary>
        private PartsList_Data PartsList_Data;
        private bool _Drawing;
        public STLDefinition_Befestigung(RoadSignFile roadsignfile,PartsList_Data partsList_Data ) 
        { 
            RoadSignFile = roadsignfile;
            PartsList_Data = partsList_Data;
        }
        /// <summary>
        /// Filled from PartsList_Data when the row is built and never written back by SetSettings,
        /// so edits to it are lost.
        /// </summary>
        public string DescriptionName { get; set; }
        /// <summary>
        /// The only property that raises PropertyChanged; the other properties change silently. The
        /// equality check means assigning the current value raises nothing, for example setting
        /// false on a new row whose field already defaults to false.
        /// </summary>
        public bool Drawing
        {
            get { return _Drawing; }
            set
            {
                if (value != _Drawing)
                {
                    _Drawing = value;
                    // Passing an explicit empty string overrides CallerMemberName, so listeners
                    // get an empty property name rather than "Drawing".
                    OnPropertyChanged("");
                }
            }
        }
        /// <summary>
        /// Key that SetSettings matches with an exact, case-sensitive switch. It must equal one of
        /// the literals set in GetTextDefinitionList, or the row is not saved.
        /// </summary>
        public string InternalName { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// SetSettings saves this whatever IsDecimalPlace says. IsDecimalPlace itself is never
        /// stored and is reset from the literals below each time rows are built.
        /// </summary>
        public int DecimalPlace { get; set; }
        public bool IsDecimalPlace { get;set; }
        public event PropertyChangedEventHandler? PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public List<STLDefinition_Befestigung> GetTextDefinitionList()
        {
            // Entries come back in a fixed order. Each is new and shares this instance's
            // PartsList_Data. DescriptionName comes from PartsList_Data, while DisplayName,
            // Drawing and DecimalPlace come from the user settings.
            List <STLDefinition_Befestigung> list = new List<STLDefinition_Befestigung>();

            // Drawing is assigned before the row is returned, so no handler can be attached yet
            // and no listener sees this initial value.
            STLDefinition_Befestigung stl = new STLDefinition_Befestigung(RoadSignFile, PartsList_Data);
            stl.DisplayName = Properties.Settings.Default.Attribut_Name;
            stl.InternalName = "Name";
            stl.Drawing = Properties.Settings.Default.Attribut_Name_Draw;
            stl.DescriptionName = PartsList_Data.Attribut_Name;
            stl.DecimalPlace = Properties.Settings.Default.Attribut_Name_Count;
            stl.IsDecimalPlace = false;
            list.Add(stl);

            stl = new STLDefinition_Befestigung(RoadSignFile, PartsList_Data);
            stl.DisplayName = Properties.Settings.Default.Attribut_Pfostenanzahl;
            stl.InternalName = "Pfostenanzahl";
            stl.Drawing = Properties.Settings.Default.Attribut_Pfostenanzahl_Draw;
            stl.DescriptionName = PartsList_Data.Attribut_Pfostenanzahl;
            stl.DecimalPlace = Properties.Settings.Default.Attribut_Pfostenanzahl_Count;
            stl.IsDecimalPlace = false;
            list.Add(stl);

            stl = new STLDefinition_Befestigung(RoadSignFile, PartsList_Data);
            stl.DisplayName = Properties.Settings.Default.Attribut_Querschnitt;
            stl.InternalName = "Querschnitt";
            stl.Drawing = Properties.Settings.Default.Attribut_Querschnitt_Draw;
            stl.DescriptionName = PartsList_Data.Attribut_Querschnitt;
            stl.DecimalPlace = Properties.Settings.Default.Attribut_Querschnitt_Count;
            stl.IsDecimalPlace = false;
            list.Add(stl);

            stl = new STLDefinition_Befestigung(RoadSignFile, PartsList_Data);
            stl.DisplayName = Properties.Settings.Default.Attribut_Laenge;
            stl.InternalName = "Laenge";
            stl.Drawing = Properties.Settings.Default.Attribut_Laenge_Draw;
            stl.DescriptionName = PartsList_Data.Attribut_Laenge;
            stl.DecimalPlace = Properties.Settings.Default.Attribut_Laenge_Count;
            // Laenge is the only row in this list marked true; the other four are false.
            stl.IsDecimalPlace = true;
            list.Add(stl);

            stl = new STLDefinition_Befestigung(RoadSignFile, PartsList_Data);
            stl.DisplayName = Properties.Settings.Default.Attribut_Material;
            stl.InternalName = "Material";
            stl.Drawing = Properties.Settings.Default.Attribut_Material_Draw;
            stl.DescriptionName = PartsList_Data.Attribut_Material;
            stl.DecimalPlace = Properties.Settings.Default.Attribut_Material_Count;
            stl.IsDecimalPlace = false;
            list.Add(stl);

            return list;
        }
        /// <summary>
        /// Fills each empty label setting with the default from PartsList_Data and leaves any saved
        /// label as it is. Run this before GetTextDefinitionList, or DisplayName comes back
        /// empty on first use. The _Draw and _Count settings are not touched.
        /// </summary>
        public void SetSettingsStart()
        {
            // Length <= 0 holds only for an empty string, so a label made of spaces counts as
            // saved and is kept. Each label setting must be non-null because Length is read
            // directly.
            if (Properties.Settings.Default.Attribut_Name.Length <= 0)
            {
                Properties.Settings.Default.Attribut_Name = PartsList_Data.Attribut_Name;
            }
            if (Properties.Settings.Default.Attribut_Pfostenanzahl.Length <= 0)
            {
                Properties.Settings.Default.Attribut_Pfostenanzahl = PartsList_Data.Attribut_Pfostenanzahl;
            }
            if (Properties.Settings.Default.Attribut_Querschnitt.Length <= 0)
            {
                Properties.Settings.Default.Attribut_Querschnitt = PartsList_Data.Attribut_Querschnitt;
            }
            if (Properties.Settings.Default.Attribut_Laenge.Length <= 0)
            {
                Properties.Settings.Default.Attribut_Laenge = PartsList_Data.Attribut_Laenge;
            }
            if (Properties.Settings.Default.Attribut_Material.Length <= 0)
            {
                Properties.Settings.Default.Attribut_Material = PartsList_Data.Attribut_Material;
            }

        }
        /// <summary>
        /// Writes each entry back to the in-memory user settings; no Save is called here.
        /// DisplayName goes into the label setting, which the next load reads back into DisplayName.
        /// Unknown InternalNames are skipped, and if a key appears twice the last entry wins.
        /// </summary>
        public void SetSettings(List<STLDefinition_Befestigung> list)
        {
            foreach (STLDefinition_Befestigung item in list)
            {
                // Worked case: a row with InternalName "Laenge" and DisplayName "" writes "" into
                // Attribut_Laenge, and the next SetSettingsStart refills it from
                // PartsList_Data.Attribut_Laenge.
                switch (item.InternalName)
                {
                    case "Name":
                        Properties.Settings.Default.Attribut_Name_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Name = item.DisplayName;
                        Properties.Settings.Default.Attribut_Name_Count = item.DecimalPlace;
                        break;

                    case "Pfostenanzahl":
                        Properties.Settings.Default.Attribut_Pfostenanzahl_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Pfostenanzahl = item.DisplayName;
                        Properties.Settings.Default.Attribut_Pfostenanzahl_Count = item.DecimalPlace;
                        break;

                    case "Querschnitt":
                        Properties.Settings.Default.Attribut_Querschnitt_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Querschnitt = item.DisplayName;
                        Properties.Settings.Default.Attribut_Querschnitt_Count = item.DecimalPlace;
                        break;

                    case "Laenge":
                        Properties.Settings.Default.Attribut_Laenge_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Laenge = item.DisplayName;
                        Properties.Settings.Default.Attribut_Laenge_Count = item.DecimalPlace;
                        break;

                    case "Material":
                        Properties.Settings.Default.Attribut_Material_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Material = item.DisplayName;
                        Properties.Settings.Default.Attribut_Material_Count = item.DecimalPlace;
                        break;

                    default:
                        break;
                }
            }
        }
    }
}
