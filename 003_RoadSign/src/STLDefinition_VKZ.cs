/*
 * Handles four attribute rows with the same three-step flow as STLDefinition_Befestigung and
 * STLDefinition_Position. SetSettingsStart fills empty labels in Properties.Settings.Default from
 * PartsList_Data, GetTextDefinitionList builds fresh rows from those settings, and SetSettings
 * writes edited rows back by InternalName. Here two keys do not match the names of their settings,
 * so the switch in SetSettings is the only place that links them.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RoadSign
{
    /// <summary>
    /// Each instance serves as one row and as the factory for new rows; the caller's own instance
    /// is not in the returned list.
    /// </summary>
    public class STLDefinition_VKZ : INotifyPropertyChanged
    {
        /// <summary>
        /// Handed on to each built row and not read otherwise.
        /// </summary>
        private RoadSignFile RoadSignFile;
        /// <summary>
        /// Provides DescriptionName and the first-use labels; it must be non-null before
        /// GetTextDefinitionList or SetSettingsStart runs.
        /// </summary>
        private PartsList_Data PartsList_Data;
        private bool _Drawing;
        public STLDefinition_VKZ(RoadSignFile roadsignfile, PartsList_Data partsList_Data)
        {
            RoadSignFile = roadsignfile;
            PartsList_Data = partsList_Data;
        }
        public string DescriptionName { get; set; }
        /// <summary>
        /// Only this property notifies, and only on a real change; the event carries an empty
        /// property name, not "Drawing".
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
        /// Returns the four sign entries in a fixed order. Descriptions come from PartsList_Data, and
        /// the switch, label and decimal count come from the user settings.
        /// </summary>
        public List<STLDefinition_VKZ> GetTextDefinitionList()
        {
            List<STLDefinition_VKZ> list = new List<STLDefinition_VKZ>();

            STLDefinition_VKZ stl = new STLDefinition_VKZ(RoadSignFile, PartsList_Data);
            stl.DisplayName = Properties.Settings.Default.Attribut_Verkehrszeichen;
            // The key "ImgName" maps to the Attribut_Verkehrszeichen settings, and the default
            // label comes from PartsList_Data.Attribut_ImgName.
            stl.InternalName = "ImgName";
            stl.Drawing = Properties.Settings.Default.Attribut_Verkehrszeichen_Draw;
            stl.DescriptionName = PartsList_Data.Attribut_ImgName;
            stl.DecimalPlace = Properties.Settings.Default.Attribut_Verkehrszeichen_Count;
            stl.IsDecimalPlace = false;
            list.Add(stl);

            stl = new STLDefinition_VKZ(RoadSignFile, PartsList_Data);
            stl.DisplayName = Properties.Settings.Default.Attribut_Bauform;
            stl.InternalName = "Bauform";
            stl.Drawing = Properties.Settings.Default.Attribut_Bauform_Draw;
            stl.DescriptionName = PartsList_Data.Attribut_Bauform;
            stl.DecimalPlace = Properties.Settings.Default.Attribut_Bauform_Count;
            stl.IsDecimalPlace = false;
            list.Add(stl);

            stl = new STLDefinition_VKZ(RoadSignFile, PartsList_Data);
            stl.DisplayName = Properties.Settings.Default.Attribut_Oberflaeche;
            // The key contains the letter ä while the settings use Oberflaeche. The case label in
            // SetSettings uses the same literal, and matching is exact and case-sensitive.
            stl.InternalName = "Oberfläche";
            stl.Drawing = Properties.Settings.Default.Attribut_Oberflaeche_Draw;
            stl.DescriptionName = PartsList_Data.Attribut_Oberflaeche;
            stl.DecimalPlace = Properties.Settings.Default.Attribut_Oberflaeche_Count;
            stl.IsDecimalPlace = false;
            list.Add(stl);

            stl = new STLDefinition_VKZ(RoadSignFile, PartsList_Data);
            stl.DisplayName = Properties.Settings.Default.Attribut_ZeichenGroesse;
            stl.InternalName = "ZeichenGroesse";
            stl.Drawing = Properties.Settings.Default.Attribut_ZeichenGroesse_Draw;
            stl.DescriptionName = PartsList_Data.Attribut_ZeichenGroesse;
            stl.DecimalPlace = Properties.Settings.Default.Attribut_ZeichenGroesse_Count;
            // All four rows here have IsDecimalPlace false; their DecimalPlace still round-trips
            // through the _Count settings.
            stl.IsDecimalPlace = false;
            list.Add(stl);

            return list;
        }
        /// <summary>
        /// Gives each empty label setting the PartsList_Data default and keeps any non-empty one,
        /// including whitespace. Labels must be non-null because Length is read. Call this before
        /// GetTextDefinitionList so DisplayName is set on first use.
        /// </summary>
        public void SetSettingsStart()
        {
            if (Properties.Settings.Default.Attribut_Verkehrszeichen.Length <= 0)
            {
                Properties.Settings.Default.Attribut_Verkehrszeichen = PartsList_Data.Attribut_ImgName;
            }
            if (Properties.Settings.Default.Attribut_Bauform.Length <= 0)
            {
                Properties.Settings.Default.Attribut_Bauform = PartsList_Data.Attribut_Bauform;
            }
            if (Properties.Settings.Default.Attribut_Oberflaeche.Length <= 0)
            {
                Properties.Settings.Default.Attribut_Oberflaeche = PartsList_Data.Attribut_Oberflaeche;
            }
            if (Properties.Settings.Default.Attribut_ZeichenGroesse.Length <= 0)
            {
                Properties.Settings.Default.Attribut_ZeichenGroesse = PartsList_Data.Attribut_ZeichenGroesse;
            }
        }
        /// <summary>
        /// Stores each row's Drawing, DisplayName and DecimalPlace in memory; DescriptionName and
        /// IsDecimalPlace are dropped. A later duplicate key overwrites an earlier one, and unknown
        /// keys are skipped.
        /// </summary>
        public void SetSettings(List<STLDefinition_VKZ> list)
        {
            foreach (STLDefinition_VKZ item in list)
            {
                switch (item.InternalName)
                {
                    case "ImgName":
                        Properties.Settings.Default.Attribut_Verkehrszeichen_Draw = item.Drawing;
                        // Example: DisplayName "" here writes an empty label, which
                        // SetSettingsStart later replaces with PartsList_Data.Attribut_ImgName.
                        Properties.Settings.Default.Attribut_Verkehrszeichen = item.DisplayName;
                        Properties.Settings.Default.Attribut_Verkehrszeichen_Count = item.DecimalPlace;
                        break;

                    case "Bauform":
                        Properties.Settings.Default.Attribut_Bauform_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Bauform = item.DisplayName;
                        Properties.Settings.Default.Attribut_Bauform_Count = item.DecimalPlace;
                        break;

                    case "Oberfläche":
                        Properties.Settings.Default.Attribut_Oberflaeche_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Oberflaeche = item.DisplayName;
                        Properties.Settings.Default.Attribut_Oberflaeche_Count = item.DecimalPlace;
                        break;

                    case "ZeichenGroesse":
                        Properties.Settings.Default.Attribut_ZeichenGroesse_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_ZeichenGroesse = item.DisplayName;
                        Properties.Settings.Default.Attribut_ZeichenGroesse_Count = item.DecimalPlace;
                        break;


                    default:
                        break;
                }
            }
        }
    }
}
