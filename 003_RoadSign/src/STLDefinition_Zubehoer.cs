/*
 * Handles a single attribute row with the same flow as the other STLDefinition classes.
 * SetSettingsStart fills an empty Attribut_Zubehoer label from PartsList_Data,
 * GetTextDefinitionList builds the row from the settings, and SetSettings writes it back.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RoadSign
{
    public class STLDefinition_Zubehoer :INotifyPropertyChanged
    {
        private RoadSignFile RoadSignFile;
        private PartsList_Data PartsList_Data;
        private bool _Drawing;
        public STLDefinition_Zubehoer(RoadSignFile roadsigfile,PartsList_Data partsList_Data)
        {
            RoadSignFile = roadsigfile;
            PartsList_Data = partsList_Data;
        }
        public string DescriptionName { get; set; }
        /// <summary>
        /// The only property raising PropertyChanged, with an empty name, and only when its value
        /// changes.
        /// </summary>
        public bool Drawing
        {
            get { return _Drawing; }
            set
            {
                if (value != _Drawing)
                {
                    _Drawing = value;
                    OnPropertyChanged("");
                }
            }
        }
        public string InternalName { get; set; }
        public string DisplayName { get; set; }
        public int DecimalPlace { get; set; }
        public bool IsDecimalPlace { get; set; }
        public event PropertyChangedEventHandler? PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Returns a one-element list holding a new row, not this instance; IsDecimalPlace is false
        /// and DescriptionName is the PartsList_Data default.
        /// </summary>
        public List<STLDefinition_Zubehoer> GetTextDefinitionList()
        {
            List<STLDefinition_Zubehoer> list = new List<STLDefinition_Zubehoer>();

            STLDefinition_Zubehoer stl = new STLDefinition_Zubehoer(RoadSignFile, PartsList_Data);
            stl.DisplayName = Properties.Settings.Default.Attribut_Zubehoer;
            stl.InternalName = "Zubehoer";
            stl.Drawing = Properties.Settings.Default.Attribut_Zubehoer_Draw;
            stl.DescriptionName = PartsList_Data.Attribut_Zubehoer;
            stl.DecimalPlace = Properties.Settings.Default.Attribut_Zubehoer_Count;
            stl.IsDecimalPlace = false;
            list.Add(stl);

            return list;
        }
        public void SetSettingsStart()
        {
            // Replaces only an empty label; whitespace stays, and the setting must be non-null
            // since Length is read.
            if (Properties.Settings.Default.Attribut_Zubehoer.Length <= 0)
            {
                Properties.Settings.Default.Attribut_Zubehoer = PartsList_Data.Attribut_Zubehoer;
            }
        }
        /// <summary>
        /// Uses a single if in place of a switch, so rows whose InternalName is not exactly
        /// "Zubehoer" are ignored. If several rows match, the last one in the list sets all three
        /// values. No Save is called here.
        /// </summary>
        public void SetSettings(List<STLDefinition_Zubehoer> list)
        {
            foreach (STLDefinition_Zubehoer item in list)
            {
                if (item.InternalName == "Zubehoer")
                {
                    Properties.Settings.Default.Attribut_Zubehoer_Draw = item.Drawing;
                    Properties.Settings.Default.Attribut_Zubehoer = item.DisplayName;
                    Properties.Settings.Default.Attribut_Zubehoer_Count = item.DecimalPlace;
                }
            }
        }

    }
}
