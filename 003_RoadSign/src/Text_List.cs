/*
 * Builds and persists the list of sign texts a user can switch on or off for drawing.
 * GetExtendedList fills TextList in a fixed order: three non-box entries labelled via
 * RoadSignFile, up to six optional entries named after the Zusatzdateien, then six box entries,
 * each reading its Drawing flag from user settings. SaveProperties writes the flags back by
 * internal name and saves the settings. The two count methods split the drawn entries into box and
 * non-box groups.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RoadSign
{
    public class Text_List : INotifyPropertyChanged
    {
        public bool Draw;
        private ObservableCollection<Text_Data> _TextList;
        public ObservableCollection<Zusatzdateien> Zusatzdateien;

        public RoadSignFile RoadSignFile;

        /// <summary>
        /// Replacing the collection raises PropertyChanged for TextList so bound views take the new
        /// instance. GetExtendedList only changes the existing collection, which reports its own
        /// changes.
        /// </summary>
        public ObservableCollection<Text_Data> TextList
        {
            get { return _TextList; }
            set
            {
                if (value != _TextList)
                {
                    _TextList = value;
                    OnPropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public Text_List(ObservableCollection<Zusatzdateien> zusatz, RoadSignFile roadSignFile)
        {
            Draw = true;
            Zusatzdateien = zusatz;
            RoadSignFile = roadSignFile;

            // The fields are assigned before GetExtendedList runs because it reads Zusatzdateien
            // for the optional entries and takes labels via RoadSignFile. A null Zusatzdateien
            // just leaves the optional entries out.
            TextList = new ObservableCollection<Text_Data>();
            GetExtendedList();
        }

        /// <summary>
        /// Counts entries that are drawn and in the box group. With the default list, every flag on
        /// and two Zusatzdateien, this gives 6 (Station to Fundamenttyp), while CountVKZ gives 5
        /// (three fixed plus two optional).
        /// </summary>
        public int CountTable()
        {
            int _iAnzahl = 0;
            foreach (Text_Data td in TextList)
            {
                if (td.Drawing == true && td.InBox == true)
                    _iAnzahl++;
            }
            return _iAnzahl;
        }

        /// <summary>
        /// Counterpart to CountTable over drawn entries outside the box group, so the two results
        /// add up to the number of drawn entries.
        /// </summary>
        public int CountVKZ()
        {
            int _iAnzahl = 0;
            foreach (Text_Data td in TextList)
            {
                if (td.Drawing == true && td.InBox == false)
                    _iAnzahl++;
            }
            return _iAnzahl;
        }

        public void GetExtendedList()
        {
            // Clearing first lets the method be called again to rebuild the list from current
            // settings without duplicating entries.
            TextList.Clear();

            // The label comes from RoadSignFile, while InternalName stays the fixed key that
            // SaveProperties matches on.
            Text_Data td = new("Status", false);
            td.Drawing = global::RoadSign.Properties.Settings.Default.Text_Status_Draw;
            td.DisplayName = RoadSignFile.Attribut_Status;
            TextList.Add(td);

            td = new("Blockname", false);
            td.Drawing = global::RoadSign.Properties.Settings.Default.Text_Blockname_Draw;
            td.DisplayName = RoadSignFile.Attribut_Blockname;
            TextList.Add(td);

            td = new("Groesse", false);
            td.Drawing = global::RoadSign.Properties.Settings.Default.Text_Groesse_Draw;
            td.DisplayName = RoadSignFile.Attribut_ZeichenGroesse;
            TextList.Add(td);

            // _zaehler is the 1-based position in Zusatzdateien and picks which
            // Text_OptionalN_Draw setting backs the entry. A seventh or later item still
            // increments it but matches no case, so it gets no entry. Optional entries keep their
            // Zusatzdateien name as label.
            int _zaehler = 0;
            if (Zusatzdateien != null)
            {
                foreach (Zusatzdateien z in Zusatzdateien)
                {
                    _zaehler++;
                    switch (_zaehler)
                    {
                        case 1:
                            td = new(z.Name, false);
                            td.Drawing = global::RoadSign.Properties.Settings.Default.Text_Optional1_Draw;
                            TextList.Add(td);
                            break;
                        case 2:
                            td = new(z.Name, false);
                            td.Drawing = global::RoadSign.Properties.Settings.Default.Text_Optional2_Draw;
                            TextList.Add(td);
                            break;
                        case 3:
                            td = new(z.Name, false);
                            td.Drawing = global::RoadSign.Properties.Settings.Default.Text_Optional3_Draw;
                            TextList.Add(td);
                            break;
                        case 4:
                            td = new(z.Name, false);
                            td.Drawing = global::RoadSign.Properties.Settings.Default.Text_Optional4_Draw;
                            TextList.Add(td);
                            break;
                        case 5:
                            td = new(z.Name, false);
                            td.Drawing = global::RoadSign.Properties.Settings.Default.Text_Optional5_Draw;
                            TextList.Add(td);
                            break;
                        case 6:
                            td = new(z.Name, false);
                            td.Drawing = global::RoadSign.Properties.Settings.Default.Text_Optional6_Draw;
                            TextList.Add(td);
                            break;
                    }
                }
            }

            // From here on, entries are created with InBox true, which is what CountTable counts.
            td = new("Station", true);
            td.Drawing = global::RoadSign.Properties.Settings.Default.Text_Station_Draw;
            td.DisplayName = RoadSignFile.Attribut_STATION;
            TextList.Add(td);

            td = new("Bodenfreiheit", true);
            td.Drawing = global::RoadSign.Properties.Settings.Default.Text_Bodenfreiheit_Draw;
            td.DisplayName = RoadSignFile.Attribut_Bodenfreiheit;
            TextList.Add(td);

            td = new("Rohrlänge", true);
            td.Drawing = global::RoadSign.Properties.Settings.Default.Text_Rohrlänge_Draw;
            td.DisplayName = RoadSignFile.Attribut_Rohrlaenge;
            TextList.Add(td);

            td = new("Rohrdurchmesser", true);
            td.Drawing = global::RoadSign.Properties.Settings.Default.Text_Rohrdurchmesser_Draw;
            td.DisplayName = RoadSignFile.Attribut_Rohrdurchmesser;
            TextList.Add(td);

            td = new("Rohrtyp", true);
            td.Drawing = global::RoadSign.Properties.Settings.Default.Text_Rohrtyp_Draw;
            td.DisplayName = RoadSignFile.Attribut_Rohrtyp;
            TextList.Add(td);

            td = new("Fundamenttyp", true);
            td.Drawing = global::RoadSign.Properties.Settings.Default.Text_Fundamenttyp_Draw;
            td.DisplayName = RoadSignFile.Attribut_Fundamenttyp;
            TextList.Add(td);
        }

        /// <summary>
        /// Fixed entries are matched by InternalName, not by position, so they save correctly in
        /// any order. Only the optional entries depend on order.
        /// </summary>
        public void SaveProperties()
        {
            int _zaehler = 0;

            foreach (Text_Data td in TextList)
            {
                switch (td.InternalName)
                {
                    case "Blockname":
                        global::RoadSign.Properties.Settings.Default.Text_Blockname_Draw = td.Drawing;
                        break;
                    case "Status":
                        global::RoadSign.Properties.Settings.Default.Text_Status_Draw = td.Drawing;
                        break;
                    case "Groesse":
                        global::RoadSign.Properties.Settings.Default.Text_Groesse_Draw = td.Drawing;
                        break;
                    case "Station":
                        global::RoadSign.Properties.Settings.Default.Text_Station_Draw = td.Drawing;
                        break;
                    case "Bodenfreiheit":
                        global::RoadSign.Properties.Settings.Default.Text_Bodenfreiheit_Draw = td.Drawing;
                        break;
                    case "Rohrlänge":
                        global::RoadSign.Properties.Settings.Default.Text_Rohrlänge_Draw = td.Drawing;
                        break;
                    case "Rohrdurchmesser":
                        global::RoadSign.Properties.Settings.Default.Text_Rohrdurchmesser_Draw = td.Drawing;
                        break;
                    case "Rohrtyp":
                        global::RoadSign.Properties.Settings.Default.Text_Rohrtyp_Draw = td.Drawing;
                        break;
                    case "Fundamenttyp":
                        global::RoadSign.Properties.Settings.Default.Text_Fundamenttyp_Draw = td.Drawing;
                        break;
                    default:
                        // Any name not listed above is treated as optional. Counting these in list
                        // order repeats the numbering GetExtendedList used: the second
                        // Zusatzdateien entry reaches case 2 and is written to
                        // Text_Optional2_Draw.
                        _zaehler++;
                        switch (_zaehler)
                        {
                            case 1:
                                global::RoadSign.Properties.Settings.Default.Text_Optional1_Draw = td.Drawing;
                                break;
                            case 2:
                                global::RoadSign.Properties.Settings.Default.Text_Optional2_Draw = td.Drawing;
                                break;
                            case 3:
                                global::RoadSign.Properties.Settings.Default.Text_Optional3_Draw = td.Drawing;
                                break;
                            case 4:
                                global::RoadSign.Properties.Settings.Default.Text_Optional4_Draw = td.Drawing;
                                break;
                            case 5:
                                global::RoadSign.Properties.Settings.Default.Text_Optional5_Draw = td.Drawing;
                                break;
                            case 6:
                                global::RoadSign.Properties.Settings.Default.Text_Optional6_Draw = td.Drawing;
                                break;
                        }
                        break;
                }
            }
            // A single save after the loop writes all the changed flags to the user settings
            // together.
            global::RoadSign.Properties.Settings.Default.Save();
        }
    }
}
