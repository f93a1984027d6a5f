/*
 * Holds the state of a dialog for longitudinal road markings placed along a Civil 3D alignment or
 * along an alignment derived from a feature line, and raises PropertyChanged so bound controls
 * stay in step. Many setters cascade: changing the alignment, Positionierung, HoeheAuswahl,
 * AbstandAchseLinie or StartStation recomputes the ground height through SetRechtsHochwert and
 * SetDGMHeight, while Strassentyp and Linientyp reload dash sizes from the line file. The
 * constructor seeds everything from RoadSignFile, the drawing and saved settings, SaveProp writes
 * the choices back, and RoadSignFromBlock refills the same properties from an inserted block's
 * attributes. FeatureLineAlignment tracks the feature-line alignment so
 * DeleteAlignment2Featureline can remove it.
 */
namespace RoadMarkings
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Text;
    using AutoCAD.Extensions.Civil.DatabaseServices;
    using AutoCAD.Extensions.DatabaseServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using acApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

    public partial class DialogData_RoadMarkings : INotifyPropertyChanged
    {
        /// <summary>
        /// Both stations start at 1000.00 through Station's conversion from double; the constructor
        /// assigns them again before reading saved values.
        /// </summary>
        private Station _StartStation = 1000.00;
        private Station _EndStation = 1000.00;

        /// <summary>
        /// Label text built in the constructor from a resource string plus the drawing unit, for
        /// example "... (m):" or "... (feet):".
        /// </summary>
        public string DialogMaterialdicke { get; set; }

        private string _Dialogueberschrift; public string Dialogueberschrift { get { return _Dialogueberschrift; } set { if (value != _Dialogueberschrift) { _Dialogueberschrift = value; OnPropertyChanged("Dialogueberschrift"); } } }

        /// <summary>
        /// Supplies the selection strings, attribute tags and file paths that nearly every setter
        /// reads, so it must be set before those setters run.
        /// </summary>
        public RoadMarkingsFile RoadSignFile { get; set; }

        public Autodesk.AutoCAD.Geometry.Point3d OriginDrawPoint { get; set; }

        public List<string> ListLayer { get; set; }

        public List<string> ListSchraffur { get; set; }

        /// <summary>
        /// Filled from CreateRoadMarkings.GetKategories in the constructor; GetKategories(string)
        /// picks from it.
        /// </summary>
        public ObservableCollection<string> ListKategories { get; set; }

        public ObservableCollection<string> ListHoehe { get; set; }

        public List<string> ListStrassentyp { get; set; }

        /// <summary>
        /// Stays empty until RoadSignFromBlock finds a matching block and stores the identifier it
        /// was given.
        /// </summary>
        public string RoadMarkingsBlockIdent { get; set; }

        /// <summary>
        /// Refills Images from the line file for the new street type and takes the returned block's
        /// Linientyp; GetBreiteLaengeAbstand then runs unconditionally, because the sizes depend on
        /// the Strassentyp section even when Linientyp did not change and so did not reload them
        /// itself.
        /// </summary>
        private string _Strassentyp; public string Strassentyp { get { return _Strassentyp; } set { if (value != _Strassentyp) { _Strassentyp = value; ImageBlock = Autocad_Functions.GetLinien(Images, RoadSignFile.Liniendatei, Strassentyp); if (ImageBlock != null) { Linientyp = ImageBlock.Linientyp; } GetBreiteLaengeAbstand(); OnPropertyChanged("Strassentyp"); } } }
        private ObservableCollection<LineClass> _Images; public ObservableCollection<LineClass> Images { get { return _Images; } set { if (value != _Images) { _Images = value; OnPropertyChanged("Images"); } } }

        /// <summary>
        /// Station list of the current alignment; in Achse mode its first and last entries become
        /// the default start and end stations.
        /// </summary>
        private List<StationData> _StationsOnAlignnment; public List<StationData> StationsOnAlignnment { get { return _StationsOnAlignnment; } set { if (value != _StationsOnAlignnment) { _StationsOnAlignnment = value; OnPropertyChanged("StationsOnAlignnment"); } } }

        /// <summary>
        /// Only a change of the numeric Value counts, so assigning an equal Station raises nothing
        /// and skips the height lookup.
        /// </summary>
        public Station StartStation
        {
            get { return _StartStation; }
            set
            {
                if (value.Value != _StartStation.Value)
                {
                    _StartStation = value;

                    double rechtswert = 0.00;
                    double hochwert = 0.00;

                    // Converts the start station plus the offset AbstandAchseLinie into the
                    // rechtswert/hochwert pair, which SetDGMHeight then uses to read the terrain
                    // height at that point.
                    Autocad_Functions.SetRechtsHochwert(RoadMarkingsAlignment, StartStation.Value, ref rechtswert, ref hochwert, AbstandAchseLinie.Value);
                    HoeheGelaende = SetDGMHeight(HoeheGelaende, rechtswert, hochwert, StartStation.Value);

                    OnPropertyChanged("StartStation");
                }
            }
        }

        /// <summary>
        /// Unlike StartStation, changing the end station does not touch HoeheGelaende; the height
        /// is always taken at the start station.
        /// </summary>
        public Station EndStation
        {
            get { return _EndStation; }
            set
            {
                if (value.Value != _EndStation.Value)
                {
                    _EndStation = value;

                    OnPropertyChanged("EndStation");
                }
            }
        }

        /// <summary>
        /// Tracks the alignment that stands in for a feature line; compared by OId so only a
        /// different object raises the event.
        /// </summary>
        private ObjectId<Autodesk.Civil.DatabaseServices.Alignment> _FeatureLineAlignment; public ObjectId<Autodesk.Civil.DatabaseServices.Alignment> FeatureLineAlignment { get { return _FeatureLineAlignment; } set { if (value.OId != _FeatureLineAlignment.OId) { _FeatureLineAlignment = value; OnPropertyChanged("FeatureLineAlignment"); } } }

        /// <summary>
        /// Raises an empty property name, which WPF bindings treat as "all properties changed".
        /// </summary>
        private ObservableCollection<string> _ListFeatureLines; public ObservableCollection<string> ListFeatureLines { get { return _ListFeatureLines; } set { if (value != _ListFeatureLines) { _ListFeatureLines = value; OnPropertyChanged(""); } } }

        /// <summary>
        /// Plain double view of StartStation; the setter goes through StartStation, so its height
        /// update still runs.
        /// </summary>
        public double HalteStationAsDouble
        {
            get { return StartStation.Value; }
            set { StartStation = value; }
        }

        /// <summary>
        /// Changing the alignment loads its name and stations and recomputes the ground height, all
        /// inside one transaction.
        /// </summary>
        private ObjectId<Autodesk.Civil.DatabaseServices.Alignment> _RoadMarkingsAlignment; public ObjectId<Autodesk.Civil.DatabaseServices.Alignment> RoadMarkingsAlignment
        {
            get
            {
                return _RoadMarkingsAlignment;
            }
            set
            {
                if (value.OId != _RoadMarkingsAlignment.OId)
                {
                    _RoadMarkingsAlignment = value;

                    using (Transaction transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            Autodesk.Civil.DatabaseServices.Alignment alignment = transaction.GetObject(RoadMarkingsAlignment, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;
                            // Setting AlignmentName here can, outside Achse mode, start its own
                            // feature-line lookup.
                            AlignmentName = alignment.Name;

                            // In Achse mode the stations reset to the first and last station
                            // entries; otherwise the alignment is recorded in FeatureLineAlignment
                            // so it can be deleted later, and the stations reset to its own start
                            // and end stationing.
                            if (Positionierung.Equals(RoadSignFile.Selection_Achse))
                            {
                                StationsOnAlignnment = Autocad_Functions.GetAllStationData(alignment);

                                // An empty station list makes this index throw; the catch below
                                // absorbs it and the transaction still commits.
                                StartStation = StationsOnAlignnment[0].Station;
                                EndStation = StationsOnAlignnment[StationsOnAlignnment.Count - 1].Station;
                            }
                            else
                            {
                                FeatureLineAlignment = RoadMarkingsAlignment;

                                StartStation = alignment.StartingStation;
                                EndStation = alignment.EndingStation;
                            }

                            double rechtswert = 0.00;
                            double hochwert = 0.00;

                            Autocad_Functions.SetRechtsHochwert(RoadMarkingsAlignment, StartStation.Value, ref rechtswert, ref hochwert, AbstandAchseLinie.Value);
                            HoeheGelaende = SetDGMHeight(HoeheGelaende, rechtswert, hochwert, StartStation.Value);
                        } catch { }

                        transaction.Commit();
                    }
                    OnPropertyChanged("RoadMarkingsAlignment");
                }
            }
        }

        /// <summary>
        /// Outside Achse mode, a new name is looked up as a feature line and an alignment is
        /// derived from it via GetAlignment2Featureline, starting at the feature line's start
        /// point.
        /// </summary>
        private string _AlignmentName; public string AlignmentName { 
            get { return _AlignmentName; } 
            set { 
                if (value != _AlignmentName) { 
                    _AlignmentName = value;

                    // The Positionierung null test matters because the constructor assigns
                    // AlignmentName before Positionierung; at that point the feature-line lookup
                    // is skipped.
                    if (AlignmentName.Length > 0 && Positionierung != null && !Positionierung.Equals(RoadSignFile.Selection_Achse))
                    {
                        ObjectId idfeatureline = GetFeatureLine(AlignmentName);
                        // GetFeatureLine falls back to the first feature line when no name
                        // matches, so this branch also runs for an unknown name as long as the
                        // drawing holds any feature line.
                        if (!idfeatureline.Equals(ObjectId.Null))
                        {
                            using (Transaction transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                            {
                                Autodesk.Civil.DatabaseServices.FeatureLine featureline = transaction.GetObject(idfeatureline, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.FeatureLine;
                                GetAlignment2Featureline(transaction, featureline, featureline.StartPoint);

                                transaction.Commit();
                            }
                        }
                    }
                    OnPropertyChanged("AlignmentName"); } 
            } 
        }

        private double _VerhaeltnisStrichLuecke; public double VerhaeltnisStrichLuecke { get { return _VerhaeltnisStrichLuecke; } set { if (value != _VerhaeltnisStrichLuecke) { _VerhaeltnisStrichLuecke = value; OnPropertyChanged("VerhaeltnisStrichLuecke"); } } }
        private double _Gesamtlaenge; public double Gesamtlaenge { get { return _Gesamtlaenge; } set { if (value != _Gesamtlaenge) { _Gesamtlaenge = value; OnPropertyChanged("Gesamtlaenge"); } } }
        private double _Breite; public double Breite { get { return _Breite; } set { if (value != _Breite) { _Breite = value; OnPropertyChanged("Breite"); } } }
        private double _Laenge; public double Laenge { get { return _Laenge; } set { if (value != _Laenge) { _Laenge = value; OnPropertyChanged("Laenge"); } } }
        private double _Abstand; public double Abstand { get { return _Abstand; } set { if (value != _Abstand) { _Abstand = value; OnPropertyChanged("Abstand"); } } }
        private int _Anzahl; public int Anzahl { get { return _Anzahl; } set { if (value != _Anzahl) { _Anzahl = value; OnPropertyChanged("Anzahl"); } } }
        private double _Laenge2; public double Laenge2 { get { return _Laenge2; } set { if (value != _Laenge2) { _Laenge2 = value; OnPropertyChanged("Laenge2"); } } }
        private double _Abstand2; public double Abstand2 { get { return _Abstand2; } set { if (value != _Abstand2) { _Abstand2 = value; OnPropertyChanged("Abstand2"); } } }

        /// <summary>
        /// Filled in the constructor with the centred, left and right choices from RoadSignFile;
        /// the centred choice is the default.
        /// </summary>
        private ObservableCollection<string> _AusrichtungsList; public ObservableCollection<string> AusrichtungsList { get { return _AusrichtungsList; } set { if (value != _AusrichtungsList) { _AusrichtungsList = value; OnPropertyChanged("AusrichtungsList"); } } }
        private string _Ausrichtung; public string Ausrichtung { get { return _Ausrichtung; } set { if (value != _Ausrichtung) { _Ausrichtung = value; OnPropertyChanged("Ausrichtung"); } } }
        private string _Kategorie; public string Kategorie { get { return _Kategorie; } set { if (value != _Kategorie) { _Kategorie = value; OnPropertyChanged("Kategorie"); } } }
        public string Markierungsart { get; set; }
        public string Markierungstyp { get; set; }
        private string _RoadMarkingsdatei_Name; public string RoadMarkingsdatei_Name { get { return _RoadMarkingsdatei_Name; } set { if (value != _RoadMarkingsdatei_Name) { _RoadMarkingsdatei_Name = value; OnPropertyChanged("RoadMarkingsdatei_Name"); } } }
        private string _SchraffurLayer; public string SchraffurLayer { get { return _SchraffurLayer; } set { if (value != _SchraffurLayer) { _SchraffurLayer = value; OnPropertyChanged("SchraffurLayer"); } } }
        private bool _Visible_VKZChange; public bool Visible_VKZChange { get { return _Visible_VKZChange; } set { if (value != _Visible_VKZChange) { _Visible_VKZChange = value; OnPropertyChanged("Visible_VKZChange"); } } }
        private string _Layer; public string Layer { get { return _Layer; } set { if (value != _Layer) { _Layer = value; OnPropertyChanged("Layer"); } } }
        private string _LayerAttribute; public string LayerAttribute { get { return _LayerAttribute; } set { if (value != _LayerAttribute) { _LayerAttribute = value; OnPropertyChanged("LayerAttribute"); } } }

        /// <summary>
        /// Holds exactly two choices after construction, Selection_Achse and
        /// Selection_Elementkante.
        /// </summary>
        private ObservableCollection<string> _ListPositionierung; public ObservableCollection<string> ListPositionierung { get { return _ListPositionierung; } set { if (value != _ListPositionierung) { _ListPositionierung = value; OnPropertyChanged(""); } } }
        /// <summary>
        /// Switching mode rebuilds the alignment data for the new mode, toggles which input panel
        /// is shown and recomputes the height; the empty name in the final event refreshes every
        /// binding.
        /// </summary>
        private string _Positionierung; public string Positionierung 
        { 
            get { return _Positionierung; } 
            set 
            { 
                if (value != _Positionierung) 
                {
                    _Positionierung = value;

                    // Returning to Achse mode first removes the feature-line alignment;
                    // SetAlignmentData calls DeleteAlignment2Featureline again, which returns at
                    // once because FeatureLineAlignment is then null.
                    if (_Positionierung.Equals(RoadSignFile.Selection_Achse))
                    {
                        DeleteAlignment2Featureline();
                    }

                    SetAlignmentData();
                    SetVisibilityPositionierung(Positionierung);

                    double rechtswert = 0.00;
                    double hochwert = 0.00;

                    Autocad_Functions.SetRechtsHochwert(RoadMarkingsAlignment, StartStation.Value, ref rechtswert, ref hochwert, AbstandAchseLinie.Value);
                    HoeheGelaende = SetDGMHeight(HoeheGelaende, rechtswert, hochwert, StartStation.Value); 
                    
                    OnPropertyChanged(""); 
                } 
            } 
        }

        /// <summary>
        /// HoeheAuswahl is either Selection_manuell or an entry from ListHoehe; any other value
        /// makes SetDGMHeight query a height source by that name.
        /// </summary>
        private string _HoeheAuswahl; public string HoeheAuswahl 
        { 
            get { return _HoeheAuswahl; } 
            set 
            { 
                if (value != _HoeheAuswahl) 
                {
                    _HoeheAuswahl = value;

                    double rechtswert = 0.00;
                    double hochwert = 0.00;

                    Autocad_Functions.SetRechtsHochwert(RoadMarkingsAlignment, StartStation.Value, ref rechtswert, ref hochwert, AbstandAchseLinie.Value);
                    HoeheGelaende = SetDGMHeight(HoeheGelaende, rechtswert, hochwert, StartStation.Value); 

                    // IsEditableHoehe is kept as the string "True" or "False"; only the manual
                    // choice lets the height field be typed into.
                    if (HoeheAuswahl.Equals(RoadSignFile.Selection_manuell))
                    {
                        IsEditableHoehe = "True";
                    }
                    else
                    {
                        IsEditableHoehe = "False";
                    }
                    OnPropertyChanged("HoeheAuswahl"); 
                } 
            } 
        }

        private double _HoeheGelaende; public double HoeheGelaende { get { return _HoeheGelaende; } set { if (value != _HoeheGelaende) { _HoeheGelaende = value; OnPropertyChanged("HoeheGelaende"); } } }

        /// <summary>
        /// The offset is rounded to two decimals before comparing, so setting 3.456 stores 3.46,
        /// and a later 3.4601 rounds to 3.46, counts as no change and skips the height
        /// recomputation.
        /// </summary>
        private Distance _AbstandAchseLinie; public Distance AbstandAchseLinie { get { return _AbstandAchseLinie; } set { if (Math.Round(value.Value, 2) != _AbstandAchseLinie) { _AbstandAchseLinie = Math.Round(value.Value, 2); 
                    double rechtswert = 0.00;
                    double hochwert = 0.00;

                    Autocad_Functions.SetRechtsHochwert(RoadMarkingsAlignment, StartStation.Value, ref rechtswert, ref hochwert, AbstandAchseLinie.Value);
                    HoeheGelaende = SetDGMHeight(HoeheGelaende, rechtswert, hochwert, StartStation.Value); 
                    
                    OnPropertyChanged("AbstandAchseLinie"); } } }
        private double _Materialdicke; public double Materialdicke { get { return _Materialdicke; } set { if (value != _Materialdicke) { _Materialdicke = value; OnPropertyChanged("Materialdicke"); } } }

        public ObservableCollection<string> ListOberflaeche { get; set; }
        /// <summary>
        /// Raises an empty name, refreshing every binding whenever the surface changes.
        /// </summary>
        private string _Oberflaeche; public string Oberflaeche { get { return _Oberflaeche; } set { if (value != _Oberflaeche) { _Oberflaeche = value; OnPropertyChanged(""); } } }

        /// <summary>
        /// Filled from RoadSignFile.Zusatzdateien; RoadSignFromBlock writes matching attribute
        /// values into the entries' Data, and SaveProp stores the list.
        /// </summary>
        private ObservableCollection<Zusatzdateien> _ListZusatzdateien; public ObservableCollection<Zusatzdateien> ListZusatzdateien { get { return _ListZusatzdateien; } set { if (value != _ListZusatzdateien) { _ListZusatzdateien = value; OnPropertyChanged(""); } } }

        /// <summary>
        /// A new line type reloads width, length and gap from the line file and then recomputes the
        /// dash-to-gap ratio from them.
        /// </summary>
        private string _Linientyp; public string Linientyp { get { return _Linientyp; } set { if (value != _Linientyp) { _Linientyp = value; GetBreiteLaengeAbstand(); SetLuecke(); OnPropertyChanged(""); } } }

        /// <summary>
        /// VisibilityAchse and VisibilityFrei are set together by SetVisibilityPositionierung,
        /// always one "Visibility" and the other "Collapsed".
        /// </summary>
        private string _VisibilityAchse; public string VisibilityAchse { get { return _VisibilityAchse; } set { if (value != _VisibilityAchse) { _VisibilityAchse = value; OnPropertyChanged("VisibilityAchse"); } } }

        private string _VisibilityFrei; public string VisibilityFrei { get { return _VisibilityFrei; } set { if (value != _VisibilityFrei) { _VisibilityFrei = value; OnPropertyChanged("VisibilityFrei"); } } }

        private LineClass _ImageBlock; public LineClass ImageBlock { get { return _ImageBlock; } set { if (value != _ImageBlock) { _ImageBlock = value; OnPropertyChanged("ImageBlock"); } } }

        /// <summary>
        /// String flag bound to the height field; "True" only while HoeheAuswahl is the manual
        /// choice.
        /// </summary>
        private string _IsEditableHoehe; public string IsEditableHoehe { get { return _IsEditableHoehe; } set { if (value != _IsEditableHoehe) { _IsEditableHoehe = value; OnPropertyChanged(""); } } }

        /// <summary>
        /// Source of the category and layer lists read in the constructor.
        /// </summary>
        CreateRoadMarkings m_CreateRoadMarkings; public CreateRoadMarkings CreateRoadMarkings { get { return m_CreateRoadMarkings; } set { m_CreateRoadMarkings = value; } }

        /// <summary>
        /// Leaves RoadSignFile and CreateRoadMarkings null, so setters that read them, such as
        /// Positionierung, HoeheAuswahl or Strassentyp, need those assigned first.
        /// </summary>
        public DialogData_RoadMarkings()
        {

        }

        /// <summary>
        /// Builds the lists first, then restores saved settings through the property setters, so
        /// their cascades run during construction; the order below keeps each setter's inputs ready
        /// before it fires.
        /// </summary>
        public DialogData_RoadMarkings(CreateRoadMarkings createRoadMarkings, RoadMarkingsFile roadsignfile)
        {
            _StartStation = 1000.00;
            _EndStation = 1000.00;

            // The material-thickness label shows "feet" only when the drawing's Insunits are feet,
            // and "m" otherwise.
            string txt = "m";
            if (HostApplicationServices.WorkingDatabase.Insunits.Equals(UnitsValue.Feet))
            {
                txt = "feet";
            }
            DialogMaterialdicke = Properties.Resources.Dialog_Materialdicke + " (" + txt + "):";

            ListStrassentyp = new List<string>();
            // Images must exist before Strassentyp is set, because that setter passes it to
            // GetLinien to fill.
            Images = new ObservableCollection<LineClass>();

            ListZusatzdateien = new ObservableCollection<Zusatzdateien>();
            ListOberflaeche = new ObservableCollection<string>();

            Markierungsart = "Längsmarkierung";
            Markierungstyp = "";

            // Set before AusrichtungsList and every later setter that reads RoadSignFile.
            this.RoadSignFile = roadsignfile;
            AusrichtungsList = new ObservableCollection<string>();
            AusrichtungsList.Add(this.RoadSignFile.Selection_Ausrichtung_mittig);
            AusrichtungsList.Add(this.RoadSignFile.Selection_Ausrichtung_links);
            AusrichtungsList.Add(this.RoadSignFile.Selection_Ausrichtung_rechts);
            Ausrichtung = this.RoadSignFile.Selection_Ausrichtung_mittig;

            Breite = 0.12;
            Laenge = 8.00;
            Abstand = 4.00;

            Anzahl = 1;
            Laenge2 = 8.00;
            Abstand2 = 4.00;
            VerhaeltnisStrichLuecke = 0.00;

            RoadMarkingsBlockIdent = "";
            OriginDrawPoint = Autodesk.AutoCAD.Geometry.Point3d.Origin;

            // Must be set before GetKategories and GetAllLayers are called on it.
            CreateRoadMarkings = createRoadMarkings;

            ListKategories = CreateRoadMarkings.GetKategories();
            ListHoehe = CreateRoadCrossmark. GetAllDGM(this.RoadSignFile.Selection_manuell);
            // GetStrassentyp fills ListStrassentyp from the line file and returns the type to
            // preselect; the setter already loads Images and sizes, and the calls below repeat
            // that in case the value did not change.
            Strassentyp = Autocad_Functions.GetStrassentyp(ListStrassentyp, this.RoadSignFile.Liniendatei);
            ImageBlock = Autocad_Functions.GetLinien(Images, this.RoadSignFile.Liniendatei, Strassentyp);

            if (ImageBlock != null)
            {
                Linientyp = ImageBlock.Linientyp;
            }

            // GetBreiteLaengeAbstand zeroes width, length and gaps before reading, so the default
            // sizes set above are replaced by the file's values, or by zero if the line type is
            // absent.
            GetBreiteLaengeAbstand();

            // Must exist before Positionierung is set, because SetAlignmentData reads it outside
            // Achse mode.
            ListFeatureLines = new ObservableCollection<string>();

            Autocad_Functions.GetAllFeatureLine(ListFeatureLines);

            Materialdicke = Properties.Settings.Default.Materialdicke;

            HoeheAuswahl = Properties.Settings.Default.HoeheAuswahl;
            // An empty saved choice falls back to manual height entry.
            if (HoeheAuswahl.Length <= 0) HoeheAuswahl = this.RoadSignFile.Selection_manuell;

            HoeheGelaende = Properties.Settings.Default.HoeheGelaende;

            if (HoeheAuswahl.Equals(this.RoadSignFile.Selection_manuell))
            {
                IsEditableHoehe = "True";
            }
            else
            {
                IsEditableHoehe = "False";
            }

            Gesamtlaenge = 0.00;

            Visible_VKZChange = false;

            ListLayer = CreateRoadMarkings.GetAllLayers();

            Layer = Properties.Settings.Default.Layer;
            SchraffurLayer = Properties.Settings.Default.SchraffurLayer;
            LayerAttribute = Properties.Settings.Default.LayerAttribute;

            // A saved layer that no longer exists in the drawing is replaced by layer "0".
            if (!ListLayer.Contains(Layer)) { Layer = "0"; }
            if (!ListLayer.Contains(SchraffurLayer)) { SchraffurLayer = "0"; }
            if (!ListLayer.Contains(LayerAttribute)) { LayerAttribute = "0"; }

            Oberflaeche = Properties.Settings.Default.Oberflaeche;
            // The saved surface is handed to GetOberflaeche, which fills ListOberflaeche and
            // returns the value actually used.
            Oberflaeche = Autocad_Functions.GetOberflaeche(ListOberflaeche, this.RoadSignFile.Oberflaechedatei, Oberflaeche);

            Autocad_Functions.GetZusatzdateien(ListZusatzdateien, RoadSignFile.Zusatzdateien);

            Kategorie = Properties.Settings.Default.Regelwerk;

            // The offset is restored before the stations so the StartStation setter's height
            // lookup uses the saved offset.
            AbstandAchseLinie = Properties.Settings.Default.AbstandNebenachse_LAENGS;
            StartStation = Properties.Settings.Default.Haltestation_LAENGS;
            EndStation = Properties.Settings.Default.Endstation;
            AlignmentName = Properties.Settings.Default.Alignment_LAENGS;

            // Remembers the saved alignment name to learn later whether mode selection kept it.
            String alignment = AlignmentName;
            
            ListPositionierung = new ObservableCollection<string>();
            ListPositionierung.Add(this.RoadSignFile.Selection_Achse);
            ListPositionierung.Add(this.RoadSignFile.Selection_Elementkante);

            // A saved mode that is not one of the two list entries falls back to the first,
            // Selection_Achse.
            if (ListPositionierung.Contains(Properties.Settings.Default.Positionierung_LAENGS))
            {
                Positionierung = Properties.Settings.Default.Positionierung_LAENGS;
            }
            else
            {
                Positionierung = ListPositionierung[0];
            }
            SetVisibilityPositionierung(Positionierung);

            // Selecting an alignment resets EndStation to the alignment end; when the saved
            // alignment is still in use, the saved end station is restored.
            if (alignment.Equals(AlignmentName))
            {
                EndStation = Properties.Settings.Default.Endstation;
            }

            // Runs again after the end station restore; SetLuecke then derives the ratio from the
            // loaded sizes.
            SetAlignmentData();
            SetLuecke();

            Dialogueberschrift = Properties.Resources.Dialog_LaengsMarkierung;
        }

        /// <summary>
        /// Resolves AlignmentName to an alignment for the current mode and sets
        /// RoadMarkingsAlignment, the stations and StationsOnAlignnment; any earlier feature-line
        /// alignment is deleted first.
        /// </summary>
        public void SetAlignmentData()
        {
            // Normalises a null name to "" so the Equals and Length calls below do not throw.
            if (AlignmentName == null || AlignmentName.Length <= 0)
            {
                AlignmentName = "";
            }

            DeleteAlignment2Featureline();

            if (this.RoadSignFile.Selection_Achse != null && Positionierung != null && Positionierung.Equals(this.RoadSignFile.Selection_Achse))
            {
                bool find = false;

                using (Transaction transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                {
                    // Achse mode: the first alignment whose name equals AlignmentName wins;
                    // setting RoadMarkingsAlignment resets the stations to that alignment's
                    // station list.
                    foreach (ObjectId idObj in Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetAlignmentIds())
                    {
                        Autodesk.Civil.DatabaseServices.Alignment ent = transaction.GetObject(idObj, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;
                        if (AlignmentName.Equals(ent.Name))
                        {
                            find = true;

                            RoadMarkingsAlignment = idObj;

                            StartStation = StartStation;
                            EndStation = EndStation;

                            StationsOnAlignnment = Autocad_Functions.GetAllStationData(ent);
                            break;
                        }
                    }

                    // With no name match, the drawing's first alignment is used and its name is
                    // adopted; with no alignments at all the name becomes "".
                    if (!find)
                    {
                        if (Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetAlignmentIds().Count > 0)
                        {
                            ObjectId oid = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetAlignmentIds()[0];
                            Autodesk.Civil.DatabaseServices.Alignment ent = transaction.GetObject(oid, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;

                            AlignmentName = ent.Name;

                            RoadMarkingsAlignment = oid;

                            StartStation = StartStation;
                            EndStation = EndStation;

                            StationsOnAlignnment = Autocad_Functions.GetAllStationData(ent);
                        }
                        else
                        {
                            AlignmentName = "";
                        }
                    }

                    transaction.Commit();
                }
            }
            else
            {
                // Feature-line mode: an unknown name is replaced by the first listed feature line;
                // with an empty list the name is left as it is.
                if (!ListFeatureLines.Contains(AlignmentName) && ListFeatureLines.Count > 0)
                {
                    AlignmentName = ListFeatureLines[0];
                }

                if (AlignmentName.Length > 0)
                {
                    ObjectId idfeatureline = GetFeatureLine(AlignmentName);
                    if (!idfeatureline.Equals(ObjectId.Null))
                    {
                        using (Transaction transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                        {
                            Autodesk.Civil.DatabaseServices.FeatureLine featureline = transaction.GetObject(idfeatureline, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.FeatureLine;
                            GetAlignment2Featureline(transaction, featureline, featureline.StartPoint);

                            // Recorded so the next DeleteAlignment2Featureline removes this
                            // derived alignment.
                            FeatureLineAlignment = RoadMarkingsAlignment;

                            Autodesk.Civil.DatabaseServices.Alignment alignment = transaction.GetObject(RoadMarkingsAlignment, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;

                            // In this mode the stations span the whole alignment from its starting
                            // to its ending station.
                            StartStation = alignment.StartingStation;
                            EndStation = alignment.EndingStation;
                            StationsOnAlignnment = Autocad_Functions.GetAllStationData(alignment);

                            transaction.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks for a feature line named name among all entities the editor can select in the
        /// active document; without an exact match it returns the first feature line seen, and
        /// ObjectId.Null if there is none or nothing is selectable.
        /// </summary>
        public static ObjectId GetFeatureLine(string name)
        {
            // SelectAll yields a null set when nothing can be selected, which leads to the early
            // return below.
            Autodesk.AutoCAD.EditorInput.SelectionSet ss = acApp.DocumentManager.MdiActiveDocument.Editor.SelectAll().Value;
            ObjectId oid = ObjectId.Null;

            if (ss == null) return oid;

            using (Transaction trx = acApp.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in ss.GetObjectIds())
                {
                    Autodesk.AutoCAD.DatabaseServices.Entity ent = trx.GetObject(id, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;
                    // Feature lines are recognised by the entity's ToString text containing
                    // "FeatureLine".
                    if (ent.ToString().Contains("FeatureLine"))
                    {
                        Autodesk.Civil.DatabaseServices.FeatureLine featureline = trx.GetObject(ent.ObjectId, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.FeatureLine;

                        // Keeps the first feature line found as a fallback; for feature lines "A"
                        // and "B" and the name "C", A's id is returned.
                        if (oid.Equals(ObjectId.Null))
                        {
                            oid = featureline.ObjectId;
                        }

                        if (featureline.Name.Equals(name))
                        {
                            trx.Commit();
                            return featureline.ObjectId;
                        }
                    }
                }

                trx.Commit();
            }

            return oid;
        }

        /// <summary>
        /// Dash-to-gap ratio Laenge / Abstand, for example 8 / 4 = 2; it stays 0 unless both values
        /// are positive, so a zero gap never divides.
        /// </summary>
        public void SetLuecke()
        {
            VerhaeltnisStrichLuecke = 0.00;

            if (Abstand > 0 && Laenge > 0)
            {
                VerhaeltnisStrichLuecke = (Laenge) / (Abstand);
            }
        }

        /// <summary>
        /// Reads the line file as comma-separated rows, zeroing the sizes first so a line type that
        /// is not found leaves width, lengths and gaps at 0 and Anzahl at 1.
        /// </summary>
        public void GetBreiteLaengeAbstand()
        {
            Breite = 0.00;
            Laenge = 0.00;
            Abstand = 0.00;

            Laenge2 = 0.00;
            Abstand2 = 0.00;
            Anzahl = 1;

            char[] zk = { ',' };
            string[] zka;

            bool bFind = false;

            if (RoadSignFile != null)
            {
                if (RoadSignFile.Liniendatei != null)
                {
                    using (StreamReader s = new StreamReader(this.RoadSignFile.Liniendatei, Encoding.UTF8))
                    {
                        // Peek returning -1 marks the end of the stream.
                        while (s.Peek() >= 0)
                        {
                            zka = s.ReadLine().Split(zk);
                            // Rows are examined only after the header of the wanted Strassentyp
                            // section has been seen; the next header row ends the search, so only
                            // the first matching section is read.
                            if (bFind)
                            {
                                if (zka[0].IndexOf("##") >= 0)
                                {
                                    return;
                                }

                                try
                                {
                                    // A row matches when its first field equals Linientyp; field 1
                                    // is skipped, fields 2 to 5 give length, gap, width and count.
                                    // The row "T,x,6,12,0.15,2,3,1" yields Laenge 6, Abstand 12,
                                    // Breite 0.15, Anzahl 2, Laenge2 3, Abstand2 1.
                                    if (zka != null && zka[0].Length > 0 && Linientyp.Equals(zka[0]))
                                    {
                                        Laenge = MathFunctions.ToDouble(zka[2]);
                                        Abstand = MathFunctions.ToDouble(zka[3]);
                                        Breite = MathFunctions.ToDouble(zka[4]);
                                        Anzahl = (int)Math.Round(MathFunctions.ToDouble(zka[5]), 0);

                                        // The second length and gap are read only for counts above
                                        // 1; missing fields throw into the inner catch and leave
                                        // them at 0.
                                        if (Anzahl > 1 && zka.Length > 5)
                                        {
                                            try
                                            {
                                                Laenge2 = MathFunctions.ToDouble(zka[6]);
                                                Abstand2 = MathFunctions.ToDouble(zka[7]);
                                            }
                                            catch { }
                                        }
                                    }
                                }
                                catch { }
                            }
                            // A header row has "##" in its first field and must contain
                            // Strassentyp; an empty Strassentyp matches the first header because
                            // IndexOf of "" returns 0.
                            if (zka[0].IndexOf("##") >= 0 && zka[0].IndexOf(Strassentyp) >= 0)
                            {
                                bFind = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the current choices into the application settings and persists them with Save, so
        /// the next constructor restores them; the longitudinal values use the _LAENGS keys.
        /// </summary>
        public void SaveProp()
        {
            Properties.Settings.Default.Layer = Layer;
            Properties.Settings.Default.LayerAttribute = LayerAttribute;
            Properties.Settings.Default.SchraffurLayer = SchraffurLayer;

            Properties.Settings.Default.AbstandNebenachse_LAENGS = AbstandAchseLinie.Value;
            Properties.Settings.Default.Alignment_LAENGS = AlignmentName;
            Properties.Settings.Default.Haltestation_LAENGS = StartStation.Value;
            Properties.Settings.Default.Positionierung_LAENGS = Positionierung;
            Properties.Settings.Default.Endstation = EndStation.Value;

            Properties.Settings.Default.Regelwerk = Kategorie;

            Properties.Settings.Default.HoeheGelaende = HoeheGelaende;
            Properties.Settings.Default.HoeheAuswahl = HoeheAuswahl;
            Properties.Settings.Default.Oberflaeche = Oberflaeche;
            Properties.Settings.Default.Materialdicke = Materialdicke;

            Autocad_Functions.SetPropertieZusatzdateien(ListZusatzdateien);

            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Returns sCompare when it is in ListKategories, otherwise the first category; returns ""
        /// when the list is null, and the index throws when the list is empty.
        /// </summary>
        public string GetKategories(string sCompare)
        {
            if (ListKategories == null) return "";

            string sKat = "";
            foreach (string s in ListKategories)
            {
                if (s.Equals(sCompare))
                {
                    sKat = s;
                }
            }
            if (sKat.Length <= 0) sKat = ListKategories[0];
            return sKat;
        }

        /// <summary>
        /// Any mode other than Selection_Elementkante shows the alignment panel; a null mode or a
        /// null Elementkante selection shows the other panel.
        /// </summary>
        public void SetVisibilityPositionierung(string pos)
        {
            if (pos != null && RoadSignFile.Selection_Elementkante != null && !pos.Equals(RoadSignFile.Selection_Elementkante))
            {
                VisibilityAchse = "Visibility";
                VisibilityFrei = "Collapsed";
            }
            else
            {
                VisibilityAchse = "Collapsed";
                VisibilityFrei = "Visibility";
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// CallerMemberName fills the name only when none is passed; the setters here pass it
        /// explicitly, and an empty name refreshes all bindings.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Same lookup as GetKategories over ListLayer: the matching layer, else the first layer,
        /// else "" when the list is null.
        /// </summary>
        public string GetAllLayers(string sCompare)
        {
            if (ListLayer == null) return "";

            string sL = "";
            foreach (string s in ListLayer)
            {
                if (s.Equals(sCompare))
                {
                    sL = s;
                }
            }
            if (sL.Length <= 0) sL = ListLayer[0];
            return sL;
        }

       

        /// <summary>
        /// Returns the block identifier attribute of the block reference id, but only if that
        /// reference also has a type attribute of "2D-EINZEL-MARKINGS" and a marking-type attribute
        /// equal to typ; otherwise null.
        /// </summary>
        public static string GetVKZ(RoadMarkingsFile file, ObjectId id, string typ)
        {
            string VKZ = null;

            using (Transaction transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                // The cast throws if id is not a block reference; iZ counts matching attributes,
                // each counted attribute adding one, so three counted attributes are needed.
                BlockReference acBlkRef = (BlockReference)transaction.GetObject(id, OpenMode.ForRead); int iZ = 0;

                foreach (ObjectId ArId in acBlkRef.AttributeCollection)
                {
                    AttributeReference acAttRef = (AttributeReference)transaction.GetObject(ArId, OpenMode.ForRead);

                    if (acAttRef.Tag.Equals(file.Attribut_BLOCKIDENT))
                    {
                        iZ++;
                        VKZ = acAttRef.TextString;
                    }

                    if (acAttRef.Tag.Equals(file.Attribut_TYP))
                    {
                        if (acAttRef.TextString.Equals("2D-EINZEL-MARKINGS")) iZ++;
                    }

                    if (acAttRef.Tag.Equals(file.Attribut_MARKINGSTYP))
                    {
                        if (acAttRef.TextString.Equals(typ)) iZ++;
                    }
                }

                if (iZ != 3)
                {
                    VKZ = null;
                }
                transaction.Commit();
            }

            return VKZ;
        }

        /// <summary>
        /// Returns hoehe unchanged when no height source is chosen or manual entry is selected;
        /// otherwise it asks GetDGMHeight for the height at the given point and station, passing
        /// the current value along.
        /// </summary>
        public double SetDGMHeight(double hoehe, double rechtswert, double hochwert, double station)
        {
            double hoehe_neu = hoehe;

            if (HoeheAuswahl == null)
            {
                return hoehe_neu;
            }

            if (HoeheAuswahl.Equals(this.RoadSignFile.Selection_manuell))
            {
                return hoehe_neu;
            }

            hoehe_neu = Autocad_Functions.GetDGMHeight(this.HoeheAuswahl, this.RoadSignFile.Selection_manuell, AlignmentName, hoehe_neu, rechtswert, hochwert, station);

            return hoehe_neu;
        }

        
        /// <summary>
        /// Reports whether any corridor baseline that is not feature-line based uses an alignment
        /// named AlignmentName; baselines whose alignment cannot be opened are skipped.
        /// </summary>
        public bool IsInCorridor()
        {
            using (Transaction transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                if (Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.CorridorCollection != null)
                {
                    foreach (ObjectId idObj in Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.CorridorCollection)
                    {
                        Autodesk.Civil.DatabaseServices.Corridor corridor = transaction.GetObject(idObj, OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Corridor;

                        foreach (Autodesk.Civil.DatabaseServices.Baseline baseline in corridor.Baselines)
                        {
                            if (!baseline.IsFeatureLineBased())
                            {
                                Autodesk.Civil.DatabaseServices.Alignment alignment;
                                try
                                {
                                    alignment = transaction.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Alignment;
                                    if (alignment == null) continue;
                                }
                                catch
                                {
                                    continue;
                                }

                                if (alignment.Name.Equals(AlignmentName))
                                {
                                    transaction.Commit();
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Deletes the alignment stored in FeatureLineAlignment and clears the field; it does
        /// nothing when the field is already null.
        /// </summary>
        public void DeleteAlignment2Featureline()
        {
            if (FeatureLineAlignment.IsNull) return;

            using (Transaction transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                try {
                    Autodesk.Civil.DatabaseServices.Alignment alignment = transaction.GetObject(FeatureLineAlignment, OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Alignment;
                    // If the object cannot be opened or deleted, the catch keeps the field as it
                    // is and the transaction is still committed.
                    alignment.DeleteFromDatabase();
                    FeatureLineAlignment = ObjectId.Null;
                }
                catch { }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Finds block references whose attributes hold the given identifier, type
        /// "2D-EINZEL-MARKINGS" and marking type "LAENGS", and copies their stored attributes back
        /// into the dialog properties.
        /// </summary>
        public void RoadSignFromBlock(string blockident)
        {
            using (Transaction transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                BlockTable acBlkTbl = transaction.GetObject(acApp.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead) as BlockTable;

                if (acBlkTbl == null)
                {
                    transaction.Commit();
                    return;
                }
                foreach (ObjectId blockId in acBlkTbl)
                {
                    BlockTableRecord blockTableRecord = (BlockTableRecord)transaction.GetObject(blockId, OpenMode.ForRead);
                    if (blockTableRecord != null)
                    {
                        // GetBlockReferenceIds(true, false) lists the direct references of each
                        // block definition in the drawing.
                        foreach (ObjectId Id in blockTableRecord.GetBlockReferenceIds(true, false))
                        {
                            BlockReference acBlkRef = (BlockReference)transaction.GetObject(Id, OpenMode.ForRead);

                            int iZ = 0;
                            foreach (ObjectId ArId in acBlkRef.AttributeCollection)
                            {
                                AttributeReference acAttRef = (AttributeReference)transaction.GetObject(ArId, OpenMode.ForRead);
                                if (acAttRef.Tag.Equals(RoadSignFile.Attribut_BLOCKIDENT))
                                {
                                    if (acAttRef.TextString.Equals(blockident)) iZ++;
                                }

                                if (acAttRef.Tag.Equals(RoadSignFile.Attribut_TYP))
                                {
                                    if (acAttRef.TextString.Equals("2D-EINZEL-MARKINGS")) iZ++;
                                }

                                if (acAttRef.Tag.Equals(RoadSignFile.Attribut_MARKINGSTYP))
                                {
                                    if (acAttRef.TextString.Equals("LAENGS")) iZ++;
                                }
                            }

                            if (iZ == 3)
                            {
                                RoadMarkingsBlockIdent = blockident;

                                double OriginX = 0.00;
                                double OriginY = 0.00;

                                // Each assignment goes through its setter, so cascades run in
                                // attribute order: a Linientyp or Strassentyp attribute reloads
                                // sizes from the line file, and size attributes read later
                                // overwrite those values.
                                foreach (ObjectId Ari in acBlkRef.AttributeCollection)
                                {
                                    AttributeReference acAttRef = (AttributeReference)transaction.GetObject(Ari, OpenMode.ForRead);
                                    if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Layer))
                                    {
                                        Layer = acAttRef.TextString;
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_LayerAttribute))
                                    {
                                        LayerAttribute = acAttRef.TextString;
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_OriginX))
                                    {
                                        OriginX = MathFunctions.ToDouble(acAttRef.TextString);
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_OriginY))
                                    {
                                        OriginY = MathFunctions.ToDouble(acAttRef.TextString);
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_STATION))
                                    {
                                        StartStation = MathFunctions.ToDouble(acAttRef.TextString);
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_STATION2))
                                    {
                                        EndStation = MathFunctions.ToDouble(acAttRef.TextString);
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_AbstandAchseLinie))
                                    {
                                        AbstandAchseLinie = MathFunctions.ToDouble(acAttRef.TextString);
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Positionierung))
                                    {
                                        Positionierung = acAttRef.TextString;
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_HoeheAuswahl))
                                    {
                                        HoeheAuswahl = acAttRef.TextString;
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_HoeheGelaende))
                                    {
                                        HoeheGelaende = MathFunctions.ToDouble(acAttRef.TextString);
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Kategorie))
                                    {
                                        Kategorie = acAttRef.TextString;
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_ACHSE))
                                    {
                                        AlignmentName = acAttRef.TextString;
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Kategorie))
                                    {
                                        Kategorie = acAttRef.TextString;
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_SchraffurLayer))
                                    {
                                        SchraffurLayer = acAttRef.TextString;
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Oberflaeche))
                                    {
                                        Oberflaeche = acAttRef.TextString;
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Materialdicke))
                                    {
                                        Materialdicke = MathFunctions.ToDouble(acAttRef.TextString);
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Ausrichtung))
                                    {
                                        Ausrichtung = acAttRef.TextString;
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Strassentyp))
                                    {
                                        Strassentyp = acAttRef.TextString;
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Linientyp))
                                    {
                                        Linientyp = acAttRef.TextString;
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Breite))
                                    {
                                        Breite = MathFunctions.ToDouble(acAttRef.TextString);
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Laenge))
                                    {
                                        Laenge = MathFunctions.ToDouble(acAttRef.TextString);
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Abstand))
                                    {
                                        Abstand = MathFunctions.ToDouble(acAttRef.TextString);
                                    }
                                    else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_VerhaeltnisStrichLuecke))
                                    {
                                        VerhaeltnisStrichLuecke = MathFunctions.ToDouble(acAttRef.TextString);
                                    }
                                    else
                                    {
                                        // Tags not matched above are compared with the names in
                                        // ListZusatzdateien, and a match stores the attribute text
                                        // in that entry's Data.
                                        foreach (Zusatzdateien zd in ListZusatzdateien)
                                        {
                                            if (acAttRef.Tag.Equals(zd.Name))
                                            {
                                                zd.Data = acAttRef.TextString;
                                            }
                                        }
                                    }
                                }

                                // Layers read from the block that are missing in the drawing fall
                                // back to "0", as in the constructor.
                                if (!ListLayer.Contains(Layer)) { Layer = "0"; }
                                if (!ListLayer.Contains(SchraffurLayer)) { SchraffurLayer = "0"; }
                                if (!ListLayer.Contains(LayerAttribute)) { LayerAttribute = "0"; }

                                // An empty height choice falls back to manual, which also makes
                                // the height field editable.
                                if (HoeheAuswahl.Length <= 0) HoeheAuswahl = this.RoadSignFile.Selection_manuell;

                                if (HoeheAuswahl.Equals(this.RoadSignFile.Selection_manuell))
                                {
                                    IsEditableHoehe = "True";
                                }
                                else
                                {
                                    IsEditableHoehe = "False";
                                }

                                SetVisibilityPositionierung(Positionierung);
                                // Resolves the loaded alignment name for the loaded mode before
                                // the insertion point is built.
                                SetAlignmentData();

                                // The insertion point takes the stored origin attributes for X and
                                // Y and the current HoeheGelaende as Z.
                                OriginDrawPoint = new Autodesk.AutoCAD.Geometry.Point3d(OriginX, OriginY, HoeheGelaende);

                                Visible_VKZChange = true;

                                // Ends only this definition's reference loop; the outer loop
                                // continues with the remaining block definitions.
                                break;
                            }
                        }
                    }
                }
                transaction.Commit();
            }
        }
    }
}
