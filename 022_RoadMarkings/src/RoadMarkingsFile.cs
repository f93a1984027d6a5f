/*
 * Loads and edits a road-marking catalog inside AutoCAD. It finds a resource folder and a
 * country-part subfolder that holds Piktogramme.txt or Pictogram.txt, locates the companion files
 * there, reads localized attribute names from a key,value file, fills default settings, and parses
 * the pictogram CSV into m_aList for a modal editing dialog. The constructor runs ResourcesDir and
 * then MakeNewData, which calls DefineFiles, SetAttributnamen, SetSettings and CreateListData in
 * that order and saves the chosen folders to Settings. Write serializes m_aList back to the CSV,
 * CopyFile and BackFile snapshot and restore it, and CreateDataFromDWG rebuilds it from DWG
 * blocks, generating BMP previews and measuring block extents.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.Data;
using Autodesk.AutoCAD.Windows.PropertyEditor;
using AutoCAD.Extensions.UI.Runtime;
using RoadMarkings.Properties;

namespace RoadMarkings
{
	/// <summary>
	/// Implements INotifyPropertyChanged so WPF bindings refresh when a notifying setter runs.
	/// Every such setter passes its property name explicitly. The auto-properties, such as header1
	/// and the Attribut_, ExtendedData_, Selection_ and Settings_ names, raise no notification, so
	/// a bound view does not see their later changes.
	/// </summary>
	public class RoadMarkingsFile : INotifyPropertyChanged
	{
		/// <summary>
		/// Set in the constructor from the name of the parent folder of the AutoCAD profile data
		/// directory. ResourcesDir keeps only resource subfolders whose names contain this text,
		/// and the constructor also makes it the Country value and the only ListCountry entry.
		/// </summary>
		public string KitSprache;

		private string _DialogHeaderKategorie;

		private string _DialogHeaderNummer;

		private string _DialogHeaderBeschreibung;

		private string _DialogHeaderDarstellung;

		private string _DialogHeaderDWG;

		private string _DialogHeaderBlock;

		private string _DialogHeaderForm;

		private string _DialogHeaderBreite;

		private string _DialogHeaderBemerkung;

		private string _DialogHeaderL1;

		private string _DialogHeaderL2;

		private string _DialogHeaderL3;

		private string _DialogHeaderL4;

		private string _DialogHeaderL5;

		private string _DialogHeaderL6;

		private string _DialogHeaderB1;

		private string _DialogHeaderB2;

		private string _DialogHeaderB3;

		private string _DialogHeaderB4;

		private string _DialogHeaderB5;

		private string _DialogHeaderB6;

		/// <summary>
		/// These four fields form the running bounding box of the block that CreateDataFromDWG is
		/// measuring. They are reseeded to plus or minus 1E+32 for each block and widened by
		/// SetMinMax, so both methods share this state.
		/// </summary>
		private double xmax;

		private double ymax;

		private double xmin;

		private double ymin;

		/// <summary>
		/// Backing list of catalog rows. CreateListData or CreateDataFromDWG fills it, Write saves
		/// it, and CopyFile snapshots it.
		/// </summary>
		private ObservableCollection<RoadMarkingsData> _m_aList;

		private ObservableCollection<Zusatzdaten> _ListStringData;

		private ObservableCollection<string> _ListCountry;

		private string _CountryPart;

		private ObservableCollection<string> _ListCountryPart;

		private string _Country;

		private string _RoadMarkingsDirectory;

		private string _ResourcenDirectory;

		private string _m_RoadMarkingsdatei;

		private ObservableCollection<Zusatzdateien> _ListZusatzdateien;

		private string _m_Zusatzdateien;

		private string _m_Oberflaechedatei;

		private string _m_Liniendatei;

		private string _m_Quermarkierungsdatei;

		/// <summary>
		/// The constructor sets all four Visible string fields to "Collapsed", and nothing in this
		/// class changes them afterwards.
		/// </summary>
		private string _Visiblewert8;

		private string _Visiblewert6;

		private string _Visiblewert1;

		private string _VisibleName;

		private string _Kopf1;

		private string _Kopf2;

		private string _Kopf3;

		private string _Kopf4;

		private string _Kopf5;

		private string _Kopf6;

		private string _Kopf7;

		/// <summary>
		/// NoChange is set to false by the constructor, and no other code in this class touches it.
		/// </summary>
		private bool _NoChange;

		private string _DialogText_Zusatzdatei;

		private string _DialogText_Piktogram;

		private string _DialogText_Quer;

		private string _DialogText_Laengs;

		private string _DialogText_Material;

		private string _m_Attributedatei;

		public string DialogHeaderKategorie
		{
			get
			{
				return _DialogHeaderKategorie;
			}
			set
			{
				// Each notifying setter in this class stores the value and then raises
				// PropertyChanged without comparing it to the old value, so assigning the same
				// text again still refreshes any bound control.
				_DialogHeaderKategorie = value;
				NotifyPropertyChanged("DialogHeaderKategorie");
			}
		}

		public string DialogHeaderNummer
		{
			get
			{
				return _DialogHeaderNummer;
			}
			set
			{
				_DialogHeaderNummer = value;
				NotifyPropertyChanged("DialogHeaderNummer");
			}
		}

		public string DialogHeaderBeschreibung
		{
			get
			{
				return _DialogHeaderBeschreibung;
			}
			set
			{
				_DialogHeaderBeschreibung = value;
				NotifyPropertyChanged("DialogHeaderBeschreibung");
			}
		}

		public string DialogHeaderDarstellung
		{
			get
			{
				return _DialogHeaderDarstellung;
			}
			set
			{
				_DialogHeaderDarstellung = value;
				NotifyPropertyChanged("DialogHeaderDarstellung");
			}
		}

		public string DialogHeaderDWG
		{
			get
			{
				return _DialogHeaderDWG;
			}
			set
			{
				_DialogHeaderDWG = value;
				NotifyPropertyChanged("DialogHeaderDWG");
			}
		}

		public string DialogHeaderBlock
		{
			get
			{
				return _DialogHeaderBlock;
			}
			set
			{
				_DialogHeaderBlock = value;
				NotifyPropertyChanged("DialogHeaderBlock");
			}
		}

		public string DialogHeaderForm
		{
			get
			{
				return _DialogHeaderForm;
			}
			set
			{
				_DialogHeaderForm = value;
				NotifyPropertyChanged("DialogHeaderForm");
			}
		}

		public string DialogHeaderBreite
		{
			get
			{
				return _DialogHeaderBreite;
			}
			set
			{
				_DialogHeaderBreite = value;
				NotifyPropertyChanged("DialogHeaderBreite");
			}
		}

		public string DialogHeaderBemerkung
		{
			get
			{
				return _DialogHeaderBemerkung;
			}
			set
			{
				_DialogHeaderBemerkung = value;
				NotifyPropertyChanged("DialogHeaderBemerkung");
			}
		}

		public string DialogHeaderL1
		{
			get
			{
				return _DialogHeaderL1;
			}
			set
			{
				_DialogHeaderL1 = value;
				NotifyPropertyChanged("DialogHeaderL1");
			}
		}

		public string DialogHeaderL2
		{
			get
			{
				return _DialogHeaderL2;
			}
			set
			{
				_DialogHeaderL2 = value;
				NotifyPropertyChanged("DialogHeaderL2");
			}
		}

		public string DialogHeaderL3
		{
			get
			{
				return _DialogHeaderL3;
			}
			set
			{
				_DialogHeaderL3 = value;
				NotifyPropertyChanged("DialogHeaderL3");
			}
		}

		public string DialogHeaderL4
		{
			get
			{
				return _DialogHeaderL4;
			}
			set
			{
				_DialogHeaderL4 = value;
				NotifyPropertyChanged("DialogHeaderL4");
			}
		}

		public string DialogHeaderL5
		{
			get
			{
				return _DialogHeaderL5;
			}
			set
			{
				_DialogHeaderL5 = value;
				NotifyPropertyChanged("DialogHeaderL5");
			}
		}

		public string DialogHeaderL6
		{
			get
			{
				return _DialogHeaderL6;
			}
			set
			{
				_DialogHeaderL6 = value;
				NotifyPropertyChanged("DialogHeaderL6");
			}
		}

		public string DialogHeaderB1
		{
			get
			{
				return _DialogHeaderB1;
			}
			set
			{
				_DialogHeaderB1 = value;
				NotifyPropertyChanged("DialogHeaderB1");
			}
		}

		public string DialogHeaderB2
		{
			get
			{
				return _DialogHeaderB2;
			}
			set
			{
				_DialogHeaderB2 = value;
				NotifyPropertyChanged("DialogHeaderB2");
			}
		}

		public string DialogHeaderB3
		{
			get
			{
				return _DialogHeaderB3;
			}
			set
			{
				_DialogHeaderB3 = value;
				NotifyPropertyChanged("DialogHeaderB3");
			}
		}

		public string DialogHeaderB4
		{
			get
			{
				return _DialogHeaderB4;
			}
			set
			{
				_DialogHeaderB4 = value;
				NotifyPropertyChanged("DialogHeaderB4");
			}
		}

		public string DialogHeaderB5
		{
			get
			{
				return _DialogHeaderB5;
			}
			set
			{
				_DialogHeaderB5 = value;
				NotifyPropertyChanged("DialogHeaderB5");
			}
		}

		public string DialogHeaderB6
		{
			get
			{
				return _DialogHeaderB6;
			}
			set
			{
				_DialogHeaderB6 = value;
				NotifyPropertyChanged("DialogHeaderB6");
			}
		}

		/// <summary>
		/// Snapshot list used by CopyFile and BackFile. Both methods use it without creating it, so
		/// it has to be assigned before either one runs.
		/// </summary>
		public List<RoadMarkingsData> m_CopySaveFile { get; set; }

		/// <summary>
		/// header1 holds the first line of the pictogram file as read, or a date plus a title after
		/// Write or CreateDataFromDWG. header2 holds the column-header line taken from the
		/// resources, not the second line of the file.
		/// </summary>
		public string header1 { get; set; }

		public string header2 { get; set; }

		public ObservableCollection<RoadMarkingsData> m_aList
		{
			get
			{
				return _m_aList;
			}
			set
			{
				_m_aList = value;
				NotifyPropertyChanged("m_aList");
			}
		}

		public ObservableCollection<Zusatzdaten> ListStringData
		{
			get
			{
				return _ListStringData;
			}
			set
			{
				_ListStringData = value;
				NotifyPropertyChanged("ListStringData");
			}
		}

		/// <summary>
		/// After the constructor this list holds exactly one entry, the KitSprache value.
		/// </summary>
		public ObservableCollection<string> ListCountry
		{
			get
			{
				return _ListCountry;
			}
			set
			{
				_ListCountry = value;
				NotifyPropertyChanged("ListCountry");
			}
		}

		public string CountryPart
		{
			get
			{
				return _CountryPart;
			}
			set
			{
				// The backing field changes only when the value differs, but the notification
				// below fires either way, so selecting the current part again still raises
				// PropertyChanged.
				if (value != _CountryPart)
				{
					_CountryPart = value;
				}
				NotifyPropertyChanged("CountryPart");
			}
		}

		public ObservableCollection<string> ListCountryPart
		{
			get
			{
				return _ListCountryPart;
			}
			set
			{
				_ListCountryPart = value;
				NotifyPropertyChanged("ListCountryPart");
			}
		}

		public string Country
		{
			get
			{
				return _Country;
			}
			set
			{
				_Country = value;
				NotifyPropertyChanged("Country");
			}
		}

		/// <summary>
		/// Folder of the selected country part. GetPropertiesFile searches only this folder, so
		/// every companion file must sit directly inside it.
		/// </summary>
		public string RoadMarkingsDirectory
		{
			get
			{
				return _RoadMarkingsDirectory;
			}
			set
			{
				_RoadMarkingsDirectory = value;
				NotifyPropertyChanged("RoadMarkingsDirectory");
			}
		}

		/// <summary>
		/// Parent folder of the country-part folders. ResourcesDir replaces it when it is empty or
		/// points to a missing directory.
		/// </summary>
		public string ResourcenDirectory
		{
			get
			{
				return _ResourcenDirectory;
			}
			set
			{
				_ResourcenDirectory = value;
				NotifyPropertyChanged("ResourcenDirectory");
			}
		}

		/// <summary>
		/// Full path of the pictogram CSV. Its folder also anchors the Images and DWG subfolders
		/// used by CreateListData and CreateDataFromDWG.
		/// </summary>
		public string RoadMarkingsdatei
		{
			get
			{
				return _m_RoadMarkingsdatei;
			}
			set
			{
				_m_RoadMarkingsdatei = value;
				NotifyPropertyChanged("RoadMarkingsdatei");
			}
		}

		public ObservableCollection<Zusatzdateien> ListZusatzdateien
		{
			get
			{
				return _ListZusatzdateien;
			}
			set
			{
				_ListZusatzdateien = value;
				NotifyPropertyChanged("ListZusatzdateien");
			}
		}

		public string Zusatzdateien
		{
			get
			{
				return _m_Zusatzdateien;
			}
			set
			{
				_m_Zusatzdateien = value;
				NotifyPropertyChanged("Zusatzdateien");
			}
		}

		public string Oberflaechedatei
		{
			get
			{
				return _m_Oberflaechedatei;
			}
			set
			{
				_m_Oberflaechedatei = value;
				NotifyPropertyChanged("Oberflaechedatei");
			}
		}

		public string Liniendatei
		{
			get
			{
				return _m_Liniendatei;
			}
			set
			{
				_m_Liniendatei = value;
				NotifyPropertyChanged("Liniendatei");
			}
		}

		public string Quermarkierungsdatei
		{
			get
			{
				return _m_Quermarkierungsdatei;
			}
			set
			{
				_m_Quermarkierungsdatei = value;
				NotifyPropertyChanged("Quermarkierungsdatei");
			}
		}

		public string VisibleWert8
		{
			get
			{
				return _Visiblewert8;
			}
			set
			{
				_Visiblewert8 = value;
				NotifyPropertyChanged("VisibleWert8");
			}
		}

		public string VisibleWert6
		{
			get
			{
				return _Visiblewert6;
			}
			set
			{
				_Visiblewert6 = value;
				NotifyPropertyChanged("VisibleWert6");
			}
		}

		public string VisibleWert1
		{
			get
			{
				return _Visiblewert1;
			}
			set
			{
				_Visiblewert1 = value;
				NotifyPropertyChanged("VisibleWert1");
			}
		}

		public string VisibleName
		{
			get
			{
				return _VisibleName;
			}
			set
			{
				_VisibleName = value;
				NotifyPropertyChanged("VisibleName");
			}
		}

		public string Kopf1
		{
			get
			{
				return _Kopf1;
			}
			set
			{
				_Kopf1 = value;
				NotifyPropertyChanged("Kopf1");
			}
		}

		public string Kopf2
		{
			get
			{
				return _Kopf2;
			}
			set
			{
				_Kopf2 = value;
				NotifyPropertyChanged("Kopf2");
			}
		}

		public string Kopf3
		{
			get
			{
				return _Kopf3;
			}
			set
			{
				_Kopf3 = value;
				NotifyPropertyChanged("Kopf3");
			}
		}

		public string Kopf4
		{
			get
			{
				return _Kopf4;
			}
			set
			{
				_Kopf4 = value;
				NotifyPropertyChanged("Kopf4");
			}
		}

		public string Kopf5
		{
			get
			{
				return _Kopf5;
			}
			set
			{
				_Kopf5 = value;
				NotifyPropertyChanged("Kopf5");
			}
		}

		public string Kopf6
		{
			get
			{
				return _Kopf6;
			}
			set
			{
				_Kopf6 = value;
				NotifyPropertyChanged("Kopf6");
			}
		}

		public string Kopf7
		{
			get
			{
				return _Kopf7;
			}
			set
			{
				_Kopf7 = value;
				NotifyPropertyChanged("Kopf7");
			}
		}

		public bool NoChange
		{
			get
			{
				return _NoChange;
			}
			set
			{
				_NoChange = value;
				NotifyPropertyChanged("NoChange");
			}
		}

		/// <summary>
		/// The DialogText_ values hold only file names, not paths. DefineFiles sets them, and a
		/// file that was not found shows as an empty string.
		/// </summary>
		public string DialogText_Zusatzdatei
		{
			get
			{
				return _DialogText_Zusatzdatei;
			}
			set
			{
				_DialogText_Zusatzdatei = value;
				NotifyPropertyChanged("DialogText_Zusatzdatei");
			}
		}

		public string DialogText_Piktogram
		{
			get
			{
				return _DialogText_Piktogram;
			}
			set
			{
				_DialogText_Piktogram = value;
				NotifyPropertyChanged("DialogText_Piktogram");
			}
		}

		public string DialogText_Quer
		{
			get
			{
				return _DialogText_Quer;
			}
			set
			{
				_DialogText_Quer = value;
				NotifyPropertyChanged("DialogText_Quer");
			}
		}

		public string DialogText_Laengs
		{
			get
			{
				return _DialogText_Laengs;
			}
			set
			{
				_DialogText_Laengs = value;
				NotifyPropertyChanged("DialogText_Laengs");
			}
		}

		public string DialogText_Material
		{
			get
			{
				return _DialogText_Material;
			}
			set
			{
				_DialogText_Material = value;
				NotifyPropertyChanged("DialogText_Material");
			}
		}

		public string Attributedatei
		{
			get
			{
				return _m_Attributedatei;
			}
			set
			{
				_m_Attributedatei = value;
				NotifyPropertyChanged("Attributedatei");
			}
		}

		/// <summary>
		/// The Attribut_ properties, like every property filled in SetAttributnamen, get a value
		/// only when a line of the attribute file carries a key spelled exactly like the property
		/// name. A key missing from the file leaves the property null.
		/// </summary>
		public string Attribut_BLOCKIDENT { get; set; }

		public string Attribut_ZEICHEN { get; set; }

		public string Attribut_TYP { get; set; }

		public string Attribut_MARKIERUNG_CIVIL3D { get; set; }

		public string Attribut_Layer { get; set; }

		public string Attribut_LayerAttribute { get; set; }

		public string Attribut_Kategorie { get; set; }

		public string Attribut_ATTRIBUT { get; set; }

		public string Attribut_HoeheAuswahl { get; set; }

		public string Attribut_HoeheGelaende { get; set; }

		public string Attribut_Winkel { get; set; }

		public string Attribut_ImageNummer { get; set; }

		public string Attribut_ImgName { get; set; }

		public string Attribut_Positionierung { get; set; }

		public string Attribut_ACHSE { get; set; }

		public string Attribut_Positionierungswinkel { get; set; }

		public string Attribut_OriginY { get; set; }

		public string Attribut_OriginX { get; set; }

		public string Attribut_Rechtswert { get; set; }

		public string Attribut_Hochwert { get; set; }

		public string Attribut_RICHTUNG { get; set; }

		public string Attribut_STATION { get; set; }

		public string Attribut_AbstandAchseZeichen { get; set; }

		public string Attribut_Motivgroesse { get; set; }

		public string Attribut_ActMotiv { get; set; }

		public string Attribut_Anzahl { get; set; }

		public string Attribut_Abstand { get; set; }

		public string Attribut_AbstandStart { get; set; }

		public string Attribut_Breite { get; set; }

		public string Attribut_Oberflaeche { get; set; }

		public string Attribut_Materialdicke { get; set; }

		public string Attribut_SchraffurLayer { get; set; }

		public string Attribut_Markierungsart { get; set; }

		public string Attribut_Markierungstyp { get; set; }

		public string Attribut_Gesamtlaenge { get; set; }

		public string Attribut_MARKINGSTYP { get; set; }

		public string Attribut_HoeheGelaende2 { get; set; }

		public string Attribut_BreiteUebergang { get; set; }

		public string Attribut_Laenge { get; set; }

		public string Attribut_ActStringQuermarkierung { get; set; }

		public string Attribut_Hochwert2 { get; set; }

		public string Attribut_Rechtswert2 { get; set; }

		public string Attribut_AbstandAchseLinie { get; set; }

		public string Attribut_AbstandAchseLinie2 { get; set; }

		public string Attribut_VerhaeltnisStrichLuecke { get; set; }

		public string Attribut_STATION2 { get; set; }

		public string Attribut_Ausrichtung { get; set; }

		public string Attribut_Strassentyp { get; set; }

		public string Attribut_Linientyp { get; set; }

		public string ExtendedData_Art_Markierungszeichen { get; set; }

		public string ExtendedData_Benennung { get; set; }

		public string ExtendedData_Schichtdicke { get; set; }

		public string ExtendedData_Material { get; set; }

		public string ExtendedData_Gesamtlaenge { get; set; }

		public string ExtendedData_Strichbreite { get; set; }

		public string ExtendedData_VerhaeltnisStrichLuecke { get; set; }

		public string ExtendedData_Anzahl { get; set; }

		public string ExtendedData_Menge { get; set; }

		public string ExtendedData_Flaeche { get; set; }

		public string ExtendedData_Attribut { get; set; }

		public string ExtendedData_Name { get; set; }

		public string ExtendedData_Wert { get; set; }

		/// <summary>
		/// Localized option texts read from the attribute file. SetSettings copies several of them
		/// into empty Settings values as defaults.
		/// </summary>
		public string Selection_Ausrichtung_links { get; set; }

		public string Selection_Ausrichtung_rechts { get; set; }

		public string Selection_Ausrichtung_mittig { get; set; }

		public string Selection_Ausserorts { get; set; }

		public string Selection_Autobahn { get; set; }

		public string Selection_Innerorts { get; set; }

		public string Selection_Radweg { get; set; }

		public string Selection_sichtbar { get; set; }

		public string Selection_unsichtbar { get; set; }

		public string Selection_sichtbargedreht { get; set; }

		public string Selection_unsichtbargedreht { get; set; }

		public string Selection_automatisch { get; set; }

		public string Selection_manuell { get; set; }

		public string Selection_nach_unten { get; set; }

		public string Selection_nach_links { get; set; }

		public string Selection_nach_rechts { get; set; }

		public string Selection_einfach { get; set; }

		public string Selection_doppelt { get; set; }

		public string Selection_keine { get; set; }

		public string Selection_keinZubehoer { get; set; }

		public string Selection_Frei { get; set; }

		public string Selection_Achse { get; set; }

		public string Selection_Elementkante { get; set; }

		public string Settings_Properties_Markierung { get; set; }

		public string Settings_SchraffurTyp { get; set; }

		public string Settings_Strassentyp { get; set; }

		/// <summary>
		/// Name of the boundary layer. CreateDataFromDWG flags a block as having a border when one
		/// of its measured entities lies on this layer. SetAttributnamen sets it from a resource
		/// default before reading the file.
		/// </summary>
		public string Layer_Bound { get; set; }

		/// <summary>
		/// Reads Attributedatei line by line as comma-separated key,value pairs and assigns each
		/// recognised value to the property with the same name as the key. It must run after
		/// DefineFiles has resolved Attributedatei and before SetSettings, which consumes the
		/// Selection_ values set here.
		/// </summary>
		public void SetAttributnamen()
		{
			char[] separator = new char[1] { ',' };
			// The default is assigned before the file check, so Layer_Bound has a value even when
			// the file or its Layer_Bound line is missing.
			Layer_Bound = global::RoadMarkings.Properties.Resources.VKZUmrandung;
			// A missing or empty path returns here, and every property other than Layer_Bound
			// keeps whatever value it had before.
			if (!File.Exists(Attributedatei))
			{
				return;
			}
			using StreamReader streamReader = new StreamReader(Attributedatei, Encoding.UTF8);
			while (streamReader.Peek() >= 0)
			{
				// Only field 1 is used as the value, so a value that contains a comma is cut at
				// that comma. For example, "Attribut_Layer, Layer A ,x" yields the key
				// "Attribut_Layer" and the value "Layer A".
				string[] array = streamReader.ReadLine().Split(separator);
				// A line without a comma splits into one element, so reading array[1] throws. The
				// empty catch then skips that line and reading continues.
				try
				{
                    // The key must be longer than one character and the value must be non-empty
                    // before trimming. A value made only of spaces passes this check and is stored
                    // as an empty string after Trim.
                    if (array != null && !string.IsNullOrEmpty(array[0]) && array[0].Length > 1 && !string.IsNullOrEmpty(array[1]))
                    {
                        // The trimmed key is matched case-sensitively. Unknown keys are ignored,
                        // and when a key appears twice the last line wins.
                        switch (array[0].Trim())
                        {
                            case "Attribut_BLOCKIDENT":
                                Attribut_BLOCKIDENT = array[1].Trim();
                                break;
                            case "Attribut_ZEICHEN":
                                Attribut_ZEICHEN = array[1].Trim();
                                break;
                            case "Attribut_TYP":
                                Attribut_TYP = array[1].Trim();
                                break;
                            case "Attribut_MARKIERUNG_CIVIL3D":
                                Attribut_MARKIERUNG_CIVIL3D = array[1].Trim();
                                break;
                            case "Attribut_Layer":
                                Attribut_Layer = array[1].Trim();
                                break;
                            case "Attribut_LayerAttribute":
                                Attribut_LayerAttribute = array[1].Trim();
                                break;
                            case "Attribut_Kategorie":
                                Attribut_Kategorie = array[1].Trim();
                                break;
                            case "Attribut_ATTRIBUT":
                                Attribut_ATTRIBUT = array[1].Trim();
                                break;
                            case "Attribut_HoeheAuswahl":
                                Attribut_HoeheAuswahl = array[1].Trim();
                                break;
                            case "Attribut_HoeheGelaende":
                                Attribut_HoeheGelaende = array[1].Trim();
                                break;
                            case "Attribut_Winkel":
                                Attribut_Winkel = array[1].Trim();
                                break;
                            case "Attribut_ImageNummer":
                                Attribut_ImageNummer = array[1].Trim();
                                break;
                            case "Attribut_ImgName":
                                Attribut_ImgName = array[1].Trim();
                                break;
                            case "Attribut_Positionierung":
                                Attribut_Positionierung = array[1].Trim();
                                break;
                            case "Attribut_ACHSE":
                                Attribut_ACHSE = array[1].Trim();
                                break;
                            case "Attribut_Positionierungswinkel":
                                Attribut_Positionierungswinkel = array[1].Trim();
                                break;
                            case "Attribut_OriginY":
                                Attribut_OriginY = array[1].Trim();
                                break;
                            case "Attribut_OriginX":
                                Attribut_OriginX = array[1].Trim();
                                break;
                            case "Attribut_Rechtswert":
                                Attribut_Rechtswert = array[1].Trim();
                                break;
                            case "Attribut_Hochwert":
                                Attribut_Hochwert = array[1].Trim();
                                break;
                            case "Attribut_RICHTUNG":
                                Attribut_RICHTUNG = array[1].Trim();
                                break;
                            case "Attribut_STATION":
                                Attribut_STATION = array[1].Trim();
                                break;
                            case "Attribut_AbstandAchseZeichen":
                                Attribut_AbstandAchseZeichen = array[1].Trim();
                                break;
                            case "Attribut_Motivgroesse":
                                Attribut_Motivgroesse = array[1].Trim();
                                break;
                            case "Attribut_ActMotiv":
                                Attribut_ActMotiv = array[1].Trim();
                                break;
                            case "Attribut_Anzahl":
                                Attribut_Anzahl = array[1].Trim();
                                break;
                            case "Attribut_Abstand":
                                Attribut_Abstand = array[1].Trim();
                                break;
                            case "Attribut_AbstandStart":
                                Attribut_AbstandStart = array[1].Trim();
                                break;
                            case "Attribut_Breite":
                                Attribut_Breite = array[1].Trim();
                                break;
                            case "Attribut_Oberflaeche":
                                Attribut_Oberflaeche = array[1].Trim();
                                break;
                            case "Attribut_Materialdicke":
                                Attribut_Materialdicke = array[1].Trim();
                                break;
                            case "Attribut_SchraffurLayer":
                                Attribut_SchraffurLayer = array[1].Trim();
                                break;
                            case "Attribut_Markierungsart":
                                Attribut_Markierungsart = array[1].Trim();
                                break;
                            case "Attribut_Markierungstyp":
                                Attribut_Markierungstyp = array[1].Trim();
                                break;
                            case "Attribut_Gesamtlaenge":
                                Attribut_Gesamtlaenge = array[1].Trim();
                                break;
                            case "Attribut_MARKINGSTYP":
                                Attribut_MARKINGSTYP = array[1].Trim();
                                break;
                            case "Attribut_HoeheGelaende2":
                                Attribut_HoeheGelaende2 = array[1].Trim();
                                break;
                            case "Attribut_BreiteUebergang":
                                Attribut_BreiteUebergang = array[1].Trim();
                                break;
                            case "Attribut_Laenge":
                                Attribut_Laenge = array[1].Trim();
                                break;
                            case "Attribut_ActStringQuermarkierung":
                                Attribut_ActStringQuermarkierung = array[1].Trim();
                                break;
                            case "Attribut_Hochwert2":
                                Attribut_Hochwert2 = array[1].Trim();
                                break;
                            case "Attribut_Rechtswert2":
                                Attribut_Rechtswert2 = array[1].Trim();
                                break;
                            case "Attribut_AbstandAchseLinie":
                                Attribut_AbstandAchseLinie = array[1].Trim();
                                break;
                            case "Attribut_AbstandAchseLinie2":
                                Attribut_AbstandAchseLinie2 = array[1].Trim();
                                break;
                            case "Attribut_VerhaeltnisStrichLuecke":
                                Attribut_VerhaeltnisStrichLuecke = array[1].Trim();
                                break;
                            case "Attribut_STATION2":
                                Attribut_STATION2 = array[1].Trim();
                                break;
                            case "Attribut_Ausrichtung":
                                Attribut_Ausrichtung = array[1].Trim();
                                break;
                            case "Attribut_Strassentyp":
                                Attribut_Strassentyp = array[1].Trim();
                                break;
                            case "Attribut_Linientyp":
                                Attribut_Linientyp = array[1].Trim();
                                break;
                            case "ExtendedData_Art_Markierungszeichen":
                                ExtendedData_Art_Markierungszeichen = array[1].Trim();
                                break;
                            case "ExtendedData_Benennung":
                                ExtendedData_Benennung = array[1].Trim();
                                break;
                            case "ExtendedData_Schichtdicke":
                                ExtendedData_Schichtdicke = array[1].Trim();
                                break;
                            case "ExtendedData_Material":
                                ExtendedData_Material = array[1].Trim();
                                break;
                            case "ExtendedData_Gesamtlaenge":
                                ExtendedData_Gesamtlaenge = array[1].Trim();
                                break;
                            case "ExtendedData_Strichbreite":
                                ExtendedData_Strichbreite = array[1].Trim();
                                break;
                            case "ExtendedData_VerhaeltnisStrichLuecke":
                                ExtendedData_VerhaeltnisStrichLuecke = array[1].Trim();
                                break;
                            case "ExtendedData_Anzahl":
                                ExtendedData_Anzahl = array[1].Trim();
                                break;
                            case "ExtendedData_Menge":
                                ExtendedData_Menge = array[1].Trim();
                                break;
                            case "ExtendedData_Flaeche":
                                ExtendedData_Flaeche = array[1].Trim();
                                break;
                            case "ExtendedData_Attribut":
                                ExtendedData_Attribut = array[1].Trim();
                                break;
                            case "ExtendedData_Wert":
                                ExtendedData_Wert = array[1].Trim();
                                break;
                            case "ExtendedData_Name":
                                ExtendedData_Name = array[1].Trim();
                                break;
                            case "Selection_Ausrichtung_links":
                                Selection_Ausrichtung_links = array[1].Trim();
                                break;
                            case "Selection_Ausrichtung_mittig":
                                Selection_Ausrichtung_mittig = array[1].Trim();
                                break;
                            case "Selection_Ausrichtung_rechts":
                                Selection_Ausrichtung_rechts = array[1].Trim();
                                break;
                            case "Selection_Ausserorts":
                                Selection_Ausserorts = array[1].Trim();
                                break;
                            case "Selection_Innerorts":
                                Selection_Innerorts = array[1].Trim();
                                break;
                            case "Selection_Autobahn":
                                Selection_Autobahn = array[1].Trim();
                                break;
                            case "Selection_Radweg":
                                Selection_Radweg = array[1].Trim();
                                break;
                            case "Selection_sichtbar":
                                Selection_sichtbar = array[1].Trim();
                                break;
                            case "Selection_unsichtbargedreht":
                                Selection_unsichtbargedreht = array[1].Trim();
                                break;
                            case "Selection_sichtbargedreht":
                                Selection_sichtbargedreht = array[1].Trim();
                                break;
                            case "Selection_unsichtbar":
                                Selection_unsichtbar = array[1].Trim();
                                break;
                            case "Selection_manuell":
                                Selection_manuell = array[1].Trim();
                                break;
                            case "Selection_automatisch":
                                Selection_automatisch = array[1].Trim();
                                break;
                            case "Selection_nach_unten":
                                Selection_nach_unten = array[1].Trim();
                                break;
                            case "Selection_nach_links":
                                Selection_nach_links = array[1].Trim();
                                break;
                            case "Selection_nach_rechts":
                                Selection_nach_rechts = array[1].Trim();
                                break;
                            case "Selection_einfach":
                                Selection_einfach = array[1].Trim();
                                break;
                            case "Selection_doppelt":
                                Selection_doppelt = array[1].Trim();
                                break;
                            case "Selection_keine":
                                Selection_keine = array[1].Trim();
                                break;
                            case "Selection_keinZubehoer":
                                Selection_keinZubehoer = array[1].Trim();
                                break;
                            case "Selection_Frei":
                                Selection_Frei = array[1].Trim();
                                break;
                            case "Selection_Achse":
                                Selection_Achse = array[1].Trim();
                                break;
                            case "Selection_Elementkante":
                                Selection_Elementkante = array[1].Trim();
                                break;
                            case "Settings_Properties_Markierung":
                                Settings_Properties_Markierung = array[1].Trim();
                                break;
                            case "Settings_SchraffurTyp":
                                Settings_SchraffurTyp = array[1].Trim();
                                break;
                            case "Settings_Strassentyp":
                                Settings_Strassentyp = array[1].Trim();
                                break;
                            // A Layer_Bound line in the file overrides the resource default
                            // assigned at the start of the method.
                            case "Layer_Bound":
                                Layer_Bound = array[1].Trim();
                                break;
                        }
                    }
                }
				catch
				{
				}
			}
		}

		/// <summary>
		/// Resets 30 user settings to empty strings in memory; nothing is saved until
		/// Settings.Default.Save runs in MakeNewData. CreateNewCountryPart calls it so that the
		/// following SetSettings pass refills the defaults from the new part's attribute file.
		/// </summary>
		public static void SetSettingsSTLEmpty()
		{
			Settings.Default.Alignment_CROSS = string.Empty;
			Settings.Default.Alignment_LAENGS = string.Empty;
			Settings.Default.Alignment_PICTO = string.Empty;
			Settings.Default.Winkel = string.Empty;
			Settings.Default.HoeheAuswahl = string.Empty;
			Settings.Default.Strassentyp = string.Empty;
			Settings.Default.Positionierung_CROSS = string.Empty;
			Settings.Default.Positionierung_LAENGS = string.Empty;
			Settings.Default.Positionierung_PICTO = string.Empty;
			Settings.Default.Attribut_Name = string.Empty;
			Settings.Default.Attribut_Oberflaeche = string.Empty;
			Settings.Default.Attribut_Flaeche = string.Empty;
			Settings.Default.Attribut_Materialdicke = string.Empty;
			Settings.Default.Attribut_Menge = string.Empty;
			Settings.Default.OptionaleEigenschaft1 = string.Empty;
			Settings.Default.OptionaleEigenschaft2 = string.Empty;
			Settings.Default.OptionaleEigenschaft3 = string.Empty;
			Settings.Default.OptionaleEigenschaft4 = string.Empty;
			Settings.Default.OptionaleEigenschaft5 = string.Empty;
			Settings.Default.OptionaleEigenschaft6 = string.Empty;
			Settings.Default.Attribut_Art_Markierungszeichen = string.Empty;
			Settings.Default.Attribut_Benennung = string.Empty;
			Settings.Default.Attribut_Schichtdicke = string.Empty;
			Settings.Default.Attribut_Material = string.Empty;
			Settings.Default.Attribut_Gesamtlänge = string.Empty;
			Settings.Default.Attribut_Strichbreite = string.Empty;
			Settings.Default.Attribut_VerhaeltnisStrichLuecke = string.Empty;
			Settings.Default.Attribut_Anzahl = string.Empty;
			Settings.Default.Extended_Menge = string.Empty;
			Settings.Default.Extended_Flaeche = string.Empty;
		}

		/// <summary>
		/// Fills nine settings with defaults only where they are empty, so values the user has
		/// chosen survive. It reads the Selection_ properties, so it must follow SetAttributnamen.
		/// For example, an empty Winkel becomes Selection_sichtbar. The other 21 settings cleared
		/// by SetSettingsSTLEmpty stay empty.
		/// </summary>
		public void SetSettings()
		{
			if (Settings.Default.Winkel.Length <= 0)
			{
				Settings.Default.Winkel = Selection_sichtbar;
			}
			if (Settings.Default.Alignment_CROSS.Length <= 0)
			{
				Settings.Default.Alignment_CROSS = Selection_Achse;
			}
			if (Settings.Default.Alignment_LAENGS.Length <= 0)
			{
				Settings.Default.Alignment_LAENGS = Selection_Achse;
			}
			if (Settings.Default.Alignment_PICTO.Length <= 0)
			{
				Settings.Default.Alignment_PICTO = Selection_Achse;
			}
			if (Settings.Default.HoeheAuswahl.Length <= 0)
			{
				Settings.Default.HoeheAuswahl = Selection_manuell;
			}
			if (Settings.Default.Strassentyp.Length <= 0)
			{
				Settings.Default.Strassentyp = Selection_Ausserorts;
			}
			if (Settings.Default.Positionierung_CROSS.Length <= 0)
			{
				Settings.Default.Positionierung_CROSS = Selection_Ausserorts;
			}
			if (Settings.Default.Positionierung_LAENGS.Length <= 0)
			{
				Settings.Default.Positionierung_LAENGS = Selection_Ausserorts;
			}
			if (Settings.Default.Positionierung_PICTO.Length <= 0)
			{
				Settings.Default.Positionierung_PICTO = Selection_Ausserorts;
			}
		}

		/// <summary>
		/// IsOnlyDialog decides whether MakeNewData opens the editing dialog. With false, the
		/// object only loads the catalog.
		/// </summary>
		public RoadMarkingsFile(bool IsOnlyDialog = true)
		{
			// The parent folder name of the profile data directory serves as the language or
			// country key for the whole class.
			KitSprache = Profile.Current.DataDir.Parent.Name;
			VisibleWert8 = "Collapsed";
			VisibleWert6 = "Collapsed";
			VisibleWert1 = "Collapsed";
			VisibleName = "Collapsed";
			NoChange = false;
			DialogText_Zusatzdatei = string.Empty;
			DialogText_Piktogram = string.Empty;
			DialogText_Quer = string.Empty;
			DialogText_Laengs = string.Empty;
			DialogText_Material = string.Empty;
			ListStringData = new ObservableCollection<Zusatzdaten>();
			ListZusatzdateien = new ObservableCollection<Zusatzdateien>();
			// The saved folders and parts are restored first, so ResourcesDir can skip its search
			// when the saved resource folder still exists.
			RoadMarkingsDirectory = Settings.Default.RoadMarkingsDirectory;
			Country = Settings.Default.Country;
			CountryPart = Settings.Default.CountryPart;
			ResourcenDirectory = Settings.Default.Resourcenverzeichnis;
			ListCountry = new ObservableCollection<string>();
			ListCountryPart = new ObservableCollection<string>();
			// This replaces the Country value just read from the settings, so the country always
			// follows KitSprache.
			Country = KitSprache;
			ListCountry.Add(Country);
			try
			{
				// ResourcesDir must run before MakeNewData, because MakeNewData builds every path
				// from ResourcenDirectory.
				ResourcesDir();
				MakeNewData(IsOnlyDialog);
			}
			catch (Exception message)
			{
				// Any exception from the load chain is only shown in a message box, and the
				// constructor still returns. The instance may then have m_aList null or partly
				// filled, and the settings are not saved.
				System.Windows.MessageBox.Show(message.Message);
			}
		}

		/// <summary>
		/// Restores a usable ResourcenDirectory. The saved value is kept when its folder exists.
		/// Otherwise the method searches ResourceDirStandard for a language folder that contains a
		/// Data subfolder named after the assembly with at least one country part holding a
		/// pictogram file.
		/// </summary>
		public void ResourcesDir()
		{
			if (ResourcenDirectory == null || ResourcenDirectory.Length <= 0 || !Directory.Exists(ResourcenDirectory))
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(global::RoadMarkings.Properties.Resources.ResourceDirStandard);
				// The assembly file name without its extension loses its first four characters.
				// For example, "abcdMarks.dll" becomes "Marks". A name shorter than four
				// characters throws here.
				string text = Path.GetFileNameWithoutExtension(typeof(RoadMarkings).Assembly.Location).Substring(4);
				DirectoryInfo[] directories = directoryInfo.GetDirectories("*");
				DirectoryInfo[] array = directories;
				foreach (DirectoryInfo directoryInfo2 in array)
				{
					// Language folders are matched by substring on KitSprache, and the first hit
					// in GetDirectories order that qualifies wins.
					if (!directoryInfo2.Name.Contains(KitSprache))
					{
						continue;
					}
					// GetDirectories on the next line throws DirectoryNotFoundException when a
					// matching language folder has no Data\<name> subfolder, and the constructor's
					// catch then handles it.
					DirectoryInfo directoryInfo3 = new DirectoryInfo(directoryInfo2.FullName + Path.DirectorySeparatorChar + "Data" + Path.DirectorySeparatorChar + text + Path.DirectorySeparatorChar);
					DirectoryInfo[] array2 = directoryInfo3.GetDirectories("*");
					foreach (DirectoryInfo directoryInfo4 in array2)
					{
						string fullName = directoryInfo4.FullName;
						char directorySeparatorChar = Path.DirectorySeparatorChar;
						DirectoryInfo directoryInfo5 = new DirectoryInfo(string.Concat(fullName, directorySeparatorChar.ToString()));
						string path = ((directoryInfo5 != null) ? (directoryInfo5.ToString() + "Piktogramme.txt") : null);
						string path2 = ((directoryInfo5 != null) ? (directoryInfo5.ToString() + "Pictogram.txt") : null);
						// One country-part folder with either pictogram file name is enough to
						// accept the whole Data\<name> folder as ResourcenDirectory.
						if (File.Exists(path) || File.Exists(path2))
						{
							ResourcenDirectory = directoryInfo3.FullName;
							// This early return skips GetListCountryPart, which is harmless only
							// because MakeNewData calls it again.
							return;
						}
					}
				}
			}
			// Reached when the saved folder was valid or when the search found nothing. In the
			// second case the folder still does not exist, so GetListCountryPart does nothing.
			GetListCountryPart();
		}

		/// <summary>
		/// Syncs ListCountryPart with the subfolders of ResourcenDirectory and keeps CountryPart
		/// pointing at an entry in that list. If the folder does not exist, both stay unchanged.
		/// </summary>
		public void GetListCountryPart()
		{
			if (Directory.Exists(ResourcenDirectory))
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(ResourcenDirectory);
				DirectoryInfo[] directories = directoryInfo.GetDirectories("*");
				foreach (DirectoryInfo directoryInfo2 in directories)
				{
					string fullName = directoryInfo2.FullName;
					char directorySeparatorChar = Path.DirectorySeparatorChar;
					DirectoryInfo directoryInfo3 = new DirectoryInfo(string.Concat(fullName, directorySeparatorChar.ToString()));
					string path = ((directoryInfo3 != null) ? (directoryInfo3.ToString() + "Piktogramme.txt") : null);
					string path2 = ((directoryInfo3 != null) ? (directoryInfo3.ToString() + "Pictogram.txt") : null);
					// Only subfolders that hold Piktogramme.txt or Pictogram.txt become country
					// parts. The Contains check keeps repeated calls from adding duplicates.
					if (File.Exists(path) || File.Exists(path2))
					{
						string name = directoryInfo2.Name;
						if (!ListCountryPart.Contains(name))
						{
							ListCountryPart.Add(name);
						}
					}
				}
				// The list is walked backwards so that RemoveAt does not shift entries that have
				// not been visited yet. An entry is dropped only when its folder is gone; a folder
				// that still exists but has lost its pictogram file stays in the list.
				for (int num = ListCountryPart.Count - 1; num >= 0; num--)
				{
					string item = ListCountryPart[num];
					DirectoryInfo[] array = directoryInfo.GetDirectories("*");
					bool flag = false;
					DirectoryInfo[] array2 = array;
					foreach (DirectoryInfo directoryInfo4 in array2)
					{
						if (item.Equals(directoryInfo4.Name))
						{
							flag = true;
						}
					}
					if (!flag)
					{
						ListCountryPart.RemoveAt(num);
					}
				}
				// If CountryPart is no longer in the list, the first entry replaces it. An empty
				// list leaves CountryPart unchanged.
				if (!ListCountryPart.Contains(CountryPart) && ListCountryPart.Count > 0)
				{
					CountryPart = ListCountryPart[0];
				}
			}
		}

		/// <summary>
		/// Selects the country part, locates the pictogram CSV and its companion files, reads the
		/// attribute names, fills default settings, parses the CSV, optionally shows the dialog,
		/// and saves the folder settings. It returns true on every path that finishes; failures
		/// surface as exceptions to the caller.
		/// </summary>
		public bool MakeNewData(bool IsOnlyDialog)
		{
			GetListCountryPart();
			// A saved part wins only when it is still in the refreshed list. Otherwise the first
			// part is used, and with an empty list CountryPart keeps its previous value.
			if (Settings.Default.CountryPart.Length > 0 && ListCountryPart.Contains(Settings.Default.CountryPart))
			{
				CountryPart = Settings.Default.CountryPart;
			}
			else if (ListCountryPart.Count > 0)
			{
				CountryPart = ListCountryPart[0];
			}
			Settings.Default.CountryPart = CountryPart;
			string resourcenDirectory = ResourcenDirectory;
			char directorySeparatorChar = Path.DirectorySeparatorChar;
			// For example, ResourcenDirectory "D:\Res" and CountryPart "North" give
			// "D:\Res\North".
			RoadMarkingsDirectory = string.Concat(resourcenDirectory, directorySeparatorChar.ToString(), CountryPart);
			// The German file name is tried first and the English one second. GetPropertiesFile
			// returns an empty string when nothing matches.
			if ((RoadMarkingsdatei = GetPropertiesFile("Piktogramme.txt")).Equals(string.Empty))
			{
				RoadMarkingsdatei = GetPropertiesFile("Pictogram.txt");
			}
			// Fallback layout: after the message, ResourcesDir runs again, which searches only if
			// ResourcenDirectory is now invalid, and the path gains a Country level. For example,
			// "D:\Res" with Country "DE" and part "North" gives "D:\Res\DE\North".
			if (!File.Exists(RoadMarkingsdatei))
			{
				System.Windows.MessageBox.Show("Problem mit der Ländereinstellung!");
				ResourcesDir();
				RoadMarkingsDirectory = ResourcenDirectory + Path.DirectorySeparatorChar + Country + Path.DirectorySeparatorChar + CountryPart;
				Settings.Default.Country = Country;
				Settings.Default.CountryPart = CountryPart;
				if ((RoadMarkingsdatei = GetPropertiesFile("Piktogramme.txt")).Equals(string.Empty))
				{
					RoadMarkingsdatei = GetPropertiesFile("Pictogram.txt");
				}
			}
			// A fresh collection replaces any earlier one, and the setter notifies so bound views
			// rebind to it.
			m_aList = new ObservableCollection<RoadMarkingsData>();
			// DefineFiles must come first because it sets Attributedatei, which SetAttributnamen
			// reads. SetSettings then needs the Selection_ values, and CreateListData needs
			// RoadMarkingsdatei.
			DefineFiles();
			SetAttributnamen();
			SetSettings();
			// If RoadMarkingsdatei is still empty or missing, the StreamReader inside
			// CreateListData throws and the remaining steps, including the settings save, are
			// skipped.
			CreateListData();
			if (IsOnlyDialog)
			{
				// The dialog receives this instance itself, so edits made there change m_aList and
				// the folder properties directly. The directory setting is written first so code
				// running during the dialog reads the current folder.
				EditRoadMarkingsFile edRoadMarkingsFile = new EditRoadMarkingsFile(this);
				Settings.Default.RoadMarkingsDirectory = RoadMarkingsDirectory;
				Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(edRoadMarkingsFile);
			}
			// These values are written again after the modal dialog closes, because the dialog may
			// have changed the country part or the folders.
			Settings.Default.RoadMarkingsDirectory = RoadMarkingsDirectory;
			Settings.Default.Resourcenverzeichnis = ResourcenDirectory;
			Settings.Default.Country = Country;
			Settings.Default.CountryPart = CountryPart;
            Settings.Default.Save();
            return true;
		}

		/// <summary>
		/// Switches the catalog to the part named by CountryPart and reloads everything without
		/// showing the dialog. An empty or null part does nothing.
		/// </summary>
		public void CreateNewCountryPart()
		{
			if (CountryPart == null || CountryPart.Length <= 0)
			{
				return;
			}
			// Saving the part first makes MakeNewData keep it, provided its folder is in the
			// refreshed list; otherwise MakeNewData falls back to the first part.
			Settings.Default.CountryPart = CountryPart;
			string resourcenDirectory = ResourcenDirectory;
			char directorySeparatorChar = Path.DirectorySeparatorChar;
			RoadMarkingsDirectory = string.Concat(resourcenDirectory, directorySeparatorChar.ToString(), CountryPart);
			// Clearing the settings forces SetSettings inside MakeNewData to take fresh defaults
			// from the new part's attribute file.
			SetSettingsSTLEmpty();
			MakeNewData(IsOnlyDialog: false);
		}

		/// <summary>
		/// Returns the full path of the first file in RoadMarkingsDirectory whose path contains the
		/// given name, or an empty string when there is none.
		/// </summary>
		public string GetPropertiesFile(string file)
		{
			string roadMarkingsDirectory = RoadMarkingsDirectory;
			char directorySeparatorChar = Path.DirectorySeparatorChar;
			DirectoryInfo directoryInfo = new DirectoryInfo(string.Concat(roadMarkingsDirectory, directorySeparatorChar.ToString()));
			try
			{
				FileInfo[] files = directoryInfo.GetFiles();
				FileInfo[] array = files;
				foreach (FileInfo fileInfo in array)
				{
					// The match is a case-sensitive substring test on the full path, in GetFiles
					// order. For example, "Material.txt" also matches "OldMaterial.txt".
					if (fileInfo.FullName.Contains(file))
					{
						return fileInfo.FullName;
					}
				}
			}
			catch
			{
			}
			// A missing or unreadable folder makes GetFiles throw, the empty catch swallows the
			// exception, and the method returns an empty string.
			return string.Empty;
		}

		/// <summary>
		/// Resolves the companion files of the current part, trying the German name first and the
		/// English name second, and returns false when any of them is missing. MakeNewData ignores
		/// this result, so later readers must cope with empty paths.
		/// </summary>
		public bool DefineFiles()
		{
			bool result = true;
			// The material file has no English alternative name.
			Oberflaechedatei = GetPropertiesFile("Material.txt");
			if (!File.Exists(Oberflaechedatei))
			{
				result = false;
			}
			if ((Liniendatei = GetPropertiesFile("Leitlinien.txt")).Equals(string.Empty))
			{
				Liniendatei = GetPropertiesFile("Guidelines.txt");
			}
			if (!File.Exists(Liniendatei))
			{
				result = false;
			}
			if ((Quermarkierungsdatei = GetPropertiesFile("Quermarkierungen.txt")).Equals(string.Empty))
			{
				Quermarkierungsdatei = GetPropertiesFile("Crossmarkings.txt");
			}
			if (!File.Exists(Quermarkierungsdatei))
			{
				result = false;
			}
			if ((Zusatzdateien = GetPropertiesFile("Zusatzdateien.txt")).Equals(string.Empty))
			{
				Zusatzdateien = GetPropertiesFile("Additionalfiles.txt");
			}
			if (!File.Exists(Zusatzdateien))
			{
				result = false;
			}
			if ((Attributedatei = GetPropertiesFile("Attributnamen.txt")).Equals(string.Empty))
			{
				Attributedatei = GetPropertiesFile("Attributenames.txt");
			}
			if (!File.Exists(Attributedatei))
			{
				result = false;
			}
			// The list and the path are handed over even when the additional-files path is empty
			// or the file is missing.
			Autocad_Functions.GetZusatzdateien(ListZusatzdateien, Zusatzdateien);
			// Path.GetFileName of an empty path is an empty string, so a missing file shows up as
			// a blank label.
			DialogText_Zusatzdatei = Path.GetFileName(Zusatzdateien);
			DialogText_Piktogram = Path.GetFileName(RoadMarkingsdatei);
			DialogText_Quer = Path.GetFileName(Quermarkierungsdatei);
			DialogText_Laengs = Path.GetFileName(Liniendatei);
			DialogText_Material = Path.GetFileName(Oberflaechedatei);
			return result;
		}

		/// <summary>
		/// Builds a new RoadMarkingsData for every row, so later edits to the row objects in
		/// m_aList do not reach the snapshot. The BlockImage reference is shared between the
		/// copies.
		/// </summary>
		public void CopyFile()
		{
			m_CopySaveFile.Clear();
			foreach (RoadMarkingsData item in m_aList)
			{
				RoadMarkingsData item2 = new RoadMarkingsData(item.Kategorie, item.Nummer, item.Beschreibung, item.Darstellung, item.DWG, item.Block, item.BlockImage, item.Laenge, item.Breite, item.Bemerkung, item.L1, item.B1, item.L2, item.B2, item.L3, item.B3, item.L4, item.B4, item.L5, item.B5, item.L6, item.B6);
				m_CopySaveFile.Add(item2);
			}
		}

		/// <summary>
		/// Restores m_aList from the snapshot by clearing and refilling the existing collection.
		/// Views bound to m_aList therefore keep the same instance and receive the change
		/// notifications.
		/// </summary>
		public void BackFile()
		{
			m_aList.Clear();
			foreach (RoadMarkingsData item in m_CopySaveFile)
			{
				RoadMarkingsData item2 = new RoadMarkingsData(item.Kategorie, item.Nummer, item.Beschreibung, item.Darstellung, item.DWG, item.Block, item.BlockImage, item.Laenge, item.Breite, item.Bemerkung, item.L1, item.B1, item.L2, item.B2, item.L3, item.B3, item.L4, item.B4, item.L5, item.B5, item.L6, item.B6);
				m_aList.Add(item2);
			}
		}

		public void CreateListData()
		{
			char[] separator = new char[1] { ',' };
			m_aList.Clear();
			header1 = "";
			header2 = "";
			// Counts physical lines, so the first two lines are always treated as headers,
			// whatever they contain.
			int num = 0;
			using StreamReader streamReader = new StreamReader(RoadMarkingsdatei, Encoding.UTF8);
			while (streamReader.Peek() >= 0)
			{
				string text = streamReader.ReadLine();
				// Fields are split on every comma with no quoting rules, matching the format that
				// Write produces.
				string[] array = text.Split(separator);
				try
				{
					switch (num)
					{
					case 0:
						header1 = text;
						break;
					case 1:
						// The file's own second line is discarded, and the header texts come from
						// the resource line instead.
						header2 = global::RoadMarkings.Properties.Resources.KopfzeileInhalt;
						array = header2.Split(separator);
						// Field 0 of the resource line is skipped, and fields 1 to 21 supply 21
						// header texts. If the resource line has fewer fields, the access throws
						// and the remaining headers stay unset.
						DialogHeaderKategorie = array[1];
						DialogHeaderNummer = array[2];
						DialogHeaderBeschreibung = array[3];
						DialogHeaderDarstellung = array[4];
						DialogHeaderDWG = array[5];
						DialogHeaderBlock = array[6];
						DialogHeaderForm = array[7];
						DialogHeaderBreite = array[8];
						DialogHeaderBemerkung = array[9];
						DialogHeaderL1 = array[10];
						DialogHeaderB1 = array[11];
						DialogHeaderL2 = array[12];
						DialogHeaderB2 = array[13];
						DialogHeaderL3 = array[14];
						DialogHeaderB3 = array[15];
						DialogHeaderL4 = array[16];
						DialogHeaderB4 = array[17];
						DialogHeaderL5 = array[18];
						DialogHeaderB5 = array[19];
						DialogHeaderL6 = array[20];
						DialogHeaderB6 = array[21];
						break;
					default:
					{
						ImageSource blockImage = null;
						// Column 3 is the image file name. For example, "arrow.bmp" resolves to
						// <pictogram folder>\Images\arrow.bmp, and a missing file leaves the image
						// null.
						if (array[3].Length > 0)
						{
							string path = Path.GetDirectoryName(RoadMarkingsdatei) + Path.DirectorySeparatorChar + "Images" + Path.DirectorySeparatorChar + array[3];
							if (File.Exists(path))
							{
								blockImage = new BitmapImage(new Uri(path));
							}
						}
						string l1 = "";
						string b1 = "";
						string l2 = "";
						string b2 = "";
						string l3 = "";
						string b3 = "";
						string l4 = "";
						string b4 = "";
						string l5 = "";
						string b5 = "";
						string l6 = "";
						string b6 = "";
						// Columns 9 to 20 are optional length and width pairs that default to
						// empty strings. For example, a row with 11 fields sets only l1 and b1.
						if (array.Length > 9)
						{
							l1 = array[9];
						}
						if (array.Length > 10)
						{
							b1 = array[10];
						}
						if (array.Length > 11)
						{
							l2 = array[11];
						}
						if (array.Length > 12)
						{
							b2 = array[12];
						}
						if (array.Length > 13)
						{
							l3 = array[13];
						}
						if (array.Length > 14)
						{
							b3 = array[14];
						}
						if (array.Length > 15)
						{
							l4 = array[15];
						}
						if (array.Length > 16)
						{
							b4 = array[16];
						}
						if (array.Length > 17)
						{
							l5 = array[17];
						}
						if (array.Length > 18)
						{
							b5 = array[18];
						}
						if (array.Length > 19)
						{
							l6 = array[19];
						}
						if (array.Length > 20)
						{
							b6 = array[20];
						}
						// Columns 0 to 8 are required. A row with fewer than 9 fields throws here
						// or at the image lookup and is skipped by the empty catch. Columns 6, 7
						// and 8 go to Laenge, Breite and Bemerkung, the same order Write uses.
						RoadMarkingsData item = new RoadMarkingsData(array[0], array[1], array[2], array[3], array[4], array[5], blockImage, array[6], array[7], array[8], l1, b1, l2, b2, l3, b3, l4, b4, l5, b5, l6, b6);
						m_aList.Add(item);
						break;
					}
					}
				}
				catch
				{
				}
				// The counter advances even after a swallowed exception, so the header positions
				// never shift.
				num++;
			}
		}

		/// <summary>
		/// The file is overwritten, so it holds only the new header and rows afterwards.
		/// Fields are joined without quoting; a comma inside a value
		/// therefore shifts all later columns when the file is read back.
		/// </summary>
		public void Write()
		{
			using StreamWriter streamWriter = new StreamWriter(RoadMarkingsdatei, append: false, Encoding.UTF8);
			// The first line is rebuilt on every save. CreateListData stores it verbatim and never
			// parses it, so extra commas in a localized long date do no harm.
			header1 = DateTime.Today.ToString("D") + "," + global::RoadMarkings.Properties.Resources.Verkehrszeichen;
			streamWriter.WriteLine(header1);
			// header2 is written as it is held: the resource header line after CreateListData or
			// CreateDataFromDWG, or an empty line if neither reached it. The next read discards
			// this line in either case.
			streamWriter.WriteLine(header2);
			foreach (RoadMarkingsData item in m_aList)
			{
				// The trailing comma gives 22 fields with an empty last one, and CreateListData
				// reads up to index 20. BlockImage is not written; it is rebuilt from the
				// Darstellung column when the file is read.
				string value = item.Kategorie + "," + item.Nummer + "," + item.Beschreibung + "," + item.Darstellung + "," + item.DWG + "," + item.Block + "," + item.Laenge + "," + item.Breite + "," + item.Bemerkung + "," + item.L1 + "," + item.B1 + "," + item.L2 + "," + item.B2 + "," + item.L3 + "," + item.B3 + "," + item.L4 + "," + item.B4 + "," + item.L5 + "," + item.B5 + "," + item.L6 + "," + item.B6 + ",";
				streamWriter.WriteLine(value);
			}
		}

		/// <summary>
		/// Replaces m_aList with one row for each referenced named block in every DWG file found in
		/// the DWG subfolder next to the pictogram file. For each drawing it first regenerates BMP
		/// previews, then reads the drawing into a side database and measures each block's extents
		/// to get its length and width.
		/// </summary>
		public void CreateDataFromDWG()
		{
			// The list is cleared before the folder check, so a missing DWG folder leaves an empty
			// catalog.
			m_aList.Clear();
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			string kategorie = "";
			string block = "";
			string beschreibung = "";
			string darstellung = "";
			string bemerkung = "";
			string dWG = "";
			string blockname = "";
			string directoryName = Path.GetDirectoryName(RoadMarkingsdatei);
			char directorySeparatorChar = Path.DirectorySeparatorChar;
			string text = string.Concat(directoryName, directorySeparatorChar.ToString(), "DWG");
			string directoryName2 = Path.GetDirectoryName(RoadMarkingsdatei);
			char directorySeparatorChar2 = Path.DirectorySeparatorChar;
			string text2 = string.Concat(directoryName2, directorySeparatorChar2.ToString(), "Images");
			if (!Directory.Exists(text))
			{
				return;
			}
			// The headers are prepared here so that a later Write produces a complete file.
			header1 = string.Concat(DateTime.Today.ToString("D"), ",", global::RoadMarkings.Properties.Resources.Verkehrszeichen);
			header2 = Resources.KopfzeileInhalt;
			DirectoryInfo directoryInfo = new DirectoryInfo(text);
			FileInfo[] files = directoryInfo.GetFiles();
			Document mdiActiveDocument;
			foreach (FileInfo fileInfo in files)
			{
				// A case-sensitive substring test on the full path selects the drawings, so a file
				// named "x.DWG" is skipped.
				if (!fileInfo.FullName.Contains(".dwg"))
				{
					continue;
				}
				kategorie = Path.GetFileNameWithoutExtension(fileInfo.FullName);
				dWG = Path.GetFileName(fileInfo.FullName);
				// Previews are written before the drawing is read, so the BMP for each block
				// already exists when its row is built.
				GenerateBlockPreviews(fileInfo.FullName, text2);
				Database database = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
				Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("Transaction start");
				// This transaction on the active drawing wraps the work on each file and is always
				// committed, but nothing is read or written through it.
				Transaction transaction = database.TransactionManager.StartTransaction();
				try
				{
					Database database2 = new Database(true, false);
					try
					{
						// The drawing is opened with read sharing and an empty password.
						// CloseInput(true) loads the whole drawing into memory and releases the
						// file before the block table is walked.
						database2.ReadDwgFile(fileInfo.FullName, FileShare.Read, true, "");
						database2.CloseInput(true);
						Autodesk.AutoCAD.DatabaseServices.TransactionManager transactionManager = database2.TransactionManager;
						Transaction transaction2 = transactionManager.StartTransaction();
						try
						{
							foreach (ObjectId item in (BlockTable)transaction2.GetObject(database2.BlockTableId, OpenMode.ForRead, openErased: false))
							{
								BlockTableRecord blockTableRecord = (BlockTableRecord)transaction2.GetObject(item, OpenMode.ForRead, openErased: false);
								ObjectIdCollection blockReferenceIds = blockTableRecord.GetBlockReferenceIds(true, false);
								// Anonymous blocks, layouts and blocks without any reference are
								// skipped, so only blocks actually inserted in the drawing become
								// rows.
								if (blockTableRecord.IsAnonymous || blockTableRecord.IsLayout || blockReferenceIds == null || blockReferenceIds.Count <= 0)
								{
									continue;
								}
								blockname = blockTableRecord.Name;
								beschreibung = "";
								// Only the first line of the block comment is used. For example,
								// "Arrow, left\r\nmore" yields "Arrow, left", which becomes
								// "Arrow; left" further down.
								string text3 = ((!blockTableRecord.Comments.Contains("\n")) ? blockTableRecord.Comments : blockTableRecord.Comments.Split(new char[2] { '\n', '\r' })[0]);
								bemerkung = "";
								// The block name fills both the Nummer and the Block column of the
								// new row.
								block = blockname;
								block = blockname;
								// This matches the file name that GenerateBlockPreviews writes, so
								// the preview belongs to this row.
								darstellung = blockname + ".bmp";
								string imagesdir = text2;
								char directorySeparatorChar3 = Path.DirectorySeparatorChar;
								string path = string.Concat(imagesdir, directorySeparatorChar3.ToString(), darstellung);
								ImageSource blockImage = null;
								if (File.Exists(path))
								{
									// GetBlockImage copies the bitmap into memory so the BMP file
									// is not left locked for the next preview run.
									blockImage = GetBlockImage(path);
								}
								bool flag = false;
								try
								{
									// The extreme seeds make the first measured extent replace
									// them. If no measurable entity is found, they stay, and the
									// length becomes -2E+32.
									xmax = -1E+32;
									ymax = -1E+32;
									xmin = 1E+32;
									ymin = 1E+32;
									foreach (ObjectId item2 in blockTableRecord)
									{
										Entity entity = (Entity)transaction2.GetObject(item2, OpenMode.ForRead);
										// Entities are recognised by their full type name. ".Line"
										// does not match "Polyline", and other entity types such
										// as text or hatches neither widen the extents nor mark a
										// border.
										string text4 = entity.ToString();
										if (text4.Contains(".Line"))
										{
											Line line = (Line)entity;
											// One measured entity on the boundary layer is enough
											// to mark the block as having a border.
											if (line.Layer.Equals(Layer_Bound))
											{
												flag = true;
											}
											SetMinMax(line.Bounds.Value);
										}
										if (text4.Contains(".Arc"))
										{
											Arc arc = (Arc)entity;
											if (arc.Layer.Equals(Layer_Bound))
											{
												flag = true;
											}
											SetMinMax(arc.Bounds.Value);
										}
										if (text4.Contains(".Circle"))
										{
											Circle circle = (Circle)entity;
											if (circle.Layer.Equals(Layer_Bound))
											{
												flag = true;
											}
											SetMinMax(circle.Bounds.Value);
										}
										if (text4.Contains(".Polyline"))
										{
											Polyline polyline = (Polyline)entity;
											if (polyline.Layer.Equals(Layer_Bound))
											{
												flag = true;
											}
											SetMinMax(polyline.Bounds.Value);
										}
										if (text4.Contains(".Spline"))
										{
											Spline spline = (Spline)entity;
											if (spline.Layer.Equals(Layer_Bound))
											{
												flag = true;
											}
											SetMinMax(spline.Bounds.Value);
										}
									}
								}
								catch
								{
								}
								// Blocks without an entity on the boundary layer get the resource
								// remark text in the Bemerkung column.
								if (!flag)
								{
									bemerkung = Resources.keineUmrandung;
								}
								// Height comes from the Y extent and width from the X extent, and
								// commas are replaced so that cultures using a decimal comma still
								// write a dot. For example, ymin 0 and ymax 5.12345 give "5.123".
								string laenge = Math.Round(ymax - ymin, 3).ToString().Replace(",", ".");
								string breite = Math.Round(xmax - xmin, 3).ToString().Replace(",", ".");
								// Commas would shift the CSV columns in Write, so they become
								// semicolons.
								beschreibung = text3.Replace(",", ";");
								// The first size variant uses the height rounded to one decimal
								// place, for example "5.1", with a fixed width factor of "1"; all
								// other variants stay empty.
								string l1 = Math.Round(ymax - ymin, 1).ToString().Replace(",", ".");
								string b1 = "1";
								string l2 = "";
								string b2 = "";
								string l3 = "";
								string b3 = "";
								string l4 = "";
								string b4 = "";
								string l5 = "";
								string b5 = "";
								string l6 = "";
								string b6 = "";
								RoadMarkingsData item3 = new RoadMarkingsData(kategorie, block, beschreibung, darstellung, dWG, blockname, blockImage, laenge, breite, bemerkung, l1, b1, l2, b2, l3, b3, l4, b4, l5, b5, l6, b6);
								m_aList.Add(item3);
							}
							transaction2.Commit();
						}
						finally
						{
							if (transaction2 != null)
							{
								((IDisposable)transaction2).Dispose();
							}
						}
					}
					catch (Autodesk.AutoCAD.Runtime.Exception ex)
					{
						// Only AutoCAD runtime exceptions are reported in the editor, and the loop
						// then moves on to the next file. Other exception types propagate to the
						// caller.
						mdiActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
						mdiActiveDocument.Editor.WriteMessage("\nError during read: " + ex.Message);
					}
					finally
					{
						if (database2 != null)
						{
							((IDisposable)database2).Dispose();
						}
					}
					transaction.Commit();
				}
				finally
				{
					if (transaction != null)
					{
						((IDisposable)transaction).Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Fills list with one Motivgroesse for each non-empty size variant of every row whose
		/// Block equals motiv, and fills listvar with the matching L values in the same order. Both
		/// lists are cleared first, so a null or empty motiv leaves them empty. The method always
		/// returns true.
		/// </summary>
		public bool CreateListMotivGroesse(string motiv, List<Motivgroesse> list, List<string> listvar)
		{
			list.Clear();
			listvar.Clear();
			if (motiv != null && motiv.Length > 0 && m_aList != null)
			{
				foreach (RoadMarkingsData item in m_aList)
				{
					// The comparison is exact and case-sensitive. Several matching rows each add
					// their variants.
					if (item.Block != null && item.Block.Length > 0 && item.Block.Equals(motiv))
					{
						// For example, a row with L1 "3.0" and L2 "5.0" and empty L3 to L6 adds
						// two entries, and listvar becomes "3.0", "5.0". The L fields are never
						// null for rows built by CreateListData or CreateDataFromDWG.
						if (item.L1.Length > 0)
						{
							// Laenge is passed twice, followed by Breite and the variant's length
							// and width.
							Motivgroesse item2 = new Motivgroesse(motiv, item.Laenge, item.Laenge, item.Breite, item.L1, item.B1);
							list.Add(item2);
							listvar.Add(item.L1);
						}
						if (item.L2.Length > 0)
						{
							Motivgroesse item3 = new Motivgroesse(motiv, item.Laenge, item.Laenge, item.Breite, item.L2, item.B2);
							list.Add(item3);
							listvar.Add(item.L2);
						}
						if (item.L3.Length > 0)
						{
							Motivgroesse item4 = new Motivgroesse(motiv, item.Laenge, item.Laenge, item.Breite, item.L3, item.B3);
							list.Add(item4);
							listvar.Add(item.L3);
						}
						if (item.L4.Length > 0)
						{
							Motivgroesse item5 = new Motivgroesse(motiv, item.Laenge, item.Laenge, item.Breite, item.L4, item.B4);
							list.Add(item5);
							listvar.Add(item.L4);
						}
						if (item.L5.Length > 0)
						{
							Motivgroesse item6 = new Motivgroesse(motiv, item.Laenge, item.Laenge, item.Breite, item.L5, item.B5);
							list.Add(item6);
							listvar.Add(item.L5);
						}
						if (item.L6.Length > 0)
						{
							Motivgroesse item7 = new Motivgroesse(motiv, item.Laenge, item.Laenge, item.Breite, item.L6, item.B6);
							list.Add(item7);
							listvar.Add(item.L6);
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Regenerates &lt;imagesdir&gt;\&lt;block&gt;.bmp for every named, non-layout block in the
		/// given drawing. Each existing bitmap is deleted first, and a new one is written only when
		/// the block has a preview icon. Any failure ends the work on this drawing silently, and
		/// the surrounding transactions are still committed.
		/// </summary>
		public void GenerateBlockPreviews(string dwg, string imagesdir)
		{
			Autodesk.AutoCAD.ApplicationServices.Document mdiActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Transaction transaction = mdiActiveDocument.Database.TransactionManager.StartTransaction();
			try
			{
				using Database database = new Database(true, false);
				try
				{
					database.ReadDwgFile(dwg, FileShare.Read, true, "");
					database.CloseInput(true);
					Transaction transaction2 = database.TransactionManager.StartTransaction();
					try
					{
						foreach (ObjectId item in (BlockTable)transaction2.GetObject(database.BlockTableId, OpenMode.ForRead, openErased: false))
						{
							BlockTableRecord blockTableRecord = (BlockTableRecord)transaction2.GetObject(item, OpenMode.ForRead, openErased: false);
							// The path is joined with a literal backslash rather than
							// Path.DirectorySeparatorChar.
							string text = imagesdir + "\\" + blockTableRecord.Name + ".bmp";
							// The old bitmap is deleted before the layout and anonymous check, so
							// a stale file is removed for those records as well. A failed delete
							// is ignored.
							if (File.Exists(text))
							{
								try
								{
									File.Delete(text);
								}
								catch
								{
								}
							}
							if (blockTableRecord.IsLayout || blockTableRecord.IsAnonymous)
							{
								continue;
							}
							if (blockTableRecord.PreviewIcon == null)
							{
								// The BLOCKICON command, followed by a newline so that it
								// executes, is sent through the late-bound COM document of the
								// active drawing, not the side database.
								object instance = mdiActiveDocument.GetAcadDocument();
								object[] args = new object[1] { "_.BLOCKICON " + blockTableRecord.Name + "\n" };
								instance.GetType().InvokeMember("SendCommand", System.Reflection.BindingFlags.InvokeMethod, null, instance, args);
							}
							// The icon is checked again after the command, and a bitmap is written
							// only when one is present.
							if (blockTableRecord.PreviewIcon != null)
							{
								// The block thumbnail from the content-search preview helper is
								// converted to a GDI image and saved under the BMP path. If the
								// Images folder does not exist, Save throws and the swallowed
								// exception ends this drawing.
								System.Drawing.Image image = ImageSourceToGDI(CMLContentSearchPreviews.GetBlockTRThumbnail(blockTableRecord) as BitmapSource);
								image.Save(text);
							}
						}
						transaction2.Commit();
					}
					finally
					{
						if (transaction2 != null)
						{
							((IDisposable)transaction2).Dispose();
						}
					}
				}
				catch
				{
				}
				transaction.Commit();
			}
			finally
			{
				if (transaction != null)
				{
					((IDisposable)transaction).Dispose();
				}
			}
		}

		/// <summary>
		/// Encodes the WPF bitmap as BMP into a memory stream and decodes it as a GDI image. The
		/// stream is left open because GDI+ requires the source stream to stay open for the
		/// lifetime of an image created from it.
		/// </summary>
		private static System.Drawing.Image ImageSourceToGDI(BitmapSource src)
		{
			MemoryStream memoryStream = new MemoryStream();
			BmpBitmapEncoder bmpBitmapEncoder = new BmpBitmapEncoder();
			bmpBitmapEncoder.Frames.Add(BitmapFrame.Create(src));
			bmpBitmapEncoder.Save(memoryStream);
			memoryStream.Flush();
			return System.Drawing.Image.FromStream(memoryStream);
		}

		/// <summary>
		/// Widens the shared bounding-box fields to include the given extents. It relies on
		/// CreateDataFromDWG having seeded them for the current block.
		/// </summary>
		private void SetMinMax(Extents3d ext)
		{
			xmax = Math.Max(xmax, ext.MaxPoint.X);
			ymax = Math.Max(ymax, ext.MaxPoint.Y);
			xmin = Math.Min(xmin, ext.MinPoint.X);
			ymin = Math.Min(ymin, ext.MinPoint.Y);
		}

		/// <summary>
		/// Loads a BMP without keeping the file locked. The GDI bitmap is re-encoded into memory
		/// and disposed, which releases the file. OnLoad caching makes EndInit read the whole
		/// stream, so the memory stream can be disposed when the method returns, and
		/// GenerateBlockPreviews can later delete or overwrite the file.
		/// </summary>
		public static ImageSource GetBlockImage(string fname)
		{
			using MemoryStream memoryStream = new MemoryStream();
			System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(fname);
			bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
			bitmap.Dispose();
			memoryStream.Position = 0L;
			BitmapImage result = new BitmapImage();
			result.BeginInit();
			result.StreamSource = memoryStream;
			result.CacheOption = BitmapCacheOption.OnLoad;
			result.EndInit();
			return result;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// All callers in this class pass the name explicitly, so the CallerMemberName default is
		/// never used. Without subscribers the null-conditional call does nothing.
		/// </summary>
		private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
