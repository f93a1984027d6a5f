/*
 * Builds the list of attributes that can be exported for a road marking, keeps their names,
 * drawing flags and decimal places in the application settings, and writes them as a property set
 * onto a drawing object. The drawing constructor runs four steps in order. SetSettings fills empty
 * setting names from the road markings file, GetExtendedList builds ten fixed entries plus one per
 * extra entry, Create_Properties finds or creates a matching property set definition, and
 * FillProperties writes the values into it. The settings-only constructor stops after building the
 * list, and SaveProperties writes edited entries back and saves the settings. NewName and
 * ExtendedList raise PropertyChanged so bound views can follow them.
 */
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.Aec.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using acadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Linq;
using DataType = Autodesk.Aec.PropertyData.DataType;
using System.Collections.ObjectModel;

namespace RoadMarkings
{
    public partial class Extended_List : INotifyPropertyChanged
    {
        /// <summary>
        /// Set to true by the constructor that works on a drawing object and to false by the
        /// constructor that only loads the settings.
        /// </summary>
        public bool Draw;
        /// <summary>
        /// Extra entries, each with a Name and Data. Their order decides which of the six optional
        /// setting slots an entry uses, and FillProperties copies each Data into the property whose
        /// name equals that entry's Name.
        /// </summary>
        public ObservableCollection<Zusatzdateien> Zusatzdateien;
        /// <summary>
        /// Name of the block definition that FillProperties looks up to measure area and volume
        /// from its first reference.
        /// </summary>
        public string Ident2D;
        /// <summary>
        /// Source of the values written by FillProperties. Only the drawing constructor sets it, so
        /// it stays null with the settings-only constructor.
        /// </summary>
        public DialogData_RoadPictogram Dialog_Data;
        /// <summary>
        /// Supplies the fallback names used by SetSettings and the DialogName of each fixed entry
        /// in GetExtendedList.
        /// </summary>
        public RoadMarkingsFile RoadMarkingsFile;
        private ObservableCollection<Extended_Data> _ExtendedList;
        /// <summary>
        /// GetExtendedList rebuilds this collection in place. The setter raises PropertyChanged
        /// only when a different collection instance is assigned, while the collection's own add
        /// and clear notifications cover changes to its items.
        /// </summary>
        public ObservableCollection<Extended_Data> ExtendedList
        {
            get { return _ExtendedList; }
            set
            {
                if (value != _ExtendedList)
                {
                    _ExtendedList = value;
                    OnPropertyChanged("ExtendedList");
                }
            }
        }
        private string _NewName;

        /// <summary>
        /// Base name of the property set definition. It is loaded from the Properties_Markierung
        /// setting, Create_Properties may extend it with a counter when choosing a record name, and
        /// SaveProperties stores it back into the setting.
        /// </summary>
        public string NewName
        {
            get { return _NewName; }
            set
            {
                if (value != _NewName)
                {
                    _NewName = value;
                    OnPropertyChanged("NewName");
                }
            }
        }

        /// <summary>
        /// Constructor for a drawing object: id is the object that receives the property set and
        /// ident is the block name measured for area and volume. The order of the calls matters.
        /// SetSettings must fill empty setting names before GetExtendedList copies them into the
        /// entries, and the collection must exist before GetExtendedList clears it.
        /// Create_Properties needs the finished list and NewName before FillProperties can write
        /// into the definition it returns.
        /// </summary>
        public Extended_List(ObjectId id, string ident, DialogData_RoadPictogram data)
        {
            Draw = true;
            this.RoadMarkingsFile = data.RoadSignFile;
            this.IDRef = id;
            this.Ident2D = ident;
            // SetSettings enumerates this collection without a null check, so
            // data.ListZusatzdateien must not be null when this constructor runs.
            this.Zusatzdateien = data.ListZusatzdateien;
            this.Dialog_Data = data;
            SetSettings();
            this.ExtendedList = new ObservableCollection<Extended_Data>();
            GetExtendedList();
            // A stored name of length 0 or 1 counts as unset and is replaced by the resource
            // default before NewName is read from it.
            if (Properties.Settings.Default.Properties_Markierung.Length <= 1)
            {
                Properties.Settings.Default.Properties_Markierung = global::RoadMarkings.Properties.Resources.Properties_Markierung;
            }
            this.NewName = Properties.Settings.Default.Properties_Markierung;
            // The returned name can differ from NewName: it may be an existing matching
            // definition's name or NewName with a counter such as "(2)". FillProperties needs
            // exactly this name to find the property set to fill.
            string result = this.Create_Properties();
            FillProperties(result);
        }
        /// <summary>
        /// Settings-only constructor: builds the entry list and NewName for editing without
        /// touching the drawing. IDRef, Ident2D and Dialog_Data are not assigned, and
        /// Create_Properties and FillProperties, which read them, are not called here.
        /// </summary>
        public Extended_List(RoadMarkingsFile signfile)
        {
            this.RoadMarkingsFile = signfile;
            this.Draw = false;
            // As in the other constructor, SetSettings enumerates this list without a null check,
            // so signfile.ListZusatzdateien must be non-null.
            this.Zusatzdateien = this.RoadMarkingsFile.ListZusatzdateien;
            SetSettings();
            this.ExtendedList = new ObservableCollection<Extended_Data>();
            GetExtendedList();
            if (Properties.Settings.Default.Properties_Markierung.Length <= 1)
            {
                Properties.Settings.Default.Properties_Markierung = global::RoadMarkings.Properties.Resources.Properties_Markierung;
            }
            this.NewName = Properties.Settings.Default.Properties_Markierung;
        }

        /// <summary>
        /// Rebuilds the list as ten fixed entries in a fixed order, followed by one text entry per
        /// extra entry. DisplayName comes from the settings and is what SaveProperties writes back,
        /// while DialogName comes from the road markings file. InternalName is the fixed key that
        /// Create_Properties uses as the property name and that FillProperties and SaveProperties
        /// switch on. Text and Integer entries get DecimalPlace 0 and Visible "Collapsed", while
        /// Real entries read their decimal count from the settings and get "Visible".
        /// </summary>
        public void GetExtendedList()
        {
            // Clearing first lets this method be called again without duplicating entries.
            ExtendedList.Clear();
            Extended_Data exd = new Extended_Data();
            exd.DisplayName = global::RoadMarkings.Properties.Settings.Default.Attribut_Art_Markierungszeichen;
            exd.DialogName = RoadMarkingsFile.ExtendedData_Art_Markierungszeichen;
            // This key must match the case labels in SaveProperties and FillProperties. Changing
            // it here alone stops the entry's settings from being saved and its value from being
            // written.
            exd.InternalName = "Art_Markierungszeichen";
            exd.Drawing = global::RoadMarkings.Properties.Settings.Default.Attribut_Art_Markierungszeichen_Draw;
            exd.DecimalPlace = 0;
            exd.Typ = Extended_Data.ExtendedTyp.Text;
            exd.Visible = "Collapsed";
            ExtendedList.Add(exd);
            exd = new Extended_Data();
            exd.DisplayName = global::RoadMarkings.Properties.Settings.Default.Attribut_Benennung;
            exd.DialogName = RoadMarkingsFile.ExtendedData_Benennung;
            exd.InternalName = "Benennung";
            exd.Drawing = global::RoadMarkings.Properties.Settings.Default.Attribut_Benennung_Draw;
            exd.DecimalPlace = 0;
            exd.Typ = Extended_Data.ExtendedTyp.Text;
            exd.Visible = "Collapsed";
            ExtendedList.Add(exd);
            exd = new Extended_Data();
            exd.DisplayName = global::RoadMarkings.Properties.Settings.Default.Attribut_Schichtdicke;
            exd.DialogName = RoadMarkingsFile.ExtendedData_Schichtdicke;
            exd.InternalName = "Schichtdicke";
            exd.Drawing = global::RoadMarkings.Properties.Settings.Default.Attribut_Schichtdicke_Draw;
            // For Real entries the decimal count comes from the settings, and
            // GetDoubleValueWithDecimalPlace rounds the written value to it.
            exd.DecimalPlace = global::RoadMarkings.Properties.Settings.Default.Attribut_Schichtdicke_Count;
            exd.Typ = Extended_Data.ExtendedTyp.Real;
            exd.Visible = "Visible";
            ExtendedList.Add(exd);
            exd = new Extended_Data();
            exd.DisplayName = global::RoadMarkings.Properties.Settings.Default.Attribut_Gesamtlänge;
            exd.DialogName = RoadMarkingsFile.ExtendedData_Gesamtlaenge;
            exd.InternalName = "Gesamtlänge";
            exd.Drawing = global::RoadMarkings.Properties.Settings.Default.Attribut_Gesamtlänge_Draw;
            exd.DecimalPlace = global::RoadMarkings.Properties.Settings.Default.Attribut_Gesamtlänge_Count;
            exd.Typ = Extended_Data.ExtendedTyp.Real;
            exd.Visible = "Visible";
            ExtendedList.Add(exd);
            exd = new Extended_Data();
            exd.DisplayName = global::RoadMarkings.Properties.Settings.Default.Attribut_Material;
            exd.DialogName = RoadMarkingsFile.ExtendedData_Material;
            exd.InternalName = "Material";
            exd.Drawing = global::RoadMarkings.Properties.Settings.Default.Attribut_Material_Draw;
            exd.DecimalPlace = 0;
            exd.Typ = Extended_Data.ExtendedTyp.Text;
            exd.Visible = "Collapsed";
            ExtendedList.Add(exd);
            exd = new Extended_Data();
            exd.DisplayName = global::RoadMarkings.Properties.Settings.Default.Attribut_Strichbreite;
            exd.DialogName = RoadMarkingsFile.ExtendedData_Strichbreite;
            exd.InternalName = "Strichbreite";
            exd.Drawing = global::RoadMarkings.Properties.Settings.Default.Attribut_Strichbreite_Draw;
            exd.DecimalPlace = global::RoadMarkings.Properties.Settings.Default.Attribut_Strichbreite_Count;
            exd.Typ = Extended_Data.ExtendedTyp.Real;
            exd.Visible = "Visible";
            ExtendedList.Add(exd);
            exd = new Extended_Data();
            exd.DisplayName = global::RoadMarkings.Properties.Settings.Default.Attribut_VerhaeltnisStrichLuecke;
            exd.DialogName = RoadMarkingsFile.ExtendedData_VerhaeltnisStrichLuecke;
            exd.InternalName = "VerhaeltnisStrichLuecke";
            exd.Drawing = global::RoadMarkings.Properties.Settings.Default.Attribut_VerhaeltnisStrichLuecke_Draw;
            exd.DecimalPlace = global::RoadMarkings.Properties.Settings.Default.Attribut_VerhaeltnisStrichLuecke_Count;
            exd.Typ = Extended_Data.ExtendedTyp.Real;
            exd.Visible = "Visible";
            ExtendedList.Add(exd);
            exd = new Extended_Data();
            exd.DisplayName = global::RoadMarkings.Properties.Settings.Default.Attribut_Anzahl;
            exd.DialogName = RoadMarkingsFile.ExtendedData_Anzahl;
            exd.InternalName = "Anzahl";
            exd.Drawing = global::RoadMarkings.Properties.Settings.Default.Attribut_Anzahl_Draw;
            exd.DecimalPlace = 0;
            // The only Integer entry, so Create_Properties gives its property DataType.Integer.
            exd.Typ = Extended_Data.ExtendedTyp.Integer;
            exd.Visible = "Collapsed";
            ExtendedList.Add(exd);
            exd = new Extended_Data();
            // Flaeche and Menge take no dialog value. FillProperties fills them with the measured
            // block quantity and the volume derived from it.
            exd.DisplayName = global::RoadMarkings.Properties.Settings.Default.Extended_Flaeche;
            exd.DialogName = RoadMarkingsFile.ExtendedData_Flaeche;
            exd.InternalName = "Flaeche";
            exd.Drawing = global::RoadMarkings.Properties.Settings.Default.Extended_Flaeche_Draw;
            exd.DecimalPlace = global::RoadMarkings.Properties.Settings.Default.Extended_Flaeche_Count;
            exd.Typ = Extended_Data.ExtendedTyp.Real;
            exd.Visible = "Visible";
            ExtendedList.Add(exd);
            exd = new Extended_Data();
            exd.DisplayName = global::RoadMarkings.Properties.Settings.Default.Extended_Menge;
            exd.DialogName = RoadMarkingsFile.ExtendedData_Menge;
            exd.InternalName = "Menge";
            exd.Drawing = global::RoadMarkings.Properties.Settings.Default.Extended_Menge_Draw;
            exd.DecimalPlace = global::RoadMarkings.Properties.Settings.Default.Extended_Menge_Count;
            exd.Typ = Extended_Data.ExtendedTyp.Real;
            exd.Visible = "Visible";
            ExtendedList.Add(exd);
            // One-based position of the current extra entry, used to pick optional slot 1 to 6.
            int i = 0;
            if (Zusatzdateien != null)
            {
                foreach (Zusatzdateien data in Zusatzdateien)
                {
                    i++;
                    exd = new Extended_Data();
                    // The extra entry's Name becomes the property name in the drawing, which is
                    // how FillProperties matches the property back to that entry's Data.
                    exd.InternalName = data.Name;
                    exd.Typ = Extended_Data.ExtendedTyp.Text;
                    exd.DecimalPlace = 0;
                    exd.Visible = "Collapsed";
                    // Only the first six extra entries get names and flags from
                    // OptionaleEigenschaft1 to 6. A seventh or later entry is still added, but
                    // this method leaves its DisplayName, DialogName and Drawing at whatever
                    // Extended_Data starts them with. With eight extras, for example, entries
                    // seven and eight fall through the switch.
                    switch (i)
                    {
                        case 1:
                            exd.DisplayName = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft1;
                            // For optional entries the dialog name is the same setting as the
                            // display name, unlike the fixed entries whose dialog name comes from
                            // the file.
                            exd.DialogName = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft1;
                            exd.Drawing = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft1_Draw;
                            break;
                        case 2:
                            exd.DisplayName = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft2;
                            exd.DialogName = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft2;
                            exd.Drawing = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft2_Draw;
                            break;
                        case 3:
                            exd.DisplayName = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft3;
                            exd.DialogName = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft3;
                            exd.Drawing = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft3_Draw;
                            break;
                        case 4:
                            exd.DisplayName = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft4;
                            exd.DialogName = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft4;
                            exd.Drawing = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft4_Draw;
                            break;
                        case 5:
                            exd.DisplayName = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft5;
                            exd.DialogName = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft5;
                            exd.Drawing = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft5_Draw;
                            break;
                        case 6:
                            exd.DisplayName = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft6;
                            exd.DialogName = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft6;
                            exd.Drawing = global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft6_Draw;
                            break;
                    }

                    ExtendedList.Add(exd);
                }

            }
        }

        /// <summary>
        /// Fills each empty attribute-name setting with the matching name from the road markings
        /// file, so a fixed entry shows the file's name when no name has been set. It also fills
        /// empty optional slots with the names of the first six extra entries in order. Changes
        /// stay in memory until SaveProperties calls Save, and every setting read here must be
        /// non-null because its Length is read directly.
        /// </summary>
        public void SetSettings()
        {
            // Length <= 0 means the setting is empty. A name entered earlier is kept instead of
            // the file's.
            if (global::RoadMarkings.Properties.Settings.Default.Attribut_Art_Markierungszeichen.Length <= 0)
            {
                global::RoadMarkings.Properties.Settings.Default.Attribut_Art_Markierungszeichen = RoadMarkingsFile.ExtendedData_Art_Markierungszeichen;
            }
            if (global::RoadMarkings.Properties.Settings.Default.Attribut_Benennung.Length <= 0)
            {
                global::RoadMarkings.Properties.Settings.Default.Attribut_Benennung = RoadMarkingsFile.ExtendedData_Benennung;
            }
            if (global::RoadMarkings.Properties.Settings.Default.Attribut_Schichtdicke.Length <= 0)
            {
                global::RoadMarkings.Properties.Settings.Default.Attribut_Schichtdicke = RoadMarkingsFile.ExtendedData_Schichtdicke;
            }
            if (global::RoadMarkings.Properties.Settings.Default.Attribut_Material.Length <= 0)
            {
                global::RoadMarkings.Properties.Settings.Default.Attribut_Material = RoadMarkingsFile.ExtendedData_Material;
            }
            if (global::RoadMarkings.Properties.Settings.Default.Attribut_Gesamtlänge.Length <= 0)
            {
                global::RoadMarkings.Properties.Settings.Default.Attribut_Gesamtlänge = RoadMarkingsFile.ExtendedData_Gesamtlaenge;
            }
            if (global::RoadMarkings.Properties.Settings.Default.Attribut_Strichbreite.Length <= 0)
            {
                global::RoadMarkings.Properties.Settings.Default.Attribut_Strichbreite = RoadMarkingsFile.ExtendedData_Strichbreite;
            }
            if (global::RoadMarkings.Properties.Settings.Default.Attribut_VerhaeltnisStrichLuecke.Length <= 0)
            {
                global::RoadMarkings.Properties.Settings.Default.Attribut_VerhaeltnisStrichLuecke = RoadMarkingsFile.ExtendedData_VerhaeltnisStrichLuecke;
            }
            if (global::RoadMarkings.Properties.Settings.Default.Attribut_Anzahl.Length <= 0)
            {
                global::RoadMarkings.Properties.Settings.Default.Attribut_Anzahl = RoadMarkingsFile.ExtendedData_Anzahl;
            }
            if (global::RoadMarkings.Properties.Settings.Default.Extended_Menge.Length <= 0)
            {
                global::RoadMarkings.Properties.Settings.Default.Extended_Menge = RoadMarkingsFile.ExtendedData_Menge;
            }
            if (global::RoadMarkings.Properties.Settings.Default.Extended_Flaeche.Length <= 0)
            {
                global::RoadMarkings.Properties.Settings.Default.Extended_Flaeche = RoadMarkingsFile.ExtendedData_Flaeche;
            }
            // The position in Zusatzdateien picks the slot. With extras A and B, an empty slot 1
            // becomes A and an empty slot 2 becomes B, while slots 3 to 6 are untouched. Entries
            // beyond the sixth match no case.
            int i = 0;
            foreach (Zusatzdateien data in Zusatzdateien)
            {
                i++;
                switch (i)
                {
                    case 1:
                        if (global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft1.Length <= 0)
                        {
                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft1 = data.Name;
                        }
                        break;
                    case 2:
                        if (global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft2.Length <= 0)
                        {
                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft2 = data.Name;
                        }
                        break;
                    case 3:
                        if (global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft3.Length <= 0)
                        {
                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft3 = data.Name;
                        }
                        break;
                    case 4:
                        if (global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft4.Length <= 0)
                        {
                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft4 = data.Name;
                        }
                        break;
                    case 5:
                        if (global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft5.Length <= 0)
                        {
                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft5 = data.Name;
                        }
                        break;
                    case 6:
                        if (global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft6.Length <= 0)
                        {
                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft6 = data.Name;
                        }
                        break;
                }
            }
            // Same rule as in the constructors: an empty or single-character name is replaced by
            // the resource default.
            if (Properties.Settings.Default.Properties_Markierung.Length <= 1)
            {
                Properties.Settings.Default.Properties_Markierung = global::RoadMarkings.Properties.Resources.Properties_Markierung;
            }
            this.NewName = Properties.Settings.Default.Properties_Markierung;
        }

        /// <summary>
        /// Writes each entry's display name, drawing flag and decimal count back to the settings
        /// keyed by InternalName, then stores NewName and persists everything with one Save.
        /// Optional slots keep only a name and a flag, not a decimal count.
        /// </summary>
        public void SaveProperties()
        {
            int i = 0;
            foreach (Extended_Data data in ExtendedList)
            {
                // An entry reaches the settings only if its InternalName matches a case label
                // below or the Name of an extra entry. An extra whose name equals a fixed key is
                // handled by the fixed case.
                switch (data.InternalName)
                {
                    case "Art_Markierungszeichen":
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Art_Markierungszeichen_Draw = data.Drawing;
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Art_Markierungszeichen = data.DisplayName;
                        // For text and integer entries this stores the DecimalPlace held by the
                        // entry, which GetExtendedList sets to 0.
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Art_Markierungszeichen_Count = data.DecimalPlace;
                        break;
                    case "Benennung":
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Benennung_Draw = data.Drawing;
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Benennung = data.DisplayName;
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Benennung_Count = data.DecimalPlace;
                        break;
                    case "Schichtdicke":
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Schichtdicke_Draw = data.Drawing;
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Schichtdicke = data.DisplayName;
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Schichtdicke_Count = data.DecimalPlace;
                        break;
                    case "Gesamtlänge":
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Gesamtlänge_Draw = data.Drawing;
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Gesamtlänge = data.DisplayName;
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Gesamtlänge_Count = data.DecimalPlace;
                        break;
                    case "Material":
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Material_Draw = data.Drawing;
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Material = data.DisplayName;
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Material_Count = data.DecimalPlace;
                        break;
                    case "Strichbreite":
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Strichbreite_Draw = data.Drawing;
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Strichbreite = data.DisplayName;
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Strichbreite_Count = data.DecimalPlace;
                        break;
                    case "VerhaeltnisStrichLuecke":
                        global::RoadMarkings.Properties.Settings.Default.Attribut_VerhaeltnisStrichLuecke_Draw = data.Drawing;
                        global::RoadMarkings.Properties.Settings.Default.Attribut_VerhaeltnisStrichLuecke = data.DisplayName;
                        global::RoadMarkings.Properties.Settings.Default.Attribut_VerhaeltnisStrichLuecke_Count = data.DecimalPlace;
                        break;
                    case "Anzahl":
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Anzahl_Draw = data.Drawing;
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Anzahl = data.DisplayName;
                        global::RoadMarkings.Properties.Settings.Default.Attribut_Anzahl_Count = data.DecimalPlace;
                        break;
                    case "Flaeche":
                        global::RoadMarkings.Properties.Settings.Default.Extended_Flaeche_Draw = data.Drawing;
                        global::RoadMarkings.Properties.Settings.Default.Extended_Flaeche = data.DisplayName;
                        global::RoadMarkings.Properties.Settings.Default.Extended_Flaeche_Count = data.DecimalPlace;
                        break;
                    case "Menge":
                        global::RoadMarkings.Properties.Settings.Default.Extended_Menge_Draw = data.Drawing;
                        global::RoadMarkings.Properties.Settings.Default.Extended_Menge = data.DisplayName;
                        global::RoadMarkings.Properties.Settings.Default.Extended_Menge_Count = data.DecimalPlace;
                        break;
                    default:
                        {
                            // Here i is declared outside the outer loop, so it counts matches
                            // across the whole list, and the nth optional entry that matches an
                            // extra name goes to slot n. GetExtendedList adds optional entries in
                            // Zusatzdateien order, so the slots line up with it while names are
                            // distinct. If two extras share a name, one entry matches twice, i
                            // advances twice and that entry's values go into two consecutive
                            // slots. Matches beyond the sixth write nothing.
                            foreach (Zusatzdateien daten in Zusatzdateien)
                            {
                                if (data.InternalName.Equals(daten.Name))
                                {
                                    i++;
                                    switch (i)
                                    {
                                        case 1:
                                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft1_Draw = data.Drawing;
                                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft1 = data.DisplayName;
                                            break;
                                        case 2:
                                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft2_Draw = data.Drawing;
                                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft2 = data.DisplayName;
                                            break;
                                        case 3:
                                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft3_Draw = data.Drawing;
                                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft3 = data.DisplayName;
                                            break;
                                        case 4:
                                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft4_Draw = data.Drawing;
                                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft4 = data.DisplayName;
                                            break;
                                        case 5:
                                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft5_Draw = data.Drawing;
                                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft5 = data.DisplayName;
                                            break;
                                        case 6:
                                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft6_Draw = data.Drawing;
                                            global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft6 = data.DisplayName;
                                            break;
                                    }
                                }
                            }

                        }
                        break;
                }
            }
            // Stored after the loop so the single Save below persists the entries and the name
            // together.
            global::RoadMarkings.Properties.Settings.Default.Properties_Markierung = NewName;
            global::RoadMarkings.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Returns the name of a property set definition whose property names equal the
        /// InternalNames of the entries marked Drawing, creating the definition when none matches.
        /// It then has the helper apply that definition to IDRef.
        /// </summary>
        public string Create_Properties()
        {
            // Starts as NewName and is replaced either by a matching definition's full name or by
            // a numbered variant.
            string ActRecordName = NewName;
            PropertyDefinition propDef;
            // All steps, including the helper call, run in this transaction. The empty catch
            // discards any exception and the transaction is still committed, so steps finished
            // before the exception stay. The return value is whatever ActRecordName held at that
            // point.
            using (Transaction transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                Database database = acadApp.DocumentManager.MdiActiveDocument.Database;
                try
                {
                    DictionaryPropertySetDefinitions definitions = new DictionaryPropertySetDefinitions(database);
                    ObjectId PropertRecordId = ObjectId.Null;
                    ObjectIdCollection setDefRecs = definitions.Records;
                    // nameone becomes true only once a candidate matches in both directions.
                    // hasnorec records that at least one definition name contained NewName.
                    bool nameone = false;
                    bool hasnorec = false;
                    foreach (ObjectId id in setDefRecs)
                    {
                        PropertySetDefinition def = transaction.GetObject(id, OpenMode.ForRead) as PropertySetDefinition;
                        // Contains is a substring test. With NewName "Markierung", definitions
                        // named "Markierung", "Markierung(2)" or "XMarkierungY" all become
                        // candidates.
                        if (def.Name.Contains(NewName))
                        {
                            hasnorec = true;
                            nameone = false;
                            PropertRecordId = id;
                            if (!PropertRecordId.Equals(ObjectId.Null))
                            {
                                nameone = true;
                                PropertySetDefinition definition = transaction.GetObject(PropertRecordId, OpenMode.ForRead) as PropertySetDefinition;
                                bool noman = false;
                                // First direction: every property in the candidate must be the
                                // InternalName of an entry with Drawing true. A property left over
                                // for an entry that has since been switched off rejects the
                                // candidate.
                                foreach (PropertyDefinition propertyDefinition in definition.Definitions)
                                {
                                    noman = false;
                                    foreach (Extended_Data data in ExtendedList)
                                    {
                                        if (data.Drawing && (propertyDefinition.Name.Equals(data.InternalName)))
                                        {
                                            noman = true;
                                            break;
                                        }
                                    }
                                    if (!noman)
                                    {
                                        nameone = false;
                                        break;
                                    }
                                }
                                // Second direction: every entry with Drawing true must have a
                                // property of the same name, so a newly switched-on entry rejects
                                // the candidate. Together the two checks require equal name sets.
                                // Data types are not compared, and with no Drawing entries a
                                // candidate with no properties matches.
                                if (nameone)
                                {
                                    foreach (Extended_Data data in ExtendedList)
                                    {
                                        if (data.Drawing)
                                        {
                                            noman = false;
                                            foreach (PropertyDefinition propertyDefinition in definition.Definitions)
                                            {
                                                if (propertyDefinition.Name.Equals(data.InternalName))
                                                {
                                                    noman = true;
                                                    break;
                                                }
                                            }
                                            if (!noman)
                                            {
                                                nameone = false;
                                                break;
                                            }
                                        }
                                    }

                                }
                                if (nameone)
                                {
                                    // The first candidate that matches, in dictionary order, wins,
                                    // and the break here plus the one below leave both loops.
                                    ActRecordName = def.Name;
                                    break;
                                }
                            }
                            if (nameone)
                            {
                                break;
                            }
                        }
                    }
                    // When no candidate matched, the name becomes NewName plus the candidate count
                    // plus one. For example, if "Markierung" and "Markierung(2)" exist and neither
                    // matches, the count is 2 and the name is "Markierung(3)". Without candidates
                    // the name stays NewName, which is then free, because a definition named
                    // exactly NewName would itself have been a candidate.
                    if (!nameone && setDefRecs.Count > 0)
                    {
                        if (hasnorec)
                        {
                            int nameno = 0;
                            foreach (ObjectId id in setDefRecs)
                            {
                                PropertySetDefinition def = transaction.GetObject(id, OpenMode.ForRead) as PropertySetDefinition;
                                if (def.Name.Contains(NewName))
                                {
                                    nameno++;
                                }
                            }
                            nameno++;
                            ActRecordName = NewName + "(" + nameno.ToString() + ")";
                        }
                    }
                    // A new definition is built only when the chosen name is free. If a numbered
                    // name already exists, that existing definition is applied unchanged. For
                    // example, candidates "Markierung" and "Markierung(3)" give a count of 2 and
                    // the name "Markierung(3)".
                    if (!(definitions.Has(ActRecordName, transaction)))
                    {
                        PropertySetDefinition newSetDef = new PropertySetDefinition();
                        newSetDef.SetToStandard(database);
                        newSetDef.SubSetDatabaseDefaults(database);
                        newSetDef.Description = "ExportData";
                        foreach (Extended_Data data in ExtendedList)
                        {
                            if (data.Drawing)
                            {
                                // Creates one property per Drawing entry, named by its
                                // InternalName and typed Text by default. Real and Integer entries
                                // switch to those types, so rounded doubles and the count land in
                                // typed fields.
                                propDef = new PropertyDefinition();
                                propDef.SetToStandard(database);
                                propDef.SubSetDatabaseDefaults(database);
                                propDef.Name = data.InternalName;
                                propDef.DataType = DataType.Text;
                                switch (data.Typ)
                                {
                                    case Extended_Data.ExtendedTyp.Real:
                                        propDef.DataType = DataType.Real;
                                        break;
                                    case Extended_Data.ExtendedTyp.Integer:
                                        propDef.DataType = DataType.Integer;
                                        break;
                                }
                                propDef.DefaultData = "";
                                newSetDef.Definitions.Add(propDef);
                            }
                        }
                        // The definition is stored under the chosen name and then registered with
                        // the transaction so that the commit writes it to the database.
                        definitions.AddNewRecord(ActRecordName, newSetDef);
                        transaction.AddNewlyCreatedDBObject(newSetDef, true);
                        
                    }
                    // Runs whether the definition was just created or already existed, passing the
                    // target object and the chosen name.
                    ExtendedDataPropertiesHelper.ApplyPropertySetDefination(IDRef, ActRecordName);
                }
                catch { }

                transaction.Commit();
            }
            return ActRecordName;
        }

        /// <summary>
        /// Writes values into the property set on IDRef whose definition name equals ActRecordName
        /// exactly. The values come from the dialog data, the measured area and volume, and the
        /// extra entries. It uses its own transaction, started after Create_Properties has
        /// committed the definition.
        /// </summary>
        public void FillProperties(string ActRecordName)
        {
            // Multiplier for the volume: 1000 by default and 12 when the drawing's insertion units
            // are feet.
            double factor = 1000;
            if (HostApplicationServices.WorkingDatabase.Insunits.Equals(UnitsValue.Feet))
            {
                factor = 12;
            }
            using (Transaction transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                    // Only property sets already attached to IDRef are visited. If none uses
                    // ActRecordName, the loop below writes nothing.
                    ObjectIdCollection properties = PropertyDataServices.GetPropertySets(transaction.GetObject(IDRef, OpenMode.ForWrite));
                    double quantity = 0;
                    double volume = 0;
                    BlockTable blockTable = transaction.GetObject(Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                    if (blockTable != null)
                    {
                        foreach (ObjectId block in blockTable)
                        {
                            BlockTableRecord record = (BlockTableRecord)transaction.GetObject(block, OpenMode.ForRead);
                            // Only the block definition named Ident2D is measured, and the inner
                            // break means only its first reference counts.
                            if (record.Name.Equals(Ident2D))
                            {
                                foreach (ObjectId refs in record.GetBlockReferenceIds(true, false))
                                {
                                    quantity = quantity = Autocad_Functions.GetQuantity((BlockReference)transaction.GetObject(refs, OpenMode.ForRead));
                                    // Example: a quantity of 4 with Materialdicke 0.003 and factor
                                    // 1000 gives a volume of 12, before Menge's decimal rounding.
                                    // Without such a block or any reference, quantity and volume
                                    // both stay 0.
                                    volume = quantity * Dialog_Data.Materialdicke * factor;
                                    break;
                                }
                                break;
                            }
                        }
                    }
                    foreach (ObjectId propertyRecordId in properties)
                    {
                        PropertySet propertyRecord = transaction.GetObject(propertyRecordId, OpenMode.ForWrite, false, false) as PropertySet;
                        PropertySetDefinition def = transaction.GetObject(
                        propertyRecord.PropertySetDefinition, OpenMode.ForWrite) as PropertySetDefinition;
                        // An exact match here, unlike the substring test in Create_Properties, so
                        // only the set that Create_Properties chose receives values.
                        if (def.Name == ActRecordName)
                        {
                            foreach (PropertyDefinition item in def.Definitions)
                            {
                                // Each property of this definition is looked up by name to get the
                                // index that SetAt needs.
                                int id = propertyRecord.PropertyNameToId(item.Name);
                                object rawvalue = propertyRecord.GetAt(id);
                                switch (item.Name)
                                {
                                    case "Art_Markierungszeichen":
                                        propertyRecord.SetAt(id, Dialog_Data.Markierungsart);
                                        break;
                                    case "Benennung":
                                        propertyRecord.SetAt(id, Dialog_Data.Markierungstyp);
                                        break;
                                    case "Material":
                                        propertyRecord.SetAt(id, Dialog_Data.Oberflaeche);
                                        break;
                                    case "Anzahl":
                                        // The count is written as given, without rounding.
                                        propertyRecord.SetAt(id, Dialog_Data.Anzahl);
                                        break;
                                    case "Schichtdicke":
                                        // Real values pass through GetDoubleValueWithDecimalPlace,
                                        // so each is rounded to the decimal places of its entry.
                                        propertyRecord.SetAt(id, GetDoubleValueWithDecimalPlace("Schichtdicke", Dialog_Data.Materialdicke));
                                        break;
                                    case "Strichbreite":
                                        propertyRecord.SetAt(id, GetDoubleValueWithDecimalPlace("Strichbreite", Dialog_Data.Breite));
                                        break;
                                    case "Gesamtlänge":
                                        propertyRecord.SetAt(id, GetDoubleValueWithDecimalPlace("Gesamtlänge", Dialog_Data.Gesamtlaenge));
                                        break;
                                    case "VerhaeltnisStrichLuecke":
                                        propertyRecord.SetAt(id, GetDoubleValueWithDecimalPlace("VerhaeltnisStrichLuecke", Dialog_Data.VerhaeltnisStrichLuecke));
                                        break;
                                    case "Flaeche":
                                        propertyRecord.SetAt(id, GetDoubleValueWithDecimalPlace("Flaeche", quantity));
                                        break;
                                    case "Menge":
                                        propertyRecord.SetAt(id, GetDoubleValueWithDecimalPlace("Menge", volume));
                                        break;
                                    default:
                                        {
                                            // Every extra entry whose Name equals the property is
                                            // written, so with duplicate names the last one in the
                                            // list wins.
                                            foreach (Zusatzdateien data in Zusatzdateien)
                                            {
                                                if (item.Name.Equals(data.Name))
                                                {
                                                    propertyRecord.SetAt(id, data.Data);
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
                catch { }
                // As in Create_Properties, the empty catch above discards an exception part-way
                // through and this commit keeps the values set before it.
                transaction.Commit();
            }
        }

        /// <summary>
        /// Rounds value to the DecimalPlace of the first entry with the given InternalName, and
        /// returns 0 when no entry has that name. Math.Round uses MidpointRounding.ToEven by
        /// default, so 0.125 at 2 places gives 0.12 while 0.375 gives 0.38. A DecimalPlace outside
        /// 0 to 15 makes Math.Round throw ArgumentOutOfRangeException.
        /// </summary>
        public double GetDoubleValueWithDecimalPlace(string name, double value)
        {
            foreach (Extended_Data data in ExtendedList)
            {
                if (data.InternalName.Equals(name))
                {
                    return Math.Round(value, data.DecimalPlace);
                }
            }
            return 0;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local so that a subscriber removed between the null check and
        /// the call cannot cause a null invocation. CallerMemberName supplies the caller's name
        /// when no argument is given, though the setters here pass their names explicitly.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
