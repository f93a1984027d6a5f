/*
 * Collects every input for laying out a road island in a Civil 3D drawing and serves it to a WPF
 * dialog. The constructor lets a block's attributes overwrite the stored settings, loads from
 * those settings, and scans the active drawing for alignments, profiles, corridors, assemblies,
 * styles and layers. Picking an alignment reloads its profiles, and changing the station or
 * profile rebuilds the corridor list for that station. Many setters keep partner flags in step and
 * raise an empty-named notification so all bindings refresh. SettingProperties saves values to
 * settings, SetAttributes writes them to a block, and ReadXmlAssemblies imports assemblies named
 * in an XML file.
 */
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.Geometry;

using Autodesk.AutoCAD.ApplicationServices;

using CentralIsland.Properties;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Imaging;

namespace CentralIsland
{
    public partial class SettingsData:IDataErrorInfo, INotifyPropertyChanged
    {
		/// <summary>
		/// Raised by nearly every setter. Most setters pass an empty property name, which WPF
		/// bindings treat as a change to every property on the object, so one assignment refreshes
		/// the whole dialog, including the IDataErrorInfo checks.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// With no argument the compiler fills in the calling member's name. Callers that pass ""
		/// instead announce that every property may have changed. The null-conditional call does
		/// nothing while no binding has subscribed, as throughout the constructor.
		/// </summary>
		protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Assigned only by the two-argument constructor, and only after the one-argument
		/// constructor has finished loading. It therefore stays null during all of that loading,
		/// and on instances made with the one-argument constructor.
		/// </summary>
		public CreateCentralIsland _createcentralisland;

        /// <summary>
        /// Station used for the crossing pick. While IsCentrally is true, the ActStation setter and
        /// the IsCentrally setter copy the main station into it, so the two match.
        /// </summary>
        private Station _UebergangPickStation;
        /// <summary>
        /// Offset kept as picked, without change notification. It round-trips through
        /// Settings.PickedOffset and the "PickedOffset" block attribute.
        /// </summary>
        private Distance _pickedOffset;
        private string _AlignmentName;
        private string _AssembliesPath;
        private ObservableCollection<string> _ListProfiles;
        private string _ProfileName;
        private string _CorridorName;
        private ObservableCollection<string> _ListCorridorName;
        /// <summary>
        /// Hold WPF Visibility names ("Visible" or "Collapsed") as text, so the dialog can bind
        /// element visibility to them. InselTyp and the constructor set this pair to opposite
        /// values.
        /// </summary>
        private string visibleoval;
        private string visiblegerade;
        /// <summary>
        /// Straight versus oval layout flags, which InselTyp and the constructor set together as
        /// opposites. The validation indexer checks crossing width only while gerade is true.
        /// </summary>
        private bool oval;
        private bool gerade;
        private string inselTyp;
        /// <summary>
        /// Radio-button pair mirroring inselEndeForm. The setters of all three keep the pair in
        /// step with the enum whenever a flag is set true or the enum changes.
        /// </summary>
        private bool inselendeFormBogenGeradeBogen;
        private bool inselendeFormBogen;
        private InselendeForm inselEndeForm;
        /// <summary>
        /// The flare type and its radio-button pair, kept in step the same way as the island-end
        /// form.
        /// </summary>
        private AufweitungsTyp aufweitungsTyp;
        private bool aufweitungsTypBogenGeradeBogen;
        private bool aufweitungsTypBogenBogen;
        private bool _IsSlopeFromStreet;
        /// <summary>
        /// IsWidthFromStreet writes _IsWidthFromStreetNo directly as its negation, so the two act
        /// as a radio pair without their setters calling each other.
        /// </summary>
        private bool _IsWidthFromStreet;
        private bool _IsWidthFromStreetNo;
        private bool _IsStreetBoundLeft;
        private bool _IsStreetBoundRight;
        private bool _IsStreetWidening;
        private bool _IsStreetWidening_links;
        private bool _IsStreetWidening_rechts;
        /// <summary>
        /// Visibility name for the widening controls, written as "Visible" or "Collapsed" by
        /// IsStreetWidening.
        /// </summary>
        private string _visibleStreetWidening;
        private bool _IsCentrally;
        private bool _IsTelnerioProfil;
        private bool _IsBreakBoundLeft;
        private bool _IsBreakBoundRight;
        private double slopeLeft;
        private double slopeRight;
        private double strassenbreiteLinks;
        private double strassenbreiteRechts;
        private double breiteRandElementInsel;
        private double breiteBordsteinabgesenkt;
        private double hoehenversatzUeberweg;
        private double inselhoehe;
        private double inselbreite;
        private double breiteUebergangsbegrenzung;
        private double abrundungsradius;
        private double aufweitungsradius;
        private bool isUeberweg;
        private double insellaenge;
        private double laengeGeradestrasse;
        private double laengeGerade;
        private double gesamtLaengeInsel;
        private double querungsBreite;
        private double _Intervalle_Bogen;
        private double _Intervalle_Tangente;
        /// <summary>
        /// Path of the XML file that ReadXmlAssemblies loads. The constructor falls back to the
        /// file under the install's Assemblies folder when the stored path is null, empty or names
        /// no existing file.
        /// </summary>
        private string assemblyDefinitionFile;
        private string _NameInselRechts;
        private string _NameInselLinks;
        private string _NameStraßenrandRechts;
        private string _NameUebergangLinks;
        private string _NameUebergangRechts;
        private string _NameStraßeLinks;
        private string _NameFahrbahnRechts;
        private string _NameFahrbahnLinks;
        private string _NameStraßeRechts;
        private string _NameStraßenrandLinks;
        private bool _iSBordsteinabgesenkt;
        private bool _iSBordsteinabgesenkt_Strasse;
        private bool _iSBordsteinUebergang;
        private bool _iSBordsteinInsel;
        private string _NameBordsteinabgesenkt_rechts;
        private string _NameBordsteinabgesenkt_links;
        private string _NameBordsteinabgesenkt_Strasse_rechts;
        private string _NameBordsteinabgesenkt_Strasse_links;
        private string _NameBordsteinUebergang;
        private string _NameBordsteinInsel;
        private string _AlignmentStyle;
        private string _AlignmentLayer;
        private string _Layer_Kenner;
        private string _AlignmentLabelStyle;
        private string _ProfileLayer;
        private string _ProfileStyle;
        private string _ProfileLabelStyle;
        private ObservableCollection<string> _ListAssemblies;
        /// <summary>
        /// Preview pictures for the dialog, loaded by the GetIMG methods from files under Picture.
        /// Their setters notify with their own name rather than "", so a new picture does not
        /// refresh every other binding.
        /// </summary>
        private BitmapImage _ImgTyp;
        private BitmapImage _ImgAuf;
        private BitmapImage _ImgQuer;
        private BitmapImage _ImgMass;
        private BitmapImage _ImgEnde;

        /// <summary>
        /// Folder prefix ending in a backslash, built by the constructor from the install
        /// directory. Each GetIMG method appends a file name to it, so it must be set before any of
        /// them runs.
        /// </summary>
        public string Picture { get; set; }
        /// <summary>
        /// Filled by the constructor with four island-type resource strings, which the dialog can
        /// offer as choices.
        /// </summary>
        public List<string> Liste_Versetzt { get; set; }

        #region PickPointsAndStation
        /// <summary>
        /// Starts at station 1000.0. The constructor sets the field again, then later replaces it
        /// with the stored station through the property.
        /// </summary>
        private Station _ActStation = (Station)1000.0;
        /// <summary>
        /// The setter stores and announces a value only when it differs, and copies it to the
        /// crossing station while IsCentrally is on. It calls GetCorridor on every assignment, so
        /// reassigning the same station still rebuilds the corridor list. ListCorridorName must
        /// therefore exist before this setter first runs, which is why the constructor writes the
        /// field directly before creating the lists.
        /// </summary>
        public Station ActStation
        {
            get { return _ActStation; }
            set { if (value.Value != _ActStation.Value) { _ActStation = value; if (IsCentrally) { UebergangPickAsDouble = value.Value; } OnPropertyChanged(); } GetCorridor(_ActStation.Value); }
        }
        /// <summary>
        /// Notifies under its own name, and only on a real change. UebergangPickAsDouble and
        /// IsCentrally both reach it through this setter.
        /// </summary>
        public Station UebergangPickStation
        {
            get { return _UebergangPickStation; }
            set { if (value.Value != _UebergangPickStation.Value) { _UebergangPickStation = value; OnPropertyChanged(); } }
        }
        /// <summary>
        /// Plain storage with no notification. The constructor loads it from Settings.PickedOffset
        /// by cast, and SettingProperties saves its Value.
        /// </summary>
        public Distance PickedOffset
        {
            get { return _pickedOffset; }
            set { _pickedOffset = value; }
        }

        /// <summary>
        /// Plain point storage, without notification or validation.
        /// </summary>
        public Autodesk.AutoCAD.Geometry.Point3d PickedPoint
        {
            get { return _pickedPoint; }
            set { _pickedPoint = value; }
        }
        public Autodesk.AutoCAD.Geometry.Point3d UebergangPickPoint
        {
            get { return _UebergangPickPoint; }
            set { _UebergangPickPoint = value; }
        }
        /// <summary>
        /// Double view of ActStation for numeric binding and for settings. Setting it builds a new
        /// Station, so it takes the full ActStation path. Example: 1250.0 becomes Station(1250.0).
        /// If that differs from the current station, it is stored and announced, and copied to the
        /// crossing station when IsCentrally is on. GetCorridor(1250.0) runs in either case.
        /// </summary>
        public double ActStationAsDouble
        {
            get { return ActStation.Value; }
            set { ActStation = new Station(value); }
        }
        /// <summary>
        /// Double view of UebergangPickStation. The constructor, SetAttributes and the ActStation
        /// setter's copy while IsCentrally is on all go through it.
        /// </summary>
        public double UebergangPickAsDouble
        {
            get { return UebergangPickStation.Value; }
            set { UebergangPickStation = new Station(value); }
        }
        #endregion
        #region Alignment und Profil
        /// <summary>
        /// Name of the chosen alignment. GetCorridor matches baseline alignments against this exact
        /// text. SetAlignmentData looks the alignment up by it, and an empty name means take the
        /// first alignment.
        /// </summary>
        public string AlignmentName
        {
            get => _AlignmentName;
            set { if (value != _AlignmentName) { _AlignmentName = value; OnPropertyChanged(""); } }
        }
        /// <summary>
        /// Setting a different id opens it in a transaction on the working database. If it is an
        /// alignment, the setter takes over its name, profile list and selected profile, then
        /// refreshes the corridor list. The inner catch swallows any exception while opening or
        /// reading, so an id that does not open as an alignment is still stored and announced but
        /// leaves name and lists unchanged. Ids are compared by OId, so reassigning the same
        /// alignment does nothing.
        /// </summary>
        public AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.Civil.DatabaseServices.Alignment> Alignment
        {
            get => _Alignment;
            set
            {
                if (value.OId != _Alignment.OId)
                {
                    _Alignment = value;
                    // Opens on the working database, while GetProfile and GetCorridor start their
                    // own transactions on the active document's database.
                    Autodesk.AutoCAD.DatabaseServices.Transaction ts = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
                    try
                    {
                        try
                        {
                            if (ts.GetObject((Autodesk.AutoCAD.DatabaseServices.ObjectId)_Alignment, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) is Autodesk.Civil.DatabaseServices.Alignment align)
                            {
                                AlignmentName = align.Name; GetProfile(align.ObjectId);
                                // GetProfile must rebuild the profile list before this check. The
                                // stored profile name wins when this alignment has it; otherwise
                                // the first listed profile is chosen. With no profiles at all,
                                // ProfileName keeps its old value.
                                if (ListProfiles.Contains(Settings.Default.ProfileName)) { ProfileName = Settings.Default.ProfileName; } else if (ListProfiles.Count > 0) { ProfileName = ListProfiles[0]; }
                                // ProfileName's setter already refreshes corridors, but only when
                                // the name changes. This call covers a new alignment whose chosen
                                // profile has the same name as before.
                                GetCorridor(ActStationAsDouble);
                            }
                        }
                        catch { }
                        // Commit is reached even after a swallowed error. Nothing was opened for
                        // write, so committing only ends the transaction.
                        ts.Commit();
                    }
                    finally { ts.Dispose(); }
                    OnPropertyChanged();
                }
            }
        }
        public string AssembliesPath
        {
            get => _AssembliesPath;
            set { if (value != _AssembliesPath) { _AssembliesPath = value; OnPropertyChanged(""); } }
        }
        /// <summary>
        /// Replacing the collection is announced only for a different instance. GetProfile clears
        /// and refills the existing instance in place and relies on the collection's own change
        /// events to update bound lists.
        /// </summary>
        public ObservableCollection<string> ListProfiles
        {
            get => _ListProfiles;
            set { if (value != _ListProfiles) { _ListProfiles = value; OnPropertyChanged(""); } }
        }
        /// <summary>
        /// The corridor list depends on the profile name, so GetCorridor runs before the
        /// notification. Bindings then see the new profile and its matching corridors together.
        /// </summary>
        public string ProfileName
        {
            get => _ProfileName;
            set { if (value != _ProfileName) { _ProfileName = value; GetCorridor(ActStationAsDouble); OnPropertyChanged(""); } }
        }
        /// <summary>
        /// Selected corridor. GetCorridor reassigns it whenever the rebuilt list does not contain
        /// it.
        /// </summary>
        public string CorridorName
        {
            get => _CorridorName;
            set { if (value != _CorridorName) { _CorridorName = value; OnPropertyChanged(""); } }
        }
        /// <summary>
        /// The same instance is cleared and refilled by GetCorridor, so bindings to it stay
        /// attached across station, profile and alignment changes.
        /// </summary>
        public ObservableCollection<string> ListCorridorName
        {
            get => _ListCorridorName;
            set { if (value != _ListCorridorName) { _ListCorridorName = value; OnPropertyChanged(""); } }
        }
        /// <summary>
        /// Ids of the alignment's profiles, filled by GetProfile beside ListProfiles. Each list
        /// skips its own duplicates, so positions in the two lists correspond only while profile
        /// names are distinct.
        /// </summary>
        public List<Autodesk.AutoCAD.DatabaseServices.ObjectId> ListProfilesId
        {
            get { return _ListProfilesId; }
            set { if (value != _ListProfilesId) { _ListProfilesId = value; OnPropertyChanged(""); } }
        }
        #endregion
        #region Variablen Inseleigenschaften
        /// <summary>
        /// Bound visibility text for the oval-island controls, written together with Visiblegerade
        /// by InselTyp and the constructor.
        /// </summary>
        public string VisibleOval
        {
            get { return visibleoval; }
            set { if (value != visibleoval) { visibleoval = value; OnPropertyChanged(""); } }
        }
        public string Visiblegerade
        {
            get { return visiblegerade; }
            set { if (value != visiblegerade) { visiblegerade = value; OnPropertyChanged(""); } }
        }
        public bool Oval
        {
            get { return oval; }
            set { if (value != oval) { oval = value; OnPropertyChanged(""); } }
        }
        public bool Gerade
        {
            get { return gerade; }
            set { if (value != gerade) { gerade = value; OnPropertyChanged(""); } }
        }
        /// <summary>
        /// Setting a new island type recomputes the widening sides, the layout flags and the
        /// preview picture. Both side flags start true. Resources.geradlinigrechts or
        /// Resources.ovalrechts then turns IsStreetWidening_links off, and
        /// Resources.geradliniglinks or Resources.ovallinks turns IsStreetWidening_rechts off.
        /// Example: Resources.ovallinks leaves links true and rechts false. It is not one of the
        /// three geradlinig values, so the oval flags and visibility are chosen.
        /// </summary>
        public string InselTyp
        {
            get { return inselTyp; }
            set
            {
                if (value != inselTyp)
                {
                    inselTyp = value;
                    IsStreetWidening_links = true;
                    IsStreetWidening_rechts = true;
                    if (inselTyp == Resources.geradlinigrechts)
                    {
                        IsStreetWidening_links = false;
                    }
                    if (inselTyp == Resources.geradliniglinks)
                    {
                        IsStreetWidening_rechts = false;
                    }
                    if (inselTyp == Resources.ovalrechts)
                    {
                        IsStreetWidening_links = false;
                    }
                    if (inselTyp == Resources.ovallinks)
                    {
                        IsStreetWidening_rechts = false;
                    }
                    // The three geradlinig values select the straight layout. Every other value
                    // falls to the oval layout, including one not in the resources.
                    if (inselTyp == Resources.geradlinigbeidseitig || inselTyp == Resources.geradliniglinks || inselTyp == Resources.geradlinigrechts)
                    {
                        Visiblegerade = "Visible"; VisibleOval = "Collapsed"; Gerade = true; Oval = false;
                    }
                    else
                    {
                        Visiblegerade = "Collapsed"; VisibleOval = "Visible"; Gerade = false; Oval = true;
                    }
                    // The preview follows the type. The closing "" notification refreshes bindings
                    // after all the partner setters above have run.
                    GetIMGTyp(inselTyp); OnPropertyChanged("");
                }
            }
        }
        /// <summary>
        /// Setting this flag true also switches the flare radio pair to BogenGeradeBogen. The field
        /// is written before the other setters are called, so when InselEndeForm's setter sets this
        /// flag back to true, the change guard stops the mutual recursion. Example: going from
        /// Bogen, the enum becomes BogenGeradeBogen, and its setter finds this flag already true
        /// and clears InselendeFormBogen; then the flare pair is switched. Setting false only
        /// stores the flag.
        /// </summary>
        public bool InselendeFormBogenGeradeBogen
        {
            get { return inselendeFormBogenGeradeBogen; }
            set
            {
                if (value != inselendeFormBogenGeradeBogen)
                {
                    inselendeFormBogenGeradeBogen = value;
                    if (value)
                    {
                        InselEndeForm = InselendeForm.BogenGeradeBogen;
                        AufweitungsTypBogenGeradeBogen = true;
                        AufweitungsTypBogenBogen = false;
                    }
                    OnPropertyChanged("");
                }
            }
        }
        /// <summary>
        /// Setting true selects InselendeForm.Bogen through the enum property, which clears the
        /// other flag. Setting false only stores it, so both flags can be false until another
        /// choice is made.
        /// </summary>
        public bool InselendeFormBogen
        {
            get { return inselendeFormBogen; }
            set
            {
                if (value != inselendeFormBogen)
                {
                    inselendeFormBogen = value;
                    if (value)
                    {
                        InselEndeForm = InselendeForm.Bogen;
                    }
                    OnPropertyChanged("");
                }
            }
        }
        /// <summary>
        /// Any value other than InselendeForm.Bogen is treated as BogenGeradeBogen when the radio
        /// pair is updated. The field is written first, so the flag setters that call back here
        /// find no change and stop.
        /// </summary>
        public InselendeForm InselEndeForm
        {
            get { return inselEndeForm; }
            set
            {
                if (value != inselEndeForm)
                {
                    inselEndeForm = value;
                    if (value == InselendeForm.Bogen)
                    {
                        InselendeFormBogen = true; InselendeFormBogenGeradeBogen = false;
                    }
                    else
                    {
                        InselendeFormBogenGeradeBogen = true; InselendeFormBogen = false;
                    }
                    OnPropertyChanged("");
                }
            }
        }
        /// <summary>
        /// Mirrors InselEndeForm. BogenBogen sets its flag and clears the other; every other value
        /// sets the BogenGeradeBogen flag. Writing the field first ends the round trip through the
        /// flag setters.
        /// </summary>
        public AufweitungsTyp AufweitungsTyp
        {
            get { return aufweitungsTyp; }
            set
            {
                if (value != aufweitungsTyp)
                {
                    aufweitungsTyp = value;
                    if (value == AufweitungsTyp.BogenBogen)
                    {
                        AufweitungsTypBogenBogen = true; AufweitungsTypBogenGeradeBogen = false;
                    }
                    else
                    {
                        AufweitungsTypBogenGeradeBogen = true; AufweitungsTypBogenBogen = false;
                    }
                    OnPropertyChanged("");
                }
            }
        }
        /// <summary>
        /// Setting true selects the matching enum value, whose setter clears the BogenBogen flag.
        /// Setting false only stores it.
        /// </summary>
        public bool AufweitungsTypBogenGeradeBogen
        {
            get { return aufweitungsTypBogenGeradeBogen; }
            set
            {
                if (value != aufweitungsTypBogenGeradeBogen)
                {
                    aufweitungsTypBogenGeradeBogen = value;
                    if (value)
                    {
                        AufweitungsTyp = AufweitungsTyp.BogenGeradeBogen;
                    }
                    OnPropertyChanged("");
                }
            }
        }
        /// <summary>
        /// Counterpart for BogenBogen, with the same one-way behavior for false.
        /// </summary>
        public bool AufweitungsTypBogenBogen
        {
            get { return aufweitungsTypBogenBogen; }
            set
            {
                if (value != aufweitungsTypBogenBogen)
                {
                    aufweitungsTypBogenBogen = value;
                    if (value)
                    {
                        AufweitungsTyp = AufweitungsTyp.BogenBogen;
                    }
                    OnPropertyChanged("");
                }
            }
        }
        /// <summary>
        /// Like most flags below, this setter has no change guard. Every assignment raises a full
        /// refresh, even when the value is unchanged.
        /// </summary>
        public bool IsSlopeFromStreet
        {
            get => _IsSlopeFromStreet;
            set { _IsSlopeFromStreet = value; OnPropertyChanged(""); }
        }
        /// <summary>
        /// Only this setter keeps the pair opposed. It writes the partner's field directly, and one
        /// "" notification covers both properties.
        /// </summary>
        public bool IsWidthFromStreet
        {
            get => _IsWidthFromStreet;
            set { if (value != _IsWidthFromStreet) { _IsWidthFromStreetNo = !value; _IsWidthFromStreet = value; OnPropertyChanged(""); } }
        }
        /// <summary>
        /// Writes only its own field, so assigning it alone can leave both flags equal. The
        /// constructor therefore assigns both explicitly.
        /// </summary>
        public bool IsWidthFromStreetNo
        {
            get => _IsWidthFromStreetNo;
            set { _IsWidthFromStreetNo = value; OnPropertyChanged(""); }
        }
        /// <summary>
        /// Street-boundary flags, saved to settings and to the "Is StreetBound" attributes.
        /// </summary>
        public bool IsStreetBoundLeft
        {
            get => _IsStreetBoundLeft;
            set { _IsStreetBoundLeft = value; OnPropertyChanged(""); }
        }
        public bool IsStreetBoundRight
        {
            get => _IsStreetBoundRight;
            set { _IsStreetBoundRight = value; OnPropertyChanged(""); }
        }

        /// <summary>
        /// Switches the widening controls' visibility and sets both side flags to this flag's
        /// value, overriding any one-sided choice InselTyp made before. In the constructor this
        /// runs after InselTyp, so a stored false clears the sides that InselTyp had enabled.
        /// </summary>
        public bool IsStreetWidening
        {
            get => _IsStreetWidening;
            set
            {
                _IsStreetWidening = value;
                if (_IsStreetWidening)
                {
                    VisibleStreetWidening = "Visible"; IsStreetWidening_links = true; IsStreetWidening_rechts = true;
                }
                else
                {
                    VisibleStreetWidening = "Collapsed"; IsStreetWidening_links = false; IsStreetWidening_rechts = false;
                }
                OnPropertyChanged("");
            }
        }

        /// <summary>
        /// Per-side widening flags, written by InselTyp, IsStreetWidening and the constructor.
        /// </summary>
        public bool IsStreetWidening_links
        {
            get => _IsStreetWidening_links;
            set { _IsStreetWidening_links = value; OnPropertyChanged(""); }
        }

        public bool IsStreetWidening_rechts
        {
            get => _IsStreetWidening_rechts;
            set { _IsStreetWidening_rechts = value; OnPropertyChanged(""); }
        }

        public string VisibleStreetWidening
        {
            get => _visibleStreetWidening;
            set { _visibleStreetWidening = value; OnPropertyChanged(""); }
        }
        /// <summary>
        /// Turning this on copies the current main station into the crossing station, and while it
        /// stays on the ActStation setter keeps copying. Turning it off leaves the last copied
        /// value in place.
        /// </summary>
        public bool IsCentrally
        {
            get => _IsCentrally;
            set { _IsCentrally = value; if (value) { UebergangPickStation = (Station)ActStationAsDouble; } OnPropertyChanged(""); }
        }
        /// <summary>
        /// Saved to settings and to the "Is roof profiles" attribute.
        /// </summary>
        public bool IsTelnerioProfil
        {
            get => _IsTelnerioProfil;
            set { _IsTelnerioProfil = value; OnPropertyChanged(""); }
        }
        /// <summary>
        /// Break-boundary flags. IsUeberweg clears both when it is set to false.
        /// </summary>
        public bool IsBreakBoundLeft
        {
            get => _IsBreakBoundLeft;
            set { _IsBreakBoundLeft = value; OnPropertyChanged(""); }
        }
        public bool IsBreakBoundRight
        {
            get => _IsBreakBoundRight;
            set { _IsBreakBoundRight = value; OnPropertyChanged(""); }
        }

        /// <summary>
        /// The numeric inputs below are stored as given, with no range checks and no change guard.
        /// Only Querungsbreite and InsellaengeGerade are validated, by the indexer.
        /// </summary>
        public double SlopeLeft
        {
            get { return slopeLeft; }
            set { slopeLeft = value; OnPropertyChanged(""); }
        }
        public double SlopeRight
        {
            get { return slopeRight; }
            set { slopeRight = value; OnPropertyChanged(""); }
        }
        public double StrassenbreiteLinks
        {
            get { return strassenbreiteLinks; }
            set { strassenbreiteLinks = value; OnPropertyChanged(""); }
        }
        public double StrassenbreiteRechts
        {
            get { return strassenbreiteRechts; }
            set { strassenbreiteRechts = value; OnPropertyChanged(""); }
        }
        public double BreiteRandElementInsel
        {
            get { return breiteRandElementInsel; }
            set { breiteRandElementInsel = value; OnPropertyChanged(""); }
        }
        public double BreiteBordsteinabgesenkt
        {
            get { return breiteBordsteinabgesenkt; }
            set { breiteBordsteinabgesenkt = value; OnPropertyChanged(""); }
        }

        public double HoehenversatzUeberweg
        {
            get { return hoehenversatzUeberweg; }
            set { hoehenversatzUeberweg = value; OnPropertyChanged(""); }
        }

        public double Inselhoehe
        {
            get { return inselhoehe; }
            set { inselhoehe = value; OnPropertyChanged(""); }
        }
        /// <summary>
        /// Also recomputes Insellaenge as straight length plus width. Example: InsellaengeGerade
        /// 12.0 and a new Inselbreite of 2.5 give Insellaenge 14.5.
        /// </summary>
        public double Inselbreite
        {
            get { return inselbreite; }
            set { inselbreite = value; Insellaenge = InsellaengeGerade + value; OnPropertyChanged(""); }
        }
        public double BreiteUebergangsbegrenzung
        {
            get { return breiteUebergangsbegrenzung; }
            set { breiteUebergangsbegrenzung = value; OnPropertyChanged(""); }
        }
        public double Abrundungsradius
        {
            get { return abrundungsradius; }
            set { abrundungsradius = value; OnPropertyChanged(""); }
        }
        public double Aufweitungsradius
        {
            get { return aufweitungsradius; }
            set { aufweitungsradius = value; OnPropertyChanged(""); }
        }
        /// <summary>
        /// Setting false also clears both break-boundary flags. The constructor sets this after
        /// loading those flags, so a stored false wins over stored true flags.
        /// </summary>
        public bool IsUeberweg
        {
            get { return isUeberweg; }
            set { isUeberweg = value; if (!value) { IsBreakBoundRight = false; IsBreakBoundLeft = false; } OnPropertyChanged(""); }
        }

        /// <summary>
        /// Derived value: Inselbreite and InsellaengeGerade both overwrite it with their sum, so a
        /// direct assignment lasts only until either of them changes. The constructor derives it
        /// rather than reading it from settings.
        /// </summary>
        public double Insellaenge
        {
            get { return insellaenge; }
            set { insellaenge = value; OnPropertyChanged(""); }
        }

        public double LaengeGeradestrasse
        {
            get { return laengeGeradestrasse; }
            set { laengeGeradestrasse = value; OnPropertyChanged(""); }
        }

        /// <summary>
        /// Backed by the field laengeGerade. Setting it recomputes Insellaenge from the new value
        /// and the current Inselbreite. Example: Inselbreite 2.5 and a new value of 10.0 give
        /// Insellaenge 12.5.
        /// </summary>
        public double InsellaengeGerade
        {
            get { return laengeGerade; }
            set { laengeGerade = value; Insellaenge = laengeGerade + Inselbreite; OnPropertyChanged(""); }
        }
        public double GesamtLaengeInsel
        {
            get { return gesamtLaengeInsel; }
            set { gesamtLaengeInsel = value; OnPropertyChanged(""); }
        }

        public double Querungsbreite
        {
            get { return querungsBreite; }
            set { querungsBreite = value; OnPropertyChanged(""); }
        }

        /// <summary>
        /// Interval values with change guards. They round-trip through settings and the
        /// "Intervals_arc " and "Intervals_tangent " attributes.
        /// </summary>
        public double Intervalle_Bogen
        {
            get { return _Intervalle_Bogen; }
            set { if (value != _Intervalle_Bogen) { _Intervalle_Bogen = value; OnPropertyChanged(""); } }
        }
        public double Intervalle_Tangente
        {
            get { return _Intervalle_Tangente; }
            set { if (value != _Intervalle_Tangente) { _Intervalle_Tangente = value; OnPropertyChanged(""); } }
        }

        /// <summary>
        /// Written to the "Island name" attribute. GetDataFromAttributes has no case for that tag,
        /// and the constructor sets it to an empty string.
        /// </summary>
        public string InselName { get; set; }
        /// <summary>
        /// Plain storage with no notification. The constructor chooses its value, and
        /// ReadXmlAssemblies loads the file it names.
        /// </summary>
        public string AssemblyDefinitionFile
        {
            get { return assemblyDefinitionFile; }
            set { assemblyDefinitionFile = value; }
        }

        /// <summary>
        /// Assembly names for each role, or Resources.keinQuerschnitt, the placeholder entry that
        /// GetAssemblies puts first in ListAssemblies. The constructor, IsAssemblyExists and
        /// ReadXmlAssemblies can each replace the chosen names.
        /// </summary>
        public string NameInselRechts
        {
            get { return _NameInselRechts; }
            set { _NameInselRechts = value; OnPropertyChanged(""); }
        }
        public string NameInselLinks
        {
            get { return _NameInselLinks; }
            set { _NameInselLinks = value; OnPropertyChanged(""); }
        }
        public string NameStraßenrandRechts
        {
            get { return _NameStraßenrandRechts; }
            set { _NameStraßenrandRechts = value; OnPropertyChanged(""); }
        }
        public string NameUebergangLinks
        {
            get { return _NameUebergangLinks; }
            set { _NameUebergangLinks = value; OnPropertyChanged(""); }
        }
        public string NameUebergangRechts
        {
            get { return _NameUebergangRechts; }
            set { _NameUebergangRechts = value; OnPropertyChanged(""); }
        }
        public string NameStraßeLinks
        {
            get { return _NameStraßeLinks; }
            set { _NameStraßeLinks = value; OnPropertyChanged(""); }
        }
        public string NameFahrbahnRechts
        {
            get { return _NameFahrbahnRechts; }
            set { _NameFahrbahnRechts = value; OnPropertyChanged(""); }
        }
        public string NameFahrbahnLinks
        {
            get { return _NameFahrbahnLinks; }
            set { _NameFahrbahnLinks = value; OnPropertyChanged(""); }
        }
        public string NameStraßeRechts
        {
            get { return _NameStraßeRechts; }
            set { _NameStraßeRechts = value; OnPropertyChanged(""); }
        }
        public string NameStraßenrandLinks
        {
            get { return _NameStraßenrandLinks; }
            set { _NameStraßenrandLinks = value; OnPropertyChanged(""); }
        }
        /// <summary>
        /// Curb flags, saved to settings and to the "IS Curb" attributes.
        /// </summary>
        public bool ISBordsteinabgesenkt
        {
            get => _iSBordsteinabgesenkt;
            set { _iSBordsteinabgesenkt = value; OnPropertyChanged(""); }
        }
        public bool ISBordsteinabgesenkt_Strasse
        {
            get => _iSBordsteinabgesenkt_Strasse;
            set { _iSBordsteinabgesenkt_Strasse = value; OnPropertyChanged(""); }
        }
        public bool ISBordsteinUebergang
        {
            get => _iSBordsteinUebergang;
            set { _iSBordsteinUebergang = value; OnPropertyChanged(""); }
        }
        public bool ISBordsteinInsel
        {
            get => _iSBordsteinInsel;
            set { _iSBordsteinInsel = value; OnPropertyChanged(""); }
        }
        public string NameBordsteinabgesenkt_rechts
        {
            get { return _NameBordsteinabgesenkt_rechts; }
            set { _NameBordsteinabgesenkt_rechts = value; OnPropertyChanged(""); }
        }

        public string NameBordsteinabgesenkt_links
        {
            get { return _NameBordsteinabgesenkt_links; }
            set { _NameBordsteinabgesenkt_links = value; OnPropertyChanged(""); }
        }
        public string NameBordsteinabgesenkt_Strasse_rechts
        {
            get { return _NameBordsteinabgesenkt_Strasse_rechts; }
            set { _NameBordsteinabgesenkt_Strasse_rechts = value; OnPropertyChanged(""); }
        }
        public string NameBordsteinabgesenkt_Strasse_links
        {
            get { return _NameBordsteinabgesenkt_Strasse_links; }
            set { _NameBordsteinabgesenkt_Strasse_links = value; OnPropertyChanged(""); }
        }
        public string NameBordsteinUebergang
        {
            get { return _NameBordsteinUebergang; }
            set { _NameBordsteinUebergang = value; OnPropertyChanged(""); }
        }
        public string NameBordsteinInsel
        {
            get { return _NameBordsteinInsel; }
            set { _NameBordsteinInsel = value; OnPropertyChanged(""); }
        }
        /// <summary>
        /// Style and layer names chosen from the lists that SearchStylesLayerSurface builds. The
        /// constructor sets them to null first, so that search can take the first entry it finds.
        /// </summary>
        public string AlignmentStyle
        {
            get => _AlignmentStyle;
            set { if (value != _AlignmentStyle) { _AlignmentStyle = value; OnPropertyChanged(""); } }
        }
        public string AlignmentLayer
        {
            get => _AlignmentLayer;
            set { if (value != _AlignmentLayer) { _AlignmentLayer = value; OnPropertyChanged(""); } }
        }
        public string Layer_Kenner
        {
            get => _Layer_Kenner;
            set { if (value != _Layer_Kenner) { _Layer_Kenner = value; OnPropertyChanged(""); } }
        }

        public string AlignmentLabelStyle
        {
            get => _AlignmentLabelStyle;
            set { if (value != _AlignmentLabelStyle) { _AlignmentLabelStyle = value; OnPropertyChanged(""); } }
        }
        public string ProfileLayer
        {
            get => _ProfileLayer;
            set { if (value != _ProfileLayer) { _ProfileLayer = value; OnPropertyChanged(""); } }
        }
        public string ProfileStyle
        {
            get => _ProfileStyle;
            set { if (value != _ProfileStyle) { _ProfileStyle = value; OnPropertyChanged(""); } }
        }
        public string ProfileLabelStyle
        {
            get => _ProfileLabelStyle;
            set { if (value != _ProfileLabelStyle) { _ProfileLabelStyle = value; OnPropertyChanged(""); } }
        }

        /// <summary>
        /// Plain id storage without notification.
        /// </summary>
        public Autodesk.AutoCAD.DatabaseServices.ObjectId AlignmentStyleId { get; set; }

        public Autodesk.AutoCAD.DatabaseServices.ObjectId AlignmentLayerId { get; set; }
        public Autodesk.AutoCAD.DatabaseServices.ObjectId AlignmentLabelStyleId { get; set; }
        
        public Autodesk.AutoCAD.DatabaseServices.ObjectId ProfileStyleId { get; set; }
        public Autodesk.AutoCAD.DatabaseServices.ObjectId ProfileLabelStyleId { get; set; }

        public Autodesk.AutoCAD.DatabaseServices.ObjectId ProfileLayerId { get; set; }

        /// <summary>
        /// Filled by SearchStylesLayerSurface. The four style lists are sorted after filling;
        /// ListLayer is whatever GetAllLayer returns.
        /// </summary>
        public List<string> ListAlignmentLabelStyles { get; set; }
        public List<string> ListAlignmentStyles { get; set; }
        public List<string> ListProfileLabelStyles { get; set; }
        public List<string> ListProfileStyles { get; set; }
        public List<string> ListLayer { get; set; }
        #endregion
        
        /// <summary>
        /// Sorted drawing assembly names after the placeholder, as built by GetAssemblies.
        /// ReadXmlAssemblies appends names from the XML file that are not yet listed.
        /// </summary>
        public ObservableCollection<string> ListAssemblies
        {
            get { return _ListAssemblies; }
            set { if (value != _ListAssemblies) { _ListAssemblies = value; OnPropertyChanged(""); } }
        }

        public BitmapImage ImgTyp
        {
            get => _ImgTyp;
            set { if (value != _ImgTyp) { _ImgTyp = value; OnPropertyChanged("ImgTyp"); } }
        }
        public BitmapImage ImgAuf
        {
            get => _ImgAuf;
            set { if (value != _ImgAuf) { _ImgAuf = value; OnPropertyChanged("ImgAuf"); } }
        }
        public BitmapImage ImgQuer
        {
            get => _ImgQuer;
            set { if (value != _ImgQuer) { _ImgQuer = value; OnPropertyChanged("ImgQuer"); } }
        }
        public BitmapImage ImgMass
        {
            get => _ImgMass;
            set { if (value != _ImgMass) { _ImgMass = value; OnPropertyChanged("ImgMass"); } }
        }
        public BitmapImage ImgEnde
        {
            get => _ImgEnde;
            set { if (value != _ImgEnde) { _ImgEnde = value; OnPropertyChanged("ImgEnde"); } }
        }

        /// <summary>
        /// No object-level error is reported; all validation happens per property in the indexer.
        /// </summary>
        public string Error { get { return string.Empty; } }
        /// <summary>
        /// Validation is asked per bound property name, and a null result means valid. Both related
        /// fields carry the same rule, so the message appears beside whichever one the user edits:
        /// with a straight layout, the crossing width must be smaller than the straight length.
        /// Example: Querungsbreite 4.0 with InsellaengeGerade 4.0 fails, while 3.9 passes. Setters
        /// raise "", so both fields are rechecked after any change. With an oval layout neither
        /// field is checked.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string err = null;
                switch (columnName)
                {
                    case "Querungsbreite":
                        if (Gerade)
                        {
                            if (Querungsbreite >= InsellaengeGerade)
                            {
                                err = Resources.Querungsbreitekleiner;
                            }
                        }
                        break;
                    case "InsellaengeGerade":
                        if (Gerade)
                        {
                            if (Querungsbreite >= InsellaengeGerade)
                            {
                                err = Resources.Querungsbreitekleiner;
                            }
                        }
                        break;
                }
                return err;
            }
        }


        /// <summary>
        /// Chains to the one-argument constructor, so all loading finishes before the command
        /// reference is stored.
        /// </summary>
        public SettingsData(CreateCentralIsland createcentralisland, Autodesk.AutoCAD.DatabaseServices.ObjectId blockrefid)
            :
            this(blockrefid)
        {
            _createcentralisland = createcentralisland;
        }
        /// <summary>
        /// Loading runs in a fixed order: block attributes into settings, then empty lists, styles
        /// and layers, the alignment with its profiles and corridors, stations, flags, dimensions,
        /// assembly names and finally pictures. Steps that trigger setters need the lists created
        /// first.
        /// </summary>
        public SettingsData(Autodesk.AutoCAD.DatabaseServices.ObjectId blockrefid)
        {
            // Fields are set directly because the ActStation setter calls GetCorridor, which needs
            // ListCorridorName, and that list is not yet created.
            _ActStation = (Station)1000.0;
            _UebergangPickStation = (Station)1000.0;
            // A non-null block reference first overwrites the in-memory settings with its
            // attribute values, so every later read of Settings.Default below loads the block's
            // values. This constructor does not call Save.
            if (!blockrefid.Equals(Autodesk.AutoCAD.DatabaseServices.ObjectId.Null)) { GetDataFromAttributes(blockrefid); }
            // These collections must exist before the setters that fill them run. The Alignment
            // setter rebuilds ListProfiles and ListProfilesId, and station and profile changes
            // rebuild ListCorridorName.
            ListAlignmentStyles = new List<string>();
            ListAlignmentLabelStyles = new List<string>();
            ListProfileLabelStyles = new List<string>();
            ListProfileStyles = new List<string>();
            ListAssemblies = new ObservableCollection<string>();
            ListProfiles = new ObservableCollection<string>();
            ListProfilesId = new List<Autodesk.AutoCAD.DatabaseServices.ObjectId>();
            ListCorridorName = new ObservableCollection<string>();

            Liste_Versetzt = new List<string>();
            Liste_Versetzt.Add(Resources.geradlinigbeidseitig);
            Liste_Versetzt.Add(Resources.ovalbeidseitig);
            Liste_Versetzt.Add(Resources.ovallinks);
            Liste_Versetzt.Add(Resources.ovalrechts);

            // Starting from null lets SearchStylesLayerSurface take the first style it finds as
            // the default before it looks for the stored name.
            AlignmentStyle = null;
            AlignmentLabelStyle = null;
            AlignmentLayer = null;
            Layer_Kenner = null;
            ProfileStyle = null;
            ProfileLabelStyle = null;
            ProfileLayer = null;
            // Interim visibility for the straight layout. InselTyp and the block further down set
            // the final values.
            Visiblegerade = "Visible";
            VisibleOval = "Collapsed";
            
            // The drawing's assembly names are needed before the assembly-name checks near the end
            // of the constructor.
            ListAssemblies = GetAssemblies();
            // Pictures are looked up in the Resources folder one level above the install
            // directory.
            Picture = CentralIslandCommands.InstallDir + @"\..\Resources\";
            AssembliesPath = Settings.Default.AssembliesPath;
            // A stored path that is not an existing folder falls back to the install's Assemblies
            // folder.
            if (!System.IO.Directory.Exists(Settings.Default.AssembliesPath)) { AssembliesPath = CentralIslandCommands.InstallDir + @"\..\Assemblies\"; }
            AssemblyDefinitionFile = Settings.Default.AssemblyDefinitionFile;
            // A null path falls back to the default definition file, and the next check also
            // replaces an empty path or one naming no existing file. Example: a stored path to a
            // deleted file ends as InstallDir + "\..\Assemblies\" + Resources.AssemblyFileName.
            if (AssemblyDefinitionFile == null) { AssemblyDefinitionFile = CentralIslandCommands.InstallDir + @"\..\Assemblies\" + Resources.AssemblyFileName; }
            if (AssemblyDefinitionFile.Length <= 0 || !System.IO.File.Exists(AssemblyDefinitionFile)) { AssemblyDefinitionFile = CentralIslandCommands.InstallDir + @"\..\Assemblies\" + Resources.AssemblyFileName; }
            // Fills the style and layer lists and picks the stored or first entries before
            // anything else reads them.
            SearchStylesLayerSurface();
            // The stored corridor is set before the alignment. GetCorridor, run from the alignment
            // and station setters, then keeps it if it covers the station.
            CorridorName =Settings.Default.CorridorName;
            // The stored name drives SetAlignmentData. It picks the alignment with that name, or
            // the first alignment when the name is empty, and loads its profiles and corridors.
            AlignmentName = Settings.Default.AlignmentName;
            SetAlignmentData();
            // Goes through the ActStation setter, so the corridor list is rebuilt for the stored
            // station.
            ActStationAsDouble = Settings.Default.ActStationAsDouble;
            PickedOffset = (Distance)Settings.Default.PickedOffset;
            // Stored crossing station. IsCentrally further down overwrites it with the main
            // station when that flag is stored as true.
            UebergangPickAsDouble = Settings.Default.UebergangPickStation;
            IsStreetBoundLeft = Settings.Default.IsStreetBoundLeft;
            IsStreetBoundRight = Settings.Default.IsStreetBoundRight;
            IsBreakBoundLeft = Settings.Default.IsBreakBoundLeft;
            IsBreakBoundRight = Settings.Default.IsBreakBoundRight;
            ISBordsteinabgesenkt_Strasse = Settings.Default.IsBordsteinabgesenkt_Strasse;
            ISBordsteinabgesenkt = Settings.Default.IsBordsteinabgesenkt;
            ISBordsteinUebergang = Settings.Default.IsBordsteinUebergang;
            ISBordsteinInsel = Settings.Default.IsBordsteinInsel;
            Intervalle_Bogen = Settings.Default.Intervalle_Bogen;
            Intervalle_Tangente = Settings.Default.Intervalle_Tangente;
            // The stored number is used as a position in Enum.GetValues, which lists values sorted
            // by their underlying numbers. SettingProperties stores the underlying number, so the
            // two agree when the values run from zero without gaps. A number outside the value
            // count makes Array.GetValue throw.
            AufweitungsTyp = (AufweitungsTyp)Enum.GetValues(typeof(AufweitungsTyp)).GetValue(Settings.Default.AufweitungsTyp);
            // An empty stored type falls back to Resources.geradlinigbeidseitig.
            if (Settings.Default.InselTyp.Length <= 0)
            {
                InselTyp = Resources.geradlinigbeidseitig;
            }
            else { InselTyp = Settings.Default.InselTyp; }
            // Read by position, like AufweitungsTyp above.
            InselEndeForm = (InselendeForm)Enum.GetValues(typeof(InselendeForm)).GetValue(Settings.Default.InselendeForm);
            // The enum setters do nothing when the value equals the field's current one, such as
            // the enum default on a fresh object, and then leave both radio flags false. This
            // block sets the pair explicitly.
            if (AufweitungsTyp.Equals(AufweitungsTyp.BogenBogen))
            {
                AufweitungsTypBogenGeradeBogen = false;
                AufweitungsTypBogenBogen = true;
            }
            else
            {
                AufweitungsTypBogenGeradeBogen = true;
                AufweitungsTypBogenBogen = false;
            }
            // Repeats the InselTyp setter's derivation of widening sides and layout, so the flags
            // are correct even if the setter returned early on an unchanged value.
            IsStreetWidening_links = true;
            IsStreetWidening_rechts = true;
            if (InselTyp == Resources.geradlinigrechts)
            {
                IsStreetWidening_links = false;
            }
            if (InselTyp == Resources.geradliniglinks)
            {
                IsStreetWidening_rechts = false;
            }
            if (InselTyp == Resources.ovalrechts)
            {
                IsStreetWidening_links = false;
            }
            if (InselTyp == Resources.ovallinks)
            {
                IsStreetWidening_rechts = false;
            }
            if (InselTyp == Resources.geradlinigbeidseitig || InselTyp == Resources.geradliniglinks || InselTyp == Resources.geradlinigrechts)
            {
                Visiblegerade = "Visible"; VisibleOval = "Collapsed"; Gerade = true; Oval = false;
            }
            else
            {
                Visiblegerade = "Collapsed"; VisibleOval = "Visible"; Gerade = false; Oval = true;
            }
            // Sets the island-end radio pair explicitly, for the same reason as the flare pair
            // above.
            if (InselEndeForm.Equals(InselendeForm.Bogen))
            {
                InselendeFormBogenGeradeBogen = false; InselendeFormBogen = true;
            }
            else
            {
                InselendeFormBogenGeradeBogen = true; InselendeFormBogen = false;
            }
            // The widening flag overrides the per-side flags just derived from the island type.
            // The block below sets the same visibility and side flags as the setter.
            IsStreetWidening = Settings.Default.IsStreetWidening;
            if (IsStreetWidening)
            {
                VisibleStreetWidening = "Visible"; IsStreetWidening_links = true; IsStreetWidening_rechts = true;
            }
            else
            {
                VisibleStreetWidening = "Collapsed"; IsStreetWidening_links = false; IsStreetWidening_rechts = false;
            }
            Aufweitungsradius = Settings.Default.Aufweitungsradius;
            IsTelnerioProfil = Settings.Default.IsTelnerioProfil;
            // Set after the stations, so when stored as true it replaces the crossing station just
            // loaded with the main station.
            IsCentrally = Settings.Default.IsCentrally;
            // Set to true on every load, whatever the stored or attribute value.
            IsSlopeFromStreet = true;
            // Both flags are assigned because the No setter does not update its partner, and
            // IsWidthFromStreet's setter updates it only when its own value changes.
            IsWidthFromStreet = Settings.Default.IsWidthFromStreet;
            IsWidthFromStreetNo = !Settings.Default.IsWidthFromStreet;
            InselName = "";
            SlopeLeft = Settings.Default.SlopeLeft;
            SlopeRight = Settings.Default.SlopeRight;
            StrassenbreiteLinks = Settings.Default.StrassenbreiteLinks;
            StrassenbreiteRechts = Settings.Default.StrassenbreiteRechts;
            // Inselbreite runs before InsellaengeGerade, so Insellaenge first equals the width
            // plus the old straight length and is then recomputed. Example: width 2.5 and straight
            // length 10.0 end with Insellaenge 12.5.
            Inselbreite = Settings.Default.Inselbreite;
            Inselhoehe = Settings.Default.Inselhoehe;
            InsellaengeGerade = Settings.Default.InsellaengeGerade;
            BreiteRandElementInsel = Settings.Default.BreiteRandElementInsel;
            BreiteUebergangsbegrenzung = Settings.Default.BreiteUebergangsbegrenzung;
            BreiteBordsteinabgesenkt = Settings.Default.BreiteBordsteinabgesenkt;
            GesamtLaengeInsel = Settings.Default.GesamtLaengeInsel;
            LaengeGeradestrasse = Settings.Default.LaengeGeradestrasse;
            Querungsbreite = Settings.Default.Querungsbreite;
            // Loaded after the break-boundary flags, so a stored false clears them.
            IsUeberweg = Settings.Default.IsUeberweg;
            Abrundungsradius = Settings.Default.Abrundungsradius;
            HoehenversatzUeberweg = Settings.Default.HoehenversatzUeberweg;
            // Each stored assembly name is kept only if it is non-empty and present in
            // ListAssemblies; otherwise the placeholder is chosen. Example: a stored name for an
            // assembly no longer in the drawing is replaced by Resources.keinQuerschnitt. The same
            // check follows for every role below.
            NameInselRechts = Settings.Default.AssemblyInselRechts;
            if (NameInselRechts.Length <= 0 || !ListAssemblies.Contains(NameInselRechts)) { NameInselRechts = Resources.keinQuerschnitt; }
            NameInselLinks = Settings.Default.AssemblyInselLinks;
            if (NameInselLinks.Length <= 0 || !ListAssemblies.Contains(NameInselLinks)) { NameInselLinks = Resources.keinQuerschnitt; }
            NameUebergangLinks = Settings.Default.AssemblyÜbergangLinks;
            if (NameUebergangLinks.Length <= 0 || !ListAssemblies.Contains(NameUebergangLinks)) { NameUebergangLinks = Resources.keinQuerschnitt; }
            NameUebergangRechts = Settings.Default.AssemblyÜbergangRechts;
            if (NameUebergangRechts.Length <= 0 || !ListAssemblies.Contains(NameUebergangRechts)) { NameUebergangRechts = Resources.keinQuerschnitt; }
            NameFahrbahnLinks = Settings.Default.AssemblyFahrbahnLinks;
            if (NameFahrbahnLinks.Length <= 0 || !ListAssemblies.Contains(NameFahrbahnLinks)) { NameFahrbahnLinks = Resources.keinQuerschnitt; }
            NameFahrbahnRechts = Settings.Default.AssemblyFahrbahnRechts;
            if (NameFahrbahnRechts.Length <= 0 || !ListAssemblies.Contains(NameFahrbahnRechts)) { NameFahrbahnRechts = Resources.keinQuerschnitt; }
            NameStraßeLinks = Settings.Default.AssemblyStraßeLinks;
            if (NameStraßeLinks.Length <= 0 || !ListAssemblies.Contains(NameStraßeLinks)) { NameStraßeLinks = Resources.keinQuerschnitt; }
            NameStraßeRechts = Settings.Default.AssemblyStraßeRechts;
            if (NameStraßeRechts.Length <= 0 || !ListAssemblies.Contains(NameStraßeRechts)) { NameStraßeRechts = Resources.keinQuerschnitt; }
            NameStraßenrandRechts = Settings.Default.AssemblyStraßenrandRechts;
            if (NameStraßenrandRechts.Length <= 0 || !ListAssemblies.Contains(NameStraßenrandRechts)) { NameStraßenrandRechts = Resources.keinQuerschnitt; }
            NameStraßenrandLinks = Settings.Default.AssemblyStraßenrandLinks;
            if (NameStraßenrandLinks.Length <= 0 || !ListAssemblies.Contains(NameStraßenrandLinks)) { NameStraßenrandLinks = Resources.keinQuerschnitt; }
            NameBordsteinabgesenkt_rechts = Settings.Default.AssemblyBordsteinabgesenkt_rechts;
            if (NameBordsteinabgesenkt_rechts.Length <= 0 || !ListAssemblies.Contains(NameBordsteinabgesenkt_rechts)) { NameBordsteinabgesenkt_rechts = Resources.keinQuerschnitt; }
            NameBordsteinabgesenkt_links = Settings.Default.AssemblyBordsteinabgesenkt_links;
            if (NameBordsteinabgesenkt_links.Length <= 0 || !ListAssemblies.Contains(NameBordsteinabgesenkt_links)) { NameBordsteinabgesenkt_links = Resources.keinQuerschnitt; }
            NameBordsteinabgesenkt_Strasse_rechts = Settings.Default.AssemblyBordsteinabgesenkt_Strasse_rechts;
            if (NameBordsteinabgesenkt_Strasse_rechts.Length <= 0 || !ListAssemblies.Contains(NameBordsteinabgesenkt_Strasse_rechts)) { NameBordsteinabgesenkt_Strasse_rechts = Resources.keinQuerschnitt; }
            NameBordsteinabgesenkt_Strasse_links = Settings.Default.AssemblyBordsteinabgesenkt_Strasse_links;
            if (NameBordsteinabgesenkt_Strasse_links.Length <= 0 || !ListAssemblies.Contains(NameBordsteinabgesenkt_Strasse_links)) { NameBordsteinabgesenkt_Strasse_links = Resources.keinQuerschnitt; }
            NameBordsteinUebergang = Settings.Default.AssemblyBordsteinUebergang;
            if (NameBordsteinUebergang.Length <= 0 || !ListAssemblies.Contains(NameBordsteinUebergang)) { NameBordsteinUebergang = Resources.keinQuerschnitt; }
            NameBordsteinInsel = Settings.Default.AssemblyBordsteinInsel;
            if (NameBordsteinInsel.Length <= 0 || !ListAssemblies.Contains(NameBordsteinInsel)) { NameBordsteinInsel = Resources.keinQuerschnitt; }
            // Loads the initial previews. The cross-section and dimension pictures start at entry
            // 1 of their tables.
            GetIMGTyp(InselTyp);
            GetIMGEnde();
            GetIMGAuf();
            GetIMGRegelquerschnitte(1);
            GetIMGMass(1);
        }

        public void GetDataFromAttributes(Autodesk.AutoCAD.DatabaseServices.ObjectId blockRefid)
        {
            Autodesk.AutoCAD.DatabaseServices.Transaction ts = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            try
            {
                // A direct cast, so an id that opens as something other than a block reference
                // throws InvalidCastException here.
                Autodesk.AutoCAD.DatabaseServices.BlockReference blockRef = (Autodesk.AutoCAD.DatabaseServices.BlockReference)ts.GetObject(blockRefid, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                if (blockRef != null)
                {
                    foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in blockRef.AttributeCollection)
                    {
                        Autodesk.AutoCAD.DatabaseServices.AttributeReference atrRef = (Autodesk.AutoCAD.DatabaseServices.AttributeReference)ts.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                        switch (atrRef.Tag)
                        {
                            // The tag carries a trailing space, matching what SetAttributes
                            // writes.
                            case "Intervals_tangent ":
                                Settings.Default.Intervalle_Tangente = ToDouble(atrRef.TextString);
                                break;
                            case "Intervals_arc ":
                                Settings.Default.Intervalle_Bogen = ToDouble(atrRef.TextString);
                                break;
                            case "Act Station As Double":
                                Settings.Default.ActStationAsDouble = ToDouble(atrRef.TextString);
                                break;
                            case "Is StreetBound Left":
                                Settings.Default.IsStreetBoundLeft = true;
                                if (atrRef.TextString.ToUpper().Contains("FALSE")) { Settings.Default.IsStreetBoundLeft = false; }
                                break;
                            case "Is StreetBound Right":
                                Settings.Default.IsStreetBoundRight = true;
                                if (atrRef.TextString.ToUpper().Contains("FALSE")) { Settings.Default.IsStreetBoundRight = false; }
                                break;
                            case "Is BreakBound Left":
                                Settings.Default.IsBreakBoundLeft = true;
                                if (atrRef.TextString.ToUpper().Contains("FALSE")) { Settings.Default.IsBreakBoundLeft = false; }
                                break;
                            case "Is BreakBound Right":
                                Settings.Default.IsBreakBoundRight = true;
                                if (atrRef.TextString.ToUpper().Contains("FALSE")) { Settings.Default.IsBreakBoundRight = false; }
                                break;
                            case "Is StreetWidening":
                                Settings.Default.IsStreetWidening = true;
                                if (atrRef.TextString.ToUpper().Contains("FALSE")) { Settings.Default.IsStreetWidening = false; }
                                break;
                            // SetAttributes writes the enum member name. Exact text "BogenBogen"
                            // stores 0 and any other text stores 1, and the constructor reads the
                            // number as a position in the enum's value list.
                            case "Flare type":
                                if (atrRef.TextString.Equals("BogenBogen"))
                                {
                                    Settings.Default.AufweitungsTyp = 0;
                                }
                                else
                                {
                                    Settings.Default.AufweitungsTyp = 1;
                                }
                                break;
                            // The tag includes a trailing space. The text is stored unchanged and
                            // becomes the island type in the constructor.
                            case "Island type ":
                                Settings.Default.InselTyp = atrRef.TextString;
                                break;
                            // "Bogen" stores 0 and any other text stores 1, read back by position
                            // like the flare type.
                            case "Is land endshape":
                                if (atrRef.TextString.Equals("Bogen"))
                                {
                                    Settings.Default.InselendeForm = 0;
                                }
                                else
                                {
                                    Settings.Default.InselendeForm = 1;
                                }
                                break;
                            case "Is roof profiles":
                                Settings.Default.IsTelnerioProfil = true;
                                if (atrRef.TextString.ToUpper().Contains("FALSE")) { Settings.Default.IsTelnerioProfil = false; }
                                break;
                            case "Is Centrally":
                                Settings.Default.IsCentrally = true;
                                if (atrRef.TextString.ToUpper().Contains("FALSE")) { Settings.Default.IsCentrally = false; }
                                break;
                            case "Is Slope From Street":
                                Settings.Default.IsSlopeFromStreet = true;
                                if (atrRef.TextString.ToUpper().Contains("FALSE")) { Settings.Default.IsSlopeFromStreet = false; }
                                break;
                            case "Is Width From Street":
                                Settings.Default.IsWidthFromStreet = true;
                                if (atrRef.TextString.ToUpper().Contains("FALSE")) { Settings.Default.IsWidthFromStreet = false; }
                                break;
                            case "AlignmentStyle":
                                Settings.Default.AlignmentStyle = atrRef.TextString;
                                break;
                            case "AlignmentLabelStyle":
                                Settings.Default.AlignmentLabelStyle = atrRef.TextString;
                                break;
                            case "AlignmentLayer":
                                Settings.Default.AlignmentLayer = atrRef.TextString;
                                break;
                            // These two tags go to the plural settings keys ProfileLabelStyles and
                            // ProfileStyles, which SearchStylesLayerSurface compares against.
                            case "ProfileLabelStyle":
                                Settings.Default.ProfileLabelStyles = atrRef.TextString;
                                break;
                            case "ProfileStyle":
                                Settings.Default.ProfileStyles = atrRef.TextString;
                                break;
                            case "ProfileLayer":
                                Settings.Default.ProfileLayer = atrRef.TextString;
                                break;
                            case "Slope Left":
                                Settings.Default.SlopeLeft = ToDouble(atrRef.TextString);
                                break;
                            case "Slope Right":
                                Settings.Default.SlopeRight = ToDouble(atrRef.TextString);
                                break;
                            case "Street width left":
                                Settings.Default.StrassenbreiteLinks = ToDouble(atrRef.TextString);
                                break;
                            case "Street width right":
                                Settings.Default.StrassenbreiteRechts = ToDouble(atrRef.TextString);
                                break;
                            case "Island width":
                                Settings.Default.Inselbreite = ToDouble(atrRef.TextString);
                                break;
                            case "Island height":
                                Settings.Default.Inselhoehe = ToDouble(atrRef.TextString);
                                break;
                            case "Island LengthStraight":
                                Settings.Default.InsellaengeGerade = ToDouble(atrRef.TextString);
                                break;
                            case "TotalLength Island":
                                Settings.Default.GesamtLaengeInsel = ToDouble(atrRef.TextString);
                                break;
                            case "LengthStraight Street":
                                Settings.Default.LaengeGeradestrasse = ToDouble(atrRef.TextString);
                                break;
                            case "Querungsbreite":
                                Settings.Default.Querungsbreite = ToDouble(atrRef.TextString);
                                break;
                            case "Height offset crossing ":
                                Settings.Default.HoehenversatzUeberweg = ToDouble(atrRef.TextString);
                                break;
                            case "Fillet radius":
                                Settings.Default.Abrundungsradius = ToDouble(atrRef.TextString);
                                break;
                            case "Flare radius":
                                Settings.Default.Aufweitungsradius = ToDouble(atrRef.TextString);
                                break;
                            case "Is crossing":
                                Settings.Default.IsUeberweg = true;
                                if (atrRef.TextString.ToUpper().Contains("FALSE")) { Settings.Default.IsUeberweg = false; }
                                break;
                            case "Wide crossing limitation":
                                Settings.Default.BreiteUebergangsbegrenzung = ToDouble(atrRef.TextString);
                                break;
                            case "Length Island":
                                Settings.Default.Insellaenge = ToDouble(atrRef.TextString);
                                break;
                            case "Width BorderElement Island ":
                                Settings.Default.BreiteRandElementInsel = ToDouble(atrRef.TextString);
                                break;
                            case "Width curb lowered ":
                                Settings.Default.BreiteBordsteinabgesenkt = ToDouble(atrRef.TextString);
                                break;
                            // The corridor name is kept only if GetCorridor later lists it at the
                            // loaded station.
                            case "CorridorName":
                                Settings.Default.CorridorName = atrRef.TextString;
                                break;
                            case "Name island right":
                                Settings.Default.AssemblyInselRechts = atrRef.TextString;
                                break;
                            case "Name crossing right":
                                Settings.Default.AssemblyÜbergangRechts = atrRef.TextString;
                                break;
                            case "Name island left":
                                Settings.Default.AssemblyInselLinks = atrRef.TextString;
                                break;
                            case "Name crossing left":
                                Settings.Default.AssemblyÜbergangLinks = atrRef.TextString;
                                break;
                            case "Name street left":
                                Settings.Default.AssemblyStraßeLinks = atrRef.TextString;
                                break;
                            case "Name street right":
                                Settings.Default.AssemblyStraßeRechts = atrRef.TextString;
                                break;
                            case "Name roadway left":
                                Settings.Default.AssemblyFahrbahnLinks = atrRef.TextString;
                                break;
                            case "Name roadway right":
                                Settings.Default.AssemblyFahrbahnRechts = atrRef.TextString;
                                break;
                            case "Name streetbound right":
                                Settings.Default.AssemblyStraßenrandRechts = atrRef.TextString;
                                break;
                            case "Name streetbound left":
                                Settings.Default.AssemblyStraßenrandLinks = atrRef.TextString;
                                break;
                            case "Name Curb lowered right":
                                Settings.Default.AssemblyBordsteinabgesenkt_rechts = atrRef.TextString;
                                break;
                            case "Name Curb lowered left":
                                Settings.Default.AssemblyBordsteinabgesenkt_links = atrRef.TextString;
                                break;
                            // This tag text must match, character for character, the one
                            // SetAttributes writes for NameBordsteinabgesenkt_Strasse_rechts.
                            case "Name Curbstreet lowered rightrechts":
                                Settings.Default.AssemblyBordsteinabgesenkt_Strasse_rechts = atrRef.TextString;
                                break;
                            case "Name Curbstreet lowered left":
                                Settings.Default.AssemblyBordsteinabgesenkt_Strasse_links = atrRef.TextString;
                                break;
                            // Must match the tag SetAttributes writes for NameBordsteinUebergang.
                            case "Name curb crossingUebergang":
                                Settings.Default.AssemblyBordsteinUebergang = atrRef.TextString;
                                break;
                            case "Name curb island":
                                Settings.Default.AssemblyBordsteinInsel = atrRef.TextString;
                                break;
                            case "IS Curb lowered ":
                                Settings.Default.IsBordsteinabgesenkt = true;
                                if (atrRef.TextString.ToUpper().Contains("FALSE")) { Settings.Default.IsBordsteinabgesenkt = false; }
                                break;
                            case "IS Curb lowered Street":
                                Settings.Default.IsBordsteinabgesenkt_Strasse = true;
                                if (atrRef.TextString.ToUpper().Contains("FALSE")) { Settings.Default.IsBordsteinabgesenkt_Strasse = false; }
                                break;
                            case "IS Curb lowered Crossing":
                                Settings.Default.IsBordsteinUebergang = true;
                                if (atrRef.TextString.ToUpper().Contains("FALSE")) { Settings.Default.IsBordsteinUebergang = false; }
                                break;
                            case "IS Curb island":
                                Settings.Default.IsBordsteinInsel = true;
                                if (atrRef.TextString.ToUpper().Contains("FALSE")) { Settings.Default.IsBordsteinInsel = false; }
                                break;
                            case "AlignmentName":
                                Settings.Default.AlignmentName = atrRef.TextString;
                                break;
                            case "ProfileName":
                                Settings.Default.ProfileName = atrRef.TextString;
                                break;
                            case "AssemblyDefinitionFile":
                                Settings.Default.AssemblyDefinitionFile = atrRef.TextString;
                                break;
                            case "AssembliesPath":
                                Settings.Default.AssembliesPath = atrRef.TextString;
                                break;
                            case "PickedOffset":
                                Settings.Default.PickedOffset = ToDouble(atrRef.TextString);
                                break;
                            case "Crossing PickStation":
                                Settings.Default.UebergangPickStation = ToDouble(atrRef.TextString);
                                break;
                        }
                    }
                }
                ts.Commit();
            }
            finally { ts.Dispose(); }
        }

        /// <summary>
        /// Picks the picture by island type: the straight picture by default, and the oval ones for
        /// the three oval resource values. Any exception while building the image is swallowed, and
        /// ImgTyp keeps its previous picture.
        /// </summary>
        public void GetIMGTyp(string typ)
        {
            string filename = Picture + "Mittelinsel_gerade.png";
            if (typ.Equals(Resources.ovalbeidseitig)) { filename = Picture + "Mittelinsel_oval.png"; }
            if (typ.Equals(Resources.ovallinks)) { filename = Picture + "Mittelinsel_oval_links.png"; }
            if (typ.Equals(Resources.ovalrechts)) { filename = Picture + "Mittelinsel_oval_rechts.png"; }
            try { ImgTyp = new BitmapImage(new Uri(filename)); } catch { }
        }

        /// <summary>
        /// Builds the island-end preview into ImgEnde. An exception while loading is swallowed, and
        /// the old picture stays.
        /// </summary>
        public void GetIMGEnde()
        {
            string filename = Picture + "Mittelinsel_Aufweitung_Inselende_BogenGeradeBogen.png";
            if (!InselendeFormBogenGeradeBogen) { filename = Picture + "Mittelinsel_Aufweitung_Inselende_BogenGeradeBogen.png"; }
            try { ImgEnde = new BitmapImage(new Uri(filename)); } catch { }
        }

        /// <summary>
        /// Builds the flare preview into ImgAuf from the flare flags. Exceptions are swallowed, as
        /// for the other pictures.
        /// </summary>
        public void GetIMGAuf()
        {
            string filename = Picture + "Mittelinsel_Aufweitung_BogenBogen.png";
            if (!AufweitungsTypBogenGeradeBogen) { filename = Picture + "Mittelinsel_Aufweitung_BogenGeradeBogen.png"; }
            try { ImgAuf = new BitmapImage(new Uri(filename)); } catch { }
        }

        /// <summary>
        /// Maps a cross-section entry from 1 to 16 to its picture. Any other number leaves an empty
        /// string, for which the Uri constructor throws; the catch swallows that, so ImgQuer keeps
        /// its previous picture. Example: 7 gives Picture + "Uebergang_links.png".
        /// </summary>
        public void GetIMGRegelquerschnitte(int ityp)
        {
            string filename = Picture;
            switch (ityp)
            {
                case 1:
                    filename = filename + @"Insel_links.png";
                    break;
                case 2:
                    filename = filename + @"Insel_rechts.png";
                    break;
                case 3:
                    filename = filename + @"Fahrbahn_links.png";
                    break;
                case 4:
                    filename = filename + @"Fahrbahn_rechts.png";
                    break;
                case 5:
                    filename = filename + @"Strasse_links.png";
                    break;
                case 6:
                    filename = filename + @"Strasse_rechts.png";
                    break;
                case 7:
                    filename = filename + @"Uebergang_links.png";
                    break;
                case 8:
                    filename = filename + @"Uebergang_rechts.png";
                    break;
                case 9:
                    filename = filename + @"Rand_links.png";
                    break;
                case 10:
                    filename = filename + @"Rand_rechts.png";
                    break;
                case 11:
                    filename = filename + @"Bordstein_Insel.png";
                    break;
                case 12:
                    filename = filename + @"Bordstein_Uebergang.png";
                    break;
                case 13:
                    filename = filename + @"Bordstein_Insel_rechts.png";
                    break;
                case 14:
                    filename = filename + @"Bordstein_Insel_links.png";
                    break;
                case 15:
                    filename = filename + @"Bordstein_rechts.png";
                    break;
                case 16:
                    filename = filename + @"Bordstein_links.png";
                    break;
                default:
                    filename = "";
                    break;
            }
            try { ImgQuer = new BitmapImage(new Uri(filename)); } catch { }
        }

        /// <summary>
        /// Same scheme for dimension pictures, entries 1 to 12. Entries 5 and 9 both show Leer.png,
        /// and other numbers leave ImgMass unchanged.
        /// </summary>
        public void GetIMGMass(int ityp)
        {
            string filename = Picture;
            switch (ityp)
            {
                case 1:
                    filename = filename + @"Mittelinsel_Aufweitung_Gesamtlaenge.png";
                    break;
                case 2:
                    filename = filename + @"Mittelinsel_Aufweitung_Radius.png";
                    break;
                case 3:
                    filename = filename + @"Mittelinsel_Aufweitung_Laenge_Gerade.png";
                    break;
                case 4:
                    filename = filename + @"Mittelinsel_Breite.png";
                    break;
                case 5:
                    filename = filename +  @"Leer.png";
                    break;
                case 6:
                    filename = filename + @"Mittelinsel_Laenge_Gerade.png";
                    break;
                case 7:
                    filename = filename + @"Mittelinsel_Laenge_Insel.png";
                    break;
                case 8:
                    filename = filename + @"Mittelinsel_Querungsbreite.png";
                    break;
                case 9:
                    filename = filename + @"Leer.png";
                    break;
                case 10:
                    filename = filename + @"BreiteBordstein_Insel.PNG.png";
                    break;
                case 11:
                    filename = filename + @"BreiteBordstein_Uebergang.PNG.png";
                    break;
                case 12:
                    filename = filename + @"BreiteBordstein_Rampe.PNG.png";
                    break;
                default:
                    filename = "";
                    break;
            }
            try { ImgMass = new BitmapImage(new Uri(filename)); } catch { }
        }

        /// <summary>
        /// Finds the alignment named by AlignmentName, or the first readable alignment when the
        /// name is empty, and returns whether one was found. Alignment is reset to null first, so
        /// assigning the found id always passes the setter's change check and reloads profiles and
        /// corridors, even when the same alignment was already chosen. If none matches, Alignment
        /// stays null and the method returns false.
        /// </summary>
        public bool SetAlignmentData()
        {
            if (AlignmentName == null || AlignmentName.Length <= 0) AlignmentName = "";
            Alignment = (AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.Civil.DatabaseServices.Alignment>)Autodesk.AutoCAD.DatabaseServices.ObjectId.Null;

            bool aligned = false;
            Autodesk.AutoCAD.DatabaseServices.Transaction ts = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
            try
            {
                // The scan runs in the order the Civil document lists its alignments, which
                // decides the first pick for an empty name.
                Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection alignments = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetAlignmentIds();
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId alignid in alignments)
                {
                    if (ts.GetObject(alignid, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) is Autodesk.Civil.DatabaseServices.Alignment alignment)
                    {
                        // With an empty name the first alignment is taken, and its setter then
                        // replaces AlignmentName with that alignment's real name, so later calls
                        // match by that name.
                        if (AlignmentName.Equals(alignment.Name) || AlignmentName.Length <= 0)
                        {
                            aligned = true;
                            Alignment = (AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.Civil.DatabaseServices.Alignment>)alignid;
                            break;
                        }
                    }
                }
                ts.Commit();
            }
            finally { ts.Dispose(); }
            return aligned;
        }

        /// <summary>
        /// Lists the corridors that have a baseline on the current alignment and profile whose
        /// station range contains the station, inclusive at both ends. An empty result lists and
        /// selects only the "no corridor" entry; otherwise the current or stored corridor is kept
        /// if listed, else the first corridor found is selected.
        /// </summary>
        public void GetCorridor(double station)
        {
            // The shared collection is refilled in place, so bindings to ListCorridorName stay
            // attached.
            ListCorridorName.Clear();
            Autodesk.AutoCAD.DatabaseServices.Transaction ts = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            try
            {
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.CorridorCollection)
                {
                    // Corridors and baseline objects are only read here.
                    if (ts.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) is Autodesk.Civil.DatabaseServices.Corridor corridor)
                    {
                        foreach (var baseline in corridor.Baselines)
                        {
                            Autodesk.Civil.DatabaseServices.Alignment align;
                            Autodesk.Civil.DatabaseServices.Profile profile;
                            // A baseline whose alignment or profile can't be opened is skipped
                            // instead of ending the scan.
                            try
                            {
                                align = ts.GetObject(baseline.AlignmentId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;
                                profile = ts.GetObject(baseline.ProfileId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Profile;
                            }
                            catch { continue; }
                            if (align != null && profile != null)
                            {
                                // Matching is by name, not by object id, against the current
                                // AlignmentName and ProfileName.
                                if (align.Name.Equals(AlignmentName) && profile.Name.Equals(ProfileName))
                                {
                                    // Both ends are inclusive. Example: a baseline from 0.0 to
                                    // 500.0 lists its corridor for station 500.0 but not for
                                    // 500.01.
                                    if (baseline.StartStation <= station && baseline.EndStation >= station) { ListCorridorName.Add(corridor.Name); }
                                }
                            }
                        }
                    }
                }
                // The selection below reads only the list and settings, so the transaction is
                // committed before it.
                ts.Commit();

                if (ListCorridorName.Count <= 0)
                {
                    ListCorridorName.Add(Resources.keinProfilkoerper);
                    CorridorName = Resources.keinProfilkoerper;
                }
                else if (!ListCorridorName.Contains(CorridorName))
                {
                    CorridorName = ListCorridorName.Contains(Settings.Default.CorridorName) ? Settings.Default.CorridorName : ListCorridorName[0];
                }
            }
            finally { ts.Dispose(); }
        }

        /// <summary>
        /// Rebuilds ListProfiles and ListProfilesId in place for one alignment. It skips objects
        /// that are not profiles, and names or ids already listed. An exception inside the profile
        /// loop is swallowed, leaving the lists with whatever was added before it. The Alignment
        /// setter calls this inside its own try, which also swallows failures from here.
        /// </summary>
        public void GetProfile(Autodesk.AutoCAD.DatabaseServices.ObjectId alignid)
        {
            ListProfiles.Clear();
            ListProfilesId.Clear();
            Autodesk.AutoCAD.DatabaseServices.Transaction ts = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            try
            {
                Autodesk.Civil.DatabaseServices.Alignment alignment = ts.GetObject(alignid, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;
                Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection profileIds = alignment.GetProfileIds();
                if (profileIds != null)
                {
                    try
                    {
                        Autodesk.Civil.DatabaseServices.Profile profile; foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in profileIds) { if ((profile = ts.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Profile) != null) { if (!ListProfiles.Contains(profile.Name)) ListProfiles.Add(profile.Name); if (!ListProfilesId.Contains(id)) ListProfilesId.Add(id); } }
                    }
                    catch { }
                }
                ts.Commit();
            }
            finally { ts.Dispose(); }
        }

        /// <summary>
        /// Tests all 16 chosen assembly names with Civil3DFunctions.IsExistAssembly and replaces
        /// each failing name with the placeholder. Every name is tested even after a failure, so
        /// one call resets all failing ones. Returns true only if every test passed.
        /// </summary>
        public bool IsAssemblyExists()
        {
            bool allassexists = true;
            if (!Civil3DFunctions.IsExistAssembly(NameInselLinks))
            {
                allassexists = false;
                NameInselLinks = Resources.keinQuerschnitt;
            }
            if (!Civil3DFunctions.IsExistAssembly(NameUebergangRechts))
            {
                allassexists = false;
                NameUebergangRechts = Resources.keinQuerschnitt;
            }
            if (!Civil3DFunctions.IsExistAssembly(NameInselRechts))
            {
                allassexists = false;
                NameInselRechts = Resources.keinQuerschnitt;
            }
            if (!Civil3DFunctions.IsExistAssembly(NameUebergangLinks))
            {
                allassexists = false;
                NameUebergangLinks = Resources.keinQuerschnitt;
            }
            if (!Civil3DFunctions.IsExistAssembly(NameFahrbahnLinks))
            {
                allassexists = false;
                NameFahrbahnLinks = Resources.keinQuerschnitt;
            }
            if (!Civil3DFunctions.IsExistAssembly(NameFahrbahnRechts))
            {
                allassexists = false;
                NameFahrbahnRechts = Resources.keinQuerschnitt;
            }
            if (!Civil3DFunctions.IsExistAssembly(NameStraßeLinks))
            {
                allassexists = false;
                NameStraßeLinks = Resources.keinQuerschnitt;
            }
            if (!Civil3DFunctions.IsExistAssembly(NameStraßeRechts))
            {
                allassexists = false;
                NameStraßeRechts = Resources.keinQuerschnitt;
            }
            if (!Civil3DFunctions.IsExistAssembly(NameStraßenrandRechts))
            {
                allassexists = false;
                NameStraßenrandRechts = Resources.keinQuerschnitt;
            }
            if (!Civil3DFunctions.IsExistAssembly(NameStraßenrandLinks))
            {
                allassexists = false;
                NameStraßenrandLinks = Resources.keinQuerschnitt;
            }
            if (!Civil3DFunctions.IsExistAssembly(NameBordsteinabgesenkt_rechts))
            {
                allassexists = false;
                NameBordsteinabgesenkt_rechts = Resources.keinQuerschnitt;
            }
            if (!Civil3DFunctions.IsExistAssembly(NameBordsteinabgesenkt_links))
            {
                allassexists = false;
                NameBordsteinabgesenkt_links = Resources.keinQuerschnitt;
            }
            if (!Civil3DFunctions.IsExistAssembly(NameBordsteinabgesenkt_Strasse_rechts))
            {
                allassexists = false;
                NameBordsteinabgesenkt_Strasse_rechts = Resources.keinQuerschnitt;
            }
            if (!Civil3DFunctions.IsExistAssembly(NameBordsteinabgesenkt_Strasse_links))
            {
                allassexists = false;
                NameBordsteinabgesenkt_Strasse_links = Resources.keinQuerschnitt;
            }
            if (!Civil3DFunctions.IsExistAssembly(NameBordsteinUebergang))
            {
                allassexists = false;
                NameBordsteinUebergang = Resources.keinQuerschnitt;
            }
            if (!Civil3DFunctions.IsExistAssembly(NameBordsteinInsel))
            {
                allassexists = false;
                NameBordsteinInsel = Resources.keinQuerschnitt;
            }
            return allassexists;
        }
        /// <summary>
        /// Builds the assembly pick list: distinct names from the drawing, sorted, after the
        /// placeholder entry. Example: names B, A, A give the list placeholder, A, B.
        /// </summary>
        public ObservableCollection<string> GetAssemblies()
        {
            var sd = new List<string>();
            var list = new ObservableCollection<string>();
            Autodesk.AutoCAD.DatabaseServices.Transaction ts = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            try
            {
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.AssemblyCollection)
                {
                    Autodesk.Civil.DatabaseServices.Assembly a = ts.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Assembly;
                    if (sd.IndexOf(a.Name) < 0) sd.Add(a.Name);
                }
                ts.Commit();
            }
            finally { ts.Dispose(); }
            // Sorting happens before the placeholder is added, so the placeholder stays first
            // whatever its text.
            sd.Sort();
            list.Add(Resources.keinQuerschnitt);
            foreach (string s in sd)
            {
                list.Add(s);
            }
            return list;
        }

        /// <summary>
        /// Loads the XML definition file and reads an AssemblyName and an AssemblyPath for each of
        /// 16 assembly roles. All reads happen before any property changes, so a failure restores
        /// the cursor and returns false with nothing changed; that includes a missing node, whose
        /// null result is dereferenced. Afterwards each non-empty name is added to the pick list if
        /// absent and chosen for its role. Missing assemblies are then imported from their
        /// drawings, and the named assemblies are stacked in a column.
        /// </summary>
        public bool ReadXmlAssemblies()
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            string assemblylinks = string.Empty;
            string assemblyrechts = string.Empty;
            string assemblyUebergangLinks = string.Empty;
            string assemblyUebergangRechts = string.Empty;
            string assemblyFahrbahnLinks = string.Empty;
            string assemblyFahrbahnRechts = string.Empty;
            string assemblyStrassenLinks = string.Empty;
            string assemblyStrassenRechts = string.Empty;
            string assemblyStrassenrandRechts = string.Empty;
            string assemblyStrassenrandLinks = string.Empty;
            string assemblyBordsteinlowRechts = string.Empty;
            string assemblyBordsteinlowLinks = string.Empty;
            string assemblyBordsteinlowStrasseRechts = string.Empty;
            string assemblyBordsteinlowStrasseLinks = string.Empty;
            string assemblyBordsteinlowCrossing = string.Empty;
            string assemblyBordsteinIsland = string.Empty;
            string nameassemblylinks = string.Empty;
            string nameassemblyrechts = string.Empty;
            string nameassemblyUebergangLinks = string.Empty;
            string nameassemblyUebergangRechts = string.Empty;
            string nameassemblyFahrbahnLinks = string.Empty;
            string nameassemblyFahrbahnRechts = string.Empty;
            string nameassemblyStrassenLinks = string.Empty;
            string nameassemblyStrassenRechts = string.Empty;
            string nameassemblyStrassenrandRechts = string.Empty;
            string nameassemblyStrassenrandLinks = string.Empty;
            string nameassemblyBordsteinlowRechts = string.Empty;
            string nameassemblyBordsteinlowLinks = string.Empty;
            string nameassemblyBordsteinlowStrasseRechts = string.Empty;
            string nameassemblyBordsteinlowStrasseLinks = string.Empty;
            string nameassemblyBordsteinlowCrossing = string.Empty;
            string nameassemblyBordsteinIsland = string.Empty;
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // A null XmlResolver stops the document from resolving external resources, such as
                // DTDs or external entities, while loading.
                doc.XmlResolver = null;
                doc.Load(AssemblyDefinitionFile);
                string xmlPath = "/AssemblySet/Insel/Insel_InselLinks/setting [@name='AssemblyName']/value";
                nameassemblylinks = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_InselRechts/setting [@name='AssemblyName']/value";
                nameassemblyrechts = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_UebergangLinks/setting [@name='AssemblyName']/value";
                nameassemblyUebergangLinks = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_UebergangRechts/setting [@name='AssemblyName']/value";
                nameassemblyUebergangRechts = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_FahrbahnLinks/setting [@name='AssemblyName']/value";
                nameassemblyFahrbahnLinks = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_FahrbahnRechts/setting [@name='AssemblyName']/value";
                nameassemblyFahrbahnRechts = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_StraßeLinks/setting [@name='AssemblyName']/value";
                nameassemblyStrassenLinks = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_StraßeRechts/setting [@name='AssemblyName']/value";
                nameassemblyStrassenRechts = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_StraßenrandRechts/setting [@name='AssemblyName']/value";
                nameassemblyStrassenrandRechts = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_StraßenrandLinks/setting [@name='AssemblyName']/value";
                nameassemblyStrassenrandLinks = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_Bordsteinabgesenkt_rechts/setting [@name='AssemblyName']/value";
                nameassemblyBordsteinlowRechts = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_Bordsteinabgesenkt_links/setting [@name='AssemblyName']/value";
                nameassemblyBordsteinlowLinks = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_Bordsteinabgesenkt_Strasse_rechts/setting [@name='AssemblyName']/value";
                nameassemblyBordsteinlowStrasseRechts = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_Bordsteinabgesenkt_Strasse_links/setting [@name='AssemblyName']/value";
                nameassemblyBordsteinlowStrasseLinks = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_BordsteinUebergang/setting [@name='AssemblyName']/value";
                nameassemblyBordsteinlowCrossing = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_BordsteinInsel/setting [@name='AssemblyName']/value";
                nameassemblyBordsteinIsland = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_InselLinks/setting [@name='AssemblyPath']/value";
                assemblylinks = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_InselRechts/setting [@name='AssemblyPath']/value";
                assemblyrechts = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_UebergangLinks/setting [@name='AssemblyPath']/value";
                assemblyUebergangLinks = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_UebergangRechts/setting [@name='AssemblyPath']/value";
                assemblyUebergangRechts = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_FahrbahnLinks/setting [@name='AssemblyPath']/value";
                assemblyFahrbahnLinks = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_FahrbahnRechts/setting [@name='AssemblyPath']/value";
                assemblyFahrbahnRechts = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_StraßeLinks/setting [@name='AssemblyPath']/value";
                assemblyStrassenLinks = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_StraßeRechts/setting [@name='AssemblyPath']/value";
                assemblyStrassenRechts = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_StraßenrandRechts/setting [@name='AssemblyPath']/value";
                assemblyStrassenrandRechts = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_StraßenrandLinks/setting [@name='AssemblyPath']/value";
                assemblyStrassenrandLinks = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_Bordsteinabgesenkt_rechts/setting [@name='AssemblyPath']/value";
                assemblyBordsteinlowRechts = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_Bordsteinabgesenkt_links/setting [@name='AssemblyPath']/value";
                assemblyBordsteinlowLinks = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_Bordsteinabgesenkt_Strasse_rechts/setting [@name='AssemblyPath']/value";
                assemblyBordsteinlowStrasseRechts = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_Bordsteinabgesenkt_Strasse_links/setting [@name='AssemblyPath']/value";
                assemblyBordsteinlowStrasseLinks = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_BordsteinUebergang/setting [@name='AssemblyPath']/value";
                assemblyBordsteinlowCrossing = doc.SelectSingleNode(xmlPath).InnerText;
                xmlPath = "/AssemblySet/Insel/Insel_BordsteinInsel/setting [@name='AssemblyPath']/value";
                assemblyBordsteinIsland = doc.SelectSingleNode(xmlPath).InnerText;
            }
            catch
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default; return false;
            }
            // An empty name from the file leaves the current choice for that role untouched.
            if (!nameassemblyBordsteinlowCrossing.Equals(string.Empty))
            {
                if (!ListAssemblies.Contains(nameassemblyBordsteinlowCrossing)) ListAssemblies.Add(nameassemblyBordsteinlowCrossing);
                NameBordsteinUebergang = nameassemblyBordsteinlowCrossing;
            }
            if (!nameassemblyBordsteinIsland.Equals(string.Empty))
            {
                if (!ListAssemblies.Contains(nameassemblyBordsteinIsland)) ListAssemblies.Add(nameassemblyBordsteinIsland);
                NameBordsteinInsel = nameassemblyBordsteinIsland;
            }
            if (!nameassemblyStrassenrandRechts.Equals(string.Empty))
            {
                if (!ListAssemblies.Contains(nameassemblyStrassenrandRechts)) ListAssemblies.Add(nameassemblyStrassenrandRechts);
                NameStraßenrandRechts = nameassemblyStrassenrandRechts;
            }
            if (!nameassemblyStrassenrandLinks.Equals(string.Empty))
            {
                if (!ListAssemblies.Contains(nameassemblyStrassenrandLinks)) ListAssemblies.Add(nameassemblyStrassenrandLinks);
                NameStraßenrandLinks = nameassemblyStrassenrandLinks;
            }
            if (!nameassemblyBordsteinlowRechts.Equals(string.Empty))
            {
                if (!ListAssemblies.Contains(nameassemblyBordsteinlowRechts)) ListAssemblies.Add(nameassemblyBordsteinlowRechts);
                NameBordsteinabgesenkt_rechts = nameassemblyBordsteinlowRechts;
            }
            if (!nameassemblyBordsteinlowLinks.Equals(string.Empty))
            {
                if (!ListAssemblies.Contains(nameassemblyBordsteinlowLinks)) ListAssemblies.Add(nameassemblyBordsteinlowLinks);
                NameBordsteinabgesenkt_links = nameassemblyBordsteinlowLinks;
            }
            if (!nameassemblyBordsteinlowStrasseRechts.Equals(string.Empty))
            {
                if (!ListAssemblies.Contains(nameassemblyBordsteinlowStrasseRechts)) ListAssemblies.Add(nameassemblyBordsteinlowStrasseRechts);
                NameBordsteinabgesenkt_Strasse_rechts = nameassemblyBordsteinlowStrasseRechts;
            }
            if (!nameassemblyBordsteinlowStrasseLinks.Equals(string.Empty))
            {
                if (!ListAssemblies.Contains(nameassemblyBordsteinlowStrasseLinks)) ListAssemblies.Add(nameassemblyBordsteinlowStrasseLinks);
                NameBordsteinabgesenkt_Strasse_links = nameassemblyBordsteinlowStrasseLinks;
            }
            if (!nameassemblyStrassenRechts.Equals(string.Empty))
            {
                if (!ListAssemblies.Contains(nameassemblyStrassenRechts)) ListAssemblies.Add(nameassemblyStrassenRechts);
                NameStraßeRechts = nameassemblyStrassenRechts;
            }
            if (!nameassemblyStrassenLinks.Equals(string.Empty))
            {
                if (!ListAssemblies.Contains(nameassemblyStrassenLinks)) ListAssemblies.Add(nameassemblyStrassenLinks);
                NameStraßeLinks = nameassemblyStrassenLinks;
            }
            if (!nameassemblylinks.Equals(string.Empty))
            {
                if (!ListAssemblies.Contains(nameassemblylinks)) ListAssemblies.Add(nameassemblylinks);
                NameInselLinks = nameassemblylinks;
            }
            if (!nameassemblyrechts.Equals(string.Empty))
            {
                if (!ListAssemblies.Contains(nameassemblyrechts)) ListAssemblies.Add(nameassemblyrechts);
                NameInselRechts = nameassemblyrechts;
            }
            if (!nameassemblyUebergangLinks.Equals(string.Empty))
            {
                if (!ListAssemblies.Contains(nameassemblyUebergangLinks)) ListAssemblies.Add(nameassemblyUebergangLinks);
                NameUebergangLinks = nameassemblyUebergangLinks;
            }
            if (!nameassemblyUebergangRechts.Equals(string.Empty))
            {
                if (!ListAssemblies.Contains(nameassemblyUebergangRechts)) ListAssemblies.Add(nameassemblyUebergangRechts);
                NameUebergangRechts = nameassemblyUebergangRechts;
            }
            if (!nameassemblyFahrbahnLinks.Equals(string.Empty))
            {
                if (!ListAssemblies.Contains(nameassemblyFahrbahnLinks)) ListAssemblies.Add(nameassemblyFahrbahnLinks);
                NameFahrbahnLinks = nameassemblyFahrbahnLinks;
            }
            if (!nameassemblyFahrbahnRechts.Equals(string.Empty))
            {
                if (!ListAssemblies.Contains(nameassemblyFahrbahnRechts)) ListAssemblies.Add(nameassemblyFahrbahnRechts);
                NameFahrbahnRechts = nameassemblyFahrbahnRechts;
            }
            // Both values start very low and are then set by AutoCADFunctions.GetMaxPoint. The
            // placement below uses minyVal as the X coordinate and minxVal as the running Y
            // coordinate, both shifted by 20.
            double minyVal = -1e32, minxVal = -1e32;
            AutoCADFunctions.GetMaxPoint(ref minyVal, ref minxVal);
            minxVal = minxVal + 20;
            minyVal = minyVal + 20;
            // Imports each assembly the drawing lacks from its DWG. Set_Assembly_Dwg skips pairs
            // with an empty name or path.
            Set_Assembly_Dwg(nameassemblylinks, assemblylinks);
            Set_Assembly_Dwg(nameassemblyUebergangLinks, assemblyUebergangLinks);
            Set_Assembly_Dwg(nameassemblyrechts, assemblyrechts);
            Set_Assembly_Dwg(nameassemblyUebergangRechts, assemblyUebergangRechts);
            Set_Assembly_Dwg(nameassemblyFahrbahnLinks, assemblyFahrbahnLinks);
            Set_Assembly_Dwg(nameassemblyFahrbahnRechts, assemblyFahrbahnRechts);
            Set_Assembly_Dwg(nameassemblyStrassenLinks, assemblyStrassenLinks);
            Set_Assembly_Dwg(nameassemblyStrassenRechts, assemblyStrassenRechts);
            Set_Assembly_Dwg(nameassemblyStrassenrandRechts, assemblyStrassenrandRechts);
            Set_Assembly_Dwg(nameassemblyStrassenrandLinks, assemblyStrassenrandLinks);
            Set_Assembly_Dwg(nameassemblyBordsteinlowRechts, assemblyBordsteinlowRechts);
            Set_Assembly_Dwg(nameassemblyBordsteinlowLinks, assemblyBordsteinlowLinks);
            Set_Assembly_Dwg(nameassemblyBordsteinlowStrasseRechts, assemblyBordsteinlowStrasseRechts);
            Set_Assembly_Dwg(nameassemblyBordsteinlowStrasseLinks, assemblyBordsteinlowStrasseLinks);
            Set_Assembly_Dwg(nameassemblyBordsteinlowCrossing, assemblyBordsteinlowCrossing);
            Set_Assembly_Dwg(nameassemblyBordsteinIsland, assemblyBordsteinIsland);
            Autodesk.AutoCAD.DatabaseServices.Transaction ts = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            try
            {
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.AssemblyCollection)
                {
                    // Every assembly is opened for write, but only the ones named in the file are
                    // moved.
                    Autodesk.Civil.DatabaseServices.Assembly a = ts.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Assembly;
                    if (a.Name.Equals(nameassemblylinks) || a.Name.Equals(nameassemblyUebergangLinks) ||
                        a.Name.Equals(nameassemblyrechts) || a.Name.Equals(nameassemblyUebergangRechts) ||
                        a.Name.Equals(nameassemblyFahrbahnLinks) || a.Name.Equals(nameassemblyFahrbahnRechts) ||
                        a.Name.Equals(nameassemblyStrassenLinks) || a.Name.Equals(nameassemblyStrassenRechts) ||
                         a.Name.Equals(nameassemblyStrassenrandRechts) || a.Name.Equals(nameassemblyStrassenrandLinks) ||
                        a.Name.Equals(nameassemblyBordsteinlowRechts) || a.Name.Equals(nameassemblyBordsteinlowLinks) ||
                        a.Name.Equals(nameassemblyBordsteinlowStrasseRechts) || a.Name.Equals(nameassemblyBordsteinlowStrasseLinks) || a.Name.Equals(nameassemblyBordsteinlowCrossing) || a.Name.Equals(nameassemblyBordsteinIsland))
                    {
                        // Moves the assembly so that its location lands on (minyVal, minxVal, 0),
                        // then advances the Y for the next one by 1.5 times this assembly's
                        // height. Example: a height of 10.0 moves the next one 15.0 up. If the
                        // extents can't be read, the height defaults to 30.0, giving a step of
                        // 45.0.
                        a.TransformBy(Autodesk.AutoCAD.Geometry.Matrix3d.Displacement(new Autodesk.AutoCAD.Geometry.Vector3d(minyVal - a.Location.X, minxVal - a.Location.Y, -a.Location.Z)));
                        double hoeheplatz = 30.0;
                        try { hoeheplatz = a.GeometricExtents.MaxPoint.Y - a.GeometricExtents.MinPoint.Y; }
                        catch { }
                        minxVal = minxVal + 1.5 * hoeheplatz;
                    }
                }
                ts.Commit();
                // After commit, any role whose assembly still does not exist is reset to the
                // placeholder and a message is shown. The method still returns true.
                if (!IsAssemblyExists()) { System.Windows.MessageBox.Show(Resources.EinstellungQuerprofile); }
            }
            finally { ts.Dispose(); }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            return true;
        }
        /// <summary>
        /// Imports one assembly drawing unless the name or path is empty, or an assembly with that
        /// name already exists. The path is first tried as InstallDir followed directly by sDWG,
        /// with no separator added, and then as given. A found file is read into a side database
        /// and inserted into the working database with the identity transform, since the scale is
        /// 1.0.
        /// </summary>
        public void Set_Assembly_Dwg(string sName, string sDWG)
        {
            if (sName.Equals(string.Empty) || sDWG.Equals(string.Empty)) { return; }
            Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            bool assemblyexists = false;

            Autodesk.AutoCAD.DatabaseServices.Transaction ts = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            try
            {
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.AssemblyCollection)
                {
                    if ((ts.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Assembly).Name.Equals(sName))
                    {
                        assemblyexists = true;
                        break;
                    }
                }
                ts.Commit();
            }
            finally { ts.Dispose(); }

            if (!assemblyexists)
            {
                string mydwg = CentralIslandCommands.InstallDir + sDWG;
                if (!System.IO.File.Exists(mydwg)) { mydwg = sDWG; }
                if (System.IO.File.Exists(mydwg))
                {
                    double myscale = 1.0;
                    // A database created with no default drawing and no document, used only as the
                    // source for Insert.
                    Autodesk.AutoCAD.DatabaseServices.Database templateDwg = new Autodesk.AutoCAD.DatabaseServices.Database(false, true);
                    // Opens the file for sharing with other readers, with an empty password.
                    templateDwg.ReadDwgFile(mydwg, System.IO.FileShare.Read, true, "");
                    Autodesk.AutoCAD.Geometry.Matrix3d xform = Autodesk.AutoCAD.Geometry.Matrix3d.Identity;
                    xform = xform * Autodesk.AutoCAD.Geometry.Matrix3d.Scaling(myscale, Autodesk.AutoCAD.Geometry.Point3d.Origin);
                    db.Insert(xform, templateDwg, true);
                }
            }
        }

        /// <summary>
        /// Fills the four style lists from the active drawing. For each list, the property takes
        /// the first style found while it is still null, then any style whose name equals the
        /// stored setting. The first pick follows the drawing's order, before the list is sorted.
        /// An exception for one style skips that style's remaining steps. Layers follow the same
        /// rule using GetAllLayer: the first layer, then the stored one.
        /// </summary>
        public void SearchStylesLayerSurface()
        {
            using (Autodesk.AutoCAD.DatabaseServices.Transaction ts = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.Styles.AlignmentStyles)
                {
                    try
                    {
                        Autodesk.Civil.DatabaseServices.Styles.AlignmentStyle style = id.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Styles.AlignmentStyle;
                        if (!ListAlignmentStyles.Contains(style.Name)) { ListAlignmentStyles.Add(style.Name); }
                        if (AlignmentStyle == null) { AlignmentStyle = style.Name; }
                        if (Settings.Default.AlignmentStyle.Equals(style.Name)) { AlignmentStyle = style.Name; }
                    }
                    catch { }
                }
                ListAlignmentStyles.Sort();
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.Styles.ProfileStyles)
                {
                    try
                    {
                        Autodesk.Civil.DatabaseServices.Styles.ProfileStyle style = id.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Styles.ProfileStyle;
                        if (!ListProfileStyles.Contains(style.Name)) { ListProfileStyles.Add(style.Name); }
                        if (ProfileStyle == null) { ProfileStyle = style.Name; }
                        if (Settings.Default.ProfileStyles.Equals(style.Name)) { ProfileStyle = style.Name; }
                    }
                    catch { }
                }
                ListProfileStyles.Sort();
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.Styles.LabelSetStyles.AlignmentLabelSetStyles)
                {
                    try
                    {
                        Autodesk.Civil.DatabaseServices.Styles.AlignmentLabelSetStyle style = id.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Styles.AlignmentLabelSetStyle;
                        if (!ListAlignmentLabelStyles.Contains(style.Name)) { ListAlignmentLabelStyles.Add(style.Name); }
                        if (AlignmentLabelStyle == null) { AlignmentLabelStyle = style.Name; }
                        if (Settings.Default.AlignmentLabelStyle.Equals(style.Name)) { AlignmentLabelStyle = style.Name; }
                    }
                    catch { }
                }
                ListAlignmentLabelStyles.Sort();
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.Styles.LabelSetStyles.ProfileLabelSetStyles)
                {
                    try
                    {
                        Autodesk.Civil.DatabaseServices.Styles.ProfileLabelSetStyle style = id.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Styles.ProfileLabelSetStyle;
                        if (!ListProfileLabelStyles.Contains(style.Name)) { ListProfileLabelStyles.Add(style.Name); }
                        if (ProfileLabelStyle == null) { ProfileLabelStyle = style.Name; }
                        if (Settings.Default.ProfileLabelStyles.Equals(style.Name)) { ProfileLabelStyle = style.Name; }
                    }
                    catch { }
                }
                ListProfileLabelStyles.Sort();
                ts.Commit();
            }
            // With no layers, the three layer properties keep their current values.
            ListLayer = GetAllLayer();
            if (ListLayer.Count > 0)
            {
                AlignmentLayer = ListLayer[0];
                foreach (string s in ListLayer) { if (s.Equals(Settings.Default.AlignmentLayer)) { AlignmentLayer = s; break; } }
                ProfileLayer = ListLayer[0];
                foreach (string s in ListLayer) { if (s.Equals(Settings.Default.ProfileLayer)) { ProfileLayer = s; break; } }
                Layer_Kenner = ListLayer[0];
                foreach (string s in ListLayer) { if (s.Equals(Settings.Default.LayerKenner)) { Layer_Kenner = s; break; } }
            }
        }

        /// <summary>
        /// Copies every value back to Settings.Default and saves, as the counterpart of the
        /// constructor's load. The two enums are saved as their underlying numbers, while the
        /// constructor reads them as positions in the enum's value list.
        /// </summary>
        public void SettingProperties()
        {
            Settings.Default.ActStationAsDouble = ActStationAsDouble;
            Settings.Default.IsStreetBoundLeft = IsStreetBoundLeft;
            Settings.Default.IsStreetBoundRight = IsStreetBoundRight;
            Settings.Default.IsBreakBoundLeft = IsBreakBoundLeft;
            Settings.Default.IsBreakBoundRight = IsBreakBoundRight;
            Settings.Default.IsBordsteinabgesenkt = ISBordsteinabgesenkt;
            Settings.Default.IsBordsteinabgesenkt_Strasse = ISBordsteinabgesenkt_Strasse;
            Settings.Default.IsBordsteinUebergang = ISBordsteinUebergang;
            Settings.Default.IsBordsteinInsel = ISBordsteinInsel;
            Settings.Default.AufweitungsTyp = (int)AufweitungsTyp;
            Settings.Default.InselTyp = InselTyp;
            Settings.Default.InselendeForm = (int)InselEndeForm;
            Settings.Default.IsStreetWidening = IsStreetWidening;
            Settings.Default.Aufweitungsradius = Aufweitungsradius;
            Settings.Default.IsTelnerioProfil = IsTelnerioProfil;
            Settings.Default.IsCentrally = IsCentrally;
            Settings.Default.IsWidthFromStreet = IsWidthFromStreet;
            Settings.Default.Intervalle_Tangente = Intervalle_Tangente;
            Settings.Default.Intervalle_Bogen = Intervalle_Bogen;
            Settings.Default.AlignmentStyle = AlignmentStyle;
            Settings.Default.AlignmentLabelStyle = AlignmentLabelStyle;
            Settings.Default.AlignmentLayer = AlignmentLayer;
            Settings.Default.LayerKenner = Layer_Kenner;
            Settings.Default.ProfileLabelStyles = ProfileLabelStyle;
            Settings.Default.ProfileStyles = ProfileStyle;
            Settings.Default.ProfileLayer = ProfileLayer;
            Settings.Default.SlopeLeft = SlopeLeft;
            Settings.Default.SlopeRight = SlopeRight;
            Settings.Default.StrassenbreiteLinks = StrassenbreiteLinks;
            Settings.Default.StrassenbreiteRechts = StrassenbreiteRechts;
            Settings.Default.Inselbreite = Inselbreite;
            Settings.Default.Inselhoehe = Inselhoehe;
            Settings.Default.BreiteRandElementInsel = BreiteRandElementInsel;
            Settings.Default.BreiteBordsteinabgesenkt = BreiteBordsteinabgesenkt;
            Settings.Default.InsellaengeGerade = InsellaengeGerade;
            Settings.Default.GesamtLaengeInsel = GesamtLaengeInsel;
            Settings.Default.LaengeGeradestrasse = LaengeGeradestrasse;
            Settings.Default.HoehenversatzUeberweg = HoehenversatzUeberweg;
            Settings.Default.Querungsbreite = Querungsbreite;
            Settings.Default.IsUeberweg = IsUeberweg;
            Settings.Default.Abrundungsradius = Abrundungsradius;
            Settings.Default.BreiteUebergangsbegrenzung = BreiteUebergangsbegrenzung;
            Settings.Default.AssemblyInselRechts = NameInselRechts;
            Settings.Default.AssemblyÜbergangRechts = NameUebergangRechts;
            Settings.Default.AssemblyInselLinks = NameInselLinks;
            Settings.Default.AssemblyÜbergangLinks = NameUebergangLinks;
            Settings.Default.AssemblyStraßeLinks = NameStraßeLinks;
            Settings.Default.AssemblyStraßeRechts = NameStraßeRechts;
            Settings.Default.AssemblyStraßenrandRechts = NameStraßenrandRechts;
            Settings.Default.AssemblyStraßenrandLinks = NameStraßenrandLinks;
            Settings.Default.AssemblyBordsteinabgesenkt_rechts = NameBordsteinabgesenkt_rechts;
            Settings.Default.AssemblyBordsteinabgesenkt_links = NameBordsteinabgesenkt_links;
            Settings.Default.AssemblyBordsteinabgesenkt_Strasse_rechts = NameBordsteinabgesenkt_Strasse_rechts;
            Settings.Default.AssemblyBordsteinabgesenkt_Strasse_links = NameBordsteinabgesenkt_Strasse_links;
            Settings.Default.AssemblyBordsteinUebergang = NameBordsteinUebergang;
            Settings.Default.AssemblyBordsteinInsel = NameBordsteinInsel;
            Settings.Default.AssemblyDefinitionFile = AssemblyDefinitionFile;
            Settings.Default.AlignmentName = AlignmentName;
            Settings.Default.ProfileName = ProfileName;
            Settings.Default.AssemblyFahrbahnLinks = NameFahrbahnLinks;
            Settings.Default.AssemblyFahrbahnRechts = NameFahrbahnRechts;
            Settings.Default.AssemblyBordsteinUebergang = NameBordsteinUebergang;
            Settings.Default.AssemblyBordsteinInsel = NameBordsteinInsel;
            Settings.Default.Insellaenge = Insellaenge;
            Settings.Default.CorridorName = CorridorName;
            Settings.Default.PickedOffset = PickedOffset.Value;
            Settings.Default.UebergangPickStation = UebergangPickStation.Value;
            Settings.Default.AssembliesPath = AssembliesPath;
            // Persists the settings, so the next constructor without a block reference starts from
            // these values.
            Settings.Default.Save();
        }
        /// <summary>
        /// Writes each value onto the block as a named attribute through
        /// DeleteIsland.SetNetAttributs, all with one text style and on AlignmentLayer. Tags must
        /// stay character for character equal to the cases in GetDataFromAttributes, trailing
        /// spaces included, or the value is not read back. Booleans become "True" or "False", which
        /// the reader maps through its FALSE check; enums become their member names.
        /// </summary>
        public void SetAttributes(Autodesk.AutoCAD.DatabaseServices.Transaction ts, Autodesk.AutoCAD.DatabaseServices.BlockReference blockRef, Autodesk.AutoCAD.Geometry.Point3d position)
        {
            var styleID = DeleteIsland.GetTextStyle(ts, string.Empty);
            DeleteIsland.SetNetAttributs(blockRef, position, Intervalle_Tangente.ToString(), "Intervals_tangent ", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, Intervalle_Bogen.ToString(), "Intervals_arc ", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, ActStationAsDouble.ToString(), "Act Station As Double", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, IsStreetBoundLeft.ToString(), "Is StreetBound Left", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, IsStreetBoundRight.ToString(), "Is StreetBound Right", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, IsBreakBoundLeft.ToString(), "Is BreakBound Left", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, IsBreakBoundRight.ToString(), "Is BreakBound Right", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, AufweitungsTyp.ToString(), "Flare type", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, InselTyp.ToString(), "Island type ", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, InselEndeForm.ToString(), "Is land endshape", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, IsStreetWidening.ToString(), "Is StreetWidening", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, IsTelnerioProfil.ToString(), "Is roof profiles", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, IsCentrally.ToString(), "Is Centrally", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, IsSlopeFromStreet.ToString(), "Is Slope From Street", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, IsWidthFromStreet.ToString(), "Is Width From Street", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, AlignmentStyle, "AlignmentStyle", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, AlignmentLabelStyle, "AlignmentLabelStyle", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, AlignmentLayer, "AlignmentLayer", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, ProfileLabelStyle, "ProfileLabelStyle", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, ProfileStyle, "ProfileStyle", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, ProfileLayer, "ProfileLayer", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, SlopeLeft.ToString(), "Slope Left", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, SlopeRight.ToString(), "Slope Right", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, StrassenbreiteLinks.ToString(), "Street width left", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, StrassenbreiteRechts.ToString(), "Street width right", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, BreiteBordsteinabgesenkt.ToString(), "Width curb lowered ", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, Inselbreite.ToString(), "Island width", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, Inselhoehe.ToString(), "Island height", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, BreiteRandElementInsel.ToString(), "Width BorderElement Island ", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, HoehenversatzUeberweg.ToString(), "Height offset crossing ", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, InsellaengeGerade.ToString(), "Island LengthStraight", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, LaengeGeradestrasse.ToString(), "LengthStraight Street", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, Querungsbreite.ToString(), "Querungsbreite", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, IsUeberweg.ToString(), "Is crossing", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, Abrundungsradius.ToString(), "Fillet radius", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, Aufweitungsradius.ToString(), "Flare radius", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, BreiteUebergangsbegrenzung.ToString(), "Wide crossing limitation", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, GesamtLaengeInsel.ToString(), "TotalLength Island", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, Insellaenge.ToString(), "Length Island", styleID, AlignmentLayer);
            // The island name is written, but GetDataFromAttributes has no case that reads it.
            DeleteIsland.SetNetAttributs(blockRef, position, InselName, "Island name", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, CorridorName, "CorridorName", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, NameInselLinks, "Name island left", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, NameUebergangLinks, "Name crossing left", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, NameInselRechts, "Name island right", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, NameUebergangRechts, "Name crossing right", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, NameStraßeLinks, "Name street left", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, NameStraßeRechts, "Name street right", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, NameFahrbahnLinks, "Name roadway left", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, NameFahrbahnRechts, "Name roadway right", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, NameStraßenrandRechts, "Name streetbound right", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, NameStraßenrandLinks, "Name streetbound left", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, NameBordsteinabgesenkt_rechts, "Name Curb lowered right", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, NameBordsteinabgesenkt_links, "Name Curb lowered left", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, NameBordsteinabgesenkt_Strasse_rechts, "Name Curbstreet lowered rightrechts", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, NameBordsteinabgesenkt_Strasse_links, "Name Curbstreet lowered left", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, NameBordsteinUebergang, "Name curb crossingUebergang", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, NameBordsteinInsel, "Name curb island", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, ISBordsteinabgesenkt.ToString(), "IS Curb lowered ", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, ISBordsteinabgesenkt_Strasse.ToString(), "IS Curb lowered Street", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, ISBordsteinInsel.ToString(), "IS Curb island", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, ISBordsteinUebergang.ToString(), "IS Curb lowered Crossing", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, AlignmentName, "AlignmentName", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, ProfileName, "ProfileName", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, PickedOffset.ToString(), "PickedOffset", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, UebergangPickAsDouble.ToString(), "Crossing PickStation", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, AssemblyDefinitionFile, "AssemblyDefinitionFile", styleID, AlignmentLayer);
            DeleteIsland.SetNetAttributs(blockRef, position, AssembliesPath, "AssembliesPath", styleID, AlignmentLayer);
        }
        /// <summary>
        /// Accepts a dot or a comma as the decimal mark by turning every dot into a comma and
        /// parsing with a comma separator. Example: "0.025" becomes "0,025" and parses as 0.025,
        /// while text that does not parse, such as "abc", gives 0.0. The text must not be null,
        /// because Replace runs outside the try.
        /// </summary>
        public static double ToDouble(string text)
        {
            double x = 0.0;
            string mytxt = text.Replace(".", ",");
            var format = new System.Globalization.NumberFormatInfo();
            format.NumberDecimalSeparator = ",";
            try { x = Convert.ToDouble(mytxt, format); } catch { }
            return x;
        }
        /// <summary>
        /// Returns true when, for some line entity of the alignment, the point that
        /// Civil3DFunctions.GetIntersection gives for the station point lies within 0.01 of that
        /// station point. The station point is the alignment's XY position at ActStation with zero
        /// offset. Arcs and other entity types are never tested, and the loop continues after a
        /// hit.
        /// </summary>
        public bool GetTELNERIOEntity()
        {
            bool dachvorhanden = false;
            Autodesk.AutoCAD.DatabaseServices.Transaction ts = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
            try
            {
                // Needs Alignment to hold an alignment id, which SetAlignmentData leaves null when
                // no alignment matched.
                Autodesk.Civil.DatabaseServices.Alignment alignment = Alignment.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                double Xi = 0.0, Yi = 0.0;
                alignment.PointLocation(ActStationAsDouble, 0.0, ref Xi, ref Yi);
                Autodesk.AutoCAD.Geometry.Point3d actPoint = new Autodesk.AutoCAD.Geometry.Point3d(Xi, Yi, 0.0);
                for (int i = 0; i < alignment.Entities.Count; i++)
                {
                    Autodesk.Civil.DatabaseServices.AlignmentEntity entity = alignment.Entities[i];

                    if (entity.EntityType == Autodesk.Civil.DatabaseServices.AlignmentEntityType.Line)
                    {
                        if (Civil3DFunctions.GetIntersection((Autodesk.Civil.DatabaseServices.AlignmentLine)entity, actPoint, true).Distance2dTo(actPoint) < .01)
                        {
                            dachvorhanden = true;
                        }
                    }
                }
                ts.Commit();
            }
            finally { ts.Dispose(); }
            return dachvorhanden;
        }
    }
}
