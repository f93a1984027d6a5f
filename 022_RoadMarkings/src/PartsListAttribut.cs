/*
 * Three row types describe attributes that can be written to a parts list. Each row holds a fixed
 * InternalName key, an editable DisplayName, a Drawing flag, a DecimalPlace count and a
 * DescriptionName value taken from PartsList_Data. Each type's GetTextDefinitionList builds the
 * same five rows from application settings, and its SetSettings writes edited rows back by
 * InternalName. All three types read and write the same Attribut_* settings, so a change saved
 * through one type is what the other two read next. Only Drawing raises PropertyChanged; every
 * other property is a plain auto-property.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace RoadMarkings
{

    /// <summary>
    /// One attribute row. Instances are created by GetTextDefinitionList and returned through
    /// SetSettings.
    /// </summary>
    public class STLDefinition_Laengsmarkierung : INotifyPropertyChanged
    {
       

        /// <summary>
        /// Leaves every property at its default; GetTextDefinitionList fills them after
        /// construction.
        /// </summary>
        public STLDefinition_Laengsmarkierung()
        {


          
        }

        /// <summary>
        /// Value copied from PartsList_Data. SetSettings never writes it back, so it is rebuilt
        /// from data on each call.
        /// </summary>
        public String DescriptionName { get; set; }

        private bool _Drawing = false;
        /// <summary>
        /// The only notifying property, so only toggling Drawing updates bound views.
        /// </summary>
        public bool Drawing {
            get
            {
                return _Drawing;
            }
            set
            {
                // Notifies only on a real change, so assigning the current value again raises
                // nothing.
                if(value != _Drawing)
                {
                    _Drawing = value;
                    OnPropertyChanged("");

                }
            
            }
        }


        /// <summary>
        /// The key SetSettings switches on. Only Name, Oberflaeche, Materialdicke, Flaeche and
        /// Menge are saved; any other text is ignored.
        /// </summary>
        public string InternalName { get; set; }
        /// <summary>
        /// The caption itself is stored in the matching Attribut_* setting, not a separate key.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Read from and written to the matching Attribut_*_Count setting.
        /// </summary>
        public int DecimalPlace { get; set; }

        /// <summary>
        /// Set per row by GetTextDefinitionList: false for Name and Oberflaeche, true for the other
        /// three. SetSettings does not save it.
        /// </summary>
        public Boolean IsDecimalPlace { get; set; }



        public event PropertyChangedEventHandler PropertyChanged;

        // The CallerMemberName attribute that is applied to the optional propertyName

        // parameter causes the property name of the caller to be substituted as an argument.

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {

            // The null-conditional call means raising with no subscribers does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        }




        /// <summary>
        /// Builds the five rows in fixed order Name, Oberflaeche, Materialdicke, Flaeche, Menge.
        /// DescriptionName comes from data, everything else from user settings. A null data throws
        /// before any row is added.
        /// </summary>
        public static List<STLDefinition_Laengsmarkierung> GetTextDefinitionList(PartsList_Data data)
        {

            // Each call returns a new list, so editing its rows changes no setting until
            // SetSettings is called.
            List<STLDefinition_Laengsmarkierung> templist = new List<STLDefinition_Laengsmarkierung>();

            STLDefinition_Laengsmarkierung item = new STLDefinition_Laengsmarkierung();
            item.DisplayName = Properties.Settings.Default.Attribut_Name;
            item.InternalName = "Name";
            item.Drawing = Properties.Settings.Default.Attribut_Name_Draw;
            // DescriptionName is the only value taken from data; everything else on the row comes
            // from settings.
            item.DescriptionName = data.Attribut_Name;
            item.DecimalPlace = Properties.Settings.Default.Attribut_Name_Count;
            // Name and Oberflaeche are marked as non-decimal; the three rows after them are marked
            // as decimal.
            item.IsDecimalPlace = false;

            templist.Add(item);

            item = new STLDefinition_Laengsmarkierung();
            item.DisplayName = Properties.Settings.Default.Attribut_Oberflaeche;
            item.InternalName = "Oberflaeche";
            item.Drawing = Properties.Settings.Default.Attribut_Oberflaeche_Draw;
            item.DescriptionName = data.Attribut_Oberflaeche;
            item.DecimalPlace = Properties.Settings.Default.Attribut_Oberflaeche_Count;
            item.IsDecimalPlace = false;

            templist.Add(item);

            item = new STLDefinition_Laengsmarkierung();
            item.DisplayName = Properties.Settings.Default.Attribut_Materialdicke;
            item.InternalName = "Materialdicke";
            item.Drawing = Properties.Settings.Default.Attribut_Materialdicke_Draw;
            // The thickness row reads data.Attribut_Dicke, while its key and settings use
            // Materialdicke.
            item.DescriptionName = data.Attribut_Dicke;
            item.DecimalPlace = Properties.Settings.Default.Attribut_Materialdicke_Count;
            item.IsDecimalPlace = true;

            templist.Add(item);

            item = new STLDefinition_Laengsmarkierung();
            item.DisplayName = Properties.Settings.Default.Attribut_Flaeche;
            item.InternalName = "Flaeche";
            item.Drawing = Properties.Settings.Default.Attribut_Flaeche_Draw;
            item.DescriptionName = data.Attribut_Flaeche;
            item.DecimalPlace = Properties.Settings.Default.Attribut_Flaeche_Count;
            item.IsDecimalPlace = true;

            templist.Add(item);

            item = new STLDefinition_Laengsmarkierung();
            item.DisplayName = Properties.Settings.Default.Attribut_Menge;
            item.InternalName = "Menge";
            item.Drawing = Properties.Settings.Default.Attribut_Menge_Draw;
            item.DescriptionName = data.Attribut_Menge;
            item.DecimalPlace = Properties.Settings.Default.Attribut_Menge_Count;

            // The last row completes the fixed order that callers receive, with Menge at index 4.
            item.IsDecimalPlace = true;

            templist.Add(item);

            return templist;
        }
        /// <summary>
        /// Writes each row back to the settings matching its InternalName. Unknown names are
        /// skipped, and with duplicates the last row wins. The Attribut_* setting receives
        /// DisplayName, which GetTextDefinitionList reads back into DisplayName.
        /// Settings.Default.Save is not called here, so values persist only if the caller saves. A
        /// null list throws.
        /// </summary>
        public static void SetSettings(List<STLDefinition_Laengsmarkierung> list)
        {


            // Iterates in list order. A null element throws when its InternalName is read, after
            // earlier rows have already been written.
            foreach (STLDefinition_Laengsmarkierung item in list)
            {
                // The string switch is case-sensitive, so a key such as "name" matches no case and
                // that row is skipped.
                switch (item.InternalName)
                {
                    case "Name":
                        Properties.Settings.Default.Attribut_Name_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Name = item.DisplayName;
                        Properties.Settings.Default.Attribut_Name_Count = item.DecimalPlace;
                        break;
                    case "Oberflaeche":
                        Properties.Settings.Default.Attribut_Oberflaeche_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Oberflaeche = item.DisplayName;
                        Properties.Settings.Default.Attribut_Oberflaeche_Count = item.DecimalPlace;
                        break;
                    // Case order differs from list order; this has no effect, because each case
                    // writes only its own three settings.
                    case "Flaeche":
                        Properties.Settings.Default.Attribut_Flaeche_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Flaeche = item.DisplayName;
                        Properties.Settings.Default.Attribut_Flaeche_Count = item.DecimalPlace;
                        break;
                    case "Materialdicke":
                        Properties.Settings.Default.Attribut_Materialdicke_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Materialdicke = item.DisplayName;
                        Properties.Settings.Default.Attribut_Materialdicke_Count = item.DecimalPlace;
                        break;
                    case "Menge":
                        Properties.Settings.Default.Attribut_Menge_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Menge = item.DisplayName;
                        Properties.Settings.Default.Attribut_Menge_Count = item.DecimalPlace;
                        break;

                }

            }

        }


    }
    /// <summary>
    /// Same shape as STLDefinition_Laengsmarkierung and bound to the identical Attribut_* settings,
    /// so values saved through either type appear in the other.
    /// </summary>
    public class STLDefinition_Pictogram : INotifyPropertyChanged
    {


        /// <summary>
        /// Empty; GetTextDefinitionList assigns every property after creation.
        /// </summary>
        public STLDefinition_Pictogram()
        {



        }

        /// <summary>
        /// Comes from PartsList_Data and is not persisted by SetSettings.
        /// </summary>
        public String DescriptionName { get; set; }

        private bool _Drawing = false;
        /// <summary>
        /// The only property that raises PropertyChanged.
        /// </summary>
        public bool Drawing
        {
            get
            {
                return _Drawing;
            }
            set
            {
                // Raises only when the value actually changes.
                if (value != _Drawing)
                {
                    _Drawing = value;
                    OnPropertyChanged("");

                }

            }
        }


        /// <summary>
        /// Must match one of the five switch cases in SetSettings for the row to be saved.
        /// </summary>
        public string InternalName { get; set; }
        public string DisplayName { get; set; }

        public int DecimalPlace { get; set; }

        /// <summary>
        /// Fixed by GetTextDefinitionList and not written back to settings.
        /// </summary>
        public Boolean IsDecimalPlace { get; set; }



        public event PropertyChangedEventHandler PropertyChanged;

        // The CallerMemberName attribute that is applied to the optional propertyName

        // parameter causes the property name of the caller to be substituted as an argument.

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {

            // Does nothing when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        }




        /// <summary>
        /// Returns five new rows in the order Name, Oberflaeche, Materialdicke, Flaeche, Menge,
        /// built from the shared settings. Only DescriptionName comes from data, so a null data
        /// throws when the first row is filled.
        /// </summary>
        public static List<STLDefinition_Pictogram> GetTextDefinitionList(PartsList_Data data)
        {

            List<STLDefinition_Pictogram> templist = new List<STLDefinition_Pictogram>();

            STLDefinition_Pictogram item = new STLDefinition_Pictogram();
            item.DisplayName = Properties.Settings.Default.Attribut_Name;
            item.InternalName = "Name";
            item.Drawing = Properties.Settings.Default.Attribut_Name_Draw;
            // First access to data; a null argument fails here before any row is added.
            item.DescriptionName = data.Attribut_Name;
            item.DecimalPlace = Properties.Settings.Default.Attribut_Name_Count;
            item.IsDecimalPlace = false;

            templist.Add(item);

            item = new STLDefinition_Pictogram();
            item.DisplayName = Properties.Settings.Default.Attribut_Oberflaeche;
            item.InternalName = "Oberflaeche";
            item.Drawing = Properties.Settings.Default.Attribut_Oberflaeche_Draw;
            item.DescriptionName = data.Attribut_Oberflaeche;
            item.DecimalPlace = Properties.Settings.Default.Attribut_Oberflaeche_Count;
            item.IsDecimalPlace = false;

            templist.Add(item);

            item = new STLDefinition_Pictogram();
            item.DisplayName = Properties.Settings.Default.Attribut_Materialdicke;
            item.InternalName = "Materialdicke";
            item.Drawing = Properties.Settings.Default.Attribut_Materialdicke_Draw;
            item.DescriptionName = data.Attribut_Dicke;
            item.DecimalPlace = Properties.Settings.Default.Attribut_Materialdicke_Count;
            // From this row on, IsDecimalPlace is true; the two rows above are false.
            item.IsDecimalPlace = true;

            templist.Add(item);

            item = new STLDefinition_Pictogram();
            item.DisplayName = Properties.Settings.Default.Attribut_Flaeche;
            item.InternalName = "Flaeche";
            item.Drawing = Properties.Settings.Default.Attribut_Flaeche_Draw;
            item.DescriptionName = data.Attribut_Flaeche;
            item.DecimalPlace = Properties.Settings.Default.Attribut_Flaeche_Count;
            item.IsDecimalPlace = true;

            templist.Add(item);

            item = new STLDefinition_Pictogram();
            item.DisplayName = Properties.Settings.Default.Attribut_Menge;
            item.InternalName = "Menge";
            item.Drawing = Properties.Settings.Default.Attribut_Menge_Draw;
            item.DescriptionName = data.Attribut_Menge;
            item.DecimalPlace = Properties.Settings.Default.Attribut_Menge_Count;

            // Menge is the fifth and last row, at index 4.
            item.IsDecimalPlace = true;

            templist.Add(item);

            return templist;
        }
        /// <summary>
        /// For each row whose InternalName matches a case, copies Drawing, DisplayName and
        /// DecimalPlace into the shared settings. Rows with other keys are skipped, and a repeated
        /// key keeps the later row's values. Saving the settings to disk is left to the caller.
        /// </summary>
        public static void SetSettings(List<STLDefinition_Pictogram> list)
        {


            foreach (STLDefinition_Pictogram item in list)
            {
                // Exact, case-sensitive match on the key.
                switch (item.InternalName)
                {
                    case "Name":
                        Properties.Settings.Default.Attribut_Name_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Name = item.DisplayName;
                        Properties.Settings.Default.Attribut_Name_Count = item.DecimalPlace;
                        break;
                    case "Oberflaeche":
                        Properties.Settings.Default.Attribut_Oberflaeche_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Oberflaeche = item.DisplayName;
                        Properties.Settings.Default.Attribut_Oberflaeche_Count = item.DecimalPlace;
                        break;
                    case "Flaeche":
                        Properties.Settings.Default.Attribut_Flaeche_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Flaeche = item.DisplayName;
                        Properties.Settings.Default.Attribut_Flaeche_Count = item.DecimalPlace;
                        break;
                    case "Materialdicke":
                        Properties.Settings.Default.Attribut_Materialdicke_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Materialdicke = item.DisplayName;
                        Properties.Settings.Default.Attribut_Materialdicke_Count = item.DecimalPlace;
                        break;
                    case "Menge":
                        Properties.Settings.Default.Attribut_Menge_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Menge = item.DisplayName;
                        Properties.Settings.Default.Attribut_Menge_Count = item.DecimalPlace;
                        break;

                }

            }

        }


    }
    /// <summary>
    /// A third copy of the same row type, reading and writing the same Attribut_* settings as the
    /// other two.
    /// </summary>
    public class STLDefinition_Quermarkierung : INotifyPropertyChanged
    {


        /// <summary>
        /// Empty; properties are filled after construction.
        /// </summary>
        public STLDefinition_Quermarkierung()
        {



        }

        /// <summary>
        /// Taken from data on each build and never written to settings.
        /// </summary>
        public String DescriptionName { get; set; }

        private bool _Drawing = false;
        /// <summary>
        /// Raises PropertyChanged only when the value changes.
        /// </summary>
        public bool Drawing
        {
            get
            {
                return _Drawing;
            }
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
        /// Selects the settings group in SetSettings; an unknown key means the row is not saved.
        /// </summary>
        public string InternalName { get; set; }
        public string DisplayName { get; set; }

        public int DecimalPlace { get; set; }

        /// <summary>
        /// Set when the list is built; not persisted.
        /// </summary>
        public Boolean IsDecimalPlace { get; set; }



        public event PropertyChangedEventHandler PropertyChanged;

        // The CallerMemberName attribute that is applied to the optional propertyName

        // parameter causes the property name of the caller to be substituted as an argument.

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {

            // Safe to call with no subscribers.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        }




        /// <summary>
        /// Builds the same five rows in the same order as the other two types, reading the same
        /// settings, so all three lists start out identical for the same data.
        /// </summary>
        public static List<STLDefinition_Quermarkierung> GetTextDefinitionList(PartsList_Data data)
        {

            List<STLDefinition_Quermarkierung> templist = new List<STLDefinition_Quermarkierung>();

            STLDefinition_Quermarkierung item = new STLDefinition_Quermarkierung();
            item.DisplayName = Properties.Settings.Default.Attribut_Name;
            item.InternalName = "Name";
            item.Drawing = Properties.Settings.Default.Attribut_Name_Draw;
            // A null data throws here, before the list gets its first row.
            item.DescriptionName = data.Attribut_Name;
            item.DecimalPlace = Properties.Settings.Default.Attribut_Name_Count;
            item.IsDecimalPlace = false;

            templist.Add(item);

            item = new STLDefinition_Quermarkierung();
            item.DisplayName = Properties.Settings.Default.Attribut_Oberflaeche;
            item.InternalName = "Oberflaeche";
            item.Drawing = Properties.Settings.Default.Attribut_Oberflaeche_Draw;
            item.DescriptionName = data.Attribut_Oberflaeche;
            item.DecimalPlace = Properties.Settings.Default.Attribut_Oberflaeche_Count;
            item.IsDecimalPlace = false;

            templist.Add(item);

            item = new STLDefinition_Quermarkierung();
            item.DisplayName = Properties.Settings.Default.Attribut_Materialdicke;
            item.InternalName = "Materialdicke";
            item.Drawing = Properties.Settings.Default.Attribut_Materialdicke_Draw;
            item.DescriptionName = data.Attribut_Dicke;
            item.DecimalPlace = Properties.Settings.Default.Attribut_Materialdicke_Count;
            // Materialdicke, Flaeche and Menge are the decimal rows; Name and Oberflaeche are not.
            item.IsDecimalPlace = true;

            templist.Add(item);

            item = new STLDefinition_Quermarkierung();
            item.DisplayName = Properties.Settings.Default.Attribut_Flaeche;
            item.InternalName = "Flaeche";
            item.Drawing = Properties.Settings.Default.Attribut_Flaeche_Draw;
            item.DescriptionName = data.Attribut_Flaeche;
            item.DecimalPlace = Properties.Settings.Default.Attribut_Flaeche_Count;
            item.IsDecimalPlace = true;

            templist.Add(item);

            item = new STLDefinition_Quermarkierung();
            item.DisplayName = Properties.Settings.Default.Attribut_Menge;
            item.InternalName = "Menge";
            item.Drawing = Properties.Settings.Default.Attribut_Menge_Draw;
            item.DescriptionName = data.Attribut_Menge;
            item.DecimalPlace = Properties.Settings.Default.Attribut_Menge_Count;

            // The final row completes the fixed five-row list.
            item.IsDecimalPlace = true;

            templist.Add(item);

            return templist;
        }
        /// <summary>
        /// Writes Drawing, DisplayName and DecimalPlace of each matching row into the shared
        /// settings. A null list throws at the foreach, and an empty list changes nothing.
        /// </summary>
        public static void SetSettings(List<STLDefinition_Quermarkierung> list)
        {


            foreach (STLDefinition_Quermarkierung item in list)
            {
                // Case order does not need to follow list order, since each case touches only its
                // own settings.
                switch (item.InternalName)
                {
                    case "Name":
                        Properties.Settings.Default.Attribut_Name_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Name = item.DisplayName;
                        Properties.Settings.Default.Attribut_Name_Count = item.DecimalPlace;
                        break;
                    case "Oberflaeche":
                        Properties.Settings.Default.Attribut_Oberflaeche_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Oberflaeche = item.DisplayName;
                        Properties.Settings.Default.Attribut_Oberflaeche_Count = item.DecimalPlace;
                        break;
                    case "Flaeche":
                        Properties.Settings.Default.Attribut_Flaeche_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Flaeche = item.DisplayName;
                        Properties.Settings.Default.Attribut_Flaeche_Count = item.DecimalPlace;
                        break;
                    case "Materialdicke":
                        Properties.Settings.Default.Attribut_Materialdicke_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Materialdicke = item.DisplayName;
                        Properties.Settings.Default.Attribut_Materialdicke_Count = item.DecimalPlace;
                        break;
                    case "Menge":
                        Properties.Settings.Default.Attribut_Menge_Draw = item.Drawing;
                        Properties.Settings.Default.Attribut_Menge = item.DisplayName;
                        Properties.Settings.Default.Attribut_Menge_Count = item.DecimalPlace;
                        break;

                }

            }

        }

        
    }


}
