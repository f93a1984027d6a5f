/*
 * Applies the same pattern as STLDefinition_Befestigung to six attribute rows. Each row pairs an
 * InternalName key with a label, a _Draw flag and a _Count value in Properties.Settings.Default,
 * plus a DescriptionName default from PartsList_Data. SetSettingsStart fills empty labels,
 * GetTextDefinitionList builds fresh rows from the settings, and SetSettings writes edited rows
 * back by key. Rows do not follow the settings after they are built, and nothing reaches the
 * settings until SetSettings runs.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RoadSign
{
    /// <summary>
    /// A row instance and also the factory that builds rows; the instance the caller creates is not
    /// part of the returned list.
    /// </summary>
    public class STLDefinition_Position : INotifyPropertyChanged
    {
        /// <summary>
        /// Only passed on to new rows; nothing here reads it.
        /// </summary>
        private RoadSignFile RoadSignFile;
        /// <summary>
        /// Supplies DescriptionName and the first-use labels. It is dereferenced without a check,
        /// so it must be non-null before either list method runs.
        /// </summary>
        private PartsList_Data PartsList_Data;
        private bool _Drawing;
        public STLDefinition_Position(RoadSignFile roadsignfile, PartsList_Data partsList_Data)
        {
            RoadSignFile = roadsignfile;
            PartsList_Data = partsList_Data;
        }
        /// <summary>
        /// Setting an unchanged value raises no event. A change raises PropertyChanged with an
        /// empty name instead of "Drawing", and this is the only property that notifies.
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
        /// <summary>
        /// Set from PartsList_Data on each build and not saved by SetSettings.
        /// </summary>
        public string DescriptionName { get; set; }
        /// <summary>
        /// Key for SetSettings. For the AlignmentName row it differs from the name of the settings
        /// it maps to, so the literal in GetTextDefinitionList and the case label must stay
        /// identical.
        /// </summary>
        public string InternalName { get; set; }
        public string DisplayName { get; set; }
        public int DecimalPlace { get; set; }
        /// <summary>
        /// Not persisted; each build sets it from a literal, while DecimalPlace is saved for every
        /// row whether or not this is true.
        /// </summary>
        public bool IsDecimalPlace { get; set; }
        public event PropertyChangedEventHandler? PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Returns the six location entries in a fixed order, all sharing this instance's
        /// PartsList_Data. DescriptionName is the PartsList_Data default, and the remaining values
        /// come from the user settings.
        /// </summary>
        public List<STLDefinition_Position> GetTextDefinitionList()
        {
            List<STLDefinition_Position> list = new List<STLDefinition_Position>();

            // Position and AlignmentName are built with IsDecimalPlace false; the four rows after
            // them are true.
            STLDefinition_Position stl = new STLDefinition_Position(RoadSignFile, PartsList_Data);
            stl.DisplayName = Properties.Settings.Default.Attribut_Position;
            stl.InternalName = "Position";
            stl.Drawing = Properties.Settings.Default.Attribut_Position_Draw;
            stl.DescriptionName = PartsList_Data.Attribut_Position;
            stl.DecimalPlace = Properties.Settings.Default.Attribut_Position_Count;
            stl.IsDecimalPlace = false;
            list.Add(stl);

            stl = new STLDefinition_Position(RoadSignFile, PartsList_Data);
            stl.DisplayName = Properties.Settings.Default.Attribut_AligmentName;
            // The key "AlignmentName" and the settings Attribut_AligmentName are spelled
            // differently. SetSettings maps one to the other, so renaming the key means changing
            // its case label too.
            stl.InternalName = "AlignmentName";
            stl.Drawing = Properties.Settings.Default.Attribut_AligmentName_Draw;
            stl.DescriptionName = PartsList_Data.Attribut_AlignmentName;
            stl.DecimalPlace = Properties.Settings.Default.Attribut_AligmentName_Count;
            stl.IsDecimalPlace = false;
            list.Add(stl);

            stl = new STLDefinition_Position(RoadSignFile, PartsList_Data);
            stl.DisplayName = Properties.Settings.Default.Attribut_Rechtswert;
            stl.InternalName = "Rechtswert";
            stl.Drawing = Properties.Settings.Default.Attribut_Rechtswert_Draw;
            stl.DescriptionName = PartsList_Data.Attribut_Rechtswert;
            stl.DecimalPlace = Properties.Settings.Default.Attribut_Rechtswert_Count;
            stl.IsDecimalPlace = true;
            list.Add(stl);

            stl = new STLDefinition_Position(RoadSignFile, PartsList_Data);
            stl.DisplayName = Properties.Settings.Default.Attribut_Hochwert;
            stl.InternalName = "Hochwert";
            stl.Drawing = Properties.Settings.Default.Attribut_Hochwert_Draw;
            stl.DescriptionName = PartsList_Data.Attribut_Hochwert;
            stl.DecimalPlace = Properties.Settings.Default.Attribut_Hochwert_Count;
            stl.IsDecimalPlace = true;
            list.Add(stl);

            stl = new STLDefinition_Position(RoadSignFile, PartsList_Data);
            stl.DisplayName = Properties.Settings.Default.Attribut_HoeheGelaende;
            stl.InternalName = "HoeheGelaende";
            stl.Drawing = Properties.Settings.Default.Attribut_HoeheGelaende_Draw;
            stl.DescriptionName = PartsList_Data.Attribut_HoeheGelaende;
            stl.DecimalPlace = Properties.Settings.Default.Attribut_HoeheGelaende_Count;
            stl.IsDecimalPlace = true;
            list.Add(stl);

            stl = new STLDefinition_Position(RoadSignFile, PartsList_Data);
            stl.DisplayName = Properties.Settings.Default.Attribut_Befestigungshoehe;
            stl.InternalName = "Befestigungshoehe";
            stl.Drawing = Properties.Settings.Default.Attribut_Befestigungshoehe_Draw;
            // The PartsList_Data member here is Attribut_Befestigunghoehe, while the settings use
            // Attribut_Befestigungshoehe; SetSettingsStart reads the same member for the default.
            stl.DescriptionName = PartsList_Data.Attribut_Befestigunghoehe;
            stl.DecimalPlace = Properties.Settings.Default.Attribut_Befestigungshoehe_Count;
            stl.IsDecimalPlace = true;
            list.Add(stl);

            return list;
        }
        /// <summary>
        /// Only an empty label setting takes the PartsList_Data default; a label the user saved
        /// stays. Call this before GetTextDefinitionList so DisplayName is filled on first use.
        /// </summary>
        public void SetSettingsStart()
        {
            // Length <= 0 is true only for the empty string, so a whitespace label is kept. Each
            // label setting must be non-null, since Length is read directly.
            if (Properties.Settings.Default.Attribut_Position.Length <= 0)
            {
                Properties.Settings.Default.Attribut_Position = PartsList_Data.Attribut_Position;
            }
            if (Properties.Settings.Default.Attribut_AligmentName.Length <= 0)
            {
                Properties.Settings.Default.Attribut_AligmentName = PartsList_Data.Attribut_AlignmentName;
            }
            if (Properties.Settings.Default.Attribut_Rechtswert.Length <= 0)
            {
                Properties.Settings.Default.Attribut_Rechtswert = PartsList_Data.Attribut_Rechtswert;
            }
            if (Properties.Settings.Default.Attribut_Hochwert.Length <= 0)
            {
                Properties.Settings.Default.Attribut_Hochwert = PartsList_Data.Attribut_Hochwert;
            }
            if (Properties.Settings.Default.Attribut_HoeheGelaende.Length <= 0)
            {
                Properties.Settings.Default.Attribut_HoeheGelaende = PartsList_Data.Attribut_HoeheGelaende;
            }
            if (Properties.Settings.Default.Attribut_Befestigungshoehe.Length <= 0)
            {
                Properties.Settings.Default.Attribut_Befestigungshoehe = PartsList_Data.Attribut_Befestigunghoehe;
            }
        }
        /// <summary>
        /// Writes each row's Drawing, DisplayName and DecimalPlace into the matching settings in
        /// memory; DescriptionName and IsDecimalPlace are not stored. Rows are applied in list
        /// order, so a key seen twice keeps the last row's values, and a key matching no case is
        /// ignored.
        /// </summary>
        public void SetSettings(List<STLDefinition_Position> list)
        {
            foreach (STLDefinition_Position item in list)
            {
                // Worked case: a row with InternalName "Hochwert", Drawing true and DecimalPlace 3
                // sets Attribut_Hochwert_Draw to true and Attribut_Hochwert_Count to 3. The
                // lower-case "hochwert" would match nothing.
                switch (item.InternalName)
                {
                    case "Position":
                        Properties.Settings.Default.Attribut_Position_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Position = item.DisplayName;
                        Properties.Settings.Default.Attribut_Position_Count = item.DecimalPlace;
                        break;

                    case "AlignmentName":
                        Properties.Settings.Default.Attribut_AligmentName_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_AligmentName = item.DisplayName;
                        Properties.Settings.Default.Attribut_AligmentName_Count = item.DecimalPlace;
                        break;

                    case "Rechtswert":
                        Properties.Settings.Default.Attribut_Rechtswert_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Rechtswert = item.DisplayName;
                        Properties.Settings.Default.Attribut_Rechtswert_Count = item.DecimalPlace;
                        break;

                    case "Hochwert":
                        Properties.Settings.Default.Attribut_Hochwert_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Hochwert = item.DisplayName;
                        Properties.Settings.Default.Attribut_Hochwert_Count = item.DecimalPlace;
                        break;

                    case "HoeheGelaende":
                        Properties.Settings.Default.Attribut_HoeheGelaende_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_HoeheGelaende = item.DisplayName;
                        Properties.Settings.Default.Attribut_HoeheGelaende_Count = item.DecimalPlace;
                        break;

                    case "Befestigungshoehe":
                        Properties.Settings.Default.Attribut_Befestigungshoehe_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Befestigungshoehe = item.DisplayName;
                        Properties.Settings.Default.Attribut_Befestigungshoehe_Count = item.DecimalPlace;
                        break;

                    default:
                        break;
                }
            }
        }
    }
}
