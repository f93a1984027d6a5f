/*
 * Holds the bindable state of the cross-marking dialog and keeps its values consistent while the
 * user edits them. Each notifying setter compares the new value with the stored one, stores it,
 * runs dependent updates and then raises PropertyChanged. Setting one property can therefore
 * cascade: a new station, offset, alignment, height source or coordinate recomputes the terrain
 * height through SetDGMHeight, and the height setter refreshes the position text. The constructor
 * fills the lists and defaults from user settings and the RoadMarkingsFile. RoadSignFromBlock
 * reloads the state from an existing block's attributes, and SaveProp writes the choices back to
 * the settings.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml.Schema;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;



using Microsoft.Win32;

using AutoCAD.Extensions;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.EditorServices;
using AutoCAD.Extensions.Civil.AecBaseMgdWrapper;
using AutoCAD.Extensions.Runtime;
using AutoCAD.Extensions.Civil.ApplicationServices;
using AutocadFunctions = RoadMarkings.Autocad_Functions;
using Station = AutoCAD.Extensions.Civil.DatabaseServices.Station;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.ApplicationServices;

using RoadMarkings;

namespace RoadMarkings
{
    public partial class DialogData_RoadCrossmark : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for the dialog title; the constructor sets it last, from a resource
        /// string.
        /// </summary>
        private string _Dialogueberschrift;
        /// <summary>
        /// Label text built in the constructor from a resource plus the unit of the drawing, for
        /// example "… (feet):" when the drawing's insertion units are feet.
        /// </summary>
        public string DialogMaterialdicke { get; set; }
        public string Dialogueberschrift { get { return _Dialogueberschrift; } set { if (value != _Dialogueberschrift) { _Dialogueberschrift = value; OnPropertyChanged("Dialogueberschrift"); } } }
        /// <summary>
        /// Supplies the selection strings, attribute tag names and data file paths that nearly
        /// every method here compares against, so it must be set before any setter that reaches
        /// SetQuerdata or SetDGMHeight runs.
        /// </summary>
        public RoadMarkingsFile RoadSignFile { get; set; }
        public string Markierungsart { get; set; }
        public string Markierungstyp { get; set; }
        private ObservableCollection<string> _ListQuermarkierungNamen;
        private string _ActStringQuermarkierung;
        /// <summary>
        /// Raising PropertyChanged with an empty name tells WPF bindings that every property may
        /// have changed, so replacing the whole list refreshes the entire dialog rather than one
        /// field.
        /// </summary>
        public ObservableCollection<string> ListQuermarkierungNamen { get { return _ListQuermarkierungNamen; } set { if (value != _ListQuermarkierungNamen) { _ListQuermarkierungNamen = value; OnPropertyChanged(""); } } }
        /// <summary>
        /// Name of the selected cross-marking entry; changing it reloads width, length, gap,
        /// transition width and form from the marking file through SetQuerdata.
        /// </summary>
        public string ActStringQuermarkierung
        {
            get { return _ActStringQuermarkierung; }
            set
            {
                if (value != _ActStringQuermarkierung)
                {
                    _ActStringQuermarkierung = value;
                    // SetQuerdata runs before the notification, so listeners that react to the
                    // name change already see the new dimensions.
                    SetQuerdata(value);
                    OnPropertyChanged("ActStringQuermarkierung");
                }
            }
        }
        /// <summary>
        /// Starting value used until the constructor loads the stored station.
        /// </summary>
        private Station _StartStation = 1000;
        /// <summary>
        /// Station along RoadMarkingsAlignment where the marking starts; a change re-derives the
        /// terrain height at that station and at the current offset.
        /// </summary>
        public Station StartStation
        {
            get { return _StartStation; }
            set
            {
                // Only the numeric Value is compared, so assigning a new Station object with the
                // same number does not trigger a recalculation or a notification.
                if (value.Value != _StartStation.Value)
                {
                    _StartStation = value;
                    double rechtswert = 0;
                    double hochwert = 0;
                    // SetRechtsHochwert fills the two ref values from the alignment, station and
                    // offset, and those values become the lookup point for the terrain height.
                    Autocad_Functions.SetRechtsHochwert(RoadMarkingsAlignment, StartStation.Value, ref rechtswert, ref hochwert, AbstandAchseLinie.Value);
                    HoeheGelaende = SetDGMHeight(HoeheGelaende, rechtswert, hochwert, StartStation.Value);
                    OnPropertyChanged("StartStation");
                }
            }
        }
        /// <summary>
        /// Plain double view of StartStation for bindings; writing it wraps the number in a new
        /// Station and so goes through the StartStation setter with its height update.
        /// </summary>
        public double HalteStationAsDouble { get { return StartStation.Value; } set { StartStation = new Station(value); } }
        /// <summary>
        /// Alignment the marking is placed on; changing it copies the alignment's name into
        /// AlignmentName and recomputes the terrain height.
        /// </summary>
        public ObjectId<Alignment> RoadMarkingsAlignment
        {
            get { return _RoadMarkingsAlignment; }
            set
            {
                if (value.OId != _RoadMarkingsAlignment.OId)
                {
                    _RoadMarkingsAlignment = value;
                    // The transaction is committed even when the inner block fails, because the
                    // empty catch swallows errors from opening the object or from the height
                    // lookup; the finally still disposes it.
                    Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();

                    try
                    {
                        try
                        {
                            Alignment al = tr.GetObject(RoadMarkingsAlignment, OpenMode.ForRead) as Alignment;
                            // Assigning AlignmentName runs that property's setter, which for
                            // non-axis positioning searches for a feature line of that name and
                            // opens its own transaction inside this one.
                            AlignmentName = al.Name;

                            double rechtswert = 0;
                            double hochwert = 0;
                            Autocad_Functions.SetRechtsHochwert(RoadMarkingsAlignment, StartStation.Value, ref rechtswert, ref hochwert, AbstandAchseLinie.Value);
                            HoeheGelaende = SetDGMHeight(HoeheGelaende, rechtswert, hochwert, StartStation.Value);
                        }
                        catch
                        { }

                        tr.Commit();
                    }
                    finally
                    {
                        tr.Dispose();
                    }
                    // The notification is raised only after the transaction has been disposed, so
                    // handlers never run while it is still open.
                    OnPropertyChanged("RoadMarkingsAlignment");
                }
            }
        }
        /// <summary>
        /// Alignment that SetAlignmentData derives from a feature line; DeleteAlignment2Featureline
        /// removes it from the drawing and resets this to null when the positioning changes or is
        /// reapplied.
        /// </summary>
        public ObjectId<Alignment> FeatureLineAlignment
        {
            get { return _FeatureLineAlignment; }
            set
            {
                if (value.OId != _FeatureLineAlignment.OId)
                {
                    _FeatureLineAlignment = value;
                    OnPropertyChanged("FeatureLineAlignment");
                }
            }
        }
        private ObservableCollection<string> _ListFeatureLines;
        /// <summary>
        /// Replacing the whole collection raises a notification with an empty name, which refreshes
        /// all bindings.
        /// </summary>
        public ObservableCollection<string> ListFeatureLines { get { return _ListFeatureLines; } set { if (value != _ListFeatureLines) { _ListFeatureLines = value; OnPropertyChanged(""); } } }
        private bool _Visible_VKZChange;
        /// <summary>
        /// RoadSignFromBlock sets this to true after it loads an existing block; the constructor
        /// starts it as false.
        /// </summary>
        public bool Visible_VKZChange { get { return _Visible_VKZChange; } set { if (value != _Visible_VKZChange) { _Visible_VKZChange = value; OnPropertyChanged("Visible_VKZChange"); } } }
        private string _AlignmentName;
        /// <summary>
        /// Name of the alignment or feature line used for placement; it is also the key
        /// SetDGMHeight and IsInCorridor use to find the alignment.
        /// </summary>
        public string AlignmentName
        {
            get { return _AlignmentName; }
            set
            {
                if (value != _AlignmentName)
                {
                    _AlignmentName = value;
                    // The feature-line lookup runs only for a non-empty name when positioning is
                    // set and is not the axis selection, so both the edge mode and the free mode
                    // reach it.
                    if (value != null && value.Length > 0 && Positionierung != null && Positionierung.Equals(RoadSignFile.Selection_Achse) == false)
                    {
                        ObjectId fl = DialogData_RoadMarkings.GetFeatureLine(value);
                        if (!fl.Equals(ObjectId.Null))
                        {
                            Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();

                            try
                            {
                                Autodesk.Civil.DatabaseServices.FeatureLine featureLine = tr.GetObject(fl, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.FeatureLine;
                                // GetAlignment2Featureline is given the open transaction, the
                                // feature line and its start point; a name with no matching
                                // feature line leaves everything unchanged.
                                GetAlignment2Featureline(tr, featureLine, featureLine.StartPoint);

                                tr.Commit();
                            }
                            finally
                            {
                                tr.Dispose();
                            }
                        }
                    }
                    OnPropertyChanged("AlignmentName");
                }
            }
        }
        private double _BreiteUebergang;
        /// <summary>
        /// Transition width from the marking file; SetQuerdata hides its input when the value is
        /// zero or less.
        /// </summary>
        public double BreiteUebergang { get { return _BreiteUebergang; } set { if (value != _BreiteUebergang) { _BreiteUebergang = value; OnPropertyChanged("BreiteUebergang"); } } }
        private double _Breite;
        public double Breite { get { return _Breite; } set { if (value != _Breite) { _Breite = value; OnPropertyChanged("Breite"); } } }
        private double _Laenge;
        /// <summary>
        /// Length and gap both call SetLuecke, so VerhaeltnisStrichLuecke always follows whichever
        /// of the two changed last.
        /// </summary>
        public double Laenge { get { return _Laenge; } set { if (value != _Laenge) { _Laenge = value; SetLuecke(); OnPropertyChanged("Laenge"); } } }
        private double _Abstand;
        public double Abstand { get { return _Abstand; } set { if (value != _Abstand) { _Abstand = value; SetLuecke(); OnPropertyChanged("Abstand"); } } }
        private int _Form;
        /// <summary>
        /// Form number read from the sixth column of the marking file row; this class only stores
        /// and displays it.
        /// </summary>
        public int Form { get { return _Form; } set { if (value != _Form) { _Form = value; OnPropertyChanged("Form"); } } }
        private double _Gesamtlaenge;
        public double Gesamtlaenge { get { return _Gesamtlaenge; } set { if (value != _Gesamtlaenge) { _Gesamtlaenge = value; OnPropertyChanged("Gesamtlaenge"); } } }
        private double _VerhaeltnisStrichLuecke;
        /// <summary>
        /// Derived ratio of length to gap; SetLuecke overwrites it whenever Laenge or Abstand
        /// changes, although RoadSignFromBlock can also set it directly from an attribute.
        /// </summary>
        public double VerhaeltnisStrichLuecke { get { return _VerhaeltnisStrichLuecke; } set { if (value != _VerhaeltnisStrichLuecke) { _VerhaeltnisStrichLuecke = value; OnPropertyChanged("VerhaeltnisStrichLuecke"); ; } } }
        private string _BreiteUebergangVisibility;
        /// <summary>
        /// Visibility properties hold the string form of System.Windows.Visibility values
        /// ("Visible" or "Collapsed") rather than the enum itself.
        /// </summary>
        public string BreiteUebergangVisibility { get { return _BreiteUebergangVisibility; } set { if (value != _BreiteUebergangVisibility) { _BreiteUebergangVisibility = value; OnPropertyChanged("BreiteUebergangVisibility"); } } }
        private string _MarkierungsBreiteVisibility;
        public string MarkierungsBreiteVisibility { get { return _MarkierungsBreiteVisibility; } set { if (value != _MarkierungsBreiteVisibility) { _MarkierungsBreiteVisibility = value; OnPropertyChanged("MarkierungsBreiteVisibility"); } } }
        private string _MarkierungsLaengeVisibility;
        public string MarkierungsLaengeVisibility { get { return _MarkierungsLaengeVisibility; } set { if (value != _MarkierungsLaengeVisibility) { _MarkierungsLaengeVisibility = value; OnPropertyChanged("MarkierungsLaengeVisibility"); } } }
        private string _MarkierungsAbstandVisibility;
        public string MarkierungsAbstandVisibility { get { return _MarkierungsAbstandVisibility; } set { if (value != _MarkierungsAbstandVisibility) { _MarkierungsAbstandVisibility = value; OnPropertyChanged("MarkierungsAbstandVisibility"); } } }
        private string _RoadMarkingsdatei_Name;
        public string RoadMarkingsdatei_Name { get { return _RoadMarkingsdatei_Name; } set { if (value != _RoadMarkingsdatei_Name) { _RoadMarkingsdatei_Name = value; OnPropertyChanged("RoadMarkingsdatei_Name"); } } }
        private string _SchraffurLayer;
        /// <summary>
        /// Layer names are checked against ListLayer in the constructor and in RoadSignFromBlock,
        /// and any name not found there falls back to layer "0".
        /// </summary>
        public string SchraffurLayer { get { return _SchraffurLayer; } set { if (value != _SchraffurLayer) { _SchraffurLayer = value; OnPropertyChanged("SchraffurLayer"); } } }
        private string _Layer;
        public string Layer { get { return _Layer; } set { if (value != _Layer) { _Layer = value; OnPropertyChanged("Layer"); } } }
        private string _LayerAttribute;
        public string LayerAttribute { get { return _LayerAttribute; } set { if (value != _LayerAttribute) { _LayerAttribute = value; OnPropertyChanged("LayerAttribute"); } } }
        /// <summary>
        /// Filled once in the constructor from CreateRoadMarkings.GetAllLayers.
        /// </summary>
        public List<string> ListLayer { get; set; }
        private ObservableCollection<string> _ListPositionierung;
        private string _Positionierung;
        private string _HoeheAuswahl;
        private double _HoeheGelaende;
        private double _HoeheGelaende2;
        /// <summary>
        /// Holds the three positioning choices that the constructor adds from RoadSignFile: axis,
        /// element edge and free.
        /// </summary>
        public ObservableCollection<string> ListPositionierung { get { return _ListPositionierung; } set { if (value != _ListPositionierung) { _ListPositionierung = value; OnPropertyChanged(""); } } }
        /// <summary>
        /// Placement mode, one of the three ListPositionierung entries; it decides how the
        /// alignment is chosen and which input groups the dialog shows.
        /// </summary>
        public string Positionierung
        {
            get
            {
                return _Positionierung;
            }
            set
            {
                if (value != _Positionierung)
                {
                    _Positionierung = value;
                    // The alignment derived from a previous feature line is removed first, so
                    // switching modes never leaves a leftover alignment in the drawing before
                    // SetAlignmentData picks or builds the new one.
                    DeleteAlignment2Featureline();
                    SetAlignmentData();
                    SetVisibilityPositionierung(Positionierung);
                    double rechtswert = 0;
                    double hochwert = 0;
                    // The height is recomputed only after SetAlignmentData, because the alignment
                    // and station it uses may just have changed.
                    Autocad_Functions.SetRechtsHochwert(RoadMarkingsAlignment, StartStation.Value, ref rechtswert, ref hochwert, AbstandAchseLinie.Value);
                    HoeheGelaende = SetDGMHeight(HoeheGelaende, rechtswert, hochwert, StartStation.Value);
                    // An empty name notifies every property, since the mode change can alter many
                    // dependent values at once.
                    OnPropertyChanged("");
                }
            }
        }
        public ObservableCollection<string> ListHoehe { get; set; }
        /// <summary>
        /// Height source, either the manual selection string or one of the names from ListHoehe; it
        /// also decides whether the height field is editable.
        /// </summary>
        public string HoeheAuswahl
        {
            get
            {
                return _HoeheAuswahl;
            }
            set
            {
                if (value != _HoeheAuswahl)
                {
                    _HoeheAuswahl = value;
                    double rechtswert = 0;
                    double hochwert = 0;
                    Autocad_Functions.SetRechtsHochwert(RoadMarkingsAlignment, StartStation.Value, ref rechtswert, ref hochwert, AbstandAchseLinie.Value);
                    HoeheGelaende = SetDGMHeight(HoeheGelaende, rechtswert, hochwert, StartStation.Value);

                    // IsEditableHoehe stores "True" or "False" as text, and only the manual
                    // selection makes the height field editable.
                    if (HoeheAuswahl.Equals(RoadSignFile.Selection_manuell)) { IsEditableHoehe = System.Boolean.TrueString; }
                    else { IsEditableHoehe = System.Boolean.FalseString; }
                    OnPropertyChanged("HoeheAuswahl");
                }
            }
        }
        /// <summary>
        /// Terrain height at the start point; a change rebuilds the Startposition text through
        /// GetPosition(true).
        /// </summary>
        public double HoeheGelaende
        {
            get
            {
                return _HoeheGelaende;
            }
            set
            {
                if (value != _HoeheGelaende)
                {
                    _HoeheGelaende = value;
                    GetPosition(true);
                    OnPropertyChanged("HoeheGelaende");
                }
            }
        }
        /// <summary>
        /// Height at the end point; unlike HoeheGelaende, this setter does not rebuild Endposition,
        /// so the Rechtswert2 and Hochwert2 setters call GetPosition(false) themselves.
        /// </summary>
        public double HoeheGelaende2
        {
            get
            {
                return _HoeheGelaende2;
            }
            set
            {
                if (value != _HoeheGelaende2)
                {
                    _HoeheGelaende2 = value;
                    OnPropertyChanged("HoeheGelaende2");
                }
            }
        }

        private Distance _AbstandAchseLinie;
        /// <summary>
        /// Offset from the alignment for the start point, kept to two decimals.
        /// </summary>
        public Distance AbstandAchseLinie
        {
            get { return _AbstandAchseLinie; }
            set
            {
                // The incoming value is rounded before the comparison, so 3.456 is stored as 3.46,
                // and a later 3.4551 also rounds to 3.46 and is ignored as unchanged.
                if (Math.Round(value.Value, 2) != _AbstandAchseLinie)
                {
                    _AbstandAchseLinie = Math.Round(value.Value, 2);
                    
                    double rechtswert = 0;
                    double hochwert = 0;
                    Autocad_Functions.SetRechtsHochwert(RoadMarkingsAlignment, StartStation.Value, ref rechtswert, ref hochwert, AbstandAchseLinie.Value);
                    HoeheGelaende = SetDGMHeight(HoeheGelaende, rechtswert, hochwert, StartStation.Value);
                    OnPropertyChanged("AbstandAchseLinie");
                }
            }
        }

        private Distance _AbstandAchseLinie2;
        /// <summary>
        /// Offset for the end point; it is evaluated at the same StartStation as the start offset
        /// and updates HoeheGelaende2 instead of HoeheGelaende.
        /// </summary>
        public Distance AbstandAchseLinie2
        {
            get { return _AbstandAchseLinie2; }
            set
            {
                if (Math.Round(value.Value, 2) != _AbstandAchseLinie2)
                {
                    _AbstandAchseLinie2 = Math.Round(value.Value, 2);

                    double rechtswert = 0;
                    double hochwert = 0;
                    Autocad_Functions.SetRechtsHochwert(RoadMarkingsAlignment, StartStation.Value, ref rechtswert, ref hochwert, AbstandAchseLinie2.Value);
                    HoeheGelaende2 = SetDGMHeight(HoeheGelaende2, rechtswert, hochwert, StartStation.Value);
                    OnPropertyChanged("AbstandAchseLinie2");
                }
            }
        }

        private double _Materialdicke;
        public double Materialdicke { get { return _Materialdicke; } set { if (value != _Materialdicke) { _Materialdicke = value; OnPropertyChanged("Materialdicke"); } } }
        private string _Startposition;
        public string Startposition { get { return _Startposition; } set { if (value != _Startposition) { _Startposition = value; OnPropertyChanged("Startposition"); } } }
        private string _Endposition;
        public string Endposition { get { return _Endposition; } set { if (value != _Endposition) { _Endposition = value; OnPropertyChanged("Endposition"); } } }
        private double _Rechtswert;
        public double Rechtswert
        {
            get { return _Rechtswert; }
            set
            {
                if (value != _Rechtswert)
                {
                    _Rechtswert = value;
                    // Direct coordinate edits pass -1 as the station argument instead of
                    // StartStation, unlike the alignment-based setters.
                    HoeheGelaende = SetDGMHeight(HoeheGelaende, Rechtswert, Hochwert, -1);
                    // This call is still needed when the height did not change, because then the
                    // HoeheGelaende setter does not run and the start text would keep the old
                    // coordinate.
                    GetPosition(true);
                    OnPropertyChanged("Rechtswert");
                }
            }
        }
        private double _Rechtswert2;
        public double Rechtswert2
        {
            get { return _Rechtswert2; }
            set
            {
                if (value != _Rechtswert2)
                {
                    _Rechtswert2 = value;
                    HoeheGelaende2 = SetDGMHeight(HoeheGelaende2, Rechtswert2, Hochwert2, -1);
                    // Required here, since the HoeheGelaende2 setter does not refresh Endposition.
                    GetPosition(false);
                    OnPropertyChanged("Rechtswert2");
                }
            }
        }
        private double _Hochwert;
        public double Hochwert
        {
            get { return _Hochwert; }
            set
            {
                if (value != _Hochwert)
                {
                    _Hochwert = value;
                    HoeheGelaende = SetDGMHeight(HoeheGelaende, Rechtswert, Hochwert, -1);
                    GetPosition(true);
                    OnPropertyChanged("Hochwert");
                }
            }
        }
        private double _Hochwert2;
        public double Hochwert2
        {
            get { return _Hochwert2; }
            set
            {
                if (value != _Hochwert2)
                {
                    _Hochwert2 = value;
                    HoeheGelaende2 = SetDGMHeight(HoeheGelaende2, Rechtswert2, Hochwert2, -1);
                    GetPosition(false);
                    OnPropertyChanged("Hochwert2");
                }
            }
        }
        public ObservableCollection<string> ListOberflaeche { get; set; }
        private string _Oberflaeche;
        /// <summary>
        /// Surface choice; the constructor loads it from settings and then replaces it with the
        /// value returned by GetOberflaeche for ListOberflaeche and the surface file.
        /// </summary>
        public string Oberflaeche { get { return _Oberflaeche; } set { if (value != _Oberflaeche) { _Oberflaeche = value; OnPropertyChanged(""); } } }
        private ObservableCollection<Zusatzdateien> _ListZusatzdateien;
        /// <summary>
        /// Extra data entries whose Name doubles as a block attribute tag in RoadSignFromBlock;
        /// SaveProp stores them through SetPropertieZusatzdateien.
        /// </summary>
        public ObservableCollection<Zusatzdateien> ListZusatzdateien { get { return _ListZusatzdateien; } set { if (value != _ListZusatzdateien) { _ListZusatzdateien = value; OnPropertyChanged(""); } } }
        private double _Flaeche;
        public double Flaeche { get { return _Flaeche; } set { if (value != _Flaeche) { _Flaeche = value; OnPropertyChanged(""); } } }
        private CreateRoadCrossmark m_CreateRoadCrossmark;
        /// <summary>
        /// Plain property without change notification; the constructor uses it to fetch the terrain
        /// model list.
        /// </summary>
        public CreateRoadCrossmark CreateRoadCrossmark { get { return m_CreateRoadCrossmark; } set { m_CreateRoadCrossmark = value; } }
        /// <summary>
        /// Insertion point of a loaded block, taking the block's X and Y with HoeheGelaende as Z;
        /// the constructor starts it at the origin.
        /// </summary>
        public Point3d OriginDrawPoint { get; set; }
        public Point3d EndPoint { get; set; }
        /// <summary>
        /// Identifier of the block loaded by RoadSignFromBlock; the constructor sets it to an empty
        /// string.
        /// </summary>
        public string RoadMarkingsBlockIdent { get; set; }
        private string _VisibilityAchse;
        private string _VisibilityAchseundElement;
        private string _VisibilityElementkante;
        private string _VisibilityFrei;
        /// <summary>
        /// The four visibility strings are always set together by SetVisibilityPositionierung.
        /// </summary>
        public string VisibilityAchse { get { return _VisibilityAchse; } set { if (value != _VisibilityAchse) { _VisibilityAchse = value; OnPropertyChanged("VisibilityAchse"); } } }
        public string VisibilityAchseundElement { get { return _VisibilityAchseundElement; } set { if (value != _VisibilityAchseundElement) { _VisibilityAchseundElement = value; OnPropertyChanged("VisibilityAchseundElement"); } } }
        public string VisibilityElementkante { get { return _VisibilityElementkante; } set { if (value != _VisibilityElementkante) { _VisibilityElementkante = value; OnPropertyChanged("VisibilityElementkante"); } } }
        public string VisibilityFrei { get { return _VisibilityFrei; } set { if (value != _VisibilityFrei) { _VisibilityFrei = value; OnPropertyChanged("VisibilityFrei"); } } }
        private string _IsEditableHoehe;
        /// <summary>
        /// Text form of a boolean ("True" or "False"); it notifies every property when it changes.
        /// </summary>
        public string IsEditableHoehe { get { return _IsEditableHoehe; } set { if (value != _IsEditableHoehe) { _IsEditableHoehe = value; OnPropertyChanged(""); } } }
        public DialogData_RoadCrossmark()
        {
        }

        /// <summary>
        /// The steps run in a fixed order because setters depend on earlier state: RoadSignFile and
        /// the name list must exist before the marking name is set, the lists must exist before the
        /// positioning is chosen, and the positioning must exist before the alignment name and
        /// station are applied.
        /// </summary>
        public DialogData_RoadCrossmark(CreateRoadCrossmark createRoadMarkings, RoadMarkingsFile roadsignfile)
        {
            string einheit = "m";
            if (Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.Insunits.Equals(Autodesk.AutoCAD.DatabaseServices.UnitsValue.Feet))
            {
                einheit = "feet";
            }
            // The unit label is "feet" only when the working drawing's insertion units are feet;
            // any other unit shows "m".
            DialogMaterialdicke = global::RoadMarkings.Properties.Resources.Dialog_Materialdicke + " (" + einheit + "):";
            Markierungsart = "Quermarkierung";
            Markierungstyp = "";
            VerhaeltnisStrichLuecke = 0;
            Gesamtlaenge = 0;
            ListZusatzdateien = new ObservableCollection<Zusatzdateien>();
            ListOberflaeche = new ObservableCollection<string>();
            RoadSignFile = roadsignfile;
            CreateRoadCrossmark = createRoadMarkings;

            ListQuermarkierungNamen = new ObservableCollection<string>();
            // The stored name goes through the setter first, so SetQuerdata already runs for it
            // once RoadSignFile is available.
            ActStringQuermarkierung = global::RoadMarkings.Properties.Settings.Default.Quermarkierung;
            // QuermarkierungNamen receives the list, the marking file and the stored name, and its
            // return value becomes the active name.
            ActStringQuermarkierung = Autocad_Functions.QuermarkierungNamen(ListQuermarkierungNamen, RoadSignFile.Quermarkierungsdatei, ActStringQuermarkierung);
            // Called explicitly because the setter skips SetQuerdata when QuermarkierungNamen
            // returns the same name that was already stored.
            SetQuerdata(ActStringQuermarkierung);

            RoadMarkingsBlockIdent = "";
            OriginDrawPoint = Point3d.Origin;
            Rechtswert = 0;
            Rechtswert2 = 0;
            Hochwert = 0;
            Hochwert2 = 0;
            Startposition = "";
            Endposition = "";
            Visible_VKZChange = false;
            // The manual selection string is passed in, so ListHoehe can offer it next to the
            // terrain model names.
            ListHoehe = CreateRoadCrossmark.GetAllDGM(RoadSignFile.Selection_manuell);
            Materialdicke = global::RoadMarkings.Properties.Settings.Default.Materialdicke;
            HoeheAuswahl = global::RoadMarkings.Properties.Settings.Default.HoeheAuswahl;
            
            ListFeatureLines = new ObservableCollection<string>();
            Autocad_Functions.GetAllFeatureLine(ListFeatureLines);

            ListPositionierung = new ObservableCollection<string>();
            ListPositionierung.Add(RoadSignFile.Selection_Achse);
            ListPositionierung.Add(RoadSignFile.Selection_Elementkante);
            ListPositionierung.Add(RoadSignFile.Selection_Frei);

            // HoeheAuswahl is set again from settings; an empty stored value then falls back to
            // the manual selection.
            HoeheAuswahl = global::RoadMarkings.Properties.Settings.Default.HoeheAuswahl;
            if (HoeheAuswahl.Length <= 0) { HoeheAuswahl = RoadSignFile.Selection_manuell; }
            if (HoeheAuswahl.Equals(RoadSignFile.Selection_manuell)) { IsEditableHoehe = System.Boolean.TrueString; }
            else { IsEditableHoehe = System.Boolean.FalseString; }

            // Both heights start from the same stored value; HoeheGelaende2 has no setting of its
            // own.
            HoeheGelaende = global::RoadMarkings.Properties.Settings.Default.HoeheGelaende;
            HoeheGelaende2 = global::RoadMarkings.Properties.Settings.Default.HoeheGelaende;

            ListLayer = CreateRoadMarkings.GetAllLayers();
            Layer = global::RoadMarkings.Properties.Settings.Default.Layer;
            SchraffurLayer = global::RoadMarkings.Properties.Settings.Default.SchraffurLayer;
            LayerAttribute = global::RoadMarkings.Properties.Settings.Default.LayerAttribute;
            // A stored layer that no longer exists in the drawing falls back to layer "0" for each
            // of the three layer settings.
            if (ListLayer.Contains(Layer) == false) { Layer = "0"; }
            if (ListLayer.Contains(SchraffurLayer) == false) { SchraffurLayer = "0"; }
            if (ListLayer.Contains(LayerAttribute) == false) { LayerAttribute = "0"; }

            Oberflaeche = global::RoadMarkings.Properties.Settings.Default.Oberflaeche;
            Oberflaeche = Autocad_Functions.GetOberflaeche(ListOberflaeche, RoadSignFile.Oberflaechedatei, Oberflaeche);
            Autocad_Functions.GetZusatzdateien(ListZusatzdateien, RoadSignFile.Zusatzdateien);

            // Goes through the Positionierung setter, which also deletes any old derived
            // alignment, sets up the alignment data and recomputes the height; an unknown stored
            // mode falls back to the first entry, the axis selection.
            if (ListPositionierung.Contains(global::RoadMarkings.Properties.Settings.Default.Positionierung_CROSS)) { Positionierung = global::RoadMarkings.Properties.Settings.Default.Positionierung_CROSS; }
            else { Positionierung = ListPositionierung[0]; }
            SetVisibilityPositionierung(Positionierung);

            // The stored double becomes a Distance and is rounded to two decimals by the setter.
            AbstandAchseLinie = global::RoadMarkings.Properties.Settings.Default.AbstandNebenachse_CROSS;
            AlignmentName = global::RoadMarkings.Properties.Settings.Default.Alignment_CROSS;
            // The station is applied after the alignment name so the height lookup uses the
            // restored alignment.
            StartStation = new Station(global::RoadMarkings.Properties.Settings.Default.Haltestation_CROSS);
            // In free mode no alignment is set up at all; in the other modes SetAlignmentData runs
            // again now that the stored name and station have been applied.
            if (Positionierung != null && Positionierung.Equals(RoadSignFile.Selection_Frei) == false)
            {
                SetAlignmentData();
            }
            // Recomputes the length-to-gap ratio from the dimensions loaded by SetQuerdata.
            SetLuecke();
            Dialogueberschrift = global::RoadMarkings.Properties.Resources.Dialog_Quermarkierung;
        }

        /// <summary>
        /// Rounds Laenge divided by Abstand to two decimals, for example 1.0 and 3.0 give 0.33; a
        /// gap of zero or less leaves the ratio at 0 and so avoids dividing by zero.
        /// </summary>
        public void SetLuecke()
        {
            VerhaeltnisStrichLuecke = 0;
            if (Abstand > 0)
            {
                VerhaeltnisStrichLuecke = Math.Round(Laenge / Abstand, 2);
            }
        }

        /// <summary>
        /// Chooses RoadMarkingsAlignment for the current positioning: by name among the drawing's
        /// alignments in axis mode, or from a feature line in edge mode; free mode changes nothing
        /// beyond the reset steps.
        /// </summary>
        public void SetAlignmentData()
        {
            // A null name becomes an empty string, so the Equals and Length calls below work on
            // it.
            if (AlignmentName == null || AlignmentName.Length <= 0) { AlignmentName = ""; }
            // When an old derived alignment exists and its deletion succeeds, AlignmentName is
            // cleared as well, so the edge branch below falls back to the first feature line
            // unless the list holds an empty name.
            DeleteAlignment2Featureline();
            if (Positionierung.Equals(RoadSignFile.Selection_Achse))
            {
                bool istdrinn = false;
                Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
                try
                {
                    // Searches the drawing's alignments for the first one whose name matches
                    // AlignmentName; assigning RoadMarkingsAlignment also reads the name back and
                    // recomputes the height.
                    ObjectIdCollection alignments = CivilApplication.ActiveDocument.GetAlignmentIds();
                    foreach (ObjectId alignmentid in alignments)
                    {
                        Alignment al = tr.GetObject(alignmentid, OpenMode.ForRead) as Alignment;
                        if (AlignmentName.Equals(al.Name))
                        {
                            istdrinn = true;
                            RoadMarkingsAlignment = alignmentid;
                            StartStation = new Station(StartStation.Value);
                            break;
                        }
                    }

                    // If no alignment has that name, the first alignment in the drawing is used,
                    // and with no alignments at all the name is left empty and
                    // RoadMarkingsAlignment is not changed.
                    if (istdrinn == false)
                    {
                        if (CivilApplication.ActiveDocument.GetAlignmentIds().Count > 0)
                        {
                            ObjectId al1 = CivilApplication.ActiveDocument.GetAlignmentIds()[0];
                            Alignment al = tr.GetObject(al1, OpenMode.ForRead) as Alignment;
                            AlignmentName = al.Name;
                            RoadMarkingsAlignment = al1;
                            StartStation = new Station(StartStation.Value);
                        }
                        else { AlignmentName = ""; }
                    }

                    tr.Commit();
                }
                finally
                {
                    tr.Dispose();
                }
            }

            if (Positionierung.Equals(RoadSignFile.Selection_Elementkante))
            {
                // A name missing from ListFeatureLines is replaced by the first feature line; with
                // an empty list the name stays as it is.
                if (ListFeatureLines.Contains(AlignmentName) == false && ListFeatureLines.Count > 0) { AlignmentName = ListFeatureLines[0]; }
                if (AlignmentName.Length > 0)
                {
                    ObjectId fl = DialogData_RoadMarkings.GetFeatureLine(AlignmentName);
                    if (!fl.Equals(ObjectId.Null))
                    {
                        Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();

                        try
                        {
                            Autodesk.Civil.DatabaseServices.FeatureLine featureLine = tr.GetObject(fl, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.FeatureLine;
                            // After GetAlignment2Featureline, RoadMarkingsAlignment is treated as
                            // the alignment for this feature line and is remembered in
                            // FeatureLineAlignment.
                            GetAlignment2Featureline(tr, featureLine, featureLine.StartPoint);
                            FeatureLineAlignment = RoadMarkingsAlignment; // für später zum löschen
                            Alignment al = tr.GetObject(RoadMarkingsAlignment, OpenMode.ForRead) as Alignment;
                            // In edge mode the station always restarts at the beginning of that
                            // alignment, whatever station was set before.
                            StartStation = new Station(al.StartingStation);

                            tr.Commit();
                        }
                        finally
                        {
                            tr.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the dialog choices to the user settings and persists them with Save; these are
        /// the same keys the constructor reads, so the next dialog starts with these values.
        /// </summary>
        public void SaveProp()
        {
            global::RoadMarkings.Properties.Settings.Default.Layer = Layer;
            global::RoadMarkings.Properties.Settings.Default.LayerAttribute = LayerAttribute;
            global::RoadMarkings.Properties.Settings.Default.SchraffurLayer = SchraffurLayer;
            global::RoadMarkings.Properties.Settings.Default.AbstandNebenachse_CROSS = AbstandAchseLinie.Value;
            global::RoadMarkings.Properties.Settings.Default.Alignment_CROSS = AlignmentName;
            global::RoadMarkings.Properties.Settings.Default.Haltestation_CROSS = StartStation.Value;
            global::RoadMarkings.Properties.Settings.Default.Positionierung_CROSS = Positionierung;
            global::RoadMarkings.Properties.Settings.Default.HoeheGelaende = HoeheGelaende;
            global::RoadMarkings.Properties.Settings.Default.HoeheAuswahl = HoeheAuswahl;
            global::RoadMarkings.Properties.Settings.Default.Quermarkierung = ActStringQuermarkierung;
            global::RoadMarkings.Properties.Settings.Default.Oberflaeche = Oberflaeche;
            global::RoadMarkings.Properties.Settings.Default.Materialdicke = Materialdicke;
            // The extra data entries are stored by SetPropertieZusatzdateien before Save, so they
            // are persisted in the same call.
            Autocad_Functions.SetPropertieZusatzdateien(ListZusatzdateien);
            global::RoadMarkings.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Sets the four visibility strings for the given positioning: axis shows the axis and
        /// shared groups, edge shows the edge and shared groups, and free shows only the free
        /// group.
        /// </summary>
        public void SetVisibilityPositionierung(string pos)
        {
            // When RoadSignFile has no axis selection string, the axis layout is used without
            // comparing pos.
            if (RoadSignFile.Selection_Achse == null)
            {
                VisibilityAchseundElement = System.Windows.Visibility.Visible.ToString();
                VisibilityAchse = System.Windows.Visibility.Visible.ToString();
                VisibilityFrei = System.Windows.Visibility.Collapsed.ToString();
                VisibilityElementkante = System.Windows.Visibility.Collapsed.ToString();
                return;
            }
            // A pos that matches none of the three selection strings leaves all four visibility
            // values as they were.
            if (pos.Equals(RoadSignFile.Selection_Achse))
            {
                VisibilityAchseundElement = System.Windows.Visibility.Visible.ToString();
                VisibilityAchse = System.Windows.Visibility.Visible.ToString();
                VisibilityFrei = System.Windows.Visibility.Collapsed.ToString();
                VisibilityElementkante = System.Windows.Visibility.Collapsed.ToString();
            }
            if (pos.Equals(RoadSignFile.Selection_Frei))
            {
                VisibilityAchseundElement = System.Windows.Visibility.Collapsed.ToString();
                VisibilityAchse = System.Windows.Visibility.Collapsed.ToString();
                VisibilityFrei = System.Windows.Visibility.Visible.ToString();
                VisibilityElementkante = System.Windows.Visibility.Collapsed.ToString();
            }
            if (pos.Equals(RoadSignFile.Selection_Elementkante))
            {
                VisibilityAchseundElement = System.Windows.Visibility.Visible.ToString();
                VisibilityAchse = System.Windows.Visibility.Collapsed.ToString();
                VisibilityFrei = System.Windows.Visibility.Collapsed.ToString();
                VisibilityElementkante = System.Windows.Visibility.Visible.ToString();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name when none is passed, while an
        /// explicit empty string asks bindings to refresh all properties.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // With no subscribers the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Builds the position text for the start point when start is true and for the end point
        /// otherwise.
        /// </summary>
        public void GetPosition(bool start)
        {
            if (start)
            {
                // Each part is rounded to two decimals and formatted with the current culture, and
                // the parts are joined with commas; for example 12.3456, 7.001 and 3 give
                // "12.35,7,3" under a culture that uses a point as decimal separator.
                Startposition = Math.Round(Rechtswert, 2).ToString() + "," + Math.Round(Hochwert, 2).ToString() + "," + Math.Round(HoeheGelaende, 2).ToString();
            }
            else
            {
                Endposition = Math.Round(Rechtswert2, 2).ToString() + "," + Math.Round(Hochwert2, 2).ToString() + "," + Math.Round(HoeheGelaende2, 2).ToString();
            }
        }

        /// <summary>
        /// Returns the height to use at the given point: the passed height is returned unchanged
        /// when no height source is set or manual entry is selected, and otherwise GetDGMHeight is
        /// asked with the surface name, alignment name, point, station and the current height.
        /// </summary>
        public double SetDGMHeight(double hoehe, double rechtswert, double hochwert, double station)
        {
            double hoehedgm = hoehe;
            if (HoeheAuswahl == null) { return hoehedgm; }
            if (HoeheAuswahl.Equals(RoadSignFile.Selection_manuell)) { return hoehedgm; }
            hoehedgm = Autocad_Functions.GetDGMHeight(HoeheAuswahl, RoadSignFile.Selection_manuell, AlignmentName, hoehedgm, rechtswert, hochwert, station);
            return hoehedgm;
        }

        /// <summary>
        /// Reports whether any corridor has a baseline whose alignment carries the name in
        /// AlignmentName.
        /// </summary>
        public bool IsInCorridor()
        {
            Autodesk.AutoCAD.DatabaseServices.Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
            try
            {
                // The early return happens inside the try, so the finally still disposes the
                // transaction.
                if (CivilApplication.ActiveDocument.CorridorCollection == null) { return false; }
                foreach (ObjectId corridorid in CivilApplication.ActiveDocument.CorridorCollection)
                {
                    Corridor corridor = tr.GetObject(corridorid, OpenMode.ForWrite) as Corridor;
                    foreach (Baseline baseline in corridor.Baselines)
                    {
                        // Baselines built on feature lines are skipped, and only alignment-based
                        // baselines are compared by name.
                        if (baseline.IsFeatureLineBased() == false)
                        {
                            Alignment alignment;

                            // An alignment that cannot be opened, or that is not an Alignment, is
                            // skipped instead of ending the search.
                            try
                            {
                                alignment = tr.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment;
                            }
                            catch
                            {
                                continue;
                            }

                            if (alignment == null) { continue; }
                            if (alignment.Name.Equals(AlignmentName))
                            {
                                // Only a match commits the transaction; when nothing matches the
                                // method reaches the end and the transaction is disposed without a
                                // commit.
                                tr.Commit();
                                return true;
                            }
                        }
                    }
                }
            }
            finally
            {
                tr.Dispose();
            }
            return false;
        }

        /// <summary>
        /// Removes the alignment that SetAlignmentData derived from a feature line, so each mode
        /// change starts without it.
        /// </summary>
        public void DeleteAlignment2Featureline()
        {
            // Nothing is done when no derived alignment is recorded.
            if (FeatureLineAlignment.IsNull) { return; }
            Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();

            try
            {
                try
                {
                    Alignment featureline = tr.GetObject(FeatureLineAlignment, OpenMode.ForWrite) as Alignment;
                    featureline.DeleteFromDatabase();
                    FeatureLineAlignment = ObjectId.Null;
                    // The name is cleared as well, and the AlignmentName setter skips its
                    // feature-line lookup for an empty value.
                    AlignmentName = "";
                }
                catch { }
                // Errors from opening or deleting are swallowed and the transaction is still
                // committed, so on failure FeatureLineAlignment and AlignmentName keep their
                // values.
                tr.Commit();
            }
            finally
            {
                tr.Dispose();
            }
        }

        /// <summary>
        /// Loads the dialog state from an existing block reference whose attributes identify it by
        /// the given ident as a cross marking.
        /// </summary>
        public void RoadSignFromBlock(string blockident)
        {
            Autodesk.AutoCAD.DatabaseServices.Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
            try
            {
                BlockTable bt = tr.GetObject(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                if (bt == null) { tr.Commit(); return; }
                // Every block record is scanned, including its references reached through
                // GetBlockReferenceIds with directOnly set to true.
                foreach (ObjectId btrId in bt)
                {
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForRead);
                    if (btr != null)
                    {
                        foreach (ObjectId id in btr.GetBlockReferenceIds(true, false))
                        {
                            BlockReference br = (BlockReference)tr.GetObject(id, OpenMode.ForRead);
                            // A reference matches when the ident tag equals blockident, the type
                            // tag reads "2D-EINZEL-MARKINGS" and the marking-type tag reads
                            // "QUER", which together give a count of 3.
                            int found = 0;
                            foreach (ObjectId idAtt in br.AttributeCollection)
                            {
                                AttributeReference attRef = (AttributeReference)tr.GetObject(idAtt, OpenMode.ForRead);
                                if (attRef.Tag.Equals(RoadSignFile.Attribut_BLOCKIDENT) && attRef.TextString.Equals(blockident)) { found = found + 1; }
                                if (attRef.Tag.Equals(RoadSignFile.Attribut_TYP) && attRef.TextString.Equals("2D-EINZEL-MARKINGS")) { found = found + 1; }
                                if (attRef.Tag.Equals(RoadSignFile.Attribut_MARKINGSTYP) && attRef.TextString.Equals("QUER")) { found = found + 1; }
                            }
                            if (found == 3)
                            {
                                RoadMarkingsBlockIdent = blockident;
                                bool add = false;
                                double width = 0;
                                // The attributes are applied in the block's own order, and each
                                // assignment runs its setter with all its side effects, so a later
                                // attribute can overwrite values an earlier one produced; for
                                // example, setting Positionierung reruns the alignment setup.
                                foreach (ObjectId idAtt in br.AttributeCollection)
                                {
                                    AttributeReference attRef = (AttributeReference)tr.GetObject(idAtt, OpenMode.ForRead);

                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_Layer))
                                    {
                                        Layer = attRef.TextString;
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_LayerAttribute))
                                    {
                                        LayerAttribute = attRef.TextString;
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_OriginX))
                                    {
                                        MathFunctions.ToDouble(attRef.TextString);
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_OriginY))
                                    {
                                        MathFunctions.ToDouble(attRef.TextString);
                                        continue;
                                    }
                                    // The height source is applied as read; an empty value is
                                    // replaced by the manual selection only after the loop.
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_HoeheAuswahl))
                                    {
                                        HoeheAuswahl = attRef.TextString;
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_HoeheGelaende))
                                    {
                                        HoeheGelaende = MathFunctions.ToDouble(attRef.TextString);
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_STATION))
                                    {
                                        StartStation = new Station(MathFunctions.ToDouble(attRef.TextString));
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_Positionierung))
                                    {
                                        Positionierung = attRef.TextString;
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_SchraffurLayer))
                                    {
                                        SchraffurLayer = attRef.TextString;
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_VerhaeltnisStrichLuecke))
                                    {
                                        VerhaeltnisStrichLuecke = MathFunctions.ToDouble(attRef.TextString);
                                        continue;
                                    }
                                    // Length, gap and width each accept either a literal tag name
                                    // or the tag name from RoadSignFile.
                                    if (attRef.Tag.Equals("MarkierungsLaenge") || attRef.Tag.Equals(RoadSignFile.Attribut_Laenge))
                                    {
                                        Laenge = MathFunctions.ToDouble(attRef.TextString);
                                        continue;
                                    }
                                    if (attRef.Tag.Equals("MarkierungsAbstand") || attRef.Tag.Equals(RoadSignFile.Attribut_Abstand))
                                    {
                                        Abstand = MathFunctions.ToDouble(attRef.TextString);
                                        continue;
                                    }
                                    // The width is only remembered here and is applied after the
                                    // loop, so Breite is not changed while other attributes are
                                    // still being read.
                                    if (attRef.Tag.Equals("MarkierungsBreite") || attRef.Tag.Equals(RoadSignFile.Attribut_Breite))
                                    {
                                        add = true;
                                        width = MathFunctions.ToDouble(attRef.TextString);
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_ACHSE))
                                    {
                                        AlignmentName = attRef.TextString;
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_AbstandAchseLinie))
                                    {
                                        AbstandAchseLinie = MathFunctions.ToDouble(attRef.TextString);
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_Oberflaeche))
                                    {
                                        Oberflaeche = attRef.TextString;
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_Materialdicke))
                                    {
                                        Materialdicke = MathFunctions.ToDouble(attRef.TextString);
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_ZEICHEN))
                                    {
                                        try
                                        {
                                            // The attribute text is read as a 1-based index into
                                            // the name list, so "2" selects the second name; if
                                            // that lookup throws, the raw text itself becomes the
                                            // name.
                                            ActStringQuermarkierung = ListQuermarkierungNamen[(int)MathFunctions.ToDouble(attRef.TextString) - 1];
                                        }
                                        catch { ActStringQuermarkierung = attRef.TextString; }
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_HoeheGelaende2))
                                    {
                                        HoeheGelaende2 = MathFunctions.ToDouble(attRef.TextString);
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_Hochwert))
                                    {
                                        Hochwert = MathFunctions.ToDouble(attRef.TextString);
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_Hochwert2))
                                    {
                                        Hochwert2 = MathFunctions.ToDouble(attRef.TextString);
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_Rechtswert))
                                    {
                                        Rechtswert = MathFunctions.ToDouble(attRef.TextString);
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_Rechtswert2))
                                    {
                                        Rechtswert2 = MathFunctions.ToDouble(attRef.TextString);
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_AbstandAchseLinie2))
                                    {
                                        AbstandAchseLinie2 = MathFunctions.ToDouble(attRef.TextString);
                                        continue;
                                    }
                                    if (attRef.Tag.Equals(RoadSignFile.Attribut_BreiteUebergang))
                                    {
                                        BreiteUebergang = MathFunctions.ToDouble(attRef.TextString);
                                        continue;
                                    }
                                    // Any remaining tag is matched against the extra data entries,
                                    // and every entry whose Name equals the tag receives the text.
                                    foreach (Zusatzdateien zusatzdatei in ListZusatzdateien)
                                    {
                                        if (attRef.Tag.Equals(zusatzdatei.Name)) { zusatzdatei.Data = attRef.TextString; continue; }
                                    }
                                }
                                // When a width attribute was present, the current Breite moves
                                // into BreiteUebergang and the block's width becomes Breite.
                                if (add)
                                {
                                    BreiteUebergang = Breite;
                                    Breite = width;
                                }
                                if (ListLayer.Contains(Layer) == false) { Layer = "0"; }
                                if (ListLayer.Contains(SchraffurLayer) == false) { SchraffurLayer = "0"; }
                                if (ListLayer.Contains(LayerAttribute) == false) { LayerAttribute = "0"; }

                                // Same normalisation as in the constructor: an empty height source
                                // means manual entry, and only manual entry makes the height field
                                // editable.
                                if (HoeheAuswahl.Length <= 0) { HoeheAuswahl = RoadSignFile.Selection_manuell; }
                                if (HoeheAuswahl.Equals(RoadSignFile.Selection_manuell)) { IsEditableHoehe = System.Boolean.TrueString; }
                                else { IsEditableHoehe = System.Boolean.FalseString; }

                                // The insertion point takes X and Y from the block position and Z
                                // from the height as it stands after all attributes have been
                                // applied.
                                OriginDrawPoint = new Point3d(br.Position.X, br.Position.Y, HoeheGelaende);

                                // SetQuerdata reloads Breite, Laenge, Abstand, BreiteUebergang and
                                // Form from the file row for the chosen name, and GetPosition then
                                // rebuilds both position texts from the loaded coordinates and
                                // heights.
                                SetQuerdata(ActStringQuermarkierung);
                                GetPosition(true);
                                GetPosition(false);
                                SetVisibilityPositionierung(Positionierung);
                                // SetAlignmentData runs last so the alignment choice reflects the
                                // loaded positioning, name and station.
                                SetAlignmentData();
                                Visible_VKZChange = true;
                                // The break leaves only the reference loop of the current block
                                // record, so the remaining block records are still searched and a
                                // later match would load over this one.
                                break;
                            }
                        }
                    }
                }
                tr.Commit();
            }
            finally
            {
                tr.Dispose();
            }
        }

        /// <summary>
        /// Looks up the marking file row whose first field equals name and loads its dimensions,
        /// hiding the input of every dimension that is zero or less.
        /// </summary>
        public void SetQuerdata(string name)
        {
            char[] charSeparators = new char[] { ',' };
            // All values are reset to zero and every input is shown first, so a name without a
            // row, or a missing file, leaves zeros and a fully visible form.
            Breite = 0;
            Abstand = 0;
            Laenge = 0;
            BreiteUebergang = 0;
            Form = 0;
            MarkierungsBreiteVisibility = System.Windows.Visibility.Visible.ToString();
            MarkierungsAbstandVisibility = System.Windows.Visibility.Visible.ToString();
            MarkierungsLaengeVisibility = System.Windows.Visibility.Visible.ToString();
            BreiteUebergangVisibility = System.Windows.Visibility.Visible.ToString();
            if (RoadSignFile.Quermarkierungsdatei == null) return;
            // The file is read as UTF-8, line by line, with each line split on commas.
            using (System.IO.StreamReader sr = new System.IO.StreamReader(RoadSignFile.Quermarkierungsdatei, System.Text.Encoding.UTF8))
            {
                string[] data;
                while (sr.Peek() >= 0)
                {
                    data = sr.ReadLine().Split(charSeparators);

                    try
                    {
                        // Only the first matching row is used; the break stops the search once it
                        // has been read.
                        if (data != null && data.Length > 1 && data[0].Length > 0 && data[0].Equals(name))
                        {
                            // For a row "X,0.5,1,0.5,0,1": Breite is 0.5, Laenge 1 with a ratio of
                            // still 0 because Abstand is 0, then Abstand 0.5 gives a ratio of 2,
                            // BreiteUebergang 0 hides its input, and Form is 1.
                            Breite = MathFunctions.ToDouble(data[1]);
                            Laenge = MathFunctions.ToDouble(data[2]);
                            Abstand = MathFunctions.ToDouble(data[3]);
                            BreiteUebergang = MathFunctions.ToDouble(data[4]);
                            Form = Convert.ToInt32(data[5]);
                            if (Breite <= 0) { MarkierungsBreiteVisibility = System.Windows.Visibility.Collapsed.ToString(); }
                            if (Laenge <= 0) { MarkierungsLaengeVisibility = System.Windows.Visibility.Collapsed.ToString(); }
                            if (Abstand <= 0) { MarkierungsAbstandVisibility = System.Windows.Visibility.Collapsed.ToString(); }
                            if (BreiteUebergang <= 0) { BreiteUebergangVisibility = System.Windows.Visibility.Collapsed.ToString(); }
                            break;
                        }
                    }
                    catch { }
                }
            }
        }
    }


}
