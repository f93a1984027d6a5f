/*
 * Bindable model of one road-sign entry in the placement dialog. It covers the catalogue choice
 * (category, picture, size, length, scale), the mounting, the position along an alignment or at
 * free coordinates, the terrain height from a TIN surface, and the labels. Most setters skip
 * unchanged values and then mirror the change into CreateRoadSign.DialogListRoadSigns, either into
 * the entry at ActRoadSignDataNumber or into every entry; that equality check ends the recursion
 * when an entry reaches itself through the list. Geometry changes call SetNoPlaced. Entries are
 * built from Settings or from existing block attributes, then resolved against the RoadSignFile
 * catalogue.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.Settings;
using AutoCAD.Extensions;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using RoadSign.Properties;
using application = Autodesk.AutoCAD.ApplicationServices.Application;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;
using DBObjectCollection = Autodesk.AutoCAD.DatabaseServices.DBObjectCollection;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using Station = AutoCAD.Extensions.Civil.DatabaseServices.Station;
using Distance = AutoCAD.Extensions.Civil.DatabaseServices.Distance;



namespace RoadSign
{
    public partial class DialogData_RoadSign : INotifyPropertyChanged
    {
        /// <summary>
        /// Filter text that GetKategories and GetImagesPic match case-insensitively against each
        /// catalogue entry's Beschreibung. Both read its Length without a null check, so the
        /// constructors set it to "" before they call GetKategories. An empty filter lets every
        /// entry through.
        /// </summary>
        string _FilterSingleDWG = null;
        public string FilterSingleDWG
        {
            get => _FilterSingleDWG;
            set
            {
                if (value != _FilterSingleDWG)
                {
                    _FilterSingleDWG = value;
                    this.OnPropertyChanged("FilterSingleDWG");
                }
            }
        }
        /// <summary>
        /// Catalogue and file locations that nearly every lookup here reads: ListRoadSignData, the
        /// size file Groessendatei, the status file Statusdatei, the image folders next to
        /// RoadSigndatei, the attribute tag names and the selection strings compared throughout.
        /// </summary>
        public RoadSignFile RoadSignFile { get; set; }
        /// <summary>
        /// Catalogue entry matched to the current Kategorie and ImageBlock.Block by
        /// GetActRoadSignData or SearchRoadSignData. It is reset to null at the start of each
        /// search, so it stays null when nothing matches; ScalefromGroesse and GetAttributes read
        /// it.
        /// </summary>
        public RoadSignData RoadSignFileData { get; set; }

        /// <summary>
        /// Starts at station 1000 until SetListStandard, RoadSignFromBlock or the HalteStation
        /// setter assigns a value from an alignment or from Settings.
        /// </summary>
        AutoCAD.Extensions.Civil.DatabaseServices.Station _HalteStation = 1000;
        public ObjectId BlockId { get; set; }
        public string VKZ_Einzel_Name { get; set; }
        public string VKZ_Gesamt_Name { get; set; }
        /// <summary>
        /// Set to true by RoadSignFromBlock for entries read back from the drawing. SetNoPlaced
        /// clears it on this entry and on every list entry whenever a setter changes something that
        /// affects the drawn result.
        /// </summary>
        public bool IsPlaced { get; set; }
        /// <summary>
        /// Insertion point of the drawn block. RoadSignFromBlock takes X and Y from the block
        /// reference and uses HoeheGelaende plus Befestigunghoehe as Z. CalculateMove measures its
        /// offsets from this point's X and Y.
        /// </summary>
        public Point3d OriginDrawPoint { get; set; }
        /// <summary>
        /// These option lists are taken by reference from CreateRoadSign in both full constructors
        /// and in RoadSignFromBlock, so all entries share the same list instances rather than
        /// copies.
        /// </summary>
        public List<string> ListLayer { get; set; }
        public List<string> ListTextStyles { get; set; }
        public List<double> ListDrehwinkel { get; set; }
        public List<string> ListAnordungsrichtung { get; set; }
        public ObservableCollection<string> ListHoehe { get; set; }
        public List<string> ListRichtungRiegel { get; set; }

        ObservableCollection<string> _ListKategories;
        /// <summary>
        /// Raising PropertyChanged with an empty name tells WPF bindings that every property may
        /// have changed. Many setters here use it to refresh the whole dialog instead of naming one
        /// property.
        /// </summary>
        public ObservableCollection<string> ListKategories
        {
            get => _ListKategories;
            set
            {
                if (value != _ListKategories)
                {
                    _ListKategories = value;
                    OnPropertyChanged("");
                }
            }
        }
        BitmapImage _ImgSignBridge;
        /// <summary>
        /// Picture of the chosen mounting type, loaded by SetBefestigungTyp from the Bridges folder
        /// under RoadSignDirectory. It is only replaced when the matching bitmap file exists, so a
        /// missing file leaves the previous picture.
        /// </summary>
        public BitmapImage ImgSignBridge
        {
            get => _ImgSignBridge;
            set
            {
                if (value != _ImgSignBridge)
                {
                    _ImgSignBridge = value;
                    OnPropertyChanged("ImgSignBridge");
                }
            }
        }
        ObservableCollection<string> _ListPfostenzahl;
        /// <summary>
        /// Post-count options for the current mounting, rebuilt by SetBefestigungTyp from
        /// BefestigungClass.Typ. The full constructor seeds it with Selection_keine so that
        /// Pfostenanzahl has a value before any mounting is resolved.
        /// </summary>
        public ObservableCollection<String> ListPfostenzahl
        {
            get => _ListPfostenzahl;
            set
            {
                if (value != _ListPfostenzahl)
                {
                    _ListPfostenzahl = value;
                    OnPropertyChanged("ListPfostenzahl");
                }
            }
        }
        ObservableCollection<string> _ListBefestigungMasse;
        /// <summary>
        /// Dimension texts of the current mounting, rebuilt by SetBefestigung from every
        /// BefestigungClass whose name equals Befestigung. If nothing matches, the list holds the
        /// single text "0".
        /// </summary>
        public ObservableCollection<string> ListBefestigungMasse
        {
            get => _ListBefestigungMasse;
            set
            {
                if (value != _ListBefestigungMasse)
                {
                    _ListBefestigungMasse = value;
                    OnPropertyChanged("ListBefestigungMasse");
                }
            }
        }
        string _BefestigungMasse;
        public string BefestigungMasse
        {
            get => _BefestigungMasse;
            set
            {
                if (value != _BefestigungMasse)
                {
                    _BefestigungMasse = value;
                    OnPropertyChanged("BefestigungMasse");
                }
            }
        }
        /// <summary>
        /// Order number read from the block-member attribute. RoadSignFromBlock sorts the found
        /// block references by this number before it creates the entries, and SetStandard resets it
        /// to 0.
        /// </summary>
        public int RoadSignBlockMember { get; set; }
        ObservableCollection<PicClass> _Images;
        /// <summary>
        /// Pictures offered for the current category. GetImagesPic clears and refills this
        /// collection on each call, and also returns the selected PicClass from it.
        /// </summary>
        public ObservableCollection<PicClass> Images
        {
            get => _Images;
            set
            {
                if (value != _Images)
                {
                    _Images = value;
                    OnPropertyChanged("Images");
                }
            }
        }
        ObservableCollection<RoadSignAttribut> _RoadSignAttributs;
        /// <summary>
        /// Attribute rows shown for the sign. GetAttributes rebuilds them from the catalogue
        /// entry's Attribut1 to Attribut5; RoadSignFromBlock fills them from the ATTRIBUT tags of
        /// an existing block instead.
        /// </summary>
        public ObservableCollection<RoadSignAttribut> RoadSignAttributs
        {
            get => _RoadSignAttributs;
            set
            {
                if (value != _RoadSignAttributs)
                {
                    _RoadSignAttributs = value;
                    OnPropertyChanged("RoadSignAttributs");
                }
            }
        }
        ObservableCollection<Zusatzdateien> _ListZusatzdateien;
        /// <summary>
        /// Holds the optional properties of the sign. When not adding, the setter hands the same
        /// collection instance to the entry at ActRoadSignDataNumber, so both entries then edit one
        /// shared list. The index check keeps a stale ActRoadSignDataNumber from throwing.
        /// </summary>
        public ObservableCollection<Zusatzdateien> ListZusatzdateien
        {
            get => _ListZusatzdateien;
            set
            {
                if (value != _ListZusatzdateien)
                {
                    _ListZusatzdateien = value;
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.IsAdd == false)
                        {
                            if (this.CreateRoadSign.DialogListRoadSigns != null)
                            {
                                if (this.CreateRoadSign.ActRoadSignDataNumber < this.CreateRoadSign.DialogListRoadSigns.Count)
                                {
                                    this.CreateRoadSign.DialogListRoadSigns[this.CreateRoadSign.ActRoadSignDataNumber].ListZusatzdateien = ListZusatzdateien;
                                }
                            }
                        }
                    }
                    OnPropertyChanged("");
                }
            }
        }
        ObservableCollection<PicClass> _AllImageBlocks;
        /// <summary>
        /// Filled by CreateAllImageBlocks with the ImageBlock of each list entry, in list order.
        /// CopyRoadSign shares the source's instance.
        /// </summary>
        public ObservableCollection<PicClass> AllImageBlocks
        {
            get => _AllImageBlocks;
            set
            {
                if (value != _AllImageBlocks)
                {
                    _AllImageBlocks = value;
                    OnPropertyChanged("AllImageBlocks");
                }
            }
        }
        PicClass _ImageBlock;
        /// <summary>
        /// Selected picture. Its RoadSignData supplies the per-size widths and heights read by
        /// SetSchildlaenge, Get_B_H and GetMinMax. When GetImagesPic runs with create true, that
        /// data is a copy, so writes to Groesse5X do not touch the shared catalogue entry.
        /// </summary>
        public PicClass ImageBlock
        {
            get => _ImageBlock;
            set
            {
                if (value != _ImageBlock)
                {
                    _ImageBlock = value;
                    OnPropertyChanged("ImageBlock");
                }
            }
        }

        string _AttributVisibility;
        /// <summary>
        /// "Visible" or "Collapsed", set by GetAttributes depending on whether any catalogue
        /// attribute rows exist.
        /// </summary>
        public string AttributVisibility
        {
            get => _AttributVisibility;
            set
            {
                if (value != _AttributVisibility)
                {
                    _AttributVisibility = value;
                    OnPropertyChanged("AttributVisibility");
                }
            }
        }
        bool _Visible_VKZChange;
        public bool Visible_VKZChange
        {
            get => _Visible_VKZChange;
            set
            {
                if (value != _Visible_VKZChange)
                {
                    _Visible_VKZChange = value;
                    OnPropertyChanged("Visible_VKZChange");
                }
            }
        }
        string _Visible_Befestigung_manuell;
        public string Visible_Befestigung_manuell
        {
            get => _Visible_Befestigung_manuell;
            set
            {
                if (value != _Visible_Befestigung_manuell)
                {
                    _Visible_Befestigung_manuell = value;
                    OnPropertyChanged("Visible_Befestigung_manuell");
                }
            }
        }
        string _Visible_Befestigung_auto;
        public string Visible_Befestigung_auto
        {
            get => _Visible_Befestigung_auto;
            set
            {
                if (value != _Visible_Befestigung_auto)
                {
                    _Visible_Befestigung_auto = value;
                    OnPropertyChanged("Visible_Befestigung_auto");
                }
            }
        }
        #region SetDialog

        string _Kategorie;
        /// <summary>
        /// Besides storing the category, the setter copies it into the entry at
        /// ActRoadSignDataNumber when that index is inside the list. IsKategorie can also assign
        /// this property while it searches, replacing a base name with the full catalogue category.
        /// </summary>
        public string Kategorie
        {
            get => _Kategorie;
            set
            {
                if (value != _Kategorie)
                {
                    _Kategorie = value;
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.DialogListRoadSigns != null)
                        {
                            if (this.CreateRoadSign.ActRoadSignDataNumber < this.CreateRoadSign.DialogListRoadSigns.Count)
                            {
                                this.CreateRoadSign.DialogListRoadSigns[this.CreateRoadSign.ActRoadSignDataNumber].Kategorie = value;
                            }
                        }
                    }
                    OnPropertyChanged("Listkategorie");
                }
            }
        }
        ObservableCollection<int> _ListZeichenGroesse;
        /// <summary>
        /// ListZeichenGroesse and ListZeichenGroesseString are parallel lists: index i holds a size
        /// number and its display text. SetZeichGroesseString and RemoveZeichGroesseString always
        /// change both at the same index.
        /// </summary>
        public ObservableCollection<int> ListZeichenGroesse
        {
            get => _ListZeichenGroesse;
            set
            {
                if (value != _ListZeichenGroesse)
                {
                    _ListZeichenGroesse = value;
                    OnPropertyChanged("ChangeListZeichenGroesse");
                }
            }
        }
        ObservableCollection<string> _ListZeichenGroesseString;
        public ObservableCollection<string> ListZeichenGroesseString
        {
            get => _ListZeichenGroesseString;
            set
            {
                if (value != _ListZeichenGroesseString)
                {
                    _ListZeichenGroesseString = value;
                    OnPropertyChanged("ChangeListZeichenString");
                }
            }
        }
        string _Layer;
        public string Layer
        {
            get => _Layer;
            set
            {
                if (value != _Layer)
                {
                    _Layer = value;
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.DialogListRoadSigns != null)
                        {
                            // The same value is pushed into every list entry. If this instance is
                            // itself in the list, the nested set on it stops at the equality
                            // check. LayerAttribute, LayerBeschriftung, TextStyle and the two
                            // label heights below follow this pattern.
                            foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                            {
                                data.Layer = value;
                            }
                        }
                    }
                    OnPropertyChanged("Layer");
                }
            }
        }
        string _LayerAttribute;
        public string LayerAttribute
        {
            get => _LayerAttribute;
            set
            {
                if (value != _LayerAttribute)
                {
                    _LayerAttribute = value;
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.DialogListRoadSigns != null)
                        {
                            foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                            {
                                data.LayerAttribute = value;
                            }
                        }
                    }
                    OnPropertyChanged("LayerAttribute");
                }
            }
        }
        string _LayerBeschriftung;
        public string LayerBeschriftung
        {
            get => _LayerBeschriftung;
            set
            {
                if (value != _LayerBeschriftung)
                {
                    _LayerBeschriftung = value;
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.DialogListRoadSigns != null)
                        {
                            foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                            {
                                data.LayerBeschriftung = value;
                            }
                        }
                    }
                    OnPropertyChanged("LayerBeschriftung");
                }
            }
        }
        string _TextStyle;
        public string TextStyle
        {
            get => _TextStyle;
            set
            {
                if (value != _TextStyle)
                {
                    _TextStyle = value;
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.DialogListRoadSigns != null)
                        {
                            foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                            {
                                data.TextStyle = value;
                            }
                        }
                    }
                    OnPropertyChanged("TextStyle");
                }
            }
        }
        double _BeschriftungshoeheStatus;
        public double BeschriftungshoeheStatus
        {
            get => _BeschriftungshoeheStatus;
            set
            {
                if (value != _BeschriftungshoeheStatus)
                {
                    _BeschriftungshoeheStatus = value;
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.DialogListRoadSigns != null)
                        {
                            foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                            {
                                data.BeschriftungshoeheStatus = value;
                            }
                        }
                    }
                    OnPropertyChanged("BeschriftungshoeheStatus");
                }
            }
        }
        double _BeschriftungshoeheVKZ;
        public double BeschriftungshoeheVKZ
        {
            get => _BeschriftungshoeheVKZ;
            set
            {
                if (value != _BeschriftungshoeheVKZ)
                {
                    _BeschriftungshoeheVKZ = value;
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.DialogListRoadSigns != null)
                        {
                            foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                            {
                                data.BeschriftungshoeheVKZ = value;
                            }
                        }
                    }
                    OnPropertyChanged("BeschriftungshoeheVKZ");
                }
            }
        }
        int _ZeichenGroesse;
        /// <summary>
        /// Size number, in the range 1 to 5 as handled by the switches in SetSchildlaenge, Get_B_H
        /// and ScalefromGroesse. The setter chains several updates, so values outside that range
        /// leave lengths and scales unchanged.
        /// </summary>
        public int ZeichenGroesse
        {
            get => _ZeichenGroesse;
            set
            {
                if (value != _ZeichenGroesse)
                {
                    _ZeichenGroesse = value;
                    // Assigning the text runs the ZeichenGroesseString setter, which calls
                    // SetSchildlaenge. That method maps the text back through GetZeichGroesse and
                    // sets this property again. An equal result stops there; a different number
                    // changes ZeichenGroesse through a nested set before this setter continues.
                    ZeichenGroesseString = RoadSignFile.GetZeichGroesseString(value);
                    // Recomputes Zeichenskalierung from RoadSignFileData for the new size. If no
                    // catalogue entry is set or the result is not positive, the previous scale is
                    // kept.
                    ScalefromGroesse(value);
                    if (CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.DialogListRoadSigns != null)
                        {
                            if (this.CreateRoadSign.ActRoadSignDataNumber < this.CreateRoadSign.DialogListRoadSigns.Count)
                            {
                                // Copies size, scale and size text into the entry at
                                // ActRoadSignDataNumber, so the list entry matches the dialog even
                                // when this instance is a separate copy.
                                DialogData_RoadSign data = this.CreateRoadSign.DialogListRoadSigns[this.CreateRoadSign.ActRoadSignDataNumber];
                                data.ZeichenGroesse = value;
                                data.Zeichenskalierung = Zeichenskalierung;
                                data.ZeichenGroesseString = ZeichenGroesseString;
                            }
                        }
                    }
                    // The size changes the sign's height, so every entry is flagged for placement
                    // again and the lowest sign edge is recomputed across the list.
                    this.SetNoPlaced();
                    SetZeichenunterkante();
                    this.OnPropertyChanged("");
                }
            }
        }
        string _ZeichenGroesseString;
        public string ZeichenGroesseString
        {
            get => _ZeichenGroesseString;
            set
            {
                if (value != _ZeichenGroesseString)
                {
                    _ZeichenGroesseString = value;
                    // SetSchildlaenge derives the number from the text and picks the catalogue
                    // length for that size, so the text, number and length stay consistent.
                    SetSchildlaenge(_ZeichenGroesseString);
                    OnPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Sets ZeichenGroesse from the size text and, when a picture with catalogue data is
        /// selected, copies that size's width into Schildlaenge. Sizes 1 to 4 have fixed lengths
        /// and disable the length field. Size 5 enables it. Zeichenskalierung is the ratio of
        /// length to the catalogue OriginX.
        /// </summary>
        public void SetSchildlaenge(string groesse)
        {
            ZeichenGroesse = GetZeichGroesse(groesse);
            if (this.ImageBlock != null)
            {
                if (this.ImageBlock.RoadSignData != null)
                {
                    // A size outside 1 to 5 matches no case. Schildlaenge then keeps its value,
                    // while the scale below is still recomputed from it.
                    switch (ZeichenGroesse)
                    {
                        case 1:
                            this.LaengeEnabled = "false";
                            Schildlaenge = this.ImageBlock.RoadSignData.Groesse1X;
                            break;
                        case 2:
                            this.LaengeEnabled = "false";
                            Schildlaenge = this.ImageBlock.RoadSignData.Groesse2X;
                            break;
                        case 3:
                            this.LaengeEnabled = "false";
                            Schildlaenge = this.ImageBlock.RoadSignData.Groesse3X;
                            break;
                        case 4:
                            this.LaengeEnabled = "false";
                            Schildlaenge = this.ImageBlock.RoadSignData.Groesse4X;
                            break;
                        case 5:
                            this.LaengeEnabled = "true";
                            Schildlaenge = this.ImageBlock.RoadSignData.Groesse5X;
                            break;
                    }
                    // Example: Groesse2X 630 and OriginX 420 give 630 / 420 = 1.5. An OriginX of 0
                    // gives an infinite or NaN scale here, since double division does not throw.
                    Zeichenskalierung = Schildlaenge / this.ImageBlock.RoadSignData.OriginX;
                }
            }
        }
        double _Schildlaenge;
        /// <summary>
        /// For size 5, a length entered in a metre drawing becomes the picture's own Groesse5X. Its
        /// height is taken from size 2, and Zeichenskalierung is forced to 1 because the length is
        /// then an absolute value, not a ratio.
        /// </summary>
        public double Schildlaenge
        {
            get => _Schildlaenge;
            set
            {
                if (value != _Schildlaenge)
                {
                    _Schildlaenge = value;
                    if (this.ImageBlock != null)
                    {
                        if (this.ImageBlock.RoadSignData != null)
                        {
                            if (ZeichenGroesse == 5)
                            {
                                if (HostApplicationServices.WorkingDatabase.Insunits.Equals(UnitsValue.Meters))
                                {
                                    // These writes go into ImageBlock.RoadSignData, which is a
                                    // private copy only when the picture was created with create
                                    // true.
                                    this.ImageBlock.RoadSignData.Groesse5X = _Schildlaenge;
                                    this.ImageBlock.RoadSignData.Groesse5Y = this.ImageBlock.RoadSignData.Groesse2Y;
                                }
                                else
                                {
                                    this.ImageBlock.RoadSignData.Groesse5X = this.ImageBlock.RoadSignData.Groesse5X;
                                    this.ImageBlock.RoadSignData.Groesse5Y = this.ImageBlock.RoadSignData.Groesse5Y;
                                }
                                Zeichenskalierung = 1;
                            }
                        }
                    }
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.DialogListRoadSigns != null)
                        {
                            if (this.CreateRoadSign.ActRoadSignDataNumber < this.CreateRoadSign.DialogListRoadSigns.Count)
                            {
                                // The entry at ActRoadSignDataNumber receives the same length. For
                                // size 5 its picture data and scale are updated the same way,
                                // which dereferences that entry's ImageBlock.RoadSignData.
                                DialogData_RoadSign data = this.CreateRoadSign.DialogListRoadSigns[this.CreateRoadSign.ActRoadSignDataNumber];
                                data.Schildlaenge = value;
                                if (data.ZeichenGroesse == 5)
                                {
                                    data.ImageBlock.RoadSignData.Groesse5X = _Schildlaenge;
                                    data.ImageBlock.RoadSignData.Groesse5Y = data.ImageBlock.RoadSignData.Groesse2Y;
                                    data.Zeichenskalierung = 1;
                                }
                            }
                        }
                    }
                    OnPropertyChanged("");
                }
            }
        }
        string _LaengeEnabled;
        /// <summary>
        /// Bound as a string; SetSchildlaenge writes "true" or "false", and SetStandard writes
        /// "False".
        /// </summary>
        public string LaengeEnabled
        {
            get => _LaengeEnabled;
            set
            {
                if (value != _LaengeEnabled)
                {
                    _LaengeEnabled = value;
                    OnPropertyChanged("");
                }
            }
        }
        double _Skalierung;
        /// <summary>
        /// Written into the entry at ActRoadSignDataNumber and then into every entry, so all signs
        /// share one overall scale. Get_B_H multiplies widths and heights by it when mitskalierung
        /// is true.
        /// </summary>
        public double Skalierung
        {
            get => _Skalierung;
            set
            {
                if (value != _Skalierung)
                {
                    _Skalierung = value;
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.DialogListRoadSigns != null)
                        {
                            if (this.CreateRoadSign.ActRoadSignDataNumber < this.CreateRoadSign.DialogListRoadSigns.Count)
                            {
                                this.CreateRoadSign.DialogListRoadSigns[this.CreateRoadSign.ActRoadSignDataNumber].Skalierung = value;

                                foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                                {
                                    data.Skalierung = value;
                                }
                            }
                        }
                    }
                    OnPropertyChanged("");
                }
            }
        }
        double _Zeichenunterkante;
        /// <summary>
        /// Lowest sign edge, normally computed by SetZeichenunterkante as a minimum over the list
        /// and then cascaded to every entry.
        /// </summary>
        public double Zeichenunterkante
        {
            get => _Zeichenunterkante;
            set
            {
                if (value != _Zeichenunterkante)
                {
                    _Zeichenunterkante = value;
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.DialogListRoadSigns != null)
                        {
                            foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                            {
                                data.Zeichenunterkante = value;
                            }
                        }
                    }
                    OnPropertyChanged("");
                }
            }
        }
        double _Zeichenskalierung;
        /// <summary>
        /// Not cascaded. Callers such as the ZeichenGroesse setter copy it into the current entry
        /// themselves. Every change marks all entries unplaced.
        /// </summary>
        public double Zeichenskalierung
        {
            get => _Zeichenskalierung;
            set
            {
                if (value != _Zeichenskalierung)
                {
                    _Zeichenskalierung = value;
                    this.SetNoPlaced();
                    OnPropertyChanged("");
                }
            }
        }
        ImageSource _BlockImages;
        public ImageSource BlockImages
        {
            get => _BlockImages;
            set
            {
                if (value != _BlockImages)
                {
                    _BlockImages = value;
                    OnPropertyChanged("");
                }
            }
        }
        string _Status;
        /// <summary>
        /// StatusGrey is recomputed from the status file only when Statusdatei is a non-empty path;
        /// otherwise it keeps its value. When not adding, the status is mirrored into the entry at
        /// ActRoadSignDataNumber.
        /// </summary>
        public string Status
        {
            get => _Status;
            set
            {
                if (value != _Status)
                {
                    _Status = value;
                    if (this.RoadSignFile != null)
                    {
                        if (this.RoadSignFile.Statusdatei != null)
                        {
                            if (this.RoadSignFile.Statusdatei.Length > 0)
                            {
                                StatusGrey = GetStatusGrey(value);
                            }
                        }
                    }
                    if (CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.IsAdd == false)
                        {
                            if (this.CreateRoadSign.DialogListRoadSigns != null)
                            {
                                if (this.CreateRoadSign.ActRoadSignDataNumber < this.CreateRoadSign.DialogListRoadSigns.Count)
                                {
                                    this.CreateRoadSign.DialogListRoadSigns[this.CreateRoadSign.ActRoadSignDataNumber].Status = value;
                                }
                            }
                        }
                    }
                    OnPropertyChanged("");
                }
            }
        }
        string _Befestigung;
        /// <summary>
        /// Name of the mounting. GetBefestigungClass, SetBefestigung and SetBefestigungTyp find the
        /// matching BefestigungClass entries by comparing their Befestigung to this text.
        /// </summary>
        public string Befestigung
        {
            get => _Befestigung;
            set
            {
                if (value != _Befestigung)
                {
                    _Befestigung = value;
                    this.SetNoPlaced();
                    OnPropertyChanged("");
                }
            }
        }
        bool _Beschriftung;
        public bool Beschriftung
        {
            get => _Beschriftung;
            set
            {
                if (value != _Beschriftung)
                {
                    _Beschriftung = value;
                    if (CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.DialogListRoadSigns != null)
                        {
                            foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                            {
                                data.Beschriftung = Beschriftung;
                            }
                        }
                    }
                    OnPropertyChanged("");
                }
            }
        }
        bool statusGrey;
        /// <summary>
        /// True when the status file marks the current Status with a second field other than "0";
        /// see GetStatusGrey.
        /// </summary>
        public bool StatusGrey
        {
            get => statusGrey;
            set
            {
                if (value != statusGrey)
                {
                    statusGrey = value;
                    OnPropertyChanged("");
                }
            }
        }
        BefestigungClass _BefestigungClass;
        /// <summary>
        /// Resolved mounting definition. Its Typ drives post options, visibilities and height
        /// rules. SetHoehe assigns the same instance to every list entry, so entries can share one
        /// object.
        /// </summary>
        public BefestigungClass BefestigungClass
        {
            get => _BefestigungClass;
            set
            {
                if (value != _BefestigungClass)
                {
                    _BefestigungClass = value;
                    OnPropertyChanged("");
                }
            }
        }
        double _Befestigunghoehe;
        /// <summary>
        /// Marks every entry unplaced and, when not adding, mirrors the height into the current
        /// entry. SetZeichenunterkante then recomputes the minimum over the whole list, because one
        /// raised or lowered sign changes the lowest edge.
        /// </summary>
        public double Befestigunghoehe
        {
            get => _Befestigunghoehe;
            set
            {
                if (value != _Befestigunghoehe)
                {
                    _Befestigunghoehe = value;
                    this.SetNoPlaced();
                    if (this.CreateRoadSign != null)
                    {

                        if (CreateRoadSign.IsAdd == false)
                        {
                            if (this.CreateRoadSign.DialogListRoadSigns != null)
                            {
                                if (this.CreateRoadSign.ActRoadSignDataNumber < this.CreateRoadSign.DialogListRoadSigns.Count)
                                {
                                    this.CreateRoadSign.DialogListRoadSigns[this.CreateRoadSign.ActRoadSignDataNumber].Befestigunghoehe = Befestigunghoehe;
                                }
                            }
                        }
                    }
                    SetZeichenunterkante();
                    OnPropertyChanged("");
                }
            }
        }
        bool _BefestigunghoeheManuell;
        /// <summary>
        /// When true, SetHoehe leaves this entry's Befestigunghoehe untouched instead of deriving
        /// it from the mounting. RoadSignFromBlock starts read-back entries with true until the
        /// stored attribute says otherwise.
        /// </summary>
        public bool BefestigunghoeheManuell
        {
            get => _BefestigunghoeheManuell;
            set
            {
                if (value != _BefestigunghoeheManuell)
                {
                    _BefestigunghoeheManuell = value;
                    if (CreateRoadSign != null)
                    {
                        if (CreateRoadSign.IsAdd == false)
                        {
                            if (this.CreateRoadSign.DialogListRoadSigns != null)
                            {
                                if (this.CreateRoadSign.ActRoadSignDataNumber < this.CreateRoadSign.DialogListRoadSigns.Count)
                                {
                                    this.CreateRoadSign.DialogListRoadSigns[this.CreateRoadSign.ActRoadSignDataNumber].BefestigunghoeheManuell = BefestigunghoeheManuell;
                                }
                            }
                        }
                    }
                    OnPropertyChanged("");
                }
            }
        }
        string _Zubehoer;
        /// <summary>
        /// Cascaded to every entry. GetZubehoer and SetHoehe later reconcile it with the options
        /// offered by the mounting.
        /// </summary>
        public string Zubehoer
        {
            get => _Zubehoer;
            set
            {
                if (value != _Zubehoer)
                {
                    _Zubehoer = value;
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.DialogListRoadSigns != null)
                        {
                            foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                            {
                                data.Zubehoer = value;
                            }
                        }
                    }
                    OnPropertyChanged("");
                }
            }
        }
        ObservableCollection<string> _ListZubehoer;
        /// <summary>
        /// Rebuilt by GetZubehoer. The first item is always RoadSignFile.Selection_keinZubehoer,
        /// followed by up to two accessories of the mounting.
        /// </summary>
        public ObservableCollection<string> ListZubehoer
        {
            get => _ListZubehoer;
            set
            {
                if (value != _ListZubehoer)
                {
                    _ListZubehoer = value;
                    OnPropertyChanged("");
                }
            }
        }

        ObservableCollection<string> _ListPositionierung;
        /// <summary>
        /// Holds Selection_Frei, plus Selection_Achse when the document has alignments;
        /// GetPositionierung adds and removes these options.
        /// </summary>
        public ObservableCollection<string> ListPositionierung
        {
            get => _ListPositionierung;
            set
            {
                if (value != _ListPositionierung)
                {
                    _ListPositionierung = value;
                    OnPropertyChanged("");
                }
            }
        }
        string _Positionierung;
        /// <summary>
        /// Reads CreateRoadSign.IsAdd directly, so it needs a non-null CreateRoadSign. The full
        /// recompute runs only when not adding and when both BefestigungClass and Winkel are set.
        /// </summary>
        public string Positionierung
        {
            get => _Positionierung;
            set
            {
                if (value != _Positionierung)
                {
                    _Positionierung = value;
                    if (this.CreateRoadSign.IsAdd == false)
                    {
                        if (this.BefestigungClass != null)
                        {
                            if (this.Winkel != null)
                            {
                                // The order matters. NewPositionierung first updates the option
                                // lists and Winkel for every entry. SetRechtsHochwert then
                                // recomputes coordinates, and CreateHoeheGelaende samples the
                                // surface at those new coordinates before the height is pushed to
                                // all entries.
                                NewPositionierung();
                                SetRechtsHochwert();
                                CreateHoeheGelaende();
                                if (this.CreateRoadSign != null)
                                {
                                    if (this.CreateRoadSign.DialogListRoadSigns != null)
                                    {
                                        foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                                        {
                                            data.HoeheGelaende = HoeheGelaende;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    SetNoPlaced();
                    OnPropertyChanged("");
                }
            }
        }
        string _HoeheAuswahl;
        /// <summary>
        /// Name of a TIN surface to sample, or RoadSignFile.Selection_manuell for a typed height.
        /// When not adding, a change resamples the terrain height and pushes the height and choice
        /// to every entry.
        /// </summary>
        public string HoeheAuswahl
        {
            get => _HoeheAuswahl;
            set
            {
                if (value != _HoeheAuswahl)
                {
                    _HoeheAuswahl = value;
                    if (this.CreateRoadSign.IsAdd == false)
                    {
                        CreateHoeheGelaende();
                    }
                    OnPropertyChanged("HoeheAuswahl");
                }
            }
        }

        double _HoeheGelaende;
        /// <summary>
        /// Terrain height under the sign. SetDGMHeight fills it from a surface unless HoeheAuswahl
        /// is manual. RoadSignFromBlock adds Befestigunghoehe to it for OriginDrawPoint's Z. When
        /// not adding, it is cascaded to every entry.
        /// </summary>
        public double HoeheGelaende
        {
            get => _HoeheGelaende;
            set
            {
                if (value != _HoeheGelaende)
                {
                    _HoeheGelaende = value;
                    SetNoPlaced();
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.IsAdd == false)
                        {
                            if (this.CreateRoadSign != null)
                            {
                                if (this.CreateRoadSign.DialogListRoadSigns != null)
                                {
                                    foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                                    {
                                        data.HoeheGelaende = value;
                                    }
                                }
                            }
                        }
                    }
                    OnPropertyChanged("HoeheGelaende");
                }
            }
        }
        string _Richtung;
        /// <summary>
        /// After mirroring into the current entry, SetHoehe recomputes mounting heights, because
        /// signs whose direction is Selection_nach_unten take their height from the previous entry.
        /// </summary>
        public string Richtung
        {
            get => _Richtung;
            set
            {
                if (value != _Richtung)
                {
                    _Richtung = value;
                    SetNoPlaced();
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.IsAdd == false)
                        {
                            if (this.CreateRoadSign.DialogListRoadSigns != null)
                            {
                                if (this.CreateRoadSign.ActRoadSignDataNumber < this.CreateRoadSign.DialogListRoadSigns.Count)
                                {
                                    this.CreateRoadSign.DialogListRoadSigns[this.CreateRoadSign.ActRoadSignDataNumber].Richtung = value;
                                }
                            }
                        }
                    }

                    SetHoehe();
                    OnPropertyChanged("");
                }
            }
        }
        string _RichtungRiegel;
        /// <summary>
        /// A null assignment is ignored and leaves the previous value. Otherwise it marks all
        /// entries unplaced and, when not adding, mirrors into the current entry.
        /// </summary>
        public string RichtungRiegel
        {
            get => _RichtungRiegel;
            set
            {
                if (value != null)
                {
                    if (value != _RichtungRiegel)
                    {
                        _RichtungRiegel = value;
                        SetNoPlaced();
                        if (this.CreateRoadSign != null)
                        {
                            if (this.CreateRoadSign.IsAdd == false)
                            {
                                if (this.CreateRoadSign.DialogListRoadSigns != null)
                                {
                                    if (this.CreateRoadSign.ActRoadSignDataNumber < this.CreateRoadSign.DialogListRoadSigns.Count)
                                    {
                                        this.CreateRoadSign.DialogListRoadSigns[this.CreateRoadSign.ActRoadSignDataNumber].RichtungRiegel = value;
                                    }
                                }
                            }
                        }
                        OnPropertyChanged("");
                    }
                }
            }
        }
        string _VisibleRichtungRiegel;
        /// <summary>
        /// "Visible" or "Collapsed", set by GetRichtungRiegel from the mounting type.
        /// </summary>
        public string VisibleRichtungRiegel
        {
            get => _VisibleRichtungRiegel;
            set
            {
                if (value != _VisibleRichtungRiegel)
                {
                    _VisibleRichtungRiegel = value;
                    OnPropertyChanged("");
                }
            }
        }
        string _Pfostenanzahl;
        /// <summary>
        /// Only acts further when a mounting is resolved and not adding. It writes the count into
        /// this entry's BefestigungClass and into each entry's class and property. Each entry's
        /// BefestigungClass must then be non-null, and entries that share one class object receive
        /// the same write repeatedly.
        /// </summary>
        public string Pfostenanzahl
        {
            get => _Pfostenanzahl;
            set
            {
                if (value != _Pfostenanzahl)
                {
                    _Pfostenanzahl = value;
                    if (this.BefestigungClass != null)
                    {
                        if (this.CreateRoadSign != null)
                        {
                            if (this.CreateRoadSign.IsAdd == false)
                            {
                                this.BefestigungClass.Pfostenanzahl = value;
                                if (this.CreateRoadSign != null)
                                {
                                    if (this.CreateRoadSign.DialogListRoadSigns != null)
                                    {
                                        foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                                        {
                                            data.BefestigungClass.Pfostenanzahl = value;
                                            data.Pfostenanzahl = value;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    OnPropertyChanged("Pfostenanzahl");
                }
            }
        }

        string _VisibilityRichtung;
        public string VisibilityRichtung
        {
            get => _VisibilityRichtung;
            set
            {
                if (value != _VisibilityRichtung)
                {
                    _VisibilityRichtung = value;
                    OnPropertyChanged("");
                }
            }
        }
        string _VisibilityPfosten;
        public string VisibilityPfosten
        {
            get => _VisibilityPfosten;
            set
            {
                if (value != _VisibilityPfosten)
                {
                    _VisibilityPfosten = value;
                    OnPropertyChanged("VisibilityPfosten");
                }
            }
        }
        /// <summary>
        /// 0 means no quarter or half turn was recognised, 1 a positive quarter turn, 3 a negative
        /// quarter turn and 2 a half turn. Get_B_H swaps width and height for 1 and 3.
        /// </summary>
        public int DrehwinkelStatus { get; set; }
        double _Drehwinkel;
        /// <summary>
        /// Needs a non-null CreateRoadSign, because IsAdd is read before the null test.
        /// GetDrehWinkelStatus runs before the mirror so that the copied status matches the copied
        /// angle.
        /// </summary>
        public double Drehwinkel
        {
            get => _Drehwinkel;
            set
            {
                if (value != _Drehwinkel)
                {
                    _Drehwinkel = value;
                    GetDrehWinkelStatus();
                    if (CreateRoadSign.IsAdd == false)
                    {
                        if (CreateRoadSign != null)
                        {
                            if (this.CreateRoadSign.DialogListRoadSigns != null)
                            {
                                if (this.CreateRoadSign.ActRoadSignDataNumber < this.CreateRoadSign.DialogListRoadSigns.Count)
                                {
                                    DialogData_RoadSign data = this.CreateRoadSign.DialogListRoadSigns[this.CreateRoadSign.ActRoadSignDataNumber];
                                    data.Drehwinkel = value;
                                    data.DrehwinkelStatus = DrehwinkelStatus;
                                }
                            }
                        }
                    }
                    SetNoPlaced();
                }
                // This notification sits outside the equality check, so it fires on every
                // assignment, even when the value is unchanged.
                OnPropertyChanged("");
            }
        }
        List<string> _ListStatus;
        public List<string> ListStatus
        {
            get => _ListStatus;
            set
            {
                if (value != _ListStatus)
                {
                    _ListStatus = value;
                    OnPropertyChanged("");
                }
            }
        }
        List<string> _ListBefestigung;
        public List<string> ListBefestigung
        {
            get => _ListBefestigung;
            set
            {
                if (value != _ListBefestigung)
                {
                    _ListBefestigung = value;
                    OnPropertyChanged("");
                }
            }
        }
        List<BefestigungClass> _ListBefestigungClass;
        public List<BefestigungClass> ListBefestigungClass
        {
            get => _ListBefestigungClass;
            set
            {
                if (value != _ListBefestigungClass)
                {
                    _ListBefestigungClass = value;
                    OnPropertyChanged("");
                }
            }
        }
        Distance _AbstandAchseZeichen;
        public Distance AbstandAchseZeichen
        {
            get => _AbstandAchseZeichen;
            set
            {
                // The value is rounded to four decimals before the comparison. Example: 2.50004
                // becomes 2.5, which equals a stored 2.5, so nothing else happens. When it
                // differs, the rounded value is cascaded (not while adding), then coordinates and
                // terrain height are recomputed.
                if ((Distance)Math.Round(value.Value, 4) != _AbstandAchseZeichen)
                {
                    _AbstandAchseZeichen = (Distance)Math.Round(value.Value, 4);
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.IsAdd == false)
                        {
                            if (this.CreateRoadSign != null)
                            {
                                if (this.CreateRoadSign.DialogListRoadSigns != null)
                                {
                                    foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                                    {
                                        data.AbstandAchseZeichen = _AbstandAchseZeichen;
                                    }
                                }
                            }
                        }
                    }

                    SetRechtsHochwert();
                    SetDGMHeight();
                    OnPropertyChanged("AbstandAchseZeichen");
                }
            }
        }
        #endregion
        /// <summary>
        /// Radian form of Positionierungswinkel. SetAngleToTyp derives it from the displayed angle,
        /// and SetRadianToAngle goes the other way. RoadSignFromBlock sets it from the block
        /// rotation.
        /// </summary>
        public double PositionierungswinkelRadian;
        double _Rechtswert;
        public double Rechtswert
        {
            get => _Rechtswert;
            set
            {
                // The comparison uses the value rounded to four decimals. Each list entry receives
                // the unrounded value and rounds it in its own setter. The terrain height is
                // resampled only when not adding, and all entries are then marked unplaced.
                // Hochwert below works the same way.
                if (Math.Round(value, 4) != _Rechtswert)
                {
                    _Rechtswert = Math.Round(value, 4);
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.DialogListRoadSigns != null)
                        {
                            foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                            {
                                data.Rechtswert = value;
                            }
                        }
                    }
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.IsAdd == false)
                        {
                            SetDGMHeight();
                        }
                    }
                    SetNoPlaced();
                    OnPropertyChanged("Rechtswert");
                }
            }
        }
        double _Hochwert;
        public double Hochwert
        {
            get => _Hochwert;
            set
            {
                if (Math.Round(value, 4) != _Hochwert)
                {
                    _Hochwert = Math.Round(value, 4);
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.DialogListRoadSigns != null)
                        {
                            foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                            {
                                data.Hochwert = value;
                            }
                        }
                    }
                    if (this.CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.IsAdd == false)
                        {
                            SetDGMHeight();
                        }

                    }
                    SetNoPlaced();
                    OnPropertyChanged("Hochwert");
                }
            }
        }
        string _VisibilityAchse;
        public string VisibilityAchse
        {
            get => _VisibilityAchse;
            set
            {
                if (value != _VisibilityAchse)
                {
                    _VisibilityAchse = value;
                    OnPropertyChanged("VisibilityAchse");
                }
            }
        }
        string _VisibilityFrei;
        public string VisibilityFrei
        {
            get => _VisibilityFrei;
            set
            {
                if (value != _VisibilityFrei)
                {
                    _VisibilityFrei = value;
                    OnPropertyChanged("VisibilityFrei");
                }
            }
        }
        double _Positionierungswinkel;
        public double Positionierungswinkel
        {
            get => _Positionierungswinkel;
            set
            {
                // Stored rounded to four decimals. SetAngleToTyp refreshes
                // PositionierungswinkelRadian before both values are copied into the current
                // entry, so the copied pair agrees. Without a CreateRoadSign, the radian value is
                // not updated.
                if (Math.Round(value, 4) != _Positionierungswinkel)
                {
                    _Positionierungswinkel = Math.Round(value, 4);
                    if (CreateRoadSign != null)
                    {
                        SetAngleToTyp();
                        if (CreateRoadSign.IsAdd == false)
                        {
                            if (this.CreateRoadSign != null)
                            {
                                if (this.CreateRoadSign.DialogListRoadSigns != null)
                                {
                                    if (this.CreateRoadSign.ActRoadSignDataNumber < this.CreateRoadSign.DialogListRoadSigns.Count)
                                    {
                                        DialogData_RoadSign data = this.CreateRoadSign.DialogListRoadSigns[this.CreateRoadSign.ActRoadSignDataNumber];
                                        data.Positionierungswinkel = Positionierungswinkel;
                                        data.PositionierungswinkelRadian = PositionierungswinkelRadian;
                                    }
                                }
                            }
                        }
                    }
                    SetNoPlaced();
                    OnPropertyChanged("Positionierungswinkel");
                }
            }
        }
        ObservableCollection<string> _ListWinkel;
        public ObservableCollection<string> ListWinkel
        {
            get => _ListWinkel;
            set
            {
                if (value != _ListWinkel)
                {
                    _ListWinkel = value;
                    OnPropertyChanged("");
                }
            }
        }
        string _Winkel;
        /// <summary>
        /// A null value is ignored. The angle field becomes editable only when the selection equals
        /// Selection_manuell. When not adding, the choice and its editability are mirrored into the
        /// current entry.
        /// </summary>
        public string Winkel
        {
            get => _Winkel;
            set
            {
                if (value != _Winkel)
                {
                    if (value != null)
                    {
                        _Winkel = value;
                        IsEditableWinkel = "False";
                        if (Winkel.Equals(RoadSignFile.Selection_manuell))
                        {
                            IsEditableWinkel = "True";
                        }
                        if (CreateRoadSign != null)
                        {
                            if (this.CreateRoadSign.IsAdd == false)
                            {
                                if (this.CreateRoadSign != null)
                                {
                                    if (this.CreateRoadSign.DialogListRoadSigns != null)
                                    {
                                        if (this.CreateRoadSign.ActRoadSignDataNumber < this.CreateRoadSign.DialogListRoadSigns.Count)
                                        {
                                            DialogData_RoadSign data = this.CreateRoadSign.DialogListRoadSigns[this.CreateRoadSign.ActRoadSignDataNumber];
                                            data.IsEditableWinkel = IsEditableWinkel;
                                            data.Winkel = value;
                                            if (Winkel.Equals(RoadSignFile.Selection_manuell) == false)
                                            {
                                                // A computed angle option on an axis-positioned sign
                                                // means the coordinates depend on the alignment, so
                                                // SetRechtsHochwert recomputes them.
                                                if (Positionierung.Equals(RoadSignFile.Selection_Achse))
                                                {
                                                    SetRechtsHochwert();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        SetNoPlaced();
                        OnPropertyChanged("");
                    }
                }
            }
        }
        string _VisibleNoSign;
        /// <summary>
        /// Bound as a visibility string; SetStandard, CopyRoadSign and SetVisibilityPositionierung
        /// assign it.
        /// </summary>
        public string IsVisibleNoSign
        {
            get => _VisibleNoSign;
            set
            {
                if (value != _VisibleNoSign)
                {
                    _VisibleNoSign = value;
                    OnPropertyChanged("");
                }
            }
        }
        string _IsEditableWinkel;
        /// <summary>
        /// Editability of the angle field as a string, cascaded to every entry whenever it changes.
        /// </summary>
        public string IsEditableWinkel
        {
            get => _IsEditableWinkel;
            set
            {
                if (value != _IsEditableWinkel)
                {
                    _IsEditableWinkel = value;
                    if (CreateRoadSign != null)
                    {
                        if (this.CreateRoadSign.DialogListRoadSigns != null)
                        {
                            foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                            {
                                data.IsEditableWinkel = value;
                            }
                        }
                    }
                    OnPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Compared by Station.Value, so a new Station object with the same value does nothing.
        /// When not adding, the station is cascaded to every entry; this reads
        /// CreateRoadSign.IsAdd, so CreateRoadSign must be set.
        /// </summary>
        public Station HalteStation
        {
            get => _HalteStation;
            set
            {
                if (value.Value != _HalteStation.Value)
                {
                    _HalteStation = value;
                    if (this.CreateRoadSign.IsAdd == false)
                    {
                        if (CreateRoadSign != null)
                        {
                            if (this.CreateRoadSign.DialogListRoadSigns != null)
                            {
                                foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                                {
                                    data.HalteStation = this._HalteStation;
                                }
                            }
                        }
                    }
                    OnPropertyChanged("HalteStation");
                }
            }
        }
        /// <summary>
        /// Compared by OId. The new id is stored before it is opened. On success the alignment's
        /// name and id are pushed into every entry. If opening or reading the name throws, the
        /// transaction is committed and the setter returns without SetNoPlaced or a notification,
        /// leaving the stored id changed.
        /// </summary>
        public ObjectId<Alignment> SecondaryAlignment
        {
            get => _SecondaryAlignment;
            set
            {
                if (value.OId != _SecondaryAlignment.OId)
                {
                    _SecondaryAlignment = value;
                    using (var transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                    {
                        Alignment align = null;
                        try
                        {
                            align = transaction.GetObject((ObjectId)SecondaryAlignment, (Autodesk.AutoCAD.DatabaseServices.OpenMode)OpenMode.ForRead) as Alignment;
                            this.AlignmentName = align.Name;
                            foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                            {
                                data.AlignmentName = this.AlignmentName;
                                data.SecondaryAlignment = SecondaryAlignment;
                            }
                        }
                        catch
                        {
                            transaction.Commit();
                            return;
                        }
                    }
                    SetNoPlaced();
                    OnPropertyChanged("SecondaryAlignment");
                }
            }
        }
        public string AlignmentName { get; set; }
        public CreateRoadSign CreateRoadSign { get; set; }
        /// <summary>
        /// Used by RoadSignFromBlock, which assigns CreateRoadSign, RoadSignFile and the
        /// collections itself afterwards. Until then CreateRoadSign is null, which the null checks
        /// in most setters allow for.
        /// </summary>
        public DialogData_RoadSign()
        {
        }
        /// <summary>
        /// Light constructor. It shares the option lists of createroadsign, sets the filter to ""
        /// before GetKategories reads it, and lets SetListStandard with listcreate true load the
        /// saved layers, text style, category and alignment.
        /// </summary>
        public DialogData_RoadSign(CreateRoadSign createroadsign)
        {
            RoadSignBlockMember = 0;
            OriginDrawPoint = Point3d.Origin;
            this.ListLayer = createroadsign.ListLayer;
            this.ListTextStyles = createroadsign.ListTextStyles;
            this.ListDrehwinkel = createroadsign.ListDrehwinkel;
            this.ListAnordungsrichtung = createroadsign.ListAnordungsrichtung;
            this.ListRichtungRiegel = createroadsign.ListRichtungRiegel;
            this.ListHoehe = createroadsign.ListHoehe;
            this.ListBefestigung = createroadsign.ListBefestigung;
            this.ListStatus = createroadsign.ListStatus;
            this.ListBefestigungClass = createroadsign.ListBefestigungClass;
            this.ListBefestigungMasse = new ObservableCollection<string>();
            this.CreateRoadSign = createroadsign;
            RoadSignFile = new RoadSignFile(false, false);
            FilterSingleDWG = "";
            ListKategories = GetKategories();
            this.SetListStandard(null, true);
        }

        /// <summary>
        /// Full constructor for a new entry. It shares CreateRoadSign's option lists, applies saved
        /// Settings through the setters, then runs SetListStandard, SetStandard and the
        /// mounting-dependent steps. olddata, when given, carries over the mounting class, its
        /// dimension text and a still valid RichtungRiegel.
        /// </summary>
        public DialogData_RoadSign(CreateRoadSign createroadsign, RoadSignFile roadsignfile, bool createlist = false, DialogData_RoadSign olddata = null)
        {
            // Assigned first because the setters called below read CreateRoadSign; the
            // Positionierung, Drehwinkel and HalteStation setters dereference it without a null
            // check.
            this.CreateRoadSign = createroadsign;
            RoadSignFile = roadsignfile;
            FilterSingleDWG = "";
            ListKategories = GetKategories();
            RoadSignBlockMember = 0;
            OriginDrawPoint = Point3d.Origin;
            this.ListLayer = createroadsign.ListLayer;
            this.ListTextStyles = createroadsign.ListTextStyles;
            this.ListDrehwinkel = createroadsign.ListDrehwinkel;
            this.ListAnordungsrichtung = createroadsign.ListAnordungsrichtung;
            this.ListHoehe = createroadsign.ListHoehe;

            this.ListBefestigung = createroadsign.ListBefestigung;
            this.ListBefestigungClass = createroadsign.ListBefestigungClass;
            ListZusatzdateien = new ObservableCollection<Zusatzdateien>();
            ListRichtungRiegel = createroadsign.ListRichtungRiegel;

            Visible_Befestigung_manuell = "Collapsed";
            Visible_Befestigung_auto = "Visible";

            ListPfostenzahl = new ObservableCollection<string>();
            // Gives Pfostenanzahl a value before SetBefestigungTyp rebuilds the real options.
            ListPfostenzahl.Add(RoadSignFile.Selection_keine);
            Pfostenanzahl = ListPfostenzahl[0];
            ListBefestigungMasse = new ObservableCollection<string>();
            ListBefestigungMasse.Add("");
            if (olddata != null)
            {
                BefestigungClass = olddata.BefestigungClass;
                ListBefestigungMasse.Clear();
                ListBefestigungMasse.Add(olddata.BefestigungMasse);
            }
            // Index 0 always exists here: the list holds either "" or olddata's dimension text.
            BefestigungMasse = ListBefestigungMasse[0];
            RoadSignFile.GetZusatzdateien(ListZusatzdateien, RoadSignFile.Zusatzdateien);
            // Saved values are applied by position: the first optional entry takes
            // OptionaleEigenschaft1_Value, and so on up to the sixth. Entries beyond six keep what
            // GetZusatzdateien set. A saved value is used only when it is non-empty and one of
            // that entry's DataList options.
            int i = 0;
            foreach (Zusatzdateien zd in ListZusatzdateien)
            {
                i += 1;
                switch (i)
                {
                    case 1:
                        {
                            if (Settings.Default.OptionaleEigenschaft1_Value.Length > 0)
                            {
                                if (zd.DataList.Contains(Settings.Default.OptionaleEigenschaft1_Value))
                                {
                                    zd.Data = Settings.Default.OptionaleEigenschaft1_Value;
                                }
                            }
                            break;
                        }

                    case 2:
                        {
                            if (Settings.Default.OptionaleEigenschaft2_Value.Length > 0)
                            {
                                if (zd.DataList.Contains(Settings.Default.OptionaleEigenschaft2_Value))
                                {
                                    zd.Data = Settings.Default.OptionaleEigenschaft2_Value;
                                }
                            }
                            break;
                        }

                    case 3:
                        {
                            if (Settings.Default.OptionaleEigenschaft3_Value.Length > 0)
                            {
                                if (zd.DataList.Contains(Settings.Default.OptionaleEigenschaft3_Value))
                                {
                                    zd.Data = Settings.Default.OptionaleEigenschaft3_Value;
                                }
                            }
                            break;
                        }

                    case 4:
                        {
                            if (Settings.Default.OptionaleEigenschaft4_Value.Length > 0)
                            {
                                if (zd.DataList.Contains(Settings.Default.OptionaleEigenschaft4_Value))
                                {
                                    zd.Data = Settings.Default.OptionaleEigenschaft4_Value;
                                }
                            }
                            break;
                        }

                    case 5:
                        {
                            if (Settings.Default.OptionaleEigenschaft5_Value.Length > 0)
                            {
                                if (zd.DataList.Contains(Settings.Default.OptionaleEigenschaft5_Value))
                                {
                                    zd.Data = Settings.Default.OptionaleEigenschaft5_Value;
                                }
                            }
                            break;
                        }

                    case 6:
                        {
                            if (Settings.Default.OptionaleEigenschaft6_Value.Length > 0)
                            {
                                if (zd.DataList.Contains(Settings.Default.OptionaleEigenschaft6_Value))
                                {
                                    zd.Data = Settings.Default.OptionaleEigenschaft6_Value;
                                }
                            }
                            break;
                        }
                }
            }
            Befestigung = Settings.Default.Befestigung;
            Positionierung = Settings.Default.Positionierung;
            // Falls back to the first surface option when the saved choice is no longer offered;
            // an empty ListHoehe throws at index 0.
            if (ListHoehe.Contains(Settings.Default.HoeheAuswahl) == false)
            {
                HoeheAuswahl = ListHoehe[0];
            }
            else
            {
                HoeheAuswahl = Settings.Default.HoeheAuswahl;
            }

            if (HoeheAuswahl != null)
            {
                // An empty choice means no surface, so it is treated as manual height.
                if (HoeheAuswahl.Length <= 0)
                {
                    HoeheAuswahl = RoadSignFile.Selection_manuell;
                }
            }

            // With free positioning the height source is forced to manual, so SetDGMHeight does
            // not resample.
            if (Positionierung.Equals(RoadSignFile.Selection_Frei))
            {
                HoeheAuswahl = RoadSignFile.Selection_manuell;
            }

            Richtung = RoadSignFile.Selection_nach_unten;
            Pfostenanzahl = RoadSignFile.Selection_einfach;

            Winkel = Settings.Default.Winkel;
            if (Winkel.Equals(RoadSignFile.Selection_manuell))
            {
                IsEditableWinkel = "True";
            }
            else
            {
                IsEditableWinkel = "False";
            }

            // Uses 0 when the angle list offers it, else the first listed angle.
            Drehwinkel = 0;
            if (ListDrehwinkel.Contains(Drehwinkel) == false)
            {
                Drehwinkel = ListDrehwinkel[0];
            }
            // Called explicitly because assigning 0 to a field that already holds 0 skips the
            // setter and therefore its status update.
            GetDrehWinkelStatus();
            Skalierung = Settings.Default.Skalierung;
            ZeichenGroesse = Settings.Default.ZeichenGroesse;
            Befestigunghoehe = Settings.Default.Befestigunghoehe;

            Zeichenskalierung = Settings.Default.Zeichenskalierung;
            Positionierungswinkel = Settings.Default.Positionierungswinkel;
            BeschriftungshoeheStatus = Settings.Default.BeschriftungshoeheStatus;
            BeschriftungshoeheVKZ = Settings.Default.BeschriftungshoeheVKZ;
            Beschriftung = Settings.Default.Beschriftung;

            // Repeated here because the Positionierungswinkel setter runs SetAngleToTyp only when
            // the rounded value actually changed, for example not for a saved 0.
            SetAngleToTyp();
            HoeheGelaende = Settings.Default.HoeheGelaende;

            // SetListStandard with createlist true reloads saved names and creates fresh
            // collections. SetStandard then resolves picture, sizes, mounting, positioning and
            // status, and coordinates are computed last.
            this.SetListStandard(null, createlist);
            this.SetStandard(true);
            this.SetRechtsHochwert();
            // Everything in this block depends on a resolved BefestigungClass and catalogue
            // picture. Any exception, such as a null BefestigungClass, silently skips the
            // remaining steps.
            try
            {
                // A mounting whose BefestigungsTyp equals Resources.existiert gets Selection_keine
                // as post count.
                if (this.BefestigungClass.BefestigungsTyp.Equals(Properties.Resources.existiert))
                {
                    Pfostenanzahl = RoadSignFile.Selection_keine;
                }
                // Re-derives the size number, Schildlaenge and Zeichenskalierung from the size
                // text chosen during SetStandard.
                SetSchildlaenge(this.ZeichenGroesseString);
                GetRichtungRiegel();
                // Keeps olddata's RichtungRiegel when the shared list still offers it; otherwise
                // the first option is used, and an empty list throws into the catch.
                if (olddata != null && ListRichtungRiegel.Contains(olddata.RichtungRiegel))
                {
                    RichtungRiegel = olddata.RichtungRiegel;
                }
                else
                {
                    RichtungRiegel = ListRichtungRiegel[0];
                }
                BefestigunghoeheManuell = false;
                // The new SignBridge receives this entry, and SetNewData runs once the mounting
                // and direction values are final.
                var signbridge = new SignBridge(this, true);
                signbridge.SetNewData();
            }
            catch { }
        }

        /// <summary>
        /// Collects the distinct non-empty catalogue categories, keeping only entries whose
        /// Beschreibung contains FilterSingleDWG when a filter is set, and sorts them. An empty
        /// result becomes the single item "". If Kategorie is not in the result, it is switched to
        /// the first item. Example: filter "stop" with no matching description yields [""].
        /// </summary>
        public ObservableCollection<string> GetKategories()
        {
            // Returns an empty collection without touching Kategorie when the catalogue is not
            // loaded.
            if (RoadSignFile.ListRoadSignData == null)
            {
                return new ObservableCollection<string>();
            }
            List<string> aList = new List<string>();
            foreach (RoadSignData data in RoadSignFile.ListRoadSignData)
            {
                if (data.Kategorie.Length > 0)
                {
                    if (!aList.Contains(data.Kategorie))
                    {
                        if (FilterSingleDWG.Length > 0)
                        {
                            if (data.Beschreibung.ToUpper().Contains(FilterSingleDWG.ToUpper()))
                            {
                                aList.Add(data.Kategorie);
                            }
                        }
                        else
                        {
                            aList.Add(data.Kategorie);
                        }
                    }
                }
            }
            if (aList.Count <= 0)
            {
                aList.Add("");
            }
            aList.Sort();
            ObservableCollection<string> list = new ObservableCollection<string>();
            aList.ForEach(delegate (string data)
            {
                list.Add(data);
            });
            if (list.Contains(Kategorie) == false)
            {
                if (list.Count > 0)
                {
                    Kategorie = list[0];
                }
            }
            return list;
        }
        /// <summary>
        /// Applies a changed FilterSingleDWG: it rebuilds the category list, which may move
        /// Kategorie, and then reloads the pictures for that category with the first one selected.
        /// </summary>
        public void GetFilterData()
        {
            ListKategories = GetKategories();
            ImageBlock = GetImagesPic(this.Kategorie, this.Images, null);
        }
        /// <summary>
        /// Mounting types 3 to 12 show the RichtungRiegel choice; all other types hide it. It
        /// throws when BefestigungClass is null.
        /// </summary>
        public void GetRichtungRiegel()
        {
            switch (this.BefestigungClass.Typ)
            {
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                    VisibleRichtungRiegel = "Visible";
                    break;
                default:
                    VisibleRichtungRiegel = "Collapsed";
                    break;
            }
        }
        /// <summary>
        /// Classifies Drehwinkel with tolerances. In gon (or undefined units): within 10 of 95
        /// gives 1, within 10 of -95 gives 3, within 20 of 190 gives 2. Otherwise, in radians:
        /// within 0.1 of π/2, -π/2 or π gives 1, 3 or 2. Examples: 100 gon gives 1, 200 gon gives
        /// 2, 50 gives 0.
        /// </summary>
        public void GetDrehWinkelStatus()
        {
            DrehwinkelStatus = 0;
            if ((CreateRoadSign.CivilAngleTyp == CreateRoadSign.AngleTyp.Gon) || (CreateRoadSign.CivilAngleTyp == CreateRoadSign.AngleTyp.Undefined))
            {
                if (Math.Abs(this.Drehwinkel - 95) < 10)
                {
                    DrehwinkelStatus = 1;
                    return;
                }
                if (Math.Abs(this.Drehwinkel + 95) < 10)
                {
                    DrehwinkelStatus = 3;
                    return;
                }
                if (Math.Abs(this.Drehwinkel - 190) < 20)
                {
                    DrehwinkelStatus = 2;
                    return;
                }
            }
            else
            {
                if (Math.Abs(this.Drehwinkel - Math.PI / 2) < 0.1)
                {
                    DrehwinkelStatus = 1;
                    return;
                }
                if (Math.Abs(this.Drehwinkel + Math.PI / 2) < 0.1)
                {
                    DrehwinkelStatus = 3;
                    return;
                }
                if (Math.Abs(this.Drehwinkel - Math.PI) < 0.1)
                {
                    DrehwinkelStatus = 2;
                    return;
                }
            }
        }
        /// <summary>
        /// Converts Positionierungswinkel into PositionierungswinkelRadian according to
        /// CreateRoadSign.CivilAngleTyp. Degrees: 90 gives π/2. Gon is offset by 100 before
        /// conversion: 0 gon gives (0 + 100) · π / 200 = π/2, passed through
        /// MathFunctions.NormAngle. Any other angle type leaves the radian value unchanged.
        /// </summary>
        public void SetAngleToTyp()
        {
            switch (this.CreateRoadSign.CivilAngleTyp)
            {
                case CreateRoadSign.AngleTyp.Rad:
                    this.PositionierungswinkelRadian = this.Positionierungswinkel;
                    break;
                case CreateRoadSign.AngleTyp.Grad:
                    this.PositionierungswinkelRadian = this.Positionierungswinkel * Math.PI / 180;
                    break;
                case CreateRoadSign.AngleTyp.Gon:
                    this.PositionierungswinkelRadian = MathFunctions.NormAngle((this.Positionierungswinkel + 100) * Math.PI / 200);
                    break;
            }
        }
        /// <summary>
        /// Reverses SetAngleToTyp from PositionierungswinkelRadian. The gon formula is applied
        /// first, then overwritten when the drawing's ambient angle unit is degrees or radians.
        /// Example: π gives 200 · NormAngle(π/2) / π = 100 gon, or 180 in degrees. Each assignment
        /// passes through the setter, which recomputes the radian value, so the last assignment
        /// wins.
        /// </summary>
        public void SetRadianToAngle()
        {
            var radiant = this.PositionierungswinkelRadian;
            Positionierungswinkel = Math.Round(200 * MathFunctions.NormAngle(radiant - (Math.PI / 2)) / Math.PI, 4);
            var actunit = CivilApplication.ActiveDocument.Settings.DrawingSettings.AmbientSettings.Angle.Unit;
            if (actunit.Value.Equals(AngleUnitType.Degree))
            {
                Positionierungswinkel = 180 * radiant / Math.PI;
            }
            if (actunit.Value.Equals(AngleUnitType.Radian))
            {
                Positionierungswinkel = radiant;
            }
        }
        /// <summary>
        /// Samples the terrain height via SetDGMHeight and then copies both the height and the
        /// surface choice into every list entry.
        /// </summary>
        public void CreateHoeheGelaende()
        {
            SetDGMHeight();
            if (this.CreateRoadSign != null)
            {
                if (this.CreateRoadSign.DialogListRoadSigns != null)
                {
                    foreach (DialogData_RoadSign data in this.CreateRoadSign.DialogListRoadSigns)
                    {
                        data.HoeheGelaende = this.HoeheGelaende;
                        data.HoeheAuswahl = this.HoeheAuswahl;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the dialog's current choices back to Settings.Default and persists them with
        /// Save. These are the values the full constructor and SetListStandard read for the next
        /// new entry. The optional properties are stored through
        /// RoadSignFile.SetPropertieZusatzdateien.
        /// </summary>
        public void SaveProp()
        {
            Settings.Default.TextStyle = TextStyle;
            Settings.Default.Layer = Layer;
            Settings.Default.LayerAttribute = LayerAttribute;
            Settings.Default.LayerBeschriftung = LayerBeschriftung;
            Settings.Default.Beschriftung = Beschriftung;
            Settings.Default.BeschriftungshoeheStatus = BeschriftungshoeheStatus;
            Settings.Default.BeschriftungshoeheVKZ = BeschriftungshoeheVKZ;
            Settings.Default.AbstandNebenachse = AbstandAchseZeichen.Value;
            Settings.Default.Alignment = this.AlignmentName;
            Settings.Default.Haltestation = HalteStation.Value;
            Settings.Default.Regelwerk = Kategorie;
            Settings.Default.Befestigung = Befestigung;
            Settings.Default.HoeheAuswahl = HoeheAuswahl;
            Settings.Default.Positionierung = Positionierung;
            Settings.Default.Winkel = Winkel;
            Settings.Default.Skalierung = Skalierung;
            Settings.Default.ZeichenGroesse = ZeichenGroesse;
            Settings.Default.Befestigunghoehe = Befestigunghoehe;

            Settings.Default.Zeichenskalierung = Zeichenskalierung;
            Settings.Default.Positionierungswinkel = Positionierungswinkel;
            Settings.Default.HoeheGelaende = HoeheGelaende;
            RoadSignFile.SetPropertieZusatzdateien(ListZusatzdateien);
            Settings.Default.Save();
        }
        /// <summary>
        /// With listcreate true, or on first use when ListZubehoer is still null, it loads saved
        /// names from Settings, resolves the alignment and station, validates names against the
        /// option lists and creates fresh collections. Otherwise it only clears the existing
        /// collections, keeping the same instances bound. inAll is not read.
        /// </summary>
        public void SetListStandard(DialogData_RoadSign inAll = null, bool listcreate = false)
        {
            if ((listcreate == true) || (ListZubehoer == null))
            {
                LayerBeschriftung = Settings.Default.LayerBeschriftung;
                Layer = Settings.Default.Layer;
                LayerAttribute = Settings.Default.LayerAttribute;
                TextStyle = Settings.Default.TextStyle;
                Kategorie = Settings.Default.Regelwerk;
                AbstandAchseZeichen = (Distance)Settings.Default.AbstandNebenachse;
                AlignmentName = Settings.Default.Alignment;

                Befestigung = Settings.Default.Befestigung;
                var setalignment = false;
                // Looks for an alignment with the saved name. On a match it sets
                // SecondaryAlignment and the saved station.
                if (this.AlignmentName != null)
                {
                    if (this.AlignmentName.Length > 0)
                    {
                        using (var transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                        {
                            foreach (ObjectId alignmentId in CivilApplication.ActiveDocument.GetAlignmentIds())
                            {
                                var alignment = transaction.GetObject(alignmentId, (Autodesk.AutoCAD.DatabaseServices.OpenMode)OpenMode.ForRead)
                                    as Alignment;
                                if (this.AlignmentName.Equals(alignment.Name))
                                {
                                    setalignment = true;
                                    this.SecondaryAlignment = (ObjectId<Alignment>)alignmentId;
                                    this.HalteStation = new Station(Settings.Default.Haltestation);

                                    break;
                                }
                            }
                            transaction.Commit();
                        }
                    }
                }
                // Without a saved match, the first alignment of the document is used with its
                // starting station. With no alignments at all, AlignmentName stays "" and
                // SecondaryAlignment keeps its value.
                if (setalignment == false)
                {
                    this.AlignmentName = "";
                    using (var transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                    {
                        foreach (ObjectId alignmentId in CivilApplication.ActiveDocument.GetAlignmentIds())
                        {
                            var alignment = transaction.GetObject(alignmentId, (Autodesk.AutoCAD.DatabaseServices.OpenMode)OpenMode.ForRead)
                                as Alignment;
                            this.SecondaryAlignment = (ObjectId<Alignment>)alignmentId;
                            this.HalteStation = new Station(alignment.StartingStation);
                            this.AlignmentName = alignment.Name;
                            break;
                        }
                        transaction.Commit();
                    }
                }
                // Replaces names that no longer exist with the first entry of the option list; see
                // GetAllLayers.
                Layer = GetAllLayers(Layer);
                LayerAttribute = GetAllLayers(LayerAttribute);
                LayerBeschriftung = GetAllLayers(LayerBeschriftung);
                TextStyle = GetAllTextStyles(TextStyle);
                // Uses the GetKategories(string) overload, which picks from the already built
                // ListKategories.
                Kategorie = GetKategories(Kategorie);
                AllImageBlocks = new ObservableCollection<PicClass>();
                Images = new ObservableCollection<PicClass>();
                ListZubehoer = new ObservableCollection<string>();
                ListPositionierung = new ObservableCollection<string>();
                ListZeichenGroesse = new ObservableCollection<int>();
                ListZeichenGroesseString = new ObservableCollection<string>();
                ListWinkel = new ObservableCollection<string>();
                ListStatus = new List<string>();
                RoadSignAttributs = new ObservableCollection<RoadSignAttribut>();
            }
            else
            {
                // These Clear calls need the collections created earlier; they throw if only
                // ListZubehoer was set.
                AllImageBlocks.Clear();
                Images.Clear();
                ListZubehoer.Clear();
                ListStatus.Clear();
                RoadSignAttributs.Clear();
            }
            this.IsPlaced = false;
        }
        /// <summary>
        /// Resets the dialog state for a fresh sign. GetZeichen(null) first offers all five sizes.
        /// Then the picture, mounting, accessories, positioning, angle options and status are
        /// resolved in that order. GetActRoadSignData finally narrows the sizes to those allowed
        /// for the chosen picture. isschildlaenge false keeps the current length.
        /// </summary>
        public void SetStandard(bool isschildlaenge = true)
        {
            VisibilityRichtung = "Visible";
            VisibilityAchse = "Visible";
            VisibilityFrei = "Collapsed";
            IsVisibleNoSign = "Visible";
            VisibilityPfosten = "Visible";
            LaengeEnabled = "False";
            if (isschildlaenge)
            {
                Schildlaenge = 0.0;
            }
            OriginDrawPoint = Point3d.Origin;
            Zeichenunterkante = 0.0;
            IsEditableWinkel = "True";
            this.Visible_VKZChange = false;
            RoadSignBlockMember = 0;
            GetZeichen(null);
            ImageBlock = this.GetImagesPic(Kategorie, Images);
            GetBefestigungClass();
            GetZubehoer();
            IsPlaced = false;
            GetPositionierung();
            SetWinkelPositionierung();
            // GetStatus refills ListStatus from the status file and returns its first entry, or ""
            // when there is no file.
            Status = GetStatus(ListStatus);
            StatusGrey = this.GetStatusGrey(Status);
            AttributVisibility = "Visible";
            this.GetActRoadSignData();
        }
        /// <summary>
        /// The direction choice is shown only when the list holds more than one sign.
        /// </summary>
        public void SetVisibilityRixhtung()
        {
            if (this.CreateRoadSign.DialogListRoadSigns.Count > 1)
            {
                VisibilityRichtung = "Visible";
            }
            else
            {
                VisibilityRichtung = "Collapsed";
            }
        }
        /// <summary>
        /// Rebuilds AllImageBlocks from the current ImageBlock of each list entry, in list order.
        /// </summary>
        public void CreateAllImageBlocks()
        {
            this.AllImageBlocks.Clear();
            foreach (var data in this.CreateRoadSign.DialogListRoadSigns)
            {
                this.AllImageBlocks.Add(data.ImageBlock);
            }
        }
        /// <summary>
        /// Recreates list entries from block references in the drawing that carry the BLOCKIDENT
        /// attribute equal to blockident, a TYP of "2D-EINZEL" and a block-member number. Matches
        /// are processed in ascending member order. Each gets a new entry appended to
        /// DialogListRoadSigns, with its properties read back from the attributes and then resolved
        /// against the catalogue.
        /// </summary>
        public void RoadSignFromBlock(string blockident)
        {
            DialogData_RoadSign data = null;
            var blocklist = new Dictionary<BlockReference, int>();
            using (var tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                var blktbl = tr.GetObject(application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                if (blktbl == null)
                {
                    return;
                }
                foreach (ObjectId btrid in blktbl)
                {
                    var btr = (BlockTableRecord)tr.GetObject(btrid, OpenMode.ForRead);
                    if (btr == null)
                    {
                        continue;
                    }
                    // GetBlockReferenceIds(true, false) returns the references that insert this
                    // record directly, without nested ones.
                    foreach (ObjectId blkrefId in btr.GetBlockReferenceIds(true, false))
                    {
                        var blkref = (BlockReference)tr.GetObject(blkrefId, OpenMode.ForRead);
                        var actcount = 0;
                        var block = 0;
                        foreach (ObjectId attrid in blkref.AttributeCollection)
                        {
                            var ar = (AttributeReference)tr.GetObject(attrid, OpenMode.ForRead);
                            if (ar.Tag.Equals(RoadSignFile.Attribut_BLOCKIDENT))
                            {
                                if (ar.TextString.Equals(blockident))
                                {
                                    actcount += 1;
                                }
                            }
                            if (ar.Tag.Equals(RoadSignFile.Attribut_TYP))
                            {
                                if (ar.TextString.Equals("2D-EINZEL"))
                                {
                                    actcount += 1;
                                }
                            }
                            if (ar.Tag.Equals(RoadSignFile.Attribut_BlOCKMEMBER))
                            {
                                // A non-numeric member text makes Convert.ToInt32 throw out of
                                // this method; nothing here catches it.
                                block = Convert.ToInt32(ar.TextString);
                                actcount += 1;
                            }
                        }
                        // Requires all three markers. Example: a matching identifier and type
                        // without a member attribute count 2 and are skipped.
                        if (actcount == 3)
                        {
                            blocklist.Add(blkref, block);
                        }
                    }
                }
                bool SetNoData = false;
                foreach (var list in blocklist.OrderBy(user => user.Value))
                {
                    var id = list.Key;
                    string blockatt = null;
                    string compareblock = null;
                    string posline = RoadSignFile.Selection_Frei;
                    string dralinesetrad = RoadSignFile.Selection_manuell;
                    // The new entry is appended and becomes the current index before its
                    // attributes are applied, so setters that mirror into ActRoadSignDataNumber
                    // write to this entry.
                    data = new DialogData_RoadSign();
                    data.CreateRoadSign = this.CreateRoadSign;
                    data.RoadSignFile = this.RoadSignFile;
                    this.CreateRoadSign.DialogListRoadSigns.Add(data);
                    this.CreateRoadSign.ActRoadSignDataNumber = this.CreateRoadSign.DialogListRoadSigns.Count - 1;
                    data.AllImageBlocks = new ObservableCollection<PicClass>();
                    var imgblock = new PicClass();
                    data.ImageBlock = imgblock;
                    data.ListZusatzdateien = new ObservableCollection<Zusatzdateien>();
                    RoadSignFile.GetZusatzdateien(data.ListZusatzdateien, RoadSignFile.Zusatzdateien);
                    string block_id_name = id.Name;
                    // Cuts the block name at the first Selection_grau or, failing that,
                    // Selection_Sondergroesse marker. A marker at position 0 or an absent marker
                    // leaves the full name.
                    int pos = id.Name.IndexOf(RoadSignFile.Selection_grau);
                    if (pos <= 0)
                    {
                        pos = id.Name.IndexOf(RoadSignFile.Selection_Sondergroesse);
                    }
                    if (pos > 0)
                    {
                        block_id_name = id.Name.Substring(0, pos);
                    }

                    // These locals hold attribute values that are applied only after the loop,
                    // once the picture and catalogue data needed to apply them are resolved.
                    double actschildlaenge = 0;
                    int actgroesse = 0;
                    data.ImageBlock.Block = block_id_name;
                    ObservableCollection<RoadSignAttribut> aroadsignattributs = new ObservableCollection<RoadSignAttribut>();
                    data.RoadSignAttributs = aroadsignattributs;

                    data.BefestigunghoeheManuell = true;
                    var breite = 0.0;
                    var hoehe = 0.0;
                    var rechtswert = 0.0;
                    var hochwert = 0.0;
                    var richtungriegel = "";
                    foreach (ObjectId attrid in id.AttributeCollection)
                    {
                        var ar = (AttributeReference)tr.GetObject(attrid, OpenMode.ForRead);
                        if (ar.Tag.Contains(RoadSignFile.Attribut_ATTRIBUT))
                        {
                            // The first nine characters of the tag are dropped to form the
                            // attribute name; the text is kept as the value.
                            var attr = new RoadSignAttribut(ar.Tag.Substring(9), ar.TextString);
                            data.RoadSignAttributs.Add(attr);
                        }
                        else if ((ar.Tag.Equals(RoadSignFile.Attribut_TYP)) || (ar.Tag.Equals(RoadSignFile.Attribut_BLOCKIDENT)))
                        {
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_ZEICHEN))
                        {
                            data.ImageBlock.Block = ar.TextString;
                            // The bitmap is searched in three places relative to RoadSigndatei's
                            // folder, in order: Images, ../de/Images and ../../DE/de/Images.
                            // Without a file, Img stays unset.
                            var filename = System.IO.Path.GetDirectoryName(this.RoadSignFile.RoadSigndatei) + System.IO.Path.DirectorySeparatorChar + "Images" + System.IO.Path.DirectorySeparatorChar + data.ImageBlock.Block + ".bmp";
                            if (System.IO.File.Exists(filename) == false)
                            {
                                filename = System.IO.Path.GetDirectoryName(this.RoadSignFile.RoadSigndatei) + System.IO.Path.DirectorySeparatorChar + ".." + System.IO.Path.DirectorySeparatorChar + "de" + System.IO.Path.DirectorySeparatorChar + "Images" + System.IO.Path.DirectorySeparatorChar + data.ImageBlock.Block + ".bmp";
                            }
                            if (System.IO.File.Exists(filename) == false)
                            {
                                filename = System.IO.Path.GetDirectoryName(this.RoadSignFile.RoadSigndatei) + System.IO.Path.DirectorySeparatorChar + ".." + System.IO.Path.DirectorySeparatorChar + ".." + System.IO.Path.DirectorySeparatorChar + "DE" + System.IO.Path.DirectorySeparatorChar + "de" + System.IO.Path.DirectorySeparatorChar + "Images" + System.IO.Path.DirectorySeparatorChar + data.ImageBlock.Block + ".bmp";
                            }
                            if (System.IO.File.Exists(filename))
                            {
                                var bitmap = new BitmapImage(new Uri(filename));
                                data.ImageBlock.Img = bitmap;
                            }
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_ImageNummer))
                        {
                            data.ImageBlock.ImgNummer = ar.TextString;
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_ImgName))
                        {
                            data.ImageBlock.ImgName = ar.TextString;
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_BlOCKMEMBER))
                        {
                            data.RoadSignBlockMember = Convert.ToInt32(ar.TextString);
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Layer))
                        {
                            data.Layer = ar.TextString;
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_LayerAttribute))
                        {
                            data.LayerAttribute = ar.TextString;
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_LayerBeschriftung))
                        {
                            data.LayerBeschriftung = ar.TextString;
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_TextStyle))
                        {
                            data.TextStyle = ar.TextString;
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Kategorie))
                        {
                            data.Kategorie = ar.TextString;
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_BeschriftungshoeheVKZ))
                        {
                            data.BeschriftungshoeheVKZ = ar.TextString.ToDouble();
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_BeschriftungshoeheStatus))
                        {
                            data.BeschriftungshoeheStatus = ar.TextString.ToDouble();
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Drehwinkel))
                        {
                            data.Drehwinkel = ar.TextString.ToDouble();
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Schildlaenge))
                        {
                            actschildlaenge = ar.TextString.ToDouble();
                        }

                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Skalierung))
                        {
                            data.Skalierung = ar.TextString.ToDouble();
                        }

                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Zeichenunterkante))
                        {
                            data.Zeichenunterkante = ar.TextString.ToDouble();
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_ZeichenGroesse))
                        {
                            actgroesse = Convert.ToInt32(ar.TextString);
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Zeichenskalierung))
                        {
                            data.Zeichenskalierung = ar.TextString.ToDouble();
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Pfostenanzahl))
                        {
                            // Post count mapping: 2 gives Selection_doppelt, 0 gives
                            // Selection_keine, any other number gives Selection_einfach.
                            // Non-numeric text throws.
                            data.Pfostenanzahl = RoadSignFile.Selection_einfach;
                            if (Convert.ToInt32(ar.TextString) == 2)
                            {
                                data.Pfostenanzahl = RoadSignFile.Selection_doppelt;
                            }
                            if (Convert.ToInt32(ar.TextString) == 0)
                            {
                                data.Pfostenanzahl = RoadSignFile.Selection_keine;
                            }
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Befestigunghoehe))
                        {
                            data.Befestigunghoehe = ar.TextString.ToDouble();
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_BefestigunghoeheManuell))
                        {
                            // Boolean attributes are read as true unless the text contains FALSE
                            // in any letter case.
                            data.BefestigunghoeheManuell = true;
                            if (ar.TextString.ToUpper().Contains("FALSE"))
                            {
                                data.BefestigunghoeheManuell = false;
                            }
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Befestigung))
                        {
                            data.Befestigung = ar.TextString;
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_BefestigungClass))
                        {
                            blockatt = ar.TextString;
                            BefestigungClass befestigungclass = null;
                            if (blockatt != null)
                            {
                                if (blockatt.Length > 0)
                                {
                                    // A non-empty mounting attribute is rebuilt into a
                                    // BefestigungClass, which also supplies Befestigung and the
                                    // dimension text.
                                    befestigungclass = new BefestigungClass(RoadSignFile, blockatt);
                                    data.BefestigungClass = befestigungclass;
                                    data.Befestigung = befestigungclass.Befestigung;
                                    data.BefestigungMasse = data.BefestigungClass.SetBefestigungMasse();
                                }
                            }
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Zubehoer))
                        {
                            compareblock = ar.TextString;
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Positionierung))
                        {
                            posline = ar.TextString;
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_HoeheAuswahl))
                        {
                            data.HoeheAuswahl = ar.TextString;
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_HoeheGelaende))
                        {
                            data.HoeheGelaende = ar.TextString.ToDouble();
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Hochwert))
                        {
                            hochwert = ar.TextString.ToDouble();
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Rechtswert))
                        {
                            rechtswert = ar.TextString.ToDouble();
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_OriginX))
                        {
                            breite = ar.TextString.ToDouble();
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_OriginY))
                        {
                            hoehe = ar.TextString.ToDouble();
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Winkel))
                        {
                            dralinesetrad = ar.TextString;
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Beschriftung))
                        {
                            data.Beschriftung = true;
                            if (ar.TextString.ToUpper().Contains("FALSE"))
                            {
                                data.Beschriftung = false;
                            }
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Status))
                        {
                            data.Status = ar.TextString;
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_StatusGrey))
                        {
                            data.StatusGrey = true;
                            if (ar.TextString.ToUpper().Contains("FALSE"))
                            {
                                data.StatusGrey = false;
                            }
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_STATION))
                        {
                            data.HalteStation = new Station(ar.TextString.ToDouble());
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_ACHSE))
                        {
                            data.AlignmentName = ar.TextString;
                            // Finds the alignment whose name equals the stored text and sets
                            // SecondaryAlignment, which also pushes the name to every entry.
                            foreach (ObjectId alignmentId in CivilApplication.ActiveDocument.GetAlignmentIds())
                            {
                                var alignment = tr.GetObject(alignmentId, (Autodesk.AutoCAD.DatabaseServices.OpenMode)OpenMode.ForRead)
                                    as Alignment;
                                if (ar.TextString.Equals(alignment.Name))
                                {
                                    data.SecondaryAlignment = (ObjectId<Alignment>)alignmentId;
                                    break;
                                }
                            }

                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Anordnungsrichtung))
                        {
                            data.Richtung = ar.TextString;
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_RichtungRiegel))
                        {
                            richtungriegel = ar.TextString;
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_AbstandAchseZeichen))
                        {
                            data.AbstandAchseZeichen = (Distance)(ar.TextString).ToDouble();
                        }
                        else if (ar.Tag.Equals(RoadSignFile.Attribut_Positionierungswinkel))
                        {
                            data.Positionierungswinkel = ar.TextString.ToDouble();
                        }
                        else
                        {
                            // Any other tag is matched by name against the optional properties and
                            // fills that property's Data.
                            foreach (Zusatzdateien datei in data.ListZusatzdateien)
                            {
                                if (ar.Tag.Equals(datei.Name))
                                {
                                    datei.Data = ar.TextString;
                                }
                            }
                        }
                    }
                    data.Hochwert = hochwert;
                    data.Rechtswert = rechtswert;
                    data.Images = new ObservableCollection<PicClass>();
                    data.ListZeichenGroesse = new ObservableCollection<int>();
                    data.ListZeichenGroesseString = new ObservableCollection<string>();
                    data.ListZubehoer = new ObservableCollection<string>();
                    data.ListPositionierung = new ObservableCollection<string>();
                    data.ListWinkel = new ObservableCollection<string>();
                    data.ListBefestigungMasse = new ObservableCollection<string>();
                    // Takes the shared option lists from this instance, then keeps the stored
                    // RichtungRiegel only when it is still offered.
                    data.ListRichtungRiegel = ListRichtungRiegel;
                    data.GetRichtungRiegel();
                    if (data.ListRichtungRiegel.Contains(richtungriegel))
                    {
                        data.RichtungRiegel = richtungriegel;
                    }
                    else
                    {
                        data.RichtungRiegel = data.ListRichtungRiegel[0];
                    }
                    data.ListStatus = ListStatus;
                    data.ListBefestigung = ListBefestigung;
                    data.ListBefestigungClass = ListBefestigungClass;
                    data.ListKategories = ListKategories;
                    data.ListDrehwinkel = ListDrehwinkel;
                    data.ListHoehe = ListHoehe;
                    data.ListLayer = ListLayer;
                    data.ListTextStyles = ListTextStyles;
                    data.ListAnordungsrichtung = ListAnordungsrichtung;
                    // Fills gaps left by missing attributes. An empty label layer falls back to
                    // the saved layer and switches labels off. An empty status takes the first
                    // status option, which throws when ListStatus is empty.
                    if (data.LayerBeschriftung == null || data.LayerBeschriftung.Length <= 0)
                    {
                        data.LayerBeschriftung = Settings.Default.Layer;
                        data.Beschriftung = false;
                    }
                    if (data.TextStyle == null || data.TextStyle.Length <= 0)
                    {
                        data.TextStyle = Settings.Default.TextStyle;
                    }
                    if (data.Status == null || data.Status.Length <= 0)
                    {
                        data.Status = ListStatus[0];
                        data.StatusGrey = false;
                    }
                    // Heights up to 0.00001 count as missing, so a stored 0 is replaced by the
                    // saved default.
                    if (data.BeschriftungshoeheVKZ <= 0.00001)
                    {
                        data.BeschriftungshoeheVKZ = Settings.Default.BeschriftungshoeheVKZ;
                    }
                    if (data.BeschriftungshoeheStatus <= 0.00001)
                    {
                        data.BeschriftungshoeheStatus = Settings.Default.BeschriftungshoeheStatus;
                    }

                    var BlockidName = id.Name;
                    pos = id.Name.IndexOf(RoadSignFile.Selection_grau);
                    if (pos <= 0)
                    {
                        pos = id.Name.IndexOf(RoadSignFile.Selection_Sondergroesse);
                    }
                    if (pos > 0)
                    {
                        BlockidName = id.Name.Substring(0, pos);
                    }
                    // create true gives the entry its own copy of the catalogue data, because size
                    // 5 then writes the entry's length into Groesse5X.
                    data.ImageBlock = GetImagesPic(data.Kategorie, data.Images, BlockidName, true);
                    data.ZeichenGroesse = actgroesse;
                    data.Schildlaenge = actschildlaenge;
                    if (data.ZeichenGroesse == 5)
                    {
                        data.ImageBlock.RoadSignData.Groesse5X = data.Schildlaenge;
                    }
                    // Restricts the size options to those flagged for the picture's catalogue
                    // number, keeping the read size when it is allowed.
                    data.GetZeichen(data.ImageBlock.ImgNummer);
                    if (compareblock != null)
                    {
                        data.Zubehoer = compareblock;
                    }
                    data.GetZubehoer();
                    data.Positionierung = posline;
                    data.GetPositionierung();
                    data.Winkel = dralinesetrad;
                    data.SetWinkelPositionierung();
                    // Only finds RoadSignFileData; unlike GetActRoadSignData, it leaves the
                    // attribute rows read from the block untouched.
                    data.SearchRoadSignData();
                    data.PositionierungswinkelRadian = id.Rotation;
                    // The stored Drehwinkel is converted to radians by CivilAngleTyp and
                    // subtracted from the block rotation. Example in degrees: rotation π and
                    // Drehwinkel 90 give π - π/2 = π/2. SetRadianToAngle then turns the result
                    // into the displayed angle.
                    if (data.Drehwinkel > 0)
                    {
                        var ActAngle = data.Drehwinkel;
                        switch (this.CreateRoadSign.CivilAngleTyp)
                        {
                            case CreateRoadSign.AngleTyp.Grad:
                                ActAngle = data.Drehwinkel * Math.PI / 180;
                                break;
                            case CreateRoadSign.AngleTyp.Gon:
                                ActAngle = MathFunctions.NormAngle(data.Drehwinkel * Math.PI / 200);
                                break;
                        }
                        data.PositionierungswinkelRadian = MathFunctions.NormAngle((id.Rotation - ActAngle));
                    }
                    data.SetRadianToAngle();

                    // Only checked while the list holds just this first entry. A stored origin
                    // that differs from the reference's actual position by more than 0.01 in X or
                    // Y switches the entry to free positioning with manual angle and height.
                    if (this.CreateRoadSign.DialogListRoadSigns.Count <= 1)
                    {
                        if (data.Positionierung.Equals(RoadSignFile.Selection_Frei) == false)
                        {
                            if (Math.Abs(breite - id.Position.X) > 0.01 || Math.Abs(hoehe - id.Position.Y) > 0.01)
                            {
                                data.Positionierung = RoadSignFile.Selection_Frei;
                                data.Winkel = RoadSignFile.Selection_manuell;
                                data.HoeheAuswahl = RoadSignFile.Selection_manuell;
                                data.GetPositionierung();
                                data.SetVisibilityPositionierung(Positionierung);
                                data.SetWinkelPositionierung();
                                SetNoData = true;
                            }
                        }
                    }

                    data.OriginDrawPoint = new Point3d(id.Position.X, id.Position.Y, data.HoeheGelaende + data.Befestigunghoehe);
                    data.IsPlaced = true;
                }

                // When the first entry was switched to free positioning, the entries from index 1
                // on are switched the same way.
                if (SetNoData == true)
                {
                    for (var i = 1; i < this.CreateRoadSign.DialogListRoadSigns.Count; i++)
                    {
                        data = this.CreateRoadSign.DialogListRoadSigns[i];
                        data.Positionierung = RoadSignFile.Selection_Frei;
                        data.Winkel = RoadSignFile.Selection_manuell;
                        data.HoeheAuswahl = RoadSignFile.Selection_manuell;
                        data.GetPositionierung();
                        data.SetVisibilityPositionierung(Positionierung);
                        data.SetWinkelPositionierung();
                    }
                }


                tr.Commit();
            }
        }

        /// <summary>
        /// Empties the picture, image and attribute collections; they must already exist.
        /// </summary>
        public void CopyClear()
        {
            AllImageBlocks.Clear();
            Images.Clear();
            RoadSignAttributs.Clear();
        }

        /// <summary>
        /// Widens the given bounds by the geometry of blockref, measured in the block's unrotated
        /// frame around pos. Exploded lines, arcs, circles and polylines are rotated by -Rotation
        /// about pos and their extents merged. Without such geometry, a box from CalculateMove and
        /// the catalogue size is used instead.
        /// </summary>
        public void GetMinMax(Point3d pos,
            BlockReference blockref,
            ref double bmin,
            ref double bmax,
            ref double hmin,
            ref double hmax)
        {
            bool getwerte = false;
            DBObjectCollection dbCollection = new DBObjectCollection();
            blockref.Explode(dbCollection);
            foreach (DBObject t in dbCollection)
            {

                Entity testentity = t as Entity;
                // The entity kind is taken from its ToString text, so "Line" also matches
                // polylines. Entities whose extents throw are skipped.
                string type = testentity.ToString();
                if (type.Contains("Polyline") || type.Contains("Line") || (type.Contains("Arc") || (type.Contains("Circle"))))
                {
                    try
                    {
                        var minP = testentity.GeometricExtents.MinPoint.TransformBy(Matrix3d.Rotation(-blockref.Rotation, new Vector3d(0, 0, 1), pos));
                        var maxP = testentity.GeometricExtents.MaxPoint.TransformBy(Matrix3d.Rotation(-blockref.Rotation, new Vector3d(0, 0, 1), pos));
                        bmin = Math.Min(minP.X, bmin);
                        bmax = Math.Max(maxP.X, bmax);
                        hmin = Math.Min(minP.Y, hmin);
                        hmax = Math.Max(maxP.Y, hmax);

                        getwerte = true;
                    }
                    catch
                    { }

                }
                // The exploded copies are disposed here, including the ones that were not
                // measured.
                testentity.Dispose();
            }
            if (getwerte == false)
            {
                double bdiff = 0;
                double hdiff = 0;
                double hoehe = 0;
                double breite = 0;

                this.CalculateMove(this.PositionierungswinkelRadian, ref bdiff, ref hdiff);
                switch (ZeichenGroesse)
                {
                    case 1:
                        hoehe = ImageBlock.RoadSignData.Groesse1Y;
                        breite = ImageBlock.RoadSignData.Groesse1X;
                        break;
                    case 2:
                        hoehe = ImageBlock.RoadSignData.Groesse2Y;
                        breite = ImageBlock.RoadSignData.Groesse2X;
                        break;
                    case 3:
                        hoehe = ImageBlock.RoadSignData.Groesse3Y;
                        breite = ImageBlock.RoadSignData.Groesse3X;
                        break;
                    case 4:
                        hoehe = ImageBlock.RoadSignData.Groesse4Y;
                        breite = ImageBlock.RoadSignData.Groesse4X;
                        break;
                    case 5:
                        hoehe = ImageBlock.RoadSignData.Groesse5Y;
                        breite = Schildlaenge;
                        break;
                }
                // Catalogue sizes are divided by 2000, turning them into half the size in drawing
                // units. Example: a width of 600 adds ±0.3 around bdiff.
                bmax = Math.Max(bmax, bdiff + breite / 2000);
                bmin = Math.Min(bmin, bdiff - breite / 2000);
                hmax = Math.Max(hmax, hdiff + breite / 2000);
                hmin = Math.Min(hmin, hdiff - breite / 2000);
            }
        }
        /// <summary>
        /// Splits the offset between OriginDrawPoint and the base point (Rechtswert, Hochwert) into
        /// components along angle. One line runs through the base point across angle, the other
        /// through the origin along angle. Their intersection gives MoveVertical (negative distance
        /// from the base point) and MoveHorizontal (distance from the origin), negated when the
        /// base point lies within 90° of angle's direction.
        /// </summary>
        public void CalculateMove(double angle,
            ref double MoveHorizontal, ref double MoveVertical)
        {
            Point3d HDPoint = new Point3d(this.OriginDrawPoint.X, this.OriginDrawPoint.Y, this.HoeheGelaende + this.Befestigunghoehe);
            Point3d FuPoint = new Point3d(this.Rechtswert, this.Hochwert, 0);

            Point3d FuPoint0 = new Point3d((this.Rechtswert + Math.Cos(angle + (Math.PI / 2)) * 100), (this.Hochwert + Math.Sin(angle + (Math.PI / 2)) * 100), 0);
            Point3d FuPoint1 = new Point3d((this.Rechtswert - Math.Cos(angle + (Math.PI / 2)) * 100), (this.Hochwert - Math.Sin(angle + (Math.PI / 2)) * 100), 0);


            Point3d HDPoint1 = new Point3d((this.OriginDrawPoint.X + Math.Cos(angle) * 100), (this.OriginDrawPoint.Y + Math.Sin(angle) * 100), 0);
            Point3d HDPoint2 = new Point3d((this.OriginDrawPoint.X - Math.Cos(angle) * 100), (this.OriginDrawPoint.Y - Math.Sin(angle) * 100), 0);


            MoveHorizontal = 0;
            MoveVertical = 0;
            Point3d DrawPoint = lineintersection(FuPoint0, FuPoint1, HDPoint1, HDPoint2);

            double MoveV = MathFunctions.Distance2D(FuPoint, DrawPoint);
            double MoveH = MathFunctions.Distance2D(HDPoint, DrawPoint);

            MoveVertical = -MoveV;

            MoveHorizontal = MoveH;
            double angledif = MathFunctions.NormAngle(MathFunctions.GetAngle(HDPoint, FuPoint) + (2 * Math.PI - angle));
            // Example: angledif 0.5 rad is below π/2, so MoveHorizontal becomes negative.
            if ((angledif < Math.PI / 2) || (angledif > Math.PI * 3 / 2))
            {
                MoveHorizontal = -MoveH;

            }
        }

        /// <summary>
        /// Intersects two infinite lines given by two points each, using slope and intercept. A
        /// near-vertical line (x difference at most 0.001) uses its x directly. Two vertical lines,
        /// or slopes within 0.0001, return the origin. Example: (0,0)-(1,1) and (0,2)-(2,0) give m1
        /// 1, m2 -1, c2 2, so ix = 2 / 2 = 1 and iy = 1.
        /// </summary>
        public Point3d lineintersection(Point3d rStart,
            Point3d rEnd,
            Point3d rStartv,
            Point3d rEndv)
        {
            Point3d rOut = Point3d.Origin;
            double theta = .001;
            double m1;
            double m2;
            double c1;
            double c2;

            double ix;
            double iy;

            if (System.Math.Abs((rStart.X - rEnd.X)) <= theta)
            {
                if (System.Math.Abs((rStartv.X - rEndv.X)) <= theta)
                {
                    return rOut;
                }

                m2 = (rStartv.Y - rEndv.Y) / (rStartv.X - rEndv.X);
                c2 = rStartv.Y - (m2 * rStartv.X);
                ix = rStart.Coordinate(0);
                iy = (m2 * ix) + c2;
            }
            else
            {
                m1 = (rStart.Y - rEnd.Y) / (rStart.X - rEnd.X);
                if (System.Math.Abs((rStartv.X - rEndv.X)) < theta)
                {
                    m1 = (rStart.Y - rEnd.Y) / (rStart.X - rEnd.X);
                    c1 = rStart.Y - (m1 * rStart.X);
                    ix = rStartv.X;
                    iy = (m1 * ix) + c1;
                }
                else
                {
                    m2 = (rStartv.Y - rEndv.Y) / (rStartv.X - rEndv.X);

                    if (System.Math.Abs((m1 - m2)) <= 0.0001)
                    {
                        return rOut;
                    }

                    c1 = rStart.Y - (m1 * rStart.X);
                    c2 = rStartv.Y - (m2 * rStartv.X);
                    ix = ((c2 - c1) / (m1 - m2));
                    iy = (m1 * ix) + c1;
                }
            }
            return new Point3d(ix, iy, 0);
        }



        /// <summary>
        /// Copies another entry's settings into this one through the setters, so the usual cascades
        /// and SetNoPlaced run during the copy. Several objects, such as ImageBlock,
        /// AllImageBlocks, ListPositionierung and BefestigungClass, are shared by reference, not
        /// duplicated. Any exception silently ends the copy at the failing step.
        /// </summary>
        public void CopyRoadSign(DialogData_RoadSign copy)
        {
            try
            {
                RoadSignFile = copy.RoadSignFile;
                // Refills the optional properties from the catalogue, then copies Data from the
                // source entry whose Name matches.
                RoadSignFile.GetZusatzdateien(ListZusatzdateien, RoadSignFile.Zusatzdateien);
                foreach (var zd1 in copy.ListZusatzdateien)
                {
                    foreach (Zusatzdateien zd2 in ListZusatzdateien)
                    {
                        if (zd2.Name.Equals(zd1.Name))
                        {
                            zd2.Data = zd1.Data;
                            break;
                        }
                    }
                }

                OriginDrawPoint = copy.OriginDrawPoint;
                Skalierung = copy.Skalierung;
                VisibilityRichtung = copy.VisibilityRichtung;
                VisibilityAchse = copy.VisibilityAchse;
                IsVisibleNoSign = copy.IsVisibleNoSign;
                VisibilityFrei = copy.VisibilityFrei;
                Richtung = copy.Richtung;
                Zeichenunterkante = copy.Zeichenunterkante;
                IsEditableWinkel = copy.IsEditableWinkel;
                TextStyle = copy.TextStyle;
                LayerBeschriftung = copy.LayerBeschriftung;
                BeschriftungshoeheVKZ = copy.BeschriftungshoeheVKZ;
                BeschriftungshoeheStatus = copy.BeschriftungshoeheStatus;
                AbstandAchseZeichen = copy.AbstandAchseZeichen;
                AlignmentName = copy.AlignmentName;
                Layer = copy.Layer;
                LayerAttribute = copy.LayerAttribute;
                Kategorie = copy.Kategorie;
                AttributVisibility = copy.AttributVisibility;
                Zubehoer = copy.Zubehoer;
                Positionierung = copy.Positionierung;
                ListPositionierung = copy.ListPositionierung;
                HoeheAuswahl = copy.HoeheAuswahl;
                if (Positionierung.Equals(RoadSignFile.Selection_Frei))
                {
                    HoeheAuswahl = RoadSignFile.Selection_manuell;
                }
                HoeheGelaende = copy.HoeheGelaende;
                Positionierungswinkel = copy.Positionierungswinkel;
                PositionierungswinkelRadian = copy.PositionierungswinkelRadian;
                // The lookup refills Images for the copied category; the copied picture object
                // then replaces the lookup result.
                ImageBlock = this.GetImagesPic(Kategorie, Images, copy.ImageBlock.Block);
                ImageBlock = copy.ImageBlock;

                AllImageBlocks = copy.AllImageBlocks;
                Drehwinkel = copy.Drehwinkel;
                DrehwinkelStatus = copy.DrehwinkelStatus;
                StatusGrey = copy.StatusGrey;
                Status = copy.Status;
                Beschriftung = copy.Beschriftung;
                Winkel = copy.Winkel;
                Rechtswert = copy.Rechtswert;
                Hochwert = copy.Hochwert;
                // The size options are narrowed to the picture's allowed sizes before the copied
                // size is set, so the size setter sees the right list.
                GetZeichen(ImageBlock.ImgNummer);
                ZeichenGroesse = copy.ZeichenGroesse;
                Schildlaenge = copy.Schildlaenge;
                Zeichenskalierung = copy.Zeichenskalierung;
                GetZubehoer();
                Pfostenanzahl = copy.Pfostenanzahl;
                Positionierung = copy.Positionierung;
                Befestigung = copy.Befestigung;
                BefestigungClass = copy.BefestigungClass;
                if (copy.BefestigungClass != null)
                {
                    // For types up to 4, GetBefestigungClass rebuilds the dimension, post and
                    // visibility settings from the mounting name; the copied values are assigned
                    // again afterwards.
                    if (copy.BefestigungClass.Typ <= 4)
                    {
                        GetBefestigungClass();
                    }
                }
                BefestigungMasse = copy.BefestigungMasse;
                Befestigunghoehe = copy.Befestigunghoehe;
                BefestigunghoeheManuell = copy.BefestigunghoeheManuell;
                BefestigungClass = copy.BefestigungClass;
                // Throws into the catch when the source has no BefestigungClass, skipping the
                // positioning steps after it.
                Befestigung = copy.BefestigungClass.Befestigung;
                GetPositionierung();
                SetWinkelPositionierung();
                GetRichtungRiegel();
                RichtungRiegel = copy.RichtungRiegel;
            }
            catch
            { }
        }

        /// <summary>
        /// Finds the first catalogue entry whose category matches through IsKategorie and whose
        /// Block equals ImageBlock.Block. It then narrows the sizes, stores the entry, rescales and
        /// rebuilds the attribute rows. Without a ListZeichenGroesse or a non-empty block name
        /// nothing matches, and RoadSignFileData stays null.
        /// </summary>
        public void GetActRoadSignData()
        {
            RoadSignFileData = null;
            if (Kategorie != null)
            {
                if (ImageBlock != null)
                {
                    foreach (RoadSignData data in RoadSignFile.ListRoadSignData)
                    {
                        if (ListZeichenGroesse != null)
                        {
                            if (IsKategorie(Kategorie, data.Kategorie))
                            {
                                if (ImageBlock != null)
                                {
                                    if (ImageBlock.Block.Length > 0)
                                    {
                                        if (data.Block.Equals(ImageBlock.Block))
                                        {
                                            GetZeichen(ImageBlock.ImgNummer);
                                            RoadSignFileData = data;
                                            ScalefromGroesse(ZeichenGroesse);
                                            GetAttributes();
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares categories that may carry a trailing "_suffix". Example: "A" against "A_2"
        /// matches after stripping the catalogue side, and "A_1" against "A_2" matches after
        /// stripping both. On such a prefix match Kategorie is set to the full catalogue category.
        /// An underscore at position 0 is not treated as a suffix.
        /// </summary>
        public bool IsKategorie(string ActKategorie, string RoadSignFileKategorie)
        {
            if (ActKategorie.Equals(RoadSignFileKategorie))
            {
                return true;
            }
            int i = RoadSignFileKategorie.LastIndexOf("_");
            if (i > 0)
            {
                var rsfk = RoadSignFileKategorie.Substring(0, i);
                if (ActKategorie.Equals(rsfk))
                {
                    Kategorie = RoadSignFileKategorie;
                    return true;
                }

                i = ActKategorie.LastIndexOf("_");
                if (i > 0)
                {
                    var akr = ActKategorie.Substring(0, i);
                    if (akr.Equals(rsfk))
                    {
                        Kategorie = RoadSignFileKategorie;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same search as GetActRoadSignData, but it only stores the matching catalogue entry
        /// without touching sizes, scale or attribute rows.
        /// </summary>
        public void SearchRoadSignData()
        {
            RoadSignFileData = null;
            if (Kategorie != null)
            {
                if (ImageBlock != null)
                {
                    foreach (RoadSignData data in RoadSignFile.ListRoadSignData)
                    {
                        if (ListZeichenGroesse != null)
                        {
                            if (IsKategorie(Kategorie, data.Kategorie))
                            {
                                if (ImageBlock != null)
                                {
                                    if (ImageBlock.Block.Length > 0)
                                    {
                                        if (data.Block.Equals(ImageBlock.Block))
                                        {
                                            RoadSignFileData = data;
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sets Zeichenunterkante to the lowest mounting height minus the unscaled sign height over
        /// all list entries that have a mounting and picture, rounded to two decimals. Example:
        /// entries at 2.5 and 1.8 with heights 0.6 and 0.42 give min(1.9, 1.38) = 1.38. Without
        /// such entries, it is unchanged.
        /// </summary>
        public void SetZeichenunterkante()
        {
            double w = 0;
            double h = 0;
            bool befestigung = false;
            double calclen = 1e32;
            if (this.CreateRoadSign != null)
            {
                if (this.CreateRoadSign.DialogListRoadSigns != null)
                {
                    if (this.CreateRoadSign.DialogListRoadSigns.Count > 0)
                    {

                        foreach (var data in this.CreateRoadSign.DialogListRoadSigns)
                        {
                            if (data.BefestigungClass != null)
                            {
                                if (data.ImageBlock != null)
                                {
                                    data.Get_B_H(ref w, ref h, false);
                                    calclen = Math.Min(calclen, (data.Befestigunghoehe - h));
                                    befestigung = true;
                                }
                            }
                        }
                    }
                }
            }
            if (befestigung)
            {
                Zeichenunterkante = Math.Round(calclen, 2);
            }
            return;
        }
        /// <summary>
        /// Returns the sign's width and height in drawing units for the current size, converting
        /// catalogue values by 0.001. Example: 600 by 420 gives 0.6 and 0.42. A quarter-turn
        /// DrehwinkelStatus swaps them, and mitskalierung multiplies both by Skalierung. Without
        /// catalogue data, 1 by 1 gives 0.001 each.
        /// </summary>
        public void Get_B_H(ref double b, ref double h, bool mitskalierung = true)
        {
            h = 1;
            b = 1;
            if (ImageBlock != null)
            {
                if (ImageBlock.RoadSignData != null)
                {
                    switch (ZeichenGroesse)
                    {
                        case 1:
                            h = ImageBlock.RoadSignData.Groesse1Y;
                            b = ImageBlock.RoadSignData.Groesse1X;
                            break;
                        case 2:
                            h = ImageBlock.RoadSignData.Groesse2Y;
                            b = ImageBlock.RoadSignData.Groesse2X;
                            break;
                        case 3:
                            h = ImageBlock.RoadSignData.Groesse3Y;
                            b = ImageBlock.RoadSignData.Groesse3X;
                            break;
                        case 4:
                            h = ImageBlock.RoadSignData.Groesse4Y;
                            b = ImageBlock.RoadSignData.Groesse4X;
                            break;
                        case 5:
                            // Size 5 also resets Zeichenskalierung to 1, which marks every entry
                            // unplaced as a side effect.
                            Zeichenskalierung = 1;
                            // A size-5 width below 0.01 counts as unset, and the size-2 dimensions
                            // are used instead.
                            if (ImageBlock.RoadSignData.Groesse5X < 0.01)
                            {
                                h = ImageBlock.RoadSignData.Groesse2Y;
                                b = ImageBlock.RoadSignData.Groesse2X;
                            }
                            else
                            {
                                h = ImageBlock.RoadSignData.Groesse5Y;
                                if (HostApplicationServices.WorkingDatabase.Insunits.Equals(UnitsValue.Meters))
                                {
                                    b = this.Schildlaenge;
                                }
                                else
                                {
                                    b = ImageBlock.RoadSignData.Groesse5X;
                                }
                            }
                            break;
                    }
                }
            }
            else
            {
                h = 1;
                b = 1;
            }
            if ((DrehwinkelStatus == 1) || (DrehwinkelStatus == 3))
            {
                var t = h;
                h = b * 0.001;
                b = t * 0.001;
            }
            else
            {
                h = h * 0.001;
                b = b * 0.001;
            }
            if (mitskalierung)
            {
                h = h * Skalierung;
                b = b * Skalierung;
            }
        }


        /// <summary>
        /// Sets Zeichenskalierung to the chosen size's width over the catalogue OriginX, e.g. 630 /
        /// 420 = 1.5. Size 5 in metre drawings uses 1. A null RoadSignFileData throws into the
        /// catch, and a result at or below 0 restores the previous scale.
        /// </summary>
        public void ScalefromGroesse(int groesse)
        {
            var actscal = Zeichenskalierung;
            try
            {
                switch (groesse)
                {
                    case 1:
                        Zeichenskalierung = RoadSignFileData.Groesse1X / RoadSignFileData.OriginX;
                        break;
                    case 2:
                        Zeichenskalierung = RoadSignFileData.Groesse2X / RoadSignFileData.OriginX;
                        break;
                    case 3:
                        Zeichenskalierung = RoadSignFileData.Groesse3X / RoadSignFileData.OriginX;
                        break;
                    case 4:
                        Zeichenskalierung = RoadSignFileData.Groesse4X / RoadSignFileData.OriginX;
                        break;
                    case 5:
                        if (HostApplicationServices.WorkingDatabase.Insunits.Equals(UnitsValue.Meters))
                        {
                            Zeichenskalierung = 1;
                        }
                        else
                        {
                            Zeichenskalierung = RoadSignFileData.Groesse5X / RoadSignFileData.OriginX;
                        }
                        break;
                }
            }
            catch
            { }
            if (Zeichenskalierung <= 0)
            {
                Zeichenskalierung = actscal;
            }
        }
        /// <summary>
        /// Adds the size row irow of Groessendatei to the two size lists unless it is already
        /// there. Rows are split on ';', and count is the zero-based line number, so a header line
        /// containing "Layer" still advances it. Size 1 is inserted at the front, others are
        /// appended. The method always returns "".
        /// </summary>
        public string SetZeichGroesseString(int irow)
        {
            string resultString = "";
            char[] delimiterChars = { ';' };
            string[] words;
            int count = 0;
            if (!string.IsNullOrEmpty(RoadSignFile.Groessendatei))
            {
                using (StreamReader sr = new StreamReader(RoadSignFile.Groessendatei, System.Text.Encoding.UTF8))
                {
                    while (sr.Peek() >= 0)
                    {
                        words = (sr.ReadLine()).Split(delimiterChars);
                        try
                        {
                            if (words != null)
                            {
                                if (words[0] != null)
                                {
                                    if (words[0].Length > 0)
                                    {
                                        if (words[0].Contains("Layer") == false)
                                        {
                                            if (count == irow)
                                            {
                                                if (ListZeichenGroesse.Contains(count) == false)
                                                {
                                                    if (count == 1)
                                                    {
                                                        ListZeichenGroesse.Insert(0, count);
                                                        ListZeichenGroesseString.Insert(0, words[0].Trim());
                                                    }
                                                    else
                                                    {
                                                        ListZeichenGroesse.Add(count);
                                                        ListZeichenGroesseString.Add(words[0].Trim());
                                                    }
                                                }
                                                return resultString;
                                            }
                                        }
                                    }
                                }
                            }
                            count += 1;
                        }
                        catch
                        { }
                    }
                }
            }
            return resultString;
        }
        /// <summary>
        /// Returns the zero-based line number of the first size-file line whose first ';' field, as
        /// read and not trimmed, equals the given text, skipping lines containing "Layer". Without
        /// a file or a match it returns 2.
        /// </summary>
        public int GetZeichGroesse(string zeichengroessestring)
        {
            char[] delimiterChars = { ';' };
            string[] words;
            int count = 0;
            if (!string.IsNullOrEmpty(RoadSignFile.Groessendatei))
            {
                using (StreamReader sr = new StreamReader(RoadSignFile.Groessendatei, System.Text.Encoding.UTF8))
                {
                    while (sr.Peek() >= 0)
                    {
                        words = (sr.ReadLine()).Split(delimiterChars);
                        try
                        {
                            if (words != null)
                            {
                                if (words[0] != null)
                                {
                                    if (words[0].Length > 0)
                                    {
                                        if (words[0].Contains("Layer") == false)
                                        {
                                            if (words[0].Equals(zeichengroessestring))
                                            {
                                                return count;
                                            }
                                        }
                                    }
                                }
                            }
                            count += 1;
                        }
                        catch
                        { }
                    }
                }
            }
            return 2;
        }
        /// <summary>
        /// Removes every occurrence of size irow from both parallel lists, walking backwards so the
        /// removals do not shift the indexes still to be checked.
        /// </summary>
        public void RemoveZeichGroesseString(int irow)
        {
            for (int i = ListZeichenGroesse.Count - 1; i >= 0; i--)
            {
                if (ListZeichenGroesse[i] == irow)
                {
                    ListZeichenGroesse.RemoveAt(i);
                    ListZeichenGroesseString.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Rebuilds the offered sizes. Without a catalogue number, all five are offered. Otherwise
        /// the first catalogue entry with that Nummer decides: sizes whose flag is 1 are added and
        /// the others removed. The current size is kept when still offered, else the first offered
        /// size is selected.
        /// </summary>
        public void GetZeichen(string sNummer)
        {
            if (ListZeichenGroesse == null)
            {
                return;
            }
            var groesse = ZeichenGroesse;
            if (sNummer == null || sNummer.Length <= 0)
            {
                SetZeichGroesseString(1);
                SetZeichGroesseString(2);
                SetZeichGroesseString(3);
                SetZeichGroesseString(4);
                SetZeichGroesseString(5);
            }
            else
            {
                foreach (RoadSignData data in RoadSignFile.ListRoadSignData)
                {
                    if (data.Kategorie.Length > 0)
                    {
                        if (sNummer.Equals(data.Nummer))
                        {
                            if (data.Groesse1 == 1)
                            {
                                SetZeichGroesseString(1);
                            }
                            if (data.Groesse2 == 1)
                            {
                                SetZeichGroesseString(2);
                            }
                            if (data.Groesse3 == 1)
                            {
                                SetZeichGroesseString(3);
                            }
                            if (data.Groesse4 == 1)
                            {
                                SetZeichGroesseString(4);
                            }
                            if (data.Groesse5 == 1)
                            {
                                SetZeichGroesseString(5);
                            }
                            if (data.Groesse5 != 1)
                            {
                                RemoveZeichGroesseString(5);
                            }
                            if (data.Groesse4 != 1)
                            {
                                RemoveZeichGroesseString(4);
                            }
                            if (data.Groesse3 != 1)
                            {
                                RemoveZeichGroesseString(3);
                            }
                            if (data.Groesse2 != 1)
                            {
                                RemoveZeichGroesseString(2);
                            }
                            // When size 1 is allowed the loop ends here; otherwise size 1 is
                            // removed first.
                            if (data.Groesse1 == 1)
                            {
                                break;
                            }
                            RemoveZeichGroesseString(1);
                            break;
                        }
                    }
                }
            }
            if (ListZeichenGroesse.Contains(groesse))
            {
                ZeichenGroesse = groesse;
                ZeichenGroesseString = RoadSignFile.GetZeichGroesseString(groesse);
            }
            else
            {
                if (ListZeichenGroesse.Count > 0)
                {
                    ZeichenGroesse = ListZeichenGroesse[0];
                    ZeichenGroesseString = ListZeichenGroesseString[0];
                }
            }
        }
        /// <summary>
        /// Rebuilds the attribute rows from the non-empty Attribut1 to Attribut5 fields of
        /// RoadSignFileData. With no catalogue entry the rows stay empty, and AttributVisibility is
        /// left as it was.
        /// </summary>
        public void GetAttributes()
        {
            RoadSignAttributs.Clear();
            if (this.RoadSignFileData == null)
            {
                return;
            }
            if (RoadSignFileData.Attribut1.Length > 0)
            {
                RoadSignAttributs.Add(new RoadSignAttribut(RoadSignFileData.Attribut1));
            }
            if (RoadSignFileData.Attribut2.Length > 0)
            {
                RoadSignAttributs.Add(new RoadSignAttribut(RoadSignFileData.Attribut2));
            }
            if (RoadSignFileData.Attribut3.Length > 0)
            {
                RoadSignAttributs.Add(new RoadSignAttribut(RoadSignFileData.Attribut3));
            }
            if (RoadSignFileData.Attribut4.Length > 0)
            {
                RoadSignAttributs.Add(new RoadSignAttribut(RoadSignFileData.Attribut4));
            }
            if (RoadSignFileData.Attribut5.Length > 0)
            {
                RoadSignAttributs.Add(new RoadSignAttribut(RoadSignFileData.Attribut5));
            }
            if (RoadSignAttributs.Count > 0)
            {
                AttributVisibility = "Visible";
            }
            else
            {
                AttributVisibility = "Collapsed";
            }
        }
        /// <summary>
        /// Refills aListImages with the pictures of sKategorie, filtered by FilterSingleDWG, whose
        /// bitmap is found in one of the three image folders. It returns the picture whose block
        /// equals actblock, else the first. With no match, a placeholder with empty block and
        /// default sizes is added and returned. create true gives each picture a copy of its
        /// catalogue data.
        /// </summary>
        public PicClass GetImagesPic(string sKategorie, ObservableCollection<PicClass> aListImages, string actblock = null, bool create = false)
        {
            PicClass aretpaicklass = null;
            aListImages.Clear();
            if (sKategorie == null)
            {
                return aretpaicklass;
            }
            if (RoadSignFile.ListRoadSignData == null)
            {
                return aretpaicklass;
            }
            foreach (RoadSignData data in RoadSignFile.ListRoadSignData)
            {
                if (data.Kategorie.Length > 0)
                {
                    bool fitfilter = true;
                    if (FilterSingleDWG.Length > 0)
                    {
                        if (data.Beschreibung.ToUpper().Contains(FilterSingleDWG.ToUpper()) == false)
                        {
                            fitfilter = false;
                        }
                    }
                    if (fitfilter)
                    {
                        if (IsKategorie(sKategorie, data.Kategorie))
                        {
                            if (data.Darstellung.Length > 0)
                            {
                                var imgFile = System.IO.Path.GetDirectoryName(this.RoadSignFile.RoadSigndatei) + System.IO.Path.DirectorySeparatorChar + "Images" + System.IO.Path.DirectorySeparatorChar + data.Darstellung;
                                if (System.IO.File.Exists(imgFile) == false)
                                {
                                    imgFile = System.IO.Path.GetDirectoryName(this.RoadSignFile.RoadSigndatei) + System.IO.Path.DirectorySeparatorChar + ".." + System.IO.Path.DirectorySeparatorChar + "de" + System.IO.Path.DirectorySeparatorChar + "Images" + System.IO.Path.DirectorySeparatorChar + data.Darstellung;
                                }
                                if (System.IO.File.Exists(imgFile) == false)
                                {
                                    imgFile = System.IO.Path.GetDirectoryName(this.RoadSignFile.RoadSigndatei) + System.IO.Path.DirectorySeparatorChar + ".." + System.IO.Path.DirectorySeparatorChar + ".." + System.IO.Path.DirectorySeparatorChar + "DE" + System.IO.Path.DirectorySeparatorChar + "de" + System.IO.Path.DirectorySeparatorChar + "Images" + System.IO.Path.DirectorySeparatorChar + data.Darstellung;
                                }
                                if (System.IO.File.Exists(imgFile))
                                {
                                    RoadSignData roadsigndata = null;
                                    if (create)
                                    {
                                        roadsigndata = data.Copy();
                                    }
                                    else
                                    {
                                        roadsigndata = data;
                                    }
                                    BitmapImage bitmap = new BitmapImage(new Uri(imgFile));
                                    PicClass picklass = new PicClass()
                                    {
                                        Img = bitmap,
                                        ImgName = data.Beschreibung,
                                        ImgNummer = data.Nummer,
                                        Block = data.Block,
                                        RoadSignData = roadsigndata
                                    };
                                    if (actblock != null)
                                    {
                                        if (roadsigndata.Block.Equals(actblock))
                                        {
                                            aretpaicklass = picklass;
                                        }
                                    }
                                    aListImages.Add(picklass);
                                }
                            }
                        }
                    }
                }
            }
            // The placeholder keeps callers working when the category has no pictures, for example
            // after a filter removes them all.
            if (aListImages.Count == 0)
            {
                RoadSignData roadsigndata0 = new RoadSignData(sKategorie, "", "", "", "", "", null, "", 0, 1, 0, 0, 1, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, "", "", "", "", "", "");
                PicClass picklass0 = new PicClass()
                {
                    Img = null,
                    ImgName = "",
                    ImgNummer = "",
                    Block = "",
                    RoadSignData = roadsigndata0
                };
                aretpaicklass = picklass0;
                aListImages.Add(picklass0);
            }
            if (aListImages.Count > 0)
            {
                if (aretpaicklass == null)
                {
                    aretpaicklass = aListImages[0];
                }
            }
            return aretpaicklass;
        }

        /// <summary>
        /// Fills aListImages with the distinct picture paths of the category, stores each loaded
        /// image on its catalogue entry, and returns the path that equals compare, else the
        /// first path. An empty result throws at aListImages[0].
        /// </summary>
        public string GetImages(string sKategorie, ObservableCollection<string> aListImages, string compare)
        {
            string ImageFile = null;
            aListImages.Clear();
            foreach (RoadSignData data in RoadSignFile.ListRoadSignData)
            {
                if (data.Kategorie.Length > 0)
                {
                    if (IsKategorie(sKategorie, data.Kategorie))
                    {
                        ImageSource image = null;
                        if (data.Darstellung.Length > 0)
                        {
                            string imgFile = Path.GetDirectoryName(this.RoadSignFile.RoadSigndatei) + Path.DirectorySeparatorChar + "Images" + Path.DirectorySeparatorChar + data.Darstellung;
                            if (System.IO.File.Exists(imgFile) == false)
                            {
                                imgFile = Path.GetDirectoryName(this.RoadSignFile.RoadSigndatei) + Path.DirectorySeparatorChar + ".." + Path.DirectorySeparatorChar + "de" + Path.DirectorySeparatorChar + "Images" + Path.DirectorySeparatorChar + data.Darstellung;
                            }
                            if (System.IO.File.Exists(imgFile) == false)
                            {
                                imgFile = Path.GetDirectoryName(this.RoadSignFile.RoadSigndatei) + Path.DirectorySeparatorChar + ".." + Path.DirectorySeparatorChar + ".." + Path.DirectorySeparatorChar + "DE" + Path.DirectorySeparatorChar + "de" + Path.DirectorySeparatorChar + "Images" + Path.DirectorySeparatorChar + data.Darstellung;
                            }
                            image = RoadSignFile.GetBlockImage(imgFile);
                            data.BlockImage = image;
                            if (!aListImages.Contains(imgFile))
                            {
                                aListImages.Add(imgFile);
                            }
                            if (compare != null)
                            {
                                if (compare.Equals(imgFile))
                                {
                                    ImageFile = imgFile;
                                }
                            }
                        }
                    }
                }
            }
            if (ImageFile == null)
            {
                ImageFile = aListImages[0];
            }
            return ImageFile;
        }
        /// <summary>
        /// Returns sCompare when ListKategories contains it, else the first category, or "" when
        /// the list is null or empty.
        /// </summary>
        public string GetKategories(string sCompare)
        {
            if (ListKategories == null)
            {
                return "";
            }
            string akategortie = "";
            foreach (string data in ListKategories)
            {
                if (data.Equals(sCompare))
                {
                    akategortie = data;
                }
            }
            if (akategortie.Length <= 0)
            {
                if (ListKategories.Count > 0)
                {
                    akategortie = ListKategories[0];
                }
            }
            return akategortie;
        }

        /// <summary>
        /// Scans the comma-separated status file, including its first line, for a line whose first
        /// field equals value. It returns true when that line's second field is non-empty and not
        /// "0". A matching line without a second field throws at words[1], is caught, and the scan
        /// continues. No file or no match returns false.
        /// </summary>
        public bool GetStatusGrey(string value)
        {
            char[] delimiterChars = { ',' };
            if (!(string.IsNullOrEmpty(RoadSignFile.Statusdatei)))
            {
                string[] words;

                using (var sr = new StreamReader(RoadSignFile.Statusdatei, System.Text.Encoding.UTF8))
                {
                    while (sr.Peek() >= 0)
                    {
                        words = (sr.ReadLine()).Split(delimiterChars);
                        try
                        {
                            if (words != null)
                            {
                                if (words[0] != null)
                                {
                                    if (words[0].Length > 0)
                                    {
                                        if (words[0].Equals(value))
                                        {
                                            if (words[1] != null)
                                            {
                                                if (words[1].Length > 0)
                                                {
                                                    if (words[1].Equals("0") == false)
                                                    {
                                                        return true;
                                                    }
                                                }
                                            }
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        { }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Refills aList with the trimmed first comma-separated field of each non-blank line of the
        /// status file after the first line, and returns the first collected status or "". Without
        /// a status file, the list is left empty.
        /// </summary>
        public string GetStatus(List<string> aList)
        {
            string retval = "";
            aList.Clear();
            char[] delimiterChars = { ',' };
            string[] words;
            string line = "";
            bool isFirst = true;
            if (!(string.IsNullOrEmpty(RoadSignFile.Statusdatei)))
            {
                using (var sr = new StreamReader(RoadSignFile.Statusdatei, System.Text.Encoding.UTF8))
                {
                    while (sr.Peek() >= 0)
                    {
                        line = sr.ReadLine();
                        if (isFirst == false)
                        {
                            words = line.Split(delimiterChars);
                            try
                            {
                                if (words != null)
                                {
                                    if (words[0] != null)
                                    {
                                        if (words[0].Length > 0)
                                        {
                                            if (words[0].Trim().Length > 0)
                                            {
                                                aList.Add(words[0].Trim());
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            { }
                        }

                        isFirst = false;
                    }
                }
                if (aList.Count > 0)
                {
                    retval = aList[0];
                }
            }
            return retval;
        }
        /// <summary>
        /// Same reading as GetStatus for an arbitrary file, filling an ObservableCollection. The
        /// file must exist, because datei is opened without a check.
        /// </summary>
        public string GetListFromDatei(ObservableCollection<string> aList, string datei)
        {
            string retval = "";
            aList.Clear();
            char[] delimiterChars = { ',' };
            string[] words;
            string line = "";
            bool isFirst = true;

            using (var sr = new StreamReader(datei, System.Text.Encoding.UTF8))
            {
                while (sr.Peek() >= 0)
                {
                    line = sr.ReadLine();
                    if (isFirst == false)
                    {
                        words = line.Split(delimiterChars);
                        try
                        {
                            if (words != null)
                            {
                                if (words[0] != null)
                                {
                                    if (words[0].Length > 0)
                                    {
                                        if (words[0].Trim().Length > 0)
                                        {
                                            aList.Add(words[0].Trim());
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        { }
                    }

                    isFirst = false;
                }
            }
            if (aList.Count > 0)
            {
                retval = aList[0];
            }
            return retval;
        }

        /// <summary>
        /// Resolves Befestigung to a BefestigungClass by name. Without a match it falls back to
        /// index 8 when ListBefestigung has more than 8 names, else to index 1, else to index 0.
        /// Those fallbacks rely on ListBefestigung and ListBefestigungClass being index-aligned.
        /// SetBefestigung then derives the dependent lists.
        /// </summary>
        public void GetBefestigungClass()
        {
            BefestigungClass = null;
            foreach (BefestigungClass aBefestigung in ListBefestigungClass)
            {
                if (aBefestigung.Befestigung.Equals(Befestigung))
                {
                    BefestigungClass = aBefestigung;
                    break;
                }
            }
            if (BefestigungClass == null && ListBefestigung.Count > 8)
            {
                Befestigung = ListBefestigung[8];
                BefestigungClass = ListBefestigungClass[8];
            }
            else
            {
                if (BefestigungClass == null && ListBefestigungClass.Count > 1)
                {
                    Befestigung = ListBefestigung[1];
                    BefestigungClass = ListBefestigungClass[1];
                }
                if (BefestigungClass == null && ListBefestigungClass.Count > 0)
                {
                    Befestigung = ListBefestigung[0];
                    BefestigungClass = ListBefestigungClass[0];
                }
            }
            SetBefestigung();
        }
        /// <summary>
        /// Collects the distinct dimension texts of every class named Befestigung and selects the
        /// first. Types 3 to 12 set Richtung to Selection_nach_links, which in turn runs SetHoehe.
        /// SetBefestigungTyp then updates post options and visibilities.
        /// </summary>
        public void SetBefestigung()
        {
            ListBefestigungMasse.Clear();
            foreach (BefestigungClass aBefestigung in ListBefestigungClass)
            {
                if (aBefestigung.Befestigung.Equals(Befestigung))
                {
                    string abefestigungmasse = aBefestigung.SetBefestigungMasse();
                    if (ListBefestigungMasse.Contains(abefestigungmasse) == false)
                    {
                        ListBefestigungMasse.Add(abefestigungmasse);
                    }
                    switch (aBefestigung.Typ)
                    {
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                        case 12:
                            Richtung = RoadSignFile.Selection_nach_links;
                            break;
                    }
                }
            }
            if (ListBefestigungMasse.Count <= 0)
            {
                ListBefestigungMasse.Add("0");
            }
            BefestigungMasse = ListBefestigungMasse[0];
            SetBefestigungTyp();
        }
        /// <summary>
        /// Uses the first class named Befestigung to pick the mounting picture, the post-count
        /// options and the manual-or-automatic height field visibilities. Example: type 5 offers
        /// only Selection_doppelt, shows the manual field and loads Einfachriegel.bmp. Without a
        /// match, imgbef is just the folder path, which File.Exists rejects, so the picture is
        /// kept.
        /// </summary>
        public void SetBefestigungTyp()
        {
            ListPfostenzahl.Clear();
            string imgbef = this.RoadSignFile.RoadSignDirectory + Path.DirectorySeparatorChar + "Bridges" + Path.DirectorySeparatorChar;
            foreach (BefestigungClass aBefestigung in ListBefestigungClass)
            {
                if (aBefestigung.Befestigung.Equals(Befestigung))
                {
                    switch (aBefestigung.Typ)
                    {
                        case 1:
                        case 2:
                            imgbef = imgbef +"Pfosten.bmp";
                            ListPfostenzahl.Add(RoadSignFile.Selection_einfach);
                            ListPfostenzahl.Add(RoadSignFile.Selection_doppelt);
                            ListPfostenzahl.Add(RoadSignFile.Selection_keine);
                            break;
                        case 3:
                            imgbef = imgbef + "PfostenmitAusleger.bmp";
                            ListPfostenzahl.Add(RoadSignFile.Selection_einfach);
                            break;
                        case 4:
                            imgbef = imgbef +"Wandanschluss.bmp";
                            ListPfostenzahl.Add(RoadSignFile.Selection_keine);
                            break;
                        case 5:
                            imgbef = imgbef + "Einfachriegel.bmp";
                            ListPfostenzahl.Add(RoadSignFile.Selection_doppelt);
                            break;
                        case 6:
                            ListPfostenzahl.Add(RoadSignFile.Selection_doppelt);
                            imgbef = imgbef + "Doppelriegel.bmp";
                            break;
                        case 7:
                            imgbef = imgbef +"Kragarm.bmp";
                            ListPfostenzahl.Add(RoadSignFile.Selection_einfach);
                            break;
                        case 8:
                            imgbef = imgbef +"EinfachriegelmitMittelstiel.bmp";
                            ListPfostenzahl.Add(RoadSignFile.Selection_dreifach);
                            break;
                        case 9:
                            imgbef = imgbef + "DoppelriegelmitMittelstiel.bmp";
                            ListPfostenzahl.Add(RoadSignFile.Selection_dreifach);
                            break;
                        case 10:
                            imgbef = imgbef + "EinfachriegelmitKragarm.bmp";
                            ListPfostenzahl.Add(RoadSignFile.Selection_doppelt);
                            break;
                        case 11:
                            imgbef = imgbef + "T_Kragarm.bmp";
                            ListPfostenzahl.Add(RoadSignFile.Selection_einfach);
                            break;
                        case 12:
                            imgbef = imgbef + "Ausleger.bmp";
                            ListPfostenzahl.Add(RoadSignFile.Selection_einfach);
                            break;
                        default:
                            imgbef = imgbef + "ohne.bmp";
                            ListPfostenzahl.Add(RoadSignFile.Selection_keine);
                            break;
                    }

                    VisibilityPfosten = "Collapsed";
                    switch (aBefestigung.Typ)
                    {
                        case 1:
                        case 2:
                            Visible_Befestigung_manuell = "Collapsed";
                            Visible_Befestigung_auto = "Visible";
                            VisibilityPfosten = "Visible";
                            break;
                        case 3:
                        case 4:
                            Visible_Befestigung_manuell = "Collapsed";
                            Visible_Befestigung_auto = "Visible";
                            VisibilityPfosten = "Collapsed";
                            break;
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                            Visible_Befestigung_manuell = "Visible";
                            Visible_Befestigung_auto = "Collapsed";
                            break;
                        case 12:
                            Visible_Befestigung_manuell = "Visible";
                            Visible_Befestigung_auto = "Collapsed";
                            VisibilityPfosten = "Collapsed";
                            break;
                        default:
                            Visible_Befestigung_manuell = "Collapsed";
                            Visible_Befestigung_auto = "Collapsed";
                            break;
                    }
                    break;
                }
            }
            if (ListPfostenzahl.Count <= 0)
            {
                ListPfostenzahl.Add(RoadSignFile.Selection_keine);
            }
            // Selects the first post option; the list is never empty here because of the fallback
            // just above.
            Pfostenanzahl = ListPfostenzahl[0];
            if (imgbef.Length>0)
            {
             if (File.Exists(imgbef))
                {
                    ImgSignBridge = new BitmapImage(new Uri(imgbef));
                }
            }
        }

        /// <summary>
        /// Derives mounting heights for the list from the resolved BefestigungClass and its
        /// Sockelhoehe. For each entry without a manual height, the first sign or a sign not
        /// pointing Selection_nach_unten gets GetHoehe; later downward signs copy the previous
        /// entry's height. It also pushes the accessory and mounting choice to every entry. With
        /// add true, this entry's height follows the last list entry.
        /// </summary>
        public void SetHoehe(bool add = false)
        {
            if (CreateRoadSign == null)
            {
                return;
            }
            double hoehe = 0;
            if (BefestigungClass == null)
            {
                return;
            }
            hoehe = BefestigungClass.Sockelhoehe;
            double zeichenhoehe = 0;
            var dummy1 = 0.0;
            var dummy2 = 0.0;
            if (CreateRoadSign.DialogListRoadSigns != null)
            {
                for (var i = 0; i < CreateRoadSign.DialogListRoadSigns.Count; i++)
                {
                    var data = CreateRoadSign.DialogListRoadSigns[i];

                    if (data.BefestigunghoeheManuell == false)
                    {
                        if ((i == 0) || (data.Richtung.Equals(RoadSignFile.Selection_nach_unten) == false))
                        {
                            zeichenhoehe = GetHoehe(hoehe, data);
                        }
                        else
                        {
                            CreateRoadSign.DialogListRoadSigns[i - 1].Get_B_H(ref dummy1, ref dummy2);
                            zeichenhoehe = CreateRoadSign.DialogListRoadSigns[i - 1].Befestigunghoehe;
                        }
                        data.Befestigunghoehe = zeichenhoehe;
                    }
                    data.Zubehoer = Zubehoer;
                    data.BefestigungClass = this.BefestigungClass;
                    data.Befestigung = Befestigung;
                    data.BefestigungMasse = BefestigungMasse;
                }
            }
            if (add)
            {
                if (CreateRoadSign.DialogListRoadSigns.Count > 0)
                {
                    if (Richtung.Equals(RoadSignFile.Selection_nach_unten))
                    {
                        // A new downward sign sits below the last one: its height is the last
                        // entry's height minus this sign's scaled height. Example: 2.44 - 0.42 =
                        // 2.02.
                        Get_B_H(ref dummy1, ref dummy2);
                        zeichenhoehe = CreateRoadSign.DialogListRoadSigns[CreateRoadSign.DialogListRoadSigns.Count - 1].Befestigunghoehe - dummy2;
                    }
                    else
                    {
                        zeichenhoehe = CreateRoadSign.DialogListRoadSigns[CreateRoadSign.DialogListRoadSigns.Count - 1].Befestigunghoehe;
                    }
                    Befestigunghoehe = zeichenhoehe;
                    return;
                }
            }

            if (CreateRoadSign.DialogListRoadSigns.Count > 0)
            {
                if (BefestigunghoeheManuell == false)
                {
                    zeichenhoehe = GetHoehe(hoehe, this);
                    Befestigunghoehe = zeichenhoehe;
                }
            }
            return;
        }
        /// <summary>
        /// Height of a sign on this entry's BefestigungClass. Types 0 and 4 give 0. Otherwise it is
        /// Laenge plus hoehe plus an offset by HoehenreferenzVKZ: oben_oben adds ll, mitte_mitte
        /// adds h/2 + ll/2, unten_unten adds the scaled h of data. ll is RiegelL1 for
        /// Selection_rund cross-sections, else RiegelL2. Example: 2.0 + 0.1, middle, h 0.6, ll 0.08
        /// gives 2.44.
        /// </summary>
        public double GetHoehe(double hoehe, DialogData_RoadSign data)
        {
            double zeichenhoehe = 0;
            double h = 0;
            double b = 0;
            if (BefestigungClass.Typ == 0 || BefestigungClass.Typ == 4)
            {
                zeichenhoehe = 0;
            }
            else
            {
                zeichenhoehe = BefestigungClass.Laenge + hoehe;
                double ll = 0;
                ll = BefestigungClass.RiegelL1;
                if (BefestigungClass.BefestigungsQuerschnitt.Equals(RoadSignFile.Selection_rund) == false)
                {
                    ll = BefestigungClass.RiegelL2;
                }
                if (BefestigungClass.HoehenreferenzVKZ.Equals(RoadSignFile.Selection_HoehenreferenzVKZ_oben_oben))
                {
                    zeichenhoehe = zeichenhoehe + ll;
                }
                if (BefestigungClass.HoehenreferenzVKZ.Equals(RoadSignFile.Selection_HoehenreferenzVKZ_mitte_mitte))
                {
                    data.Get_B_H(ref b, ref h);
                    zeichenhoehe = zeichenhoehe + (h / 2);
                    zeichenhoehe = zeichenhoehe + (ll / 2);
                }
                if (BefestigungClass.HoehenreferenzVKZ.Equals(RoadSignFile.Selection_HoehenreferenzVKZ_unten_unten))
                {
                    data.Get_B_H(ref b, ref h);
                    zeichenhoehe = zeichenhoehe + h;
                }
            }
            return zeichenhoehe;
        }
        /// <summary>
        /// Offers Selection_Frei always and Selection_Achse only when the document has alignments,
        /// keeps the current choice when it is still offered, else the first option, and updates
        /// the field visibilities. Nothing happens without a BefestigungClass.
        /// </summary>
        public void GetPositionierung()
        {
            if (this.BefestigungClass == null)
            {
                return;
            }
            string actsel = Positionierung;
            if (CivilApplication.ActiveDocument.GetAlignmentIds().Count == 0)
            {
                if (!ListPositionierung.Contains(RoadSignFile.Selection_Frei))
                {
                    ListPositionierung.Add(RoadSignFile.Selection_Frei);
                }
                if (ListPositionierung.Contains(RoadSignFile.Selection_Achse))
                {
                    ListPositionierung.Remove(RoadSignFile.Selection_Achse);
                }
            }
            else
            {
                if (!ListPositionierung.Contains(RoadSignFile.Selection_Frei))
                {
                    ListPositionierung.Add(RoadSignFile.Selection_Frei);
                }
                if (!ListPositionierung.Contains(RoadSignFile.Selection_Achse))
                {
                    ListPositionierung.Add(RoadSignFile.Selection_Achse);
                }
            }

            if (ListPositionierung.Contains(actsel))
            {
                Positionierung = actsel;
            }
            else
            {
                Positionierung = ListPositionierung[0];
            }
            SetVisibilityPositionierung(Positionierung);
        }
        /// <summary>
        /// Applies a new positioning to the whole list: it refreshes options and visibilities,
        /// presets the angle option to Selection_sichtbar for axis positioning, and pushes the
        /// positioning and recomputed angle options into every entry.
        /// </summary>
        public void NewPositionierung()
        {
            GetPositionierung();
            SetVisibilityPositionierung(Positionierung);
            if (Positionierung.Equals(RoadSignFile.Selection_Achse))
            {
                Winkel = RoadSignFile.Selection_sichtbar;
            }
            SetWinkelPositionierung();
            if (this.CreateRoadSign != null)
            {
                if (this.CreateRoadSign.DialogListRoadSigns != null)
                {
                    foreach (var data in this.CreateRoadSign.DialogListRoadSigns)
                    {
                        data.Positionierung = this.Positionierung;
                        data.SetVisibilityPositionierung(data.Positionierung);
                        data.SetWinkelPositionierung();
                    }
                }
            }
        }
        /// <summary>
        /// Switches between the axis-related and the free-coordinate field groups depending on
        /// whether pos equals Selection_Frei.
        /// </summary>
        public void SetVisibilityPositionierung(string pos)
        {
            if (pos.Equals(RoadSignFile.Selection_Frei) == false)
            {
                VisibilityAchse = "Visibility";
                VisibilityFrei = "Collapsed";
                IsVisibleNoSign = "Visibility";
            }
            else
            {
                VisibilityAchse = "Collapsed";
                VisibilityFrei = "Visibility";
                IsVisibleNoSign = "Visibility";
            }
        }
        /// <summary>
        /// Axis positioning offers the visible, invisible, toward-centre, away-from-centre and
        /// manual angle options; other positionings keep only Selection_manuell. The current choice
        /// is kept when it is still offered, else the first option is used, and the angle field is
        /// editable only for the manual choice.
        /// </summary>
        public void SetWinkelPositionierung()
        {
            var actsel = Winkel;
            if (Positionierung.Equals(RoadSignFile.Selection_Achse) == true)
            {
                if (ListWinkel.Contains(RoadSignFile.Selection_sichtbar) == false)
                {
                    ListWinkel.Add(RoadSignFile.Selection_sichtbar);
                }
                if (ListWinkel.Contains(RoadSignFile.Selection_unsichtbar) == false)
                {
                    ListWinkel.Add(RoadSignFile.Selection_unsichtbar);
                }
                if (ListWinkel.Contains(RoadSignFile.Selection_zurFahrbahnmitte) == false)
                {
                    ListWinkel.Add(RoadSignFile.Selection_zurFahrbahnmitte);
                }
                if (ListWinkel.Contains(RoadSignFile.Selection_gegenFahrbahnmitte) == false)
                {
                    ListWinkel.Add(RoadSignFile.Selection_gegenFahrbahnmitte);
                }
                if (ListWinkel.Contains(RoadSignFile.Selection_manuell) == false)
                {
                    ListWinkel.Add(RoadSignFile.Selection_manuell);
                }
            }
            else
            {
                if (ListWinkel.Contains(RoadSignFile.Selection_sichtbar))
                {
                    ListWinkel.Remove(RoadSignFile.Selection_sichtbar);
                }
                if (ListWinkel.Contains(RoadSignFile.Selection_unsichtbar))
                {
                    ListWinkel.Remove(RoadSignFile.Selection_unsichtbar);
                }
                if (ListWinkel.Contains(RoadSignFile.Selection_zurFahrbahnmitte))
                {
                    ListWinkel.Remove(RoadSignFile.Selection_zurFahrbahnmitte);
                }
                if (ListWinkel.Contains(RoadSignFile.Selection_gegenFahrbahnmitte))
                {
                    ListWinkel.Remove(RoadSignFile.Selection_gegenFahrbahnmitte);
                }
                if (ListWinkel.Contains(RoadSignFile.Selection_manuell) == false)
                {
                    ListWinkel.Add(RoadSignFile.Selection_manuell);
                }
            }
            if (ListWinkel.Contains(actsel))
            {
                Winkel = actsel;
            }
            else
            {
                Winkel = ListWinkel[0];
            }
            if (Winkel.Equals(RoadSignFile.Selection_manuell))
            {
                IsEditableWinkel = "True";
            }
            else
            {
                IsEditableWinkel = "False";
            }
        }
        /// <summary>
        /// Rebuilds the accessory list as Selection_keinZubehoer plus the mounting's non-empty
        /// Zubehoer1 and Zubehoer2, and keeps the current accessory when it is listed. Without a
        /// BefestigungClass the exception is caught after the first item is added, so the list then
        /// holds only that item.
        /// </summary>
        public void GetZubehoer()
        {
            try
            {
                string akt = Zubehoer;
                ListZubehoer.Clear();
                ListZubehoer.Add(this.RoadSignFile.Selection_keinZubehoer);
                if (this.BefestigungClass.Zubehoer1.Length > 0)
                {
                    ListZubehoer.Add(this.BefestigungClass.Zubehoer1);
                }
                if (this.BefestigungClass.Zubehoer2.Length > 0)
                {
                    ListZubehoer.Add(this.BefestigungClass.Zubehoer2);
                }
                if (!ListZubehoer.Contains(akt))
                {
                    Zubehoer = ListZubehoer[0];
                }
                else
                    Zubehoer = akt;
            }
            catch
            {
                return;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name when no argument is given;
        /// explicit "" asks bindings to refresh everything.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns sCompare when ListLayer contains it, else the first layer. A null list returns
        /// "", and an empty list throws at index 0.
        /// </summary>
        public string GetAllLayers(string sCompare)
        {
            if (ListLayer == null)
            {
                return "";
            }
            string escompare = "";
            foreach (string data in ListLayer)
            {
                if (data.Equals(sCompare))
                {
                    escompare = data;
                }
            }
            if (escompare.Length <= 0)
            {
                escompare = ListLayer[0];
            }
            return escompare;
        }

        /// <summary>
        /// Same rule as GetAllLayers for text style names.
        /// </summary>
        public string GetAllTextStyles(string sCompare)
        {
            if (ListTextStyles == null)
            {
                return "";
            }
            string escompare = "";
            foreach (var data in ListTextStyles)
            {
                if (data.Equals(sCompare))
                {
                    escompare = data;
                }
            }
            if (escompare.Length <= 0)
            {
                escompare = ListTextStyles[0];
            }
            return escompare;
        }

        /// <summary>
        /// Reads the BLOCKIDENT text of the block reference id, returning it only when exactly two
        /// markers are counted: the identifier plus a TYP of "2D-EINZEL" or "2D-BEFESTIGUNG".
        /// Otherwise it returns null. The cast throws when id is not a block reference.
        /// </summary>
        public string GetVKZ(ObjectId id)
        {
            string ret = null;
            using (var tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                var blkref = (BlockReference)tr.GetObject(id, OpenMode.ForRead);
                int actcount = 0;
                foreach (ObjectId attrid in blkref.AttributeCollection)
                {
                    var ar = (AttributeReference)tr.GetObject(attrid, OpenMode.ForRead);
                    if (ar.Tag.Equals(RoadSignFile.Attribut_BLOCKIDENT))
                    {
                        actcount += 1;
                        ret = ar.TextString;
                    }
                    if (ar.Tag.Equals(RoadSignFile.Attribut_TYP))
                    {
                        if (ar.TextString.Equals("2D-EINZEL"))
                        {
                            actcount += 1;
                        }
                    }
                    if (ar.Tag.Equals(RoadSignFile.Attribut_TYP))
                    {
                        if (ar.TextString.Equals("2D-BEFESTIGUNG"))
                        {
                            actcount += 1;
                        }
                    }
                }
                if (actcount != 2)
                {
                    ret = null;
                }
                tr.Commit();
            }
            return ret;
        }
        /// <summary>
        /// Clears IsPlaced on this entry and on every list entry; called by every setter whose
        /// change alters the drawn geometry.
        /// </summary>
        public void SetNoPlaced()
        {
            IsPlaced = false;
            if (CreateRoadSign != null)
            {
                if (CreateRoadSign.DialogListRoadSigns != null)
                {
                    foreach (var data in CreateRoadSign.DialogListRoadSigns)
                    {
                        data.IsPlaced = false;
                    }
                }
            }
        }
        /// <summary>
        /// Samples HoeheGelaende, rounded to four decimals, from the TIN surface named HoeheAuswahl
        /// at (Rechtswert, Hochwert). A null or manual HoeheAuswahl does nothing. If
        /// FindElevationAtXY throws, the previous height stays.
        /// </summary>
        public void SetDGMHeight()
        {
            if (HoeheAuswahl == null)
            {
                return;
            }
            if (HoeheAuswahl.Equals(RoadSignFile.Selection_manuell))
            {
                return;
            }
            Point3d psource = new Point3d(Rechtswert, Hochwert, 0);

            using (var transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (ObjectId oid in CivilApplication.ActiveDocument.GetSurfaceIds())
                {
                    var testsurface = (oid.GetObject((Autodesk.AutoCAD.DatabaseServices.OpenMode)OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Surface);
                    // Only surfaces whose runtime type name is exactly TinSurface are considered;
                    // other surface kinds are skipped.
                    if (testsurface.GetType().ToString().Equals("Autodesk.Civil.DatabaseServices.TinSurface"))
                    {
                        var surf = transaction.GetObject(oid, (Autodesk.AutoCAD.DatabaseServices.OpenMode)OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.TinSurface;
                        if (surf != null)
                        {
                            if (surf.Name.Equals(HoeheAuswahl))
                            {
                                surf.GetTriangles(true);
                                try
                                {
                                    HoeheGelaende = Math.Round(surf.FindElevationAtXY(psource.X, psource.Y), 4);
                                }
                                catch
                                {
                                }
                                // A matching surface ends the method here. In that case any spread
                                // of the height comes from the HoeheGelaende setter, which
                                // cascades only when not adding.
                                transaction.Commit();
                                return;
                            }
                        }

                    }
                }
                transaction.Commit();
            }
            // Reached only when no TIN surface has the chosen name; the current height is then
            // copied into every list entry.
            if (CreateRoadSign != null)
            {
                if (CreateRoadSign.DialogListRoadSigns != null)
                {
                    foreach (var data in CreateRoadSign.DialogListRoadSigns)
                    {
                        data.HoeheGelaende = HoeheGelaende;
                    }
                }
            }
        }
    }
}
