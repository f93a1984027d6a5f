/*
 * Keeps the state behind the road pictogram dialog in step with the drawing, raising
 * PropertyChanged for WPF binding while several setters recompute dependent values as they are
 * assigned. The constructor restores the last user choices from Settings, fills the selection
 * lists and derives pictures, sizes, alignment, coordinates and terrain height; SaveProp writes
 * those choices back. RoadSignFromBlock instead loads the state from the attributes of an existing
 * pictogram block reference and then re-derives the same values. Setters call each other
 * (Positionierung, AlignmentName, SecondaryAlignment, Kategorie, Hochwert, Laenge, Abstand), so
 * the order in which properties are assigned changes the outcome. RoadSignFile must be set before
 * any of those setters runs, because they read it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;

using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

using Station = AutoCAD.Extensions.Civil.DatabaseServices.Station;

namespace RoadMarkings
{
/// <summary>
/// Daten für den Piktogramm-Dialog
/// </summary>
/// 
    public partial class DialogData_RoadPictogram : INotifyPropertyChanged
    {
        /// <summary>
        /// Label text for the material thickness field, built once in the constructor from a
        /// resource string plus the drawing unit, for example "... (m):"; as a plain auto property
        /// it raises no change notification.
        /// </summary>
        public string DialogMaterialdicke { get; set; }
        /// <summary>
        /// Road-Sign-Daten aus einer *.dat-Datei sowie die Oberfläche-Daten und die Zusatzdaten
        /// </summary>
        public RoadMarkingsFile RoadSignFile { get; set; }
        /// <summary>
        /// Koordinatenursprung für die Ausgabe der Road-Sign
        /// </summary>
        public Point3d OriginDrawPoint { get; set; }
        /// <summary>
        /// Liste der verfügbaren Layer
        /// </summary>
        public List<string> ListLayer {
            // Filled from CreateRoadMarkings.GetAllLayers in the constructor; Layer,
            // SchraffurLayer and LayerAttribute fall back to "0" whenever their value is not in
            // this list, and GetAllLayers(string) picks its result from it.
            get; set;
        }
        /// <summary>
        /// Liste der verfügbaren Schraffuren
        /// </summary>
        public List<string> ListSchraffur
        {
            get; set;
        }
        /// <summary>
        /// Liste der verfügbaren Anordungsrichtungen der Schrift
        /// </summary>
        public List<string> ListAnordungsrichtung
        {
            get; set;
        }

        /// <summary>
        /// Liste der verfügbaren Kategorien
        /// </summary>
        public ObservableCollection<string> ListKategories
        {
            // Assigned from the CreateRoadPictogram passed to the constructor as a reference, so
            // both objects share the same collection instance; GetKategories falls back to its
            // first entry.
            get; set;
        }

        /// <summary>
        /// Liste der verfügbaren Höhenauswahl
        /// </summary>
        public ObservableCollection<string> ListHoehe
        {
            // Height source choices; the constructor resets HoeheAuswahl to
            // RoadSignFile.Selection_manuell when the saved choice is empty or not contained here.
            get; set;
        }

        /// <summary>
        /// Empty for a new pictogram; RoadSignFromBlock sets it to the ident of the block reference
        /// it loaded.
        /// </summary>
        public string RoadSignBlockIdent { get; set; }
        /// <summary>
        /// Bezeichnung im Dialog
        /// </summary>
        public string Markierung_Gesamt_Name { get; set; }
        /// <summary>
        /// Set to "Piktogramm" by the constructor and not changed by any member shown here;
        /// Markierungstyp starts as an empty string.
        /// </summary>
        public string Markierungsart { get; set; }
        public string Markierungstyp { get; set; }
        /// <summary>
        /// Dialogueberschrift
        /// </summary>
        private string _Dialogueberschrift;
        /// <summary>
        /// Like most properties here, the setter stores and notifies only when the value differs,
        /// so assigning the same title again raises no PropertyChanged.
        /// </summary>
        public string Dialogueberschrift
        {
            get { return _Dialogueberschrift; }
            set
            {
                if (value != _Dialogueberschrift)
                {
                    _Dialogueberschrift = value;
                    OnPropertyChanged("Dialogueberschrift");
                }
            }
        }
        #region FeatureLinie
        /// <summary>
        /// Zuordnung Achse
        /// </summary>
         private string _AlignmentName;

        /// <summary>
        /// Starts at station 1000 until the constructor restores the saved station; the setter
        /// compares Station.Value, so a new Station object carrying the same number is ignored.
        /// </summary>
        private Station _HalteStation = new Station(1000);
        public Station HalteStation
        {
            get { return _HalteStation; }
            set
            {
                if (value.Value != _HalteStation.Value)
                {
                    _HalteStation = value;
                    OnPropertyChanged("HalteStation");
                }
            }
        }
        /// <summary>
        /// Double view of HalteStation for binding; setting it wraps the number in a new Station
        /// and goes through the HalteStation setter, so an equal value raises nothing.
        /// </summary>
        public double HalteStationAsDouble
        {
            get { return HalteStation.Value; }
            set { HalteStation = new Station(value); }
        }

        /// <summary>
        /// FeatureLineAlignment enthält das Alignment, das aus der Featurelinie erzeugt wurde, und nicht direkt von der Karte überommen wurde
        /// </summary>
        private ObjectId<Alignment> _FeatureLineAlignment;
        /// <summary>
        /// Changes are detected by comparing OId. DeleteAlignment2Featureline erases the alignment
        /// referenced here and resets it to ObjectId.Null, which is also how the constructor starts
        /// it.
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

        /// <summary>
        /// Alignment along which station and offset are evaluated: SetRechtsHochwert and the
        /// HoeheAuswahl setter pass it to Autocad_Functions.SetRechtsHochwert, and the feature-line
        /// branch of SetAlignmentData reads its starting station.
        /// </summary>
        private ObjectId<Alignment> _SecondaryAlignment;
        public ObjectId<Alignment> SecondaryAlignment
        {
            get { return _SecondaryAlignment; }
            set
            {
                if (value.OId != _SecondaryAlignment.OId)
                {
                    // The new id is stored before the database read below, so it stays assigned
                    // even if reading the alignment fails.
                    _SecondaryAlignment = value;
                    using (var t = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            // The alignment's name is copied into AlignmentName, which runs that
                            // setter; when the positioning is not the axis choice this can start
                            // the feature-line lookup there.
                            var ali = t.GetObject(SecondaryAlignment, OpenMode.ForRead) as Alignment;
                            AlignmentName = ali.Name;

                        }
                        catch
                        {
                            // Any failure, such as an id that does not open as an Alignment (the
                            // as-cast then yields null and Name throws), ends the setter here: the
                            // transaction is committed and no PropertyChanged for
                            // SecondaryAlignment is raised.
                            t.Commit();
                            return;
                        }
                    }
                    OnPropertyChanged("SecondaryAlignment");
                }
            }
        }
        /// <summary>
        /// Zuordnung Featurelinie
        /// </summary>
        public string AlignmentName
        {
            get { return _AlignmentName; }
            set
            {
                if (value != _AlignmentName)
                {
                    _AlignmentName = value;
                    // The feature-line lookup runs only for a non-empty name once Positionierung
                    // is known and is not the axis choice; in axis mode SetAlignmentData resolves
                    // the name against the Civil alignments instead. During construction
                    // Positionierung is still null when the saved name is assigned, so this branch
                    // is skipped there.
                    if (AlignmentName.Length > 0 && Positionierung !=null && !Positionierung.Equals(RoadSignFile.Selection_Achse))
                    {
                        var id = DialogData_RoadMarkings.GetFeatureLine(AlignmentName);
                        // A result equal to ObjectId.Null skips the alignment step, leaving only
                        // the new name and the notification.
                        if (!id.Equals(ObjectId.Null))
                        {
                            using (var t = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                            {
                                var _l = t.GetObject(id, OpenMode.ForRead) as FeatureLine;
                                // The feature line and its start point are handed to
                                // GetAlignment2Featureline inside this transaction, which is
                                // committed afterwards.
                                GetAlignment2Featureline( t, _l, _l.StartPoint);
                                t.Commit();
                            }
                        }
                    }
                    OnPropertyChanged("AlignmentName");
                }
            }
        }

        /// <summary>
        /// Images PicClass aus FileÜbersicht
        /// </summary>
        private ObservableCollection<PicClass> _Images;
        /// <summary>
        /// Pictures of the current category. GetImagesPic and GetKategorie clear and refill the
        /// collection they are given, so bound controls see those changes through the collection's
        /// own events rather than through this setter.
        /// </summary>
        public ObservableCollection<PicClass> Images
        {
            get { return _Images; }
            set
            {
                if (value != _Images)
                {
                    _Images = value;
                    OnPropertyChanged("Images");
                }
            }
        }

        /// <summary>
        /// ImageBlock PicClass des aktuell gewählten Blocks
        /// </summary>
        private PicClass _ImageBlock;
        /// <summary>
        /// The selected picture entry. RoadSignFromBlock also edits its Block, Img, ImgNummer and
        /// ImgName in place, which raises no PropertyChanged for ImageBlock itself.
        /// </summary>
        public PicClass ImageBlock
        {
            get { return _ImageBlock; }
            set
            {
                if (value != _ImageBlock)
                {
                    _ImageBlock = value;
                    OnPropertyChanged("ImageBlock");
                }
            }
        }
        private string _AttributVisibility;
        public string AttributVisibility
        {
            get { return _AttributVisibility; }
            set
            {
                if (value != _AttributVisibility)
                {
                    _AttributVisibility = value;
                    OnPropertyChanged("AttributVisibility");
                }
            }
        }

        private bool _Visible_VKZChange;
        public bool Visible_VKZChange
        {
            get { return _Visible_VKZChange; }
            set
            {
                if (value != _Visible_VKZChange)
                {
                    _Visible_VKZChange = value;
                    OnPropertyChanged("Visible_VKZChange");

                }
            }
        }

        /// <summary>
        /// Normally derived by SetLuecke from Laenge and Abstand, but it can also be assigned
        /// directly, as RoadSignFromBlock does from an attribute; the next Laenge or Abstand change
        /// recomputes it.
        /// </summary>
        private double _VerhaeltnisStrichLuecke;
        public double VerhaeltnisStrichLuecke
        {
            get { return _VerhaeltnisStrichLuecke; }
            set
            {
                if (value != _VerhaeltnisStrichLuecke)
                {
                    _VerhaeltnisStrichLuecke = value;
                    OnPropertyChanged("VerhaeltnisStrichLuecke");
                }
            }
        }

        private double _Breite;
        public double Breite
        {
            get { return _Breite; }
            set
            {
                if (value != _Breite)
                {
                    _Breite = value;
                    OnPropertyChanged("Breite");
                }
            }
        }

        private double _Laenge;
        /// <summary>
        /// Setting Laenge recomputes the ratio through SetLuecke before its own PropertyChanged is
        /// raised, so a listener to Laenge already finds the new VerhaeltnisStrichLuecke.
        /// </summary>
        public double Laenge
        {
            get { return _Laenge; }
            set
            {
                if (value != _Laenge)
                {
                    _Laenge = value;
                    SetLuecke();
                    OnPropertyChanged("Laenge");
                }
            }
        }

        private double _BlockBreiteScale;
        /// <summary>
        /// Width scale of the pictogram: the constructor starts it at 1, and GetActRoadSignData
        /// sets it from the B column that belongs to the matched size.
        /// </summary>
        public double BlockBreiteScale
        {
            get
            {
                return _BlockBreiteScale;
            }
            set
            {
                if (value != _BlockBreiteScale)
                {
                    _BlockBreiteScale = value;
                    OnPropertyChanged("BlockBreiteScale");

                }
            }
        }

        private double _BlockLaengeScale;
        /// <summary>
        /// Length scale relative to the catalogue entry: the chosen size length divided by the
        /// entry's Laenge, for example 7.5 / 5 = 1.5.
        /// </summary>
        public double BlockLaengeScale
        {
            get
            {
                return _BlockLaengeScale;
            }
            set
            {
                if (value != _BlockLaengeScale)
                {
                    _BlockLaengeScale = value;
                    OnPropertyChanged("BlockLaengeScale");

                }
            }
        }

        private bool _BlockLaengeStandard;
        /// <summary>
        /// True only when GetActRoadSignData falls back to the first size column L1; that method
        /// resets it to false at the start of every call.
        /// </summary>
        public bool BlockLaengeStandard
        {
            get { return _BlockLaengeStandard; }
            set
            {
                if (value != _BlockLaengeStandard)
                {
                    _BlockLaengeStandard = value;
                    OnPropertyChanged("BlockLaengeStandard");
                }
            }
        }

        private int _Anzahl;
        /// <summary>
        /// Restored from settings; RoadSignFromBlock fills it by casting the parsed attribute to
        /// int, which truncates, so a value parsed as 3.9 becomes 3.
        /// </summary>
        public int Anzahl
        {
            get { return _Anzahl; }
            set
            {
                if (value != _Anzahl)
                {
                    _Anzahl = value;
                    OnPropertyChanged("Anzahl");
                }
            }
        }

        private double _Gesamtlaenge;
        public double Gesamtlaenge
        {
            get { return _Gesamtlaenge; }
            set
            {
                if (value != _Gesamtlaenge)
                {
                    _Gesamtlaenge = value;
                    OnPropertyChanged("Gesamtlaenge");
                }
            }
        }

        private string _MotivGroesse;
        /// <summary>
        /// The chosen size as text; GetActRoadSignData compares it with the L2 to L6 strings of the
        /// matching catalogue entry, and callers replace it with the first entry of Motivvarianten
        /// whenever it is not offered there.
        /// </summary>
        public string MotivGroesse {
            get { return _MotivGroesse; }
            set
            {
                if (value != _MotivGroesse)
                {
                    _MotivGroesse = value;
                    OnPropertyChanged("MotivGroesse");
                }
            }
        }

        private string _ActMotiv;
        /// <summary>
        /// Block name of the motif from which the size lists are built; the Kategorie setter
        /// replaces it with the Block of the first picture of the new category.
        /// </summary>
        public string ActMotiv
        {
            get { return _ActMotiv; }
            set
            {
                if (value != _ActMotiv)
                {
                    _ActMotiv = value;
                    OnPropertyChanged("ActMotiv");
                }
            }
        }

        /// <summary>
        /// This list and Motivvarianten are handed to RoadSignFile.CreateListMotivGroesse as the
        /// same instances every time, so whatever that call does to them bypasses these setters and
        /// raises no PropertyChanged.
        /// </summary>
        private List<Motivgroesse> _ListMotivGroesse;
        public List<Motivgroesse> ListMotivGroesse
        {
            get { return _ListMotivGroesse; }
            set
            {
                if (value != _ListMotivGroesse)
                {
                    _ListMotivGroesse = value;
                    OnPropertyChanged("ListMotivGroesse");
                }
            }
        }

        private List<string> _Motivvarianten;
        public List<string> Motivvarianten
        {
            get { return _Motivvarianten; }
            set
            {
                if (value != _Motivvarianten)
                {
                    _Motivvarianten = value;
                    OnPropertyChanged("Motivvarianten");
                }
            }
        }

        private double _Abstand;
        /// <summary>
        /// Like Laenge, a change refreshes VerhaeltnisStrichLuecke through SetLuecke; a value of 0
        /// or below makes the ratio 0.
        /// </summary>
        public double Abstand
        {
            get { return _Abstand; }
            set
            {
                if (value != _Abstand)
                {
                    _Abstand = value;
                    SetLuecke();
                    OnPropertyChanged("Abstand");
                }
            }
        }
        private double _Materialdicke;
        public double Materialdicke
        {
            get { return _Materialdicke; }
            set
            {
                if (value != _Materialdicke)
                {
                    _Materialdicke = value;
                    OnPropertyChanged("Materialdicke");
                }
            }
        }
        private string _Kategorie;
        /// <summary>
        /// Choosing a category rebuilds Images with GetImagesPic, selects its first picture (or
        /// none) and takes that picture's Block as ActMotiv, then rebuilds the motif size lists and
        /// keeps MotivGroesse only if it is still offered. IsKategorie and GetKategorie assign this
        /// property too, so calling them also runs this whole chain.
        /// </summary>
        public string Kategorie
        {
            get { return _Kategorie; }
            set
            {
                if (value != _Kategorie)
                {
                    _Kategorie = value;
                    try
                    {
                        // Errors while building the picture list are swallowed; ActMotiv then
                        // keeps its previous value and the size lists below are built for it.
                        ImageBlock = GetImagesPic(Kategorie, Images);
                        if (ImageBlock!=null)
                            ActMotiv = ImageBlock.Block;
                    }
                    catch
                    {

                    }

                    RoadSignFile.CreateListMotivGroesse(ActMotiv, ListMotivGroesse, Motivvarianten);

                    // Example: sizes "5.00" and "7.50" are offered while MotivGroesse holds
                    // "10.00", so MotivGroesse becomes "5.00"; when no size is offered at all, the
                    // old value is kept.
                    if (!Motivvarianten.Contains(MotivGroesse) && Motivvarianten.Count>0)
                    {
                        MotivGroesse = Motivvarianten[0];
                    }
                    OnPropertyChanged("Kategorie");

                }
            }
        }
        /// <summary>
        /// Auswahlliste der Bilder
        /// </summary>
        private ObservableCollection<string> _ListImages;
        public ObservableCollection<string> ListImages
        {
            get { return _ListImages; }
            set
            {
                if (value != _ListImages)
                {
                    _ListImages = value;
                    OnPropertyChanged("ListImages");
                }
            }
        }

        private string _SchraffurLayer;
        public string SchraffurLayer
        {
            get { return _SchraffurLayer; }
            set
            {
                if (value != _SchraffurLayer)
                {
                    _SchraffurLayer = value;
                    OnPropertyChanged("SchraffurLayer");
                }
            }
        }
        private string _Layer;
        /// <summary>
        /// Layer names are stored as given; checking them against ListLayer and falling back to "0"
        /// happens in the constructor and in RoadSignFromBlock, not in these setters.
        /// </summary>
        public string Layer
        {
            get { return _Layer; }
            set
            {
                if (value != _Layer)
                {
                    _Layer = value;
                    OnPropertyChanged("Layer");
                }
            }
        }
        private string _LayerAttribute;
        public string LayerAttribute
        {
            get { return _LayerAttribute; }
            set
            {
                if (value != _LayerAttribute)
                {
                    _LayerAttribute = value;
                    OnPropertyChanged("LayerAttribute");
                }
            }
        }
        /// <summary>
        /// ausgewähltes Image
        /// </summary>
        private ImageSource _BlockImages;
        /// <summary>
        /// OnPropertyChanged is called without an argument here, so CallerMemberName supplies
        /// "BlockImages" as the property name.
        /// </summary>
        public ImageSource BlockImages
        {
            get { return _BlockImages; }
            set
            {
                if (_BlockImages != value)
                {
                    _BlockImages = value;
                    OnPropertyChanged();
                }
            }
        }

        private string _Oberflaeche;
        /// <summary>
        /// Restored from settings in the constructor and then passed through
        /// Autocad_Functions.GetOberflaeche together with ListOberflaeche, whose return value
        /// replaces it.
        /// </summary>
        public string Oberflaeche
        {
            get { return _Oberflaeche; }
            set
            {
                if (value != _Oberflaeche)
                {
                    _Oberflaeche = value;
                    OnPropertyChanged();
                }
            }
        }

        private ObservableCollection<Zusatzdateien> _ListZusatzdateien;
        /// <summary>
        /// Entries carry a Name and Data; RoadSignFromBlock writes Data for each attribute whose
        /// tag matches no other case and equals a Name, and SaveProp hands the list to
        /// Autocad_Functions.SetPropertieZusatzdateien.
        /// </summary>
        public ObservableCollection<Zusatzdateien> ListZusatzdateien
        {
            get { return _ListZusatzdateien; }
            set
            {
                if (value != _ListZusatzdateien)
                {
                    _ListZusatzdateien = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Positionierung
        /// </summary>
        private ObservableCollection<string> _ListPositionierung;
        /// <summary>
        /// Filled by GetPositionierung, which adds Selection_Elementkante and Selection_Achse when
        /// they are missing, in that order.
        /// </summary>
        public ObservableCollection<string> ListPositionierung
        {
            get { return _ListPositionierung; }
            set
            {
                if (value != _ListPositionierung)
                {
                    _ListPositionierung = value;
                    OnPropertyChanged();
                }
            }
        }

        private string _Positionierung;
        /// <summary>
        /// Changing the positioning mode runs a fixed sequence: erase the alignment built from a
        /// feature line, resolve AlignmentName and SecondaryAlignment for the new mode, normalise
        /// the mode and its angle choice, recompute the coordinates at HalteStation and query the
        /// terrain height there. Each step reads what the one before set, so the order must be
        /// kept.
        /// </summary>
        public string Positionierung
        {
            get { return _Positionierung; }
            set
            {
                if (value != _Positionierung)
                {
                    _Positionierung = value;
                    // Runs first so that an alignment derived from an earlier feature line is
                    // erased before SetAlignmentData resolves the alignment for the new mode.
                    DeleteAlignment2Featureline();
                    SetAlignmentData();
                    // NewPositionierung calls GetPositionierung, which assigns this property
                    // again: the equality check above ends that nested call when the value is
                    // already offered, while an unknown mode is replaced by ListPositionierung[0]
                    // through a full nested run of this setter.
                    NewPositionierung();
                    SetRechtsHochwert(HalteStation.Value);
                    // Rechtswert and Hochwert were refreshed on the line before, so the height is
                    // queried at the new position.
                    HoeheGelaende = Autocad_Functions.GetDGMHeight(HoeheAuswahl, RoadSignFile.Selection_manuell, AlignmentName, HoeheGelaende, Rechtswert, Hochwert, HalteStation.Value);

                    OnPropertyChanged();
                }

            }
        }

        private string _HoeheAuswahl;
        /// <summary>
        /// Changing the height source recomputes HoeheGelaende at the point given by
        /// SecondaryAlignment, HalteStation and AbstandAchseZeichen, and makes the height field
        /// editable only for the manual choice.
        /// </summary>
        public string HoeheAuswahl
        {
            get { return _HoeheAuswahl; }
            set
            {
                if (value != _HoeheAuswahl )
                {
                    _HoeheAuswahl = value;
                    // Coordinates are computed into locals that start at 0 and are not written
                    // back to Rechtswert and Hochwert; only the height query below uses them.
                    double rw = 0, hw = 0;
                    Autocad_Functions.SetRechtsHochwert(SecondaryAlignment, HalteStation.Value, ref rw, ref hw, AbstandAchseZeichen.Value);
                    HoeheGelaende = Autocad_Functions.GetDGMHeight(HoeheAuswahl, RoadSignFile.Selection_manuell, AlignmentName, HoeheGelaende, rw, hw, HalteStation.Value);

                    // IsEditableHoehe is a string bound to the view: "True" for the manual choice
                    // and "False" for every other value, null included.
                    if (HoeheAuswahl != null && HoeheAuswahl.Equals(RoadSignFile.Selection_manuell))
                    {
                        IsEditableHoehe = "True";
                    }
                    else
                    {
                        IsEditableHoehe = "False";

                    }
                    OnPropertyChanged();

                }
            }
        }


        private double _HoeheGelaende;
        /// <summary>
        /// Terrain height of the pictogram. Several setters overwrite it with
        /// Autocad_Functions.GetDGMHeight, which receives the current value as one argument, and
        /// RoadSignFromBlock uses it as the Z of OriginDrawPoint.
        /// </summary>
        public double HoeheGelaende
        {
            get { return _HoeheGelaende; }
            set
            {
                if (value != _HoeheGelaende)
                {
                    _HoeheGelaende = value;

                    OnPropertyChanged();

                }
            }
        }

        /// <summary>
        /// Status des Drehwinkels, 0=keine Drehung,1=Drehung Straßenrichtung:OriginBlock,2=HinterDBlock,3=Nebenachsenrichtung
        /// </summary>
        public int DrehwinkelStatus { get; set; }
        /// <summary>
        /// Liste der verfügbaren Fremdebenen und Basislinien einer Achse
        /// </summary>
        public ObservableCollection<string> ListOberflaeche
        {
            // Created empty by the constructor and filled by Autocad_Functions.GetOberflaeche.
            get; set;
        }

        private AutoCAD.Extensions.Civil.DatabaseServices.Distance _AbstandAchseZeichen;
        /// <summary>
        /// Offset from the alignment, rounded to two decimals before comparing and storing:
        /// assigning 1.236 stores 1.24, and assigning 1.2449 afterwards rounds to the same 1.24 and
        /// changes nothing. A real change moves the point, so coordinates and then the terrain
        /// height are recomputed.
        /// </summary>
        public AutoCAD.Extensions.Civil.DatabaseServices.Distance AbstandAchseZeichen
        {
            get
            {
                return _AbstandAchseZeichen;
            }
            set
            {
                if (Math.Round(value.Value, 2) != _AbstandAchseZeichen)
                {
                    _AbstandAchseZeichen = Math.Round(value.Value, 2);
                    SetRechtsHochwert(HalteStation.Value);
                    HoeheGelaende = Autocad_Functions.GetDGMHeight(HoeheAuswahl, RoadSignFile.Selection_manuell, AlignmentName, HoeheGelaende, Rechtswert, Hochwert, HalteStation.Value);

                    OnPropertyChanged("AbstandAchseZeichen");
                }
            }
        }
        private double _AbstandStart;
        /// <summary>
        /// Rounded to two decimals like the other length and coordinate fields; it is only stored
        /// here, restored from settings and saved back.
        /// </summary>
        public double AbstandStart
        {
            get { return _AbstandStart; }
            set
            {
                if (Math.Round(value, 2) != _AbstandStart)
                {
                    _AbstandStart = Math.Round(value, 2);
                    OnPropertyChanged("AbstandStart");
                }
            }
        }
        private double _Rechtswert;
        /// <summary>
        /// Rounded to two decimals; unlike Hochwert, this setter does not query the height, which
        /// is why SetRechtsHochwert assigns Rechtswert before Hochwert.
        /// </summary>
        public double Rechtswert
        {
            get { return _Rechtswert; }
            set
            {
                if (Math.Round(value, 2) != _Rechtswert)
                {
                    _Rechtswert = Math.Round(value, 2);
                    OnPropertyChanged("Rechtswert");
                }
            }
        }
        private double _Hochwert;
        public double Hochwert
        {
            get { return _Hochwert; }
            set  
            {
                if (Math.Round(value, 2) != _Hochwert)
                {
                    _Hochwert = Math.Round(value, 2);
                    // The height query reads Rechtswert, which must already hold the matching
                    // easting; if the rounded northing is unchanged, no new height is fetched even
                    // when the easting did change.
                    HoeheGelaende = Autocad_Functions.GetDGMHeight(HoeheAuswahl, RoadSignFile.Selection_manuell, AlignmentName, HoeheGelaende, Rechtswert, Hochwert, HalteStation.Value);
                    OnPropertyChanged("Hochwert");
                }
            }
        }

        private string _VisibilityAchse;
        /// <summary>
        /// Holds WPF Visibility names as strings; SetVisibilityPositionierung always sets
        /// VisibilityAchse and VisibilityFrei to opposite values.
        /// </summary>
        public string VisibilityAchse
        {
            get { return _VisibilityAchse; }
            set
            {
                if (value != _VisibilityAchse)
                {
                    _VisibilityAchse = value;
                    OnPropertyChanged();
                }
            }
        }

        private string _VisibilityFrei;
        public string VisibilityFrei
        {
            get { return _VisibilityFrei; }
            set
            {
                if (value != _VisibilityFrei)
                {
                    _VisibilityFrei = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Plain field without notification holding the placement angle in radians; SetAngleToTyp
        /// fills it from Positionierungswinkel and SetRadianToAngle converts back, both according
        /// to CreateRoadSign.CivilAngleTyp.
        /// </summary>
        public double PositionierungswinkelRadian;
        private double _Positionierungswinkel;
        /// <summary>
        /// Angle in the Civil angle unit, rounded to two decimals on every assignment, so values
        /// converted by SetRadianToAngle are rounded here too.
        /// </summary>
        public double Positionierungswinkel
        {
            get { return _Positionierungswinkel; }
            set
            {
                if (Math.Round(value, 2) != _Positionierungswinkel)
                {
                    _Positionierungswinkel = Math.Round(value, 2);
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Auswahlliste der Featurlinie
        /// </summary>
        private ObservableCollection<string> _ListFeatureLines;
        public ObservableCollection<string> ListFeatureLines
        {
            get { return _ListFeatureLines; }
            set
            {
                if (value != _ListFeatureLines)
                {
                    _ListFeatureLines = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Liste der Winkel
        /// </summary>
        private ObservableCollection<string> _ListWinkel;
        public ObservableCollection<string> ListWinkel
        {
            get { return _ListWinkel; }
            set
            {
                if (value != _ListWinkel)
                {
                    _ListWinkel = value;
                    OnPropertyChanged();
                }
            }
        }

        private string _Winkel;
        /// <summary>
        /// Choosing an angle option other than the manual one recomputes the coordinates, but only
        /// in axis positioning and once SecondaryAlignment is set. NewPositionierung assigns
        /// Selection_sichtbar here whenever axis positioning is chosen.
        /// </summary>
        public string Winkel
        {
            get { return _Winkel; }
            set
            {
                if (value != _Winkel)
                {
                    _Winkel = value;

                    if (Positionierung != null && !Winkel.Equals(RoadSignFile.Selection_manuell) && Positionierung.Equals(RoadSignFile.Selection_Achse))
                    {
                        if (!SecondaryAlignment.IsNull)
                        {
                            SetRechtsHochwert(HalteStation.Value);
                        }
                    }

                    OnPropertyChanged();
                }
            }
        }
        private string _IsEditableHoehe;
        public string IsEditableHoehe
        {
            get { return _IsEditableHoehe; }
            set
            {
                if (value != _IsEditableHoehe)
                {
                    _IsEditableHoehe = value;

                    OnPropertyChanged();
                }
            }
        }
        #endregion

        /// <summary>
        /// Source of ListKategories and of the CivilAngleTyp used by both angle conversions, so it
        /// must be set before SetAngleToTyp or SetRadianToAngle is called.
        /// </summary>
        CreateRoadPictogram m_CreateRoadSign;
        public CreateRoadPictogram CreateRoadSign
        {
            get { return m_CreateRoadSign; }
            set { m_CreateRoadSign = value; }
        }
        /// <summary>
        /// Dialog initialisieren
        /// </summary>
        public DialogData_RoadPictogram()
        {

        }
        /// <summary>
        /// Dialog initialisieren
        /// </summary>
        /// <param name="createroadsign"></param>
        /// <param name="roadsignfile"></param>
        public DialogData_RoadPictogram(CreateRoadPictogram createroadsign, RoadMarkingsFile roadsignfile)
        {
            // The label shows "feet" only when the working drawing's Insunits is Feet; every other
            // unit is labelled "m".
            var unit = "m";
            if (HostApplicationServices.WorkingDatabase.Insunits.Equals(UnitsValue.Feet))
               unit = "feet";

            DialogMaterialdicke = Properties.Resources.Dialog_Materialdicke + " (" + unit + "):";
            // CreateRoadSign and RoadSignFile are assigned before any other property because the
            // Kategorie, Positionierung and height setters used below read them.
            CreateRoadSign = createroadsign;
            RoadSignFile = roadsignfile;
            
            Markierungsart = "Piktogramm";
            Markierungstyp = "";

            ListHoehe = CreateRoadCrossmark.GetAllDGM(RoadSignFile.Selection_manuell);
            ListOberflaeche = new ObservableCollection<string>();
            ListZusatzdateien = new ObservableCollection<Zusatzdateien>();

            /// Motivgröße
            ListMotivGroesse = new List<Motivgroesse>();
            // All collections are created before Kategorie is assigned, since its setter uses
            // Images, ListMotivGroesse and Motivvarianten.
            Motivvarianten = new List<string>();
            ListFeatureLines = new ObservableCollection<string>();
            Images = new ObservableCollection<PicClass>();
            ListPositionierung = new ObservableCollection<string>();
            ListWinkel = new ObservableCollection<string>();

            // The saved Regelwerk category is reused if it is still offered, otherwise the first
            // category; with an empty list Kategorie stays null and GetImagesPic builds no
            // pictures.
            ListKategories = createroadsign.ListKategories;
            if (ListKategories.Contains(Properties.Settings.Default.Regelwerk))
                Kategorie = Properties.Settings.Default.Regelwerk;
            else  if (ListKategories.Count > 0)
                    Kategorie = ListKategories[0];
            /// Höhe
            HoeheAuswahl = Properties.Settings.Default.HoeheAuswahl;
            // An empty saved choice or one no longer offered falls back to manual height entry,
            // which the HoeheAuswahl setter then handles once more.
            if (HoeheAuswahl.Length<=0 || !ListHoehe.Contains(HoeheAuswahl))
            {
                HoeheAuswahl = RoadSignFile.Selection_manuell;
            }
            // The saved height is assigned after the HoeheAuswahl setter has already computed one,
            // so the stored value wins at this point.
            HoeheGelaende = Properties.Settings.Default.HoeheGelaende;
            if (HoeheAuswahl != null && HoeheAuswahl.Equals(RoadSignFile.Selection_manuell))
            {
                IsEditableHoehe = "True";
            }
            else
            {
                IsEditableHoehe = "False";

            }

            Gesamtlaenge = 0;

            RoadSignBlockIdent = "";
            OriginDrawPoint = Point3d.Origin;
            /// Motiv-Verwaltung
            MotivGroesse = Properties.Settings.Default.Motivgroesse;
            // The saved motif replaces the ActMotiv that the Kategorie setter derived from the
            // first picture, and the size lists are rebuilt for it on the next line.
            ActMotiv = Properties.Settings.Default.ActMotiv;

            RoadSignFile.CreateListMotivGroesse(ActMotiv, ListMotivGroesse, Motivvarianten);
            if (!Motivvarianten.Contains(MotivGroesse) && Motivvarianten.Count > 0)
            {
                MotivGroesse = Motivvarianten[0];
            }

            Breite = 0;

            Anzahl = Properties.Settings.Default.Anzahl;

            VerhaeltnisStrichLuecke = 0;
            // Abstand is set while Laenge is still 0, so SetLuecke yields 0 here; the ratio is
            // computed again after Laenge is set further down.
            Abstand = Properties.Settings.Default.Abstand;

            Materialdicke = Properties.Settings.Default.Materialdicke;
            /// Layer
            ListLayer = CreateRoadMarkings.GetAllLayers();
            Layer = Properties.Settings.Default.Layer;
            SchraffurLayer = Properties.Settings.Default.SchraffurLayer;
            LayerAttribute = Properties.Settings.Default.LayerAttribute;

            // Each layer falls back to "0" when the saved name does not exist in the drawing's
            // layer list.
            if (!ListLayer.Contains(Layer))
                Layer = "0";
            if (!ListLayer.Contains(SchraffurLayer))
                SchraffurLayer = "0";
            if (!ListLayer.Contains(LayerAttribute))
                LayerAttribute = "0";

            /// Featurelinie
            Autocad_Functions.GetAllFeatureLine(ListFeatureLines);

            // Both alignment ids start as ObjectId.Null, so DeleteAlignment2Featureline returns at
            // once when the Positionierung setter runs below.
            FeatureLineAlignment = ObjectId.Null;
            SecondaryAlignment = ObjectId.Null;
            // Positionierung is still null at this point, so the AlignmentName setter skips its
            // feature-line lookup; the lookup happens inside the Positionierung setter instead.
            AlignmentName = Properties.Settings.Default.Alignment_PICTO;

            // HalteStation is restored before Positionierung, because that setter computes
            // coordinates and height at this station.
            HalteStation = new Station(Properties.Settings.Default.Haltestation_PICTO);
            Positionierung = Properties.Settings.Default.Positionierung_PICTO;

            // Resolves the alignment once more for the mode now in place; in feature-line mode
            // this also resets HalteStation to the start of the derived alignment.
            SetAlignmentData();
            /// Achse

            AbstandAchseZeichen = Properties.Settings.Default.AbstandNebenachse_PICTO;
            // Restored after the alignment is resolved, so the saved offset assigned just before
            // already computed the coordinates along it.
            AbstandStart = Properties.Settings.Default.AbstandStart;
            Winkel = Properties.Settings.Default.Winkel;
            Positionierungswinkel = Properties.Settings.Default.Positionierungswinkel;
            // Converts the restored Positionierungswinkel to radians for the Civil angle unit in
            // use.
            SetAngleToTyp();

            /// Oberfläche
            Oberflaeche = Properties.Settings.Default.Oberflaeche;
            Oberflaeche = Autocad_Functions.GetOberflaeche(ListOberflaeche, RoadSignFile.Oberflaechedatei, Oberflaeche);
            /// Zusatzdaten            
            Autocad_Functions.GetZusatzdateien(ListZusatzdateien, RoadSignFile.Zusatzdateien);

            // Axis fields are shown by default; GetPositionierung in the block below sets both
            // visibilities from the actual mode.
            VisibilityAchse = "Visible";
            VisibilityFrei = "Collapsed";
            OriginDrawPoint = Point3d.Origin;

            Visible_VKZChange = false;
            // Any exception in this block is swallowed, so the steps after the one that threw are
            // skipped and keep their defaults, the dialog title included.
            try
            {
                ImageBlock = GetImagesPic(Kategorie, Images);
                
                GetPositionierung();
                SetWinkelPositionierung();
               
                // Laenge starts at 5.0 with unit scales and the standard flag set;
                // GetActRoadSignData overwrites them when it finds an entry matching the selected
                // picture and size.
                Laenge = 5.0;
                BlockBreiteScale = 1;
                BlockLaengeScale = 1;
                BlockLaengeStandard = true;
                GetActRoadSignData();
                // Recomputes the ratio with the final Laenge and Abstand.
                SetLuecke();

                Dialogueberschrift = Properties.Resources.Pictogram;

            }
            catch
            {
            }
        }

        /// <summary>
        /// Berechnet das Verhältnis von Strich zu Lücke
        /// </summary>
        public void SetLuecke()
        {
            // Example: Laenge 5 and Abstand 3 give 5 / 3 rounded to 1.67; an Abstand of 0 or below
            // leaves the ratio at 0 and avoids dividing by zero.
            VerhaeltnisStrichLuecke = 0;
            if (Abstand > 0)
            {
                VerhaeltnisStrichLuecke = Math.Round(Laenge / Abstand, 2);
            }
        }

        /// <summary>
        /// Resolves AlignmentName and SecondaryAlignment for the current positioning: in axis mode
        /// against the Civil alignments of the active document, otherwise against ListFeatureLines
        /// and the alignment derived from the chosen feature line.
        /// </summary>
        public void SetAlignmentData()
        {
            if (AlignmentName == null || AlignmentName.Length < 0)
                AlignmentName = "";

            if (Positionierung!=null && Positionierung.Equals(RoadSignFile.Selection_Achse))
            {
                bool exist = false;
                using (var t = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                {

                    // Takes the first alignment whose name equals AlignmentName exactly.
                    foreach (ObjectId id in CivilApplication.ActiveDocument.GetAlignmentIds())
                    {
                        var ali = t.GetObject(id, OpenMode.ForRead) as Alignment;
                        if (AlignmentName.Equals(ali.Name))
                        {
                            exist = true;
                            // The SecondaryAlignment setter copies the name back into
                            // AlignmentName, which is the same value here, so that setter does
                            // nothing.
                            SecondaryAlignment = id;
                            break;
                        }
                    }

                    // Without a match the first alignment of the document is used; if the document
                    // has none, AlignmentName becomes empty and SecondaryAlignment keeps its
                    // previous id.
                    if (!exist)
                    {
                        if (CivilApplication.ActiveDocument.GetAlignmentIds().Count > 0)
                        {
                            var id = CivilApplication.ActiveDocument.GetAlignmentIds()[0];
                            var ali = t.GetObject(id, OpenMode.ForRead) as Alignment;
                            AlignmentName = ali.Name;
                            SecondaryAlignment = id;
                        }
                        else
                            AlignmentName = "";


                    }
                    t.Commit();

                }
            }
            else
            {
                // A name not offered as a feature line is replaced by the first feature line when
                // there is one; assigning it runs the AlignmentName setter, which already performs
                // the same lookup when the name changes.
                if (!ListFeatureLines.Contains(AlignmentName))
                {
                    if (ListFeatureLines.Count > 0)
                        AlignmentName = ListFeatureLines[0];
                }
                if (AlignmentName.Length > 0)
                {
                    var id = DialogData_RoadMarkings.GetFeatureLine(AlignmentName);
                    if (!id.Equals(ObjectId.Null))
                    {
                        using (var t = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                        {
                            var _l = t.GetObject(id, OpenMode.ForRead) as FeatureLine;
                            GetAlignment2Featureline(t, _l, _l.StartPoint);
                            // SecondaryAlignment is opened right after GetAlignment2Featureline,
                            // so it must refer to an alignment by then; HalteStation then restarts
                            // at that alignment's starting station.
                            var ali = t.GetObject(SecondaryAlignment, OpenMode.ForRead) as Alignment;
                            HalteStation = new Station(ali.StartingStation);
                            t.Commit();
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Winkel vom Civil zum SetValue
        /// </summary>
        public void SetAngleToTyp()
        {
            // Converts Positionierungswinkel to PositionierungswinkelRadian. PI leaves the radian
            // value untouched, Rad copies it, Grad multiplies by pi/180 (90 gives about 1.5708),
            // and Gon adds 100 before converting, so 100 gon gives pi before NormAngle is applied.
            switch (CreateRoadSign.CivilAngleTyp)
            {
                case AngleTyp.PI:
                    {


                        return;
                    }
                case AngleTyp.Rad:
                    {

                        PositionierungswinkelRadian = Positionierungswinkel;

                        return;
                    }



                case AngleTyp.Grad:
                    {

                        PositionierungswinkelRadian = Positionierungswinkel * Math.PI / 180;
                        return;
                    }
                case AngleTyp.Gon:
                    {
                        PositionierungswinkelRadian = (((Positionierungswinkel+100) * Math.PI) / 200).NormAngle();

                        return;
                    }


            }


        }
        /// <summary>
        /// Winkel vom SetValue zum Civil
        /// </summary>
        public void SetRadianToAngle()
        {
            // Reverse of SetAngleToTyp: Grad gives 180 * radians / pi (pi/2 gives 90); Gon
            // subtracts pi/2, applies NormAngle and scales by 200/pi, so pi gives 100; PI changes
            // nothing. Every result is then rounded to two decimals by the Positionierungswinkel
            // setter.
            switch (CreateRoadSign.CivilAngleTyp)
            {
                case AngleTyp.PI:
                    {

                        return;
                    }
                case AngleTyp.Rad:
                    {

                        Positionierungswinkel = PositionierungswinkelRadian;


                        return;
                    }



                case AngleTyp.Grad:
                    {
                        Positionierungswinkel = (180 * PositionierungswinkelRadian) / Math.PI;

                        return;
                    }
                case AngleTyp.Gon:
                    {
                        Positionierungswinkel = Math.Round((200 * ((PositionierungswinkelRadian - (Math.PI/2)).NormAngle())) / Math.PI, 2);

                        return;
                    }


            }

        }
        /// <summary>
        /// Sichert alle Eigenschaften für den AutoCAD-User
        /// </summary>
        public void SaveProp()
        {
            // Layer
            Properties.Settings.Default.Layer = Layer;
            // Writes the current choices into the user settings that the constructor reads back,
            // then persists them with Save; values derived at runtime, such as Laenge, the scales,
            // the coordinates and the pictures, are not stored.
            Properties.Settings.Default.LayerAttribute = LayerAttribute;
            Properties.Settings.Default.SchraffurLayer = SchraffurLayer;
            // Alignment

            Properties.Settings.Default.AbstandNebenachse_PICTO = AbstandAchseZeichen.Value;

            Properties.Settings.Default.Alignment_PICTO = AlignmentName;
            // The station is saved as its double value; the constructor wraps it in a new Station
            // again.
            Properties.Settings.Default.Haltestation_PICTO = HalteStation.Value;
            Properties.Settings.Default.Positionierung_PICTO = Positionierung;

            Properties.Settings.Default.AbstandStart = AbstandStart;
            // Regelwerk
            Properties.Settings.Default.Regelwerk = Kategorie;
            // Höhe
            Properties.Settings.Default.HoeheAuswahl = HoeheAuswahl;
            Properties.Settings.Default.Winkel = Winkel;
            Properties.Settings.Default.Positionierungswinkel = Positionierungswinkel;
            Properties.Settings.Default.HoeheGelaende = HoeheGelaende;
            // Anzahl
            Properties.Settings.Default.Anzahl = Anzahl;

            // Motiv
            Properties.Settings.Default.Abstand = Abstand;
            
            // Oberflaeche

            Properties.Settings.Default.Oberflaeche = Oberflaeche;

            Properties.Settings.Default.Materialdicke = Materialdicke;
            // Zusatzdarten
            Autocad_Functions.SetPropertieZusatzdateien(ListZusatzdateien);

            // Motivgrößen in den Properties sichern
            Properties.Settings.Default.Motivgroesse = MotivGroesse;

            // Aktives Motiv sichern
            Properties.Settings.Default.ActMotiv = ActMotiv;

            // Without this call the assigned settings are not persisted for the next session.
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Searches every block definition for references carrying the given ident and the
        /// pictogram markers, copies each matching reference's attributes into the dialog state and
        /// re-derives lists, alignment, pictures and sizes as the constructor does. The break below
        /// leaves only the loop over one definition's references, so a later definition with
        /// another match overwrites the state again.
        /// </summary>
        public void RoadSignFromBlock(string blockident)
        {
            using (var t = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                BlockTable bt = t.GetObject(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead) as BlockTable;

                // With no block table there is nothing to load; the transaction is still committed
                // before returning.
                if (bt == null)
                {
                    t.Commit();
                    return;
                }

                foreach (ObjectId idBtr in bt)
                {
                    BlockTableRecord btr = (BlockTableRecord)t.GetObject(idBtr, OpenMode.ForRead);

                    if (btr != null)
                    {
                        // Only references that directly use this definition are listed.
                        foreach (ObjectId id in btr.GetBlockReferenceIds(true, false))
                        {
                            BlockReference br = (BlockReference)t.GetObject(id, OpenMode.ForRead);
                            // z counts how many of the three identifying attributes match: the
                            // ident, type "2D-EINZEL-MARKINGS" and marking type "PICTOGRAM"; a
                            // reference is loaded only when z reaches 3.
                            int z = 0;
                            foreach (ObjectId arId in br.AttributeCollection)
                            {
                                DBObject obj = t.GetObject(arId, OpenMode.ForRead);
                                AttributeReference ar = (AttributeReference)obj;

                                if (ar.Tag.Equals(RoadSignFile.Attribut_BLOCKIDENT) && ar.TextString.Equals(blockident))
                                    z++;
                                if (ar.Tag.Equals(RoadSignFile.Attribut_TYP) && ar.TextString.Equals("2D-EINZEL-MARKINGS"))
                                    z++;
                                if (ar.Tag.Equals(RoadSignFile.Attribut_MARKINGSTYP) && ar.TextString.Equals("PICTOGRAM"))
                                    z++;

                            }
                            if (z == 3)
                            {

                                // ImageBlock must already be set here; the reference's block name
                                // is a first guess that a ZEICHEN attribute replaces.
                                ImageBlock.Block = br.Name;
                                RoadSignBlockIdent = blockident;

                                string kat =null;
                                
                                // Attributes are applied in the order stored in the reference, and
                                // each assignment goes through its property setter with side
                                // effects: a Kategorie attribute rebuilds Images and replaces
                                // ImageBlock, a Positionierung attribute re-resolves the alignment
                                // with the AlignmentName known so far, and a Hochwert attribute
                                // queries the height.
                                foreach (ObjectId arId in br.AttributeCollection)
                                {
                                    DBObject obj = t.GetObject(arId, OpenMode.ForRead);
                                    AttributeReference ar = (AttributeReference)obj;
                                    if (ar.Tag.Equals(RoadSignFile.Attribut_ZEICHEN))
                                    {
                                        kat = ar.TextString;

                                        // The sign name from the attribute becomes the picture's
                                        // Block, and kat remembers it for selecting the picture
                                        // once all attributes are read.
                                        ImageBlock.Block = ar.TextString;

                                        var imagefile = System.IO.Path.GetDirectoryName(RoadSignFile.RoadMarkingsdatei) + System.IO.Path.DirectorySeparatorChar + "Images" + System.IO.Path.DirectorySeparatorChar + ImageBlock.Block + ".bmp";

                                        // The bitmap is looked up in the Images folder next to
                                        // RoadMarkingsdatei under the block name plus ".bmp"; a
                                        // missing file keeps the current picture.
                                        if (ImageBlock != null && File.Exists(imagefile))
                                            ImageBlock.Img = new BitmapImage(new Uri(imagefile));


                                    }

                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_Layer))
                                        Layer = ar.TextString;
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_LayerAttribute))
                                        LayerAttribute = ar.TextString;
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_SchraffurLayer))
                                        SchraffurLayer = ar.TextString;
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_HoeheAuswahl))
                                        HoeheAuswahl = ar.TextString;
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_HoeheGelaende))
                                        HoeheGelaende = MathFunctions.ToDouble(ar.TextString);
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_Hochwert))
                                        Hochwert = MathFunctions.ToDouble(ar.TextString);
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_Rechtswert))
                                        Rechtswert = MathFunctions.ToDouble(ar.TextString);
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_OriginX))
                                        MathFunctions.ToDouble(ar.TextString);
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_OriginY))
                                        MathFunctions.ToDouble(ar.TextString);
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_STATION))
                                        HalteStation = new Station(MathFunctions.ToDouble(ar.TextString));
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_Oberflaeche))
                                        Oberflaeche = ar.TextString;
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_Materialdicke))
                                        Materialdicke = MathFunctions.ToDouble(ar.TextString);
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_Positionierung))
                                        Positionierung = ar.TextString;
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_Abstand))
                                        Abstand = MathFunctions.ToDouble(ar.TextString);
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_ACHSE))
                                        AlignmentName = ar.TextString;
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_VerhaeltnisStrichLuecke))
                                        VerhaeltnisStrichLuecke = MathFunctions.ToDouble(ar.TextString);
                                    else if ((ar.Tag.Equals("MarkierungsLaenge") || ar.Tag.Equals(RoadSignFile.Attribut_Laenge)))
                                        Laenge = MathFunctions.ToDouble(ar.TextString);
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_ImageNummer))
                                    {
                                        // ImgNummer and ImgName are only written when a picture
                                        // entry exists at that moment.
                                        if (ImageBlock != null)
                                            ImageBlock.ImgNummer = ar.TextString;
                                    }
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_ImgName))
                                    {
                                        if (ImageBlock != null)
                                            ImageBlock.ImgName = ar.TextString;
                                    }
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_Kategorie))
                                        Kategorie = ar.TextString;
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_Winkel))
                                        Winkel = ar.TextString;
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_AbstandAchseZeichen))
                                        AbstandAchseZeichen = MathFunctions.ToDouble(ar.TextString);
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_Positionierungswinkel))
                                        Positionierungswinkel = MathFunctions.ToDouble(ar.TextString);
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_Anzahl))
                                        Anzahl = (int)MathFunctions.ToDouble(ar.TextString);
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_AbstandStart))
                                        AbstandStart = MathFunctions.ToDouble(ar.TextString);
                                   
                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_Motivgroesse))
                                        MotivGroesse = ar.TextString;

                                    else if (ar.Tag.Equals(RoadSignFile.Attribut_ActMotiv))
                                        ActMotiv = ar.TextString;

                                    else
                                        foreach (var zusatz in ListZusatzdateien)
                                        {
                                            // Every additional data entry whose Name equals the
                                            // tag receives the text, so duplicate names all get
                                            // the same value.
                                            if (ar.Tag.Equals(zusatz.Name))
                                            {
                                                zusatz.Data = ar.TextString;
                                            }

                                        }
                                }
                                // The editable flag is recomputed because a HoeheAuswahl attribute
                                // equal to the current value would not have run its setter.
                                if (HoeheAuswahl.Equals(RoadSignFile.Selection_manuell))
                                {
                                    IsEditableHoehe = "True";
                                }
                                else
                                {
                                    IsEditableHoehe = "False";

                                }
                                // Layers read from the block fall back to "0" when the drawing no
                                // longer has them.
                                if (!ListLayer.Contains(Layer))
                                    Layer = "0";
                                if (!ListLayer.Contains(SchraffurLayer))
                                    SchraffurLayer = "0";
                                if (!ListLayer.Contains(LayerAttribute))
                                    LayerAttribute = "0";
                                // Motiv-Verwaltung
                                RoadSignFile.CreateListMotivGroesse(ActMotiv, ListMotivGroesse, Motivvarianten);
                                // The size variants are rebuilt for the loaded ActMotiv, and a
                                // loaded size that is not offered falls back to the first variant.
                                if (!Motivvarianten.Contains(MotivGroesse) && Motivvarianten.Count > 0)
                                {
                                    MotivGroesse = Motivvarianten[0];
                                }


                                // Resolves the alignment for the loaded AlignmentName and
                                // positioning after all attributes are in place, whatever order
                                // they came in.
                                SetAlignmentData();
                                // ImageBlock is first rebuilt from the loaded category; when a
                                // ZEICHEN attribute was present, GetKategorie then selects the
                                // category containing that block and its picture.
                                ImageBlock = GetImagesPic(Kategorie, Images);
                                if (kat != null)
                                {
                                    ImageBlock = GetKategorie(Images, kat);
                                }
                                GetPositionierung();
                                SetWinkelPositionierung();

                                // May overwrite the Laenge read from the attribute when a
                                // catalogue entry matches the picture and size.
                                GetActRoadSignData();
                                // The pictogram is redrawn at the reference's insertion point,
                                // with the terrain height as its Z value.
                                OriginDrawPoint = new Point3d(br.Position.X, br.Position.Y, HoeheGelaende);
                                // Marks that the dialog now edits an existing pictogram.
                                Visible_VKZChange = true;
                                break;
                            }
                        }

                    }

                }
                // Committed even when no reference matched; the dialog state then stays unchanged.
                t.Commit();
            }
        }

        /// <summary>
        /// Vergleicht die geladene Kategorie mit einem Vorhandenen Kategorieeintrag (zB. Standard und 1S)
        /// </summary>
        /// <param name="ActKategorie"></param>
        /// <param name="RoadSignFileKategorie"></param>
        /// <returns></returns>
        public bool IsKategorie(string ActKategorie, string RoadSignFileKategorie)
        {

            // Exact equality matches directly.
            if (ActKategorie.Equals(RoadSignFileKategorie))
            {
                return true;
            }
            else
            {

                var i = RoadSignFileKategorie.LastIndexOf("_");
                // Otherwise the file category is cut at its last underscore: "Standard" against
                // "Standard_0" compares "Standard", matches, and sets Kategorie to "Standard_0"
                // through its setter. An underscore at index 0 or none at all never matches, and
                // after the switch a later "Standard_1" no longer matches "Standard_0".
                if (i > 0)
                {
                    // Abschneiden von "_0" oder "_1" ergibt "Standard" und "1S"
                    var test = RoadSignFileKategorie.Substring(0, i);

                    if (ActKategorie.Equals(test))
                    {
                        Kategorie = RoadSignFileKategorie;
                        return true;
                    }

                }



            }
            return false;

        }

        /// <summary>
        /// Liest die Daten der aktiven  Road-Sign
        /// </summary>
        public void GetActRoadSignData()
        {
            // Looks up the catalogue entry of the current category whose Block equals the selected
            // picture's ImgNummer and derives Laenge and both scales from the size in
            // MotivGroesse. The flag is reset first, so it ends true only on the L1 fallback.
            BlockLaengeStandard = false;
            
            if (Kategorie != null && ImageBlock != null)
            {
                foreach (RoadMarkingsData data in RoadSignFile.m_aList)
                {
                    // IsKategorie may switch Kategorie to a suffixed variant, and that setter
                    // replaces ImageBlock while this loop is still running.
                    if (IsKategorie(Kategorie, data.Kategorie))
                    {
                        if (ImageBlock != null && ImageBlock.ImgNummer.Length > 0)
                        {
                            // An empty ImgNummer matches no entry and leaves Laenge and the scales
                            // as they were.
                            if (data.Block.Equals(ImageBlock.ImgNummer))
                            {
                                // Feineinstellung über motiv Größe
                                if (MotivGroesse.Equals(data.L6))
                                {
                                    // Sizes are tried from L6 down to L2, so if two columns hold
                                    // the same text the higher one wins. Example: MotivGroesse
                                    // "7.50" equal to L3 with catalogue Laenge 5 gives Laenge 7.5,
                                    // width scale from B3 and length scale 1.5.
                                    Laenge = MathFunctions.ToDouble(data.L6);
                                    BlockBreiteScale = MathFunctions.ToDouble(data.B6);
                                    BlockLaengeScale = MathFunctions.ToDouble(data.L6) / MathFunctions.ToDouble(data.Laenge);
                                }
                                else if (MotivGroesse.Equals(data.L5))
                                {
                                    Laenge = MathFunctions.ToDouble(data.L5);
                                    BlockBreiteScale = MathFunctions.ToDouble(data.B5);
                                    BlockLaengeScale = MathFunctions.ToDouble(data.L5) / MathFunctions.ToDouble(data.Laenge);
                                }
                                else if (MotivGroesse.Equals(data.L4))
                                {
                                    Laenge = MathFunctions.ToDouble(data.L4);
                                    BlockBreiteScale = MathFunctions.ToDouble(data.B4);
                                    BlockLaengeScale = MathFunctions.ToDouble(data.L4) / MathFunctions.ToDouble(data.Laenge);
                                }

                                else if (MotivGroesse.Equals(data.L3))
                                {
                                    Laenge = MathFunctions.ToDouble(data.L3);
                                    BlockBreiteScale = MathFunctions.ToDouble(data.B3);
                                    BlockLaengeScale = MathFunctions.ToDouble(data.L3) / MathFunctions.ToDouble(data.Laenge);
                                }
                                else if (MotivGroesse.Equals(data.L2))
                                {
                                    Laenge = MathFunctions.ToDouble(data.L2);
                                    BlockBreiteScale = MathFunctions.ToDouble(data.B2);
                                    BlockLaengeScale = MathFunctions.ToDouble(data.L2) / MathFunctions.ToDouble(data.Laenge);
                                }
                                else
                                {
                                    // A size matching none of L2 to L6 uses the standard column L1
                                    // and sets BlockLaengeStandard.
                                    BlockLaengeStandard = true;
                                    Laenge = MathFunctions.ToDouble(data.L1);
                                    BlockBreiteScale = MathFunctions.ToDouble(data.B1);
                                    BlockLaengeScale = MathFunctions.ToDouble(data.L1) / MathFunctions.ToDouble(data.Laenge);
                                }


                                // Only the first matching entry is used.
                                return;
                            }



                        }
                    }
                }

            }

        }

        /// <summary>
        /// Erstellt die Pic-Liste der "Images" und liefert den Aktuellen ImageBlock  
        /// </summary>
        /// <param name="sKategorie"></param>
        /// <param name="aListImages"></param>
        /// <returns></returns>
        public PicClass GetImagesPic(string sKategorie, ObservableCollection<PicClass> aListImages, string actblock = null)
        {
            // Builds the picture list for one category by exact name match and returns the entry
            // whose Block equals actblock, otherwise the first picture, or null when none was
            // built.
            var ActPicClass = (PicClass)null;



            // The list is cleared even for a null category, which then returns null.
            aListImages.Clear();

            if (sKategorie == null)
                return ActPicClass;

            /// Block einer Road-Sign
            foreach (RoadMarkingsData data in RoadSignFile.m_aList)
            {
                // Parameter aus Datei in Data
                if (data.Kategorie.Length > 0)
                {
                    // Darstellung der Road-Sign
                    if (sKategorie.Equals(data.Kategorie))
                    {
                        // Only entries with a Darstellung whose image file exists in the Images
                        // folder beside RoadMarkingsdatei become pictures; others are skipped.
                        if (data.Darstellung.Length > 0)
                        {
                            var sp = System.IO.Path.GetDirectoryName(RoadSignFile.RoadMarkingsdatei) + System.IO.Path.DirectorySeparatorChar + "Images" + System.IO.Path.DirectorySeparatorChar + data.Darstellung;
                            if ( File.Exists(sp))
                            { 
                                var imageSource = new BitmapImage(new Uri(sp));

                                PicClass pic = new PicClass
                                {
                                    Img = imageSource,
                                    ImgName = data.Beschreibung,
                                    ImgNummer = data.Nummer,
                                    Block = data.Block,
                                    RoadSignData = data
                                };
                                // If several entries share actblock, the last one added is
                                // returned.
                                if (actblock != null && data.Block.Equals(actblock))
                                    ActPicClass = pic;

                                aListImages.Add(pic);
                            }
                        }
                    }
                }
            }
            // Without a match for actblock, the first picture becomes the selection.
            if (aListImages.Count > 0 && ActPicClass == null)
            {
                ActPicClass = aListImages[0];
            }

            return ActPicClass;
        }

        /// <summary>
        /// Ermittelt die Kategorie zum Block, erstellt die Pic-Liste der "Images" und liefert den Aktuellen ImageBlock  
        /// </summary>
        /// <param name="aListImages"></param>
        /// <param name="actblock"></param>
        /// <returns></returns>
        public PicClass GetKategorie(ObservableCollection<PicClass> aListImages, string actblock)
        {
            // Finds the category of actblock, then builds that category's picture list using
            // IsKategorie, so suffixed variants such as "Standard_0" and "Standard_1" of
            // "Standard" are included.
            var ActPicClass = (PicClass)null;
        
            aListImages.Clear();


            foreach (RoadMarkingsData data in RoadSignFile.m_aList)
            {
                // Parameter aus Datei in Data
                if (data.Kategorie.Length > 0)
                {
                    // Darstellung der Road-Sign
                    if (actblock!=null && data.Block.Equals(actblock))
                    {
                        // The first catalogue entry with this block decides the category;
                        // assigning Kategorie runs its setter when the value differs, which
                        // rebuilds Images and resets ImageBlock and ActMotiv.
                        Kategorie = data.Kategorie;
                        break;
                    }
                }
            }
            // With no block match and no earlier category, the cleared list and null are returned.
            if (Kategorie == null)
                return ActPicClass;
            /// Block einer Road-Sign
            foreach (RoadMarkingsData data in RoadSignFile.m_aList)
            {
                // Parameter aus Datei in Data
                if (data.Kategorie.Length > 0)
                {
                    // Darstellung der Road-Sign
                    if (IsKategorie(Kategorie, data.Kategorie))
                    {
                        // As in GetImagesPic, only entries with an existing image file are added.
                        if (data.Darstellung.Length > 0)
                        {
                            var sp = System.IO.Path.GetDirectoryName(RoadSignFile.RoadMarkingsdatei) + System.IO.Path.DirectorySeparatorChar + "Images" + System.IO.Path.DirectorySeparatorChar + data.Darstellung;
                            if (File.Exists(sp))
                            {
                                var imageSource = new BitmapImage(new Uri(sp));

                                PicClass pic = new PicClass
                                {
                                    Img = imageSource,
                                    ImgName = data.Beschreibung,
                                    ImgNummer = data.Nummer,
                                    Block = data.Block,
                                    RoadSignData = data
                                };
                                // The entry whose Block equals actblock is returned; otherwise the
                                // first picture, or null for an empty list.
                                if (actblock != null && data.Block.Equals(actblock))
                                    ActPicClass =pic;

                                aListImages.Add(pic);
                            }
                        }
                    }
                }
            }
            if (aListImages.Count > 0 && ActPicClass == null)
            {
                ActPicClass = aListImages[0];
            }

            return ActPicClass;
        }

        /// <summary>
        /// Erstellt die Image-Liste der "Images" und liefert den Aktuellen Zustand für das Kombinationsfeld 
        /// </summary>
        /// <param name="sKategorie"></param>
        /// <param name="aListImages"></param>
        /// <returns></returns>
        public string GetImages(string sKategorie, ObservableCollection<string> aListImages, string compare)
        {
   

            // Collects the distinct image paths of one category's entries into a string list and
            // returns the path equal to compare, otherwise the first path, or null when there is
            // none.
            string sActImage = null;
            aListImages.Clear();

            /// Block einer Road-Sign
            foreach (RoadMarkingsData data in RoadSignFile.m_aList)
            {
                // Parameter aus Datei in Data
                if (data.Kategorie.Length > 0)
                {
                    // Darstellung der Road-Sign
                    if (sKategorie.Equals(data.Kategorie))
                    {
                        // Each matching entry also gets its bitmap stored in data.BlockImage on
                        // the shared catalogue entry.
                        ImageSource imageSource = null;
                        if (data.Darstellung.Length > 0)
                        {
                            var strPath = System.IO.Path.GetDirectoryName(RoadSignFile.RoadMarkingsdatei) + System.IO.Path.DirectorySeparatorChar + "Images" + System.IO.Path.DirectorySeparatorChar + data.Darstellung;
  

                                imageSource = new BitmapImage(new Uri(strPath));
                                data.BlockImage = imageSource;

                                // Entries sharing the same Darstellung contribute one path only.
                                if (!aListImages.Contains(strPath))
                                {
                                    aListImages.Add(strPath);
                                }


                                if (compare != null && compare.Equals(strPath))
                                {
                                    sActImage = strPath;
                                }
 

                        }
                    }
                }
            }
            if (sActImage == null && aListImages.Count > 0)
            {
                sActImage = aListImages[0];
            }

            return sActImage;
        }
        /// <summary>
        /// Ermittelt den aktuellen angeklickten Wert im Combofeld   
        /// </summary>
        /// <param name="sCompare"></param>
        /// <returns></returns>
        public string GetKategories(string sCompare)
        {
            // Returns sCompare when it is an offered category, otherwise the first category, and
            // an empty string when no list exists; for example "1S" is returned unchanged only if
            // ListKategories contains "1S".
            if (ListKategories == null)
                return ("");

   


             string sActImage = "";

            foreach (string img in ListKategories)
            {

                if (img.Equals(sCompare))
                {
                    sActImage = img;
                }
            }
            if (sActImage.Length <= 0)
            {
                sActImage = ListKategories[0];
            }

            return sActImage;
        }
        /// <summary>
        /// Setzt die aktuelle Positionierung
        /// </summary>
        public void GetPositionierung()
        {
            // Ensures both positioning choices are offered and keeps the current mode only if it
            // is among them; otherwise the first choice, Selection_Elementkante when the list
            // started empty, is used. The mode is saved first because assigning Positionierung
            // runs its full setter.
            string stemp = Positionierung;
            if (!ListPositionierung.Contains(RoadSignFile.Selection_Elementkante))
            {
                ListPositionierung.Add(RoadSignFile.Selection_Elementkante);
            }
            if (!ListPositionierung.Contains(RoadSignFile.Selection_Achse))
            {
                ListPositionierung.Add(RoadSignFile.Selection_Achse);
            }

            // Reassigning an unchanged value is a no-op thanks to the setter's equality check, so
            // no recursion results.
            if (ListPositionierung.Contains(stemp))
            {
                Positionierung = stemp;
            }
            else
                Positionierung = ListPositionierung[0];

            SetVisibilityPositionierung(Positionierung);
        }
        /// <summary>
        /// Neue Positionierung
        /// </summary>
        public void NewPositionierung()
        {

            // Re-establishes a valid mode and its visibilities; axis positioning then defaults the
            // angle option to Selection_sichtbar through the Winkel setter, and the angle choices
            // are filled.
            GetPositionierung();
            SetVisibilityPositionierung(Positionierung);
            if (Positionierung!=null && Positionierung.Equals(RoadSignFile.Selection_Achse))
            {
                Winkel = RoadSignFile.Selection_sichtbar;
            }
            SetWinkelPositionierung();
        }
        /// <summary>
        /// Sichtbarkeit der Felder je nach Positionierung
        /// </summary>
        /// <param name="pos"></param>
        public void SetVisibilityPositionierung(string pos)
        {
            // Any non-null mode other than Selection_Elementkante shows the axis fields;
            // Selection_Elementkante or null shows the free-position fields instead.
            if ((pos != null) && (!pos.Equals(RoadSignFile.Selection_Elementkante)))
            {
                VisibilityAchse = "Visible";
                VisibilityFrei = "Collapsed";
            }
            else
            {
                VisibilityAchse = "Collapsed";
                VisibilityFrei = "Visible";
            }
        }
        /// <summary>
        /// Einrichten der Winkelauswahl
        /// </summary>
        public void SetWinkelPositionierung()
        {
            // Adds only missing options, in a fixed order, so repeated calls never create
            // duplicates and a first call yields sichtbar, unsichtbar, sichtbargedreht,
            // unsichtbargedreht.
            if (!ListWinkel.Contains(RoadSignFile.Selection_sichtbar))
            {
                ListWinkel.Add(RoadSignFile.Selection_sichtbar);
            }
            if (!ListWinkel.Contains(RoadSignFile.Selection_unsichtbar))
            {
                ListWinkel.Add(RoadSignFile.Selection_unsichtbar);
            }
            if (!ListWinkel.Contains(RoadSignFile.Selection_sichtbargedreht))
            {
                ListWinkel.Add(RoadSignFile.Selection_sichtbargedreht);
            }
            if (!ListWinkel.Contains(RoadSignFile.Selection_unsichtbargedreht))
            {
                ListWinkel.Add(RoadSignFile.Selection_unsichtbargedreht);
            }
        }

        /// <summary>
        /// Refresh-Belastung der Controls
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// OnPropertyChanged
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Raises nothing when no handler is attached; property names come from the caller, or
            // from CallerMemberName when omitted.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Ermittelt den aktuellen angeklickten Wert im Combofeld   
        /// </summary>
        /// <param name="sCompare"></param>
        /// <returns></returns>
        public string GetAllLayers(string sCompare)
        {
            // Returns sCompare when it names an existing layer, otherwise the first layer, and an
            // empty string when no layer list exists.
            if (ListLayer == null)
                return ("");

            string sActImage = "";

            foreach (string img in ListLayer)
            {

                if (img.Equals(sCompare))
                {
                    sActImage = img;
                }
            }
            if (sActImage.Length <= 0)
            {
                sActImage = ListLayer[0];
            }

            return sActImage;
        }
        /// <summary>
        /// Zuordnung Rechts- und Hochwert zur Station bzw. zum Stationsband
        /// </summary>
        /// <param name="haltepunkt"></param>
        public void SetRechtsHochwert(double haltepunkt)
        {

            // Starts from the current coordinates and lets Autocad_Functions.SetRechtsHochwert
            // update them by reference for the given station and the offset along
            // SecondaryAlignment.
            double rw = Rechtswert;
            double hw = Hochwert;
            Autocad_Functions.SetRechtsHochwert(SecondaryAlignment, haltepunkt, ref rw, ref hw, AbstandAchseZeichen.Value);
            // Rechtswert is written before Hochwert because only the Hochwert setter queries the
            // terrain height, and that query reads Rechtswert.
            Rechtswert = rw;
            Hochwert = hw;

        }


        /// <summary>
        /// Erases the alignment previously derived from a feature line so that switching
        /// positioning leaves no leftover alignment in the drawing.
        /// </summary>
        public void DeleteAlignment2Featureline()
        {
            // Nothing to erase while no derived alignment is recorded.
            if (FeatureLineAlignment.IsNull)
                return;
            using (var t = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                // Failures are swallowed; the id is then kept because the reset below is skipped.
                try
                {
                    (t.GetObject(FeatureLineAlignment, OpenMode.ForWrite) as Alignment).DeleteFromDatabase();
                    FeatureLineAlignment = ObjectId.Null;

                }
                catch
                {
                }
                // Committing makes the erase permanent; it also runs after a swallowed failure.
                t.Commit();
            }
        }
    }

}
