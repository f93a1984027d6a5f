/*
 * Builds structured parts lists of the road-marking block references in the active AutoCAD drawing
 * and writes them as a text file and an HTML file. The constructor finds an attribute-name file,
 * trying Attributnamen.txt and then Attributenames.txt. It reads tag names and type values from
 * that file through SetAttributnamen, copies some of them into empty application settings, loads
 * the column definitions of the three marking categories and derives both output paths from the
 * drawing's path. Generate reads the block references in one transaction and keeps those whose
 * attributes mark them as single markings with an identifier. It sorts them by marking type into
 * pictogram, longitudinal and transverse lists and hands these to CreateTXTStrukturListe and
 * CreateHTMLStrukturListe before opening the files. The attribute names must be filled before
 * Generate runs, since a null name matches no tag.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace RoadMarkings {
  /// <summary>
  /// Holds the settings of one parts-list run. The backed properties notify listeners through
  /// PropertyChanged when they change, while the auto-implemented attribute-name properties raise
  /// nothing and are filled by SetAttributnamen.
  /// </summary>
  public class PartsList_Data : INotifyPropertyChanged {
    // true if txt-file should be created
    private bool _TXTStrukturStueckliste;

    // true if html-file should be created
    private bool _HTMLStrukturStueckliste;

    // Path to txt-file
    private string _TXTStrukturStueckliste_Datei;

    // Path to html-file
    private string _HTMLStrukturStueckliste_Datei;

    // Liste der Definitionen für Längsmarkierungen
    private List<STLDefinition_Laengsmarkierung> _STLDefinition_LaengsmarkierungList;

    // Liste der Definitionen für Quermarkierungen
    private List<STLDefinition_Quermarkierung> _STLDefinition_QuermarkierungList;

    // Liste der Definitionen für Piktogramme
    private List<STLDefinition_Pictogram> _STLDefinition_PictogramList;

    // true if the pictogram columns are output
    private bool _IsDrawing_Befestigung;
    
    // true if the longitudinal marking columns are output
    private bool _IsDrawing_VKZ;

    // true if the transverse marking columns are output
    private bool _IsDrawing_Zubehoer;

    // Class to store the road markings file information
    public RoadMarkingsFile RoadMarkingsFile;

    /// <summary>
    /// true if txt-file should be created
    /// </summary>
    public bool TXTStrukturStueckliste {
      get {
        return _TXTStrukturStueckliste;
      }
      // Like every backed setter here, it stores and notifies only when the value differs. An
      // empty property name in PropertyChangedEventArgs means all properties of the object
      // changed, so listeners refresh every binding, not only this one.
      set {
        if (value != _TXTStrukturStueckliste) {
          _TXTStrukturStueckliste = value;
          OnPropertyChanged("");
        }
      }
    }

    /// <summary>
    /// true if html-file should be created
    /// </summary>
    public bool HTMLStrukturStueckliste {
      get {
        return _HTMLStrukturStueckliste;
      }
      set {
        if (value != _HTMLStrukturStueckliste) {
          _HTMLStrukturStueckliste = value;
          OnPropertyChanged("");
        }
      }
    }

    /// <summary>
    /// Path to txt-file
    /// </summary>
    public string TXTStrukturStueckliste_Datei {
      get {
        return _TXTStrukturStueckliste_Datei;
      }
      // Strings compare by content here, so assigning an equal path again raises no event.
      set {
        if (value != _TXTStrukturStueckliste_Datei) {
          _TXTStrukturStueckliste_Datei = value;
          OnPropertyChanged("");
        }
      }
    }

    /// <summary>
    /// Path to html-file
    /// </summary>
    public string HTMLStrukturStueckliste_Datei {
      get {
        return _HTMLStrukturStueckliste_Datei;
      }
      set {
        if (value != _HTMLStrukturStueckliste_Datei) {
          _HTMLStrukturStueckliste_Datei = value;
          OnPropertyChanged("");
        }
      }
    }

    /// <summary>
    /// Liste der Definitionen für Längsmarkierungen
    /// </summary>
    public List<STLDefinition_Laengsmarkierung> STLDefinition_LaengsmarkierungList {
      get {
        return _STLDefinition_LaengsmarkierungList;
      }
      // For lists the != operator compares references, so assigning a new list always notifies,
      // while adding items to the current list raises nothing.
      set {
        if (value != _STLDefinition_LaengsmarkierungList) {
          _STLDefinition_LaengsmarkierungList = value;
          OnPropertyChanged("");
        }
      }
    }

    /// <summary>
    /// Liste der Definitionen für Quermarkierungen
    /// </summary>
    public List<STLDefinition_Quermarkierung> STLDefinition_QuermarkierungList {
      get {
        return _STLDefinition_QuermarkierungList;
      }
      set {
        if (value != _STLDefinition_QuermarkierungList) {
          _STLDefinition_QuermarkierungList = value;
          OnPropertyChanged("");
        }
      }
    }

    /// <summary>
    /// Liste der Definitionen für Piktogramme
    /// </summary>
    public List<STLDefinition_Pictogram> STLDefinition_PictogramList {
      get {
        return _STLDefinition_PictogramList;
      }
      set {
        if (value != _STLDefinition_PictogramList) {
          _STLDefinition_PictogramList = value;
          OnPropertyChanged("");
        }
      }
    }

    /// <summary>
    /// true if the pictogram columns are output
    /// </summary>
    public bool IsDrawing_Befestigung {
      get {
        return _IsDrawing_Befestigung;
      }
      // Setting this flag overwrites the Drawing flag of every pictogram column definition. It
      // switches all pictogram columns on or off at once and discards any choice made per column.
      // With a null list only the flag itself changes, and the notification is still raised.
      set {
        if (value != _IsDrawing_Befestigung) {
          _IsDrawing_Befestigung = value;
          if (STLDefinition_PictogramList != null) {
            foreach (STLDefinition_Pictogram std in STLDefinition_PictogramList) {
              std.Drawing = _IsDrawing_Befestigung;
            }
          }

          OnPropertyChanged("");
        }
      }
    }

    /// <summary>
    /// true if the longitudinal marking columns are output
    /// </summary>
    public bool IsDrawing_VKZ {
      get {
        return _IsDrawing_VKZ;
      }
      // Same as IsDrawing_Befestigung, but it pushes the flag into every longitudinal marking
      // column definition.
      set {
        if (value != _IsDrawing_VKZ) {
          _IsDrawing_VKZ = value;
          if (STLDefinition_LaengsmarkierungList != null) {
            foreach (STLDefinition_Laengsmarkierung std in STLDefinition_LaengsmarkierungList) {
              std.Drawing = _IsDrawing_VKZ;
            }
          }

          OnPropertyChanged("");
        }
      }
    }

    /// <summary>
    /// true if the transverse marking columns are output
    /// </summary>
    public bool IsDrawing_Zubehoer {
      get {
        return _IsDrawing_Zubehoer;
      }
      // Same as IsDrawing_Befestigung, but it pushes the flag into every transverse marking column
      // definition.
      set {
        if (value != _IsDrawing_Zubehoer) {
          _IsDrawing_Zubehoer = value;
          if (STLDefinition_QuermarkierungList != null) {
            foreach (STLDefinition_Quermarkierung std in STLDefinition_QuermarkierungList) {
              std.Drawing = _IsDrawing_Zubehoer;
            }
          }

          OnPropertyChanged("");
        }
      }
    }

    /// <summary>
    /// Path of properties file used
    /// </summary>
    public string Attributedatei { get; set; }

    /// <summary>
    /// Name für Attribute Strukturliste
    /// </summary>
    public string Attribut_Strukturstueckliste {
      // Filled from the key BOM_Strukturstueckliste. It appears in both output file names and in
      // the first line of each list, and Generate also treats it as an attribute tag whose value
      // goes into oberflaeche.
      get;
      set;
    }

    /// <summary>
    /// Name für Attribute Markierungen
    /// </summary>
    public string Attribut_Markierungen {
      // Filled from BOM_Markierungen. It is appended directly after Attribut_Strukturstueckliste
      // in the output file names, and Generate also matches it as a tag.
      get;
      set;
    }

    /// <summary>
    /// Name für Attribute Menge
    /// </summary>
    public string Attribut_Menge {
      // Filled from BOM_Menge. The constructor copies it into the Attribut_Menge setting only when
      // that setting is empty.
      get;
      set;
    }

    /// <summary>
    /// Name für Attribute Bezeichnung
    /// </summary>
    public string Attribut_Name {
      // Filled from BOM_Name. It is copied into the Attribut_Name setting when that setting is
      // empty.
      get;
      set;
    }

    /// <summary>
    /// Name für Attribute Fläche
    /// </summary>
    public string Attribut_Flaeche {
      // Filled from BOM_Flaeche. It is copied into the Attribut_Flaeche setting when that setting
      // is empty.
      get;
      set;
    }

    /// <summary>
    /// Name für Attribute Oberfläche
    /// </summary>
    public string Attribut_Oberflaeche {
      // Filled from BOM_Oberflaeche. Generate reads the attribute under this tag into oberflaeche.
      get;
      set;
    }

    /// <summary>
    /// Name für Attribute Dicke
    /// </summary>
    public string Attribut_Dicke {
      // Filled from the key Attribut_Materialdicke. It is copied into the Attribut_Materialdicke
      // setting when that setting is empty, and Generate reads the thickness text under this tag.
      get;
      set;
    }

    /// <summary>
    /// Name für Attribute Typ
    /// </summary>
    public string Attribut_Typ {
      // Filled from the key Attribut_TYP. Generate keeps only references whose attribute under
      // this tag holds exactly 2D-EINZEL-MARKINGS.
      get;
      set;
    }

    /// <summary>
    /// Name für Attribute Zeichen
    /// </summary>
    public string Attribut_Zeichen {
      // Filled from Attribut_ZEICHEN. Its value is what the Name column prints in both lists.
      get;
      set;
    }

    /// <summary>
    /// Name für Attribute Motivgroesse
    /// </summary>
    public string Attribut_Motivgroesse {
      // Filled from Attribut_Motivgroesse. Generate passes the value under this tag into each
      // PartsCount.
      get;
      set;
    }

    /// <summary>
    /// Name für Attribute Material
    /// </summary>
    public string Attribut_Material {
      // Filled from BOM_Material.
      get;
      set;
    }

    /// <summary>
    /// Name für Identifikation der Markierung
    /// </summary>
    public string Attribut_BLOCKIDENT {
      // Filled from Attribut_BLOCKIDENT. Generate ignores any reference whose attribute under this
      // tag is missing or has empty text.
      get;
      set;
    }

    /// <summary>
    /// Name für Attribute MARKINGSTYP
    /// </summary>
    public string Attribut_MARKINGSTYP {
      // Filled from Attribut_MARKINGSTYP. Generate compares the value under this tag with
      // Attribut_PICTOGRAM, Attribut_LAENGS and Attribut_QUER to choose the list.
      get;
      set;
    }

    /// <summary>
    /// Markierungstyp für Piktogramme
    /// </summary>
    public string Attribut_PICTOGRAM {
      // Filled from BOM_PICTOGRAM. A marking type must equal it exactly, with case counted, to be
      // listed as a pictogram.
      get;
      set;
    }

    /// <summary>
    /// Markierungstyp für Längsmarkierungen
    /// </summary>
    public string Attribut_LAENGS {
      // Filled from BOM_LAENGS and compared exactly with the marking type to select longitudinal
      // markings.
      get;
      set;
    }
    /// <summary>
    /// Markierungstyp für Quermarkierungen
    /// </summary>
    public string Attribut_QUER {
      // Filled from BOM_QUER and compared exactly with the marking type to select transverse
      // markings.
      get;
      set;
    }

    /// <summary>
    /// Überschrift PartsList_Laengsmarkierung
    /// </summary>
    public string Attribut_PartsList_Laengsmarkierung {
      // Filled from BOM_PartsList_Laengsmarkierung. In the txt list it is followed by ": " and the
      // column names, while in the HTML list it stands alone.
      get;
      set;
    }

    /// <summary>
    /// Überschrift Attribut_PartsList_Piktogramm
    /// </summary>
    public string Attribut_PartsList_Piktogramm {
      // Filled from BOM_PartsList_Piktogramm and used as the heading of the pictogram section in
      // both files.
      get;
      set;
    }

    /// <summary>
    /// Überschrift Attribut_PartsList_Quermarkierung
    /// </summary>
    public string Attribut_PartsList_Quermarkierung {
      // Filled from BOM_PartsList_Quermarkierung and used as the heading of the transverse section
      // in both files.
      get;
      set;
    }

    /// <summary>
    /// Raised by the backed setters. The attribute-name properties never raise it.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName would supply the caller's name, but every caller in this class passes an
    /// empty string explicitly, so each notification covers all properties.
    /// </summary>
    protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "") {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Constructor of PartsList_Data
    /// </summary>
    public PartsList_Data() {
      // Created first because its GetPropertiesFile supplies the path of the attribute-name file.
      RoadMarkingsFile = new RoadMarkingsFile(false);
      bool fileexists = true;
      // Attributnamen.txt is tried first, and Attributenames.txt is tried only if the first does
      // not exist. If neither exists, a message is shown, SetAttributnamen is skipped and every
      // attribute name stays null.
      Attributedatei = RoadMarkingsFile.GetPropertiesFile("Attributnamen.txt");
      if (!File.Exists(Attributedatei)) {
        Attributedatei = RoadMarkingsFile.GetPropertiesFile("Attributenames.txt");
        if (!File.Exists(Attributedatei)) {
          System.Windows.MessageBox.Show("STL-Definitionsdatei-Datei" + Properties.Resources.existiertnicht);
          fileexists = false;
        }
      }
      if (fileexists) {
        SetAttributnamen();                                          
      }

      // Each of these five settings is overwritten only when it is empty, so a name stored earlier
      // is kept. The Length call requires the stored setting to be non-null.
      if (Properties.Settings.Default.Attribut_Name.Length <= 0) {
        Properties.Settings.Default.Attribut_Name = Attribut_Name;
      }
      if (Properties.Settings.Default.Attribut_Oberflaeche.Length <= 0) {
        Properties.Settings.Default.Attribut_Oberflaeche = Attribut_Oberflaeche;
      }
      if (Properties.Settings.Default.Attribut_Flaeche.Length <= 0) {
        Properties.Settings.Default.Attribut_Flaeche = Attribut_Flaeche;
      }
      if (Properties.Settings.Default.Attribut_Materialdicke.Length <= 0) {
        Properties.Settings.Default.Attribut_Materialdicke = Attribut_Dicke;
      }
      if (Properties.Settings.Default.Attribut_Menge.Length <= 0) {
        Properties.Settings.Default.Attribut_Menge = Attribut_Menge;
      }
      // The definition lists are loaded after the attribute names, and each loader is handed this
      // instance. Their Drawing flags come from those loaders, because the IsDrawing_ flags keep
      // their default false and nothing here copies them into the definitions.
      STLDefinition_LaengsmarkierungList = STLDefinition_Laengsmarkierung.GetTextDefinitionList(this);
      STLDefinition_PictogramList = STLDefinition_Pictogram.GetTextDefinitionList(this);
      STLDefinition_QuermarkierungList = STLDefinition_Quermarkierung.GetTextDefinitionList(this);
      // Both outputs start enabled. These setters raise PropertyChanged before the constructor
      // returns, so no outside listener has subscribed yet.
      TXTStrukturStueckliste = true;
      HTMLStrukturStueckliste = true;

      // file with the drawings
      String filename = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name;
      // The output base is the drawing's full path without its extension; for example,
      // D:\Plan\Achse.dwg gives D:\Plan\Achse.
      String outputdir = Path.GetDirectoryName(filename) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(filename);
      // A name without a directory part, such as Drawing1.dwg, yields an empty directory, so the
      // base falls back to C:\Drawing1.
      if (Path.GetDirectoryName (filename).Length <= 0) {
        outputdir = "C:" + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(filename);
      }
      // The file name is the base, a space, then both attribute names joined without a separator.
      // With Struktur and Markierungen the example gives D:\Plan\Achse StrukturMarkierungen.txt,
      // and a null name adds nothing to the string.
      TXTStrukturStueckliste_Datei = outputdir + " " + Attribut_Strukturstueckliste + Attribut_Markierungen + ".txt";
      HTMLStrukturStueckliste_Datei = outputdir + " " + Attribut_Strukturstueckliste + Attribut_Markierungen + ".html";
    }

    /// <summary>
    /// Liest die Attributnamen aus der Attributdatei
    /// </summary>
    public void SetAttributnamen() {
      // Each line is split at commas and only the first two fields count, so Attribut_TYP,TYP sets
      // Attribut_Typ to TYP. Neither field is trimmed, so a space after the comma becomes part of
      // the value.
      char[] trenn = { ',' };
      if (File.Exists(Attributedatei)) {
        using (StreamReader reader = new StreamReader(Attributedatei, Encoding.UTF8)) {
          // Peek returns -1 at the end of the stream, so every line is read, blank ones included.
          while (reader.Peek() >= 0) {
            string[] propertyvalue = reader.ReadLine().Split(trenn);
            try {
              // Empty keys, one-character keys and empty values are ignored. A longer key on a
              // line without a comma has no second field, so indexing it throws and the catch
              // moves on to the next line.
              if (propertyvalue != null && !string.IsNullOrEmpty(propertyvalue[0])) {
                if (propertyvalue[0].Length > 1 && !string.IsNullOrEmpty(propertyvalue[1])) {
                  // Keys match with case counted and unknown keys fall to default. A key that
                  // appears twice keeps the later value. Most keys carry the BOM_ prefix, while
                  // the tag names and the thickness use Attribut_ keys, and Attribut_Materialdicke
                  // fills Attribut_Dicke.
                  switch (propertyvalue[0]) {
                    case "Attribut_BLOCKIDENT":
                      Attribut_BLOCKIDENT = propertyvalue[1];
                      break;
                    case "Attribut_MARKINGSTYP":
                      Attribut_MARKINGSTYP = propertyvalue[1];
                      break;
                    case "Attribut_TYP":
                      Attribut_Typ = propertyvalue[1];
                      break;
                    case "Attribut_ZEICHEN":
                      Attribut_Zeichen = propertyvalue[1];
                      break;
                    case "Attribut_Motivgroesse":
                      Attribut_Motivgroesse = propertyvalue[1];
                      break;
                    case "BOM_Menge":
                      Attribut_Menge = propertyvalue[1];
                      break;
                    case "BOM_Name":
                      Attribut_Name = propertyvalue[1];
                      break;
                    case "BOM_Markierungen":
                      Attribut_Markierungen = propertyvalue[1];
                      break;
                    case "BOM_Strukturstueckliste":
                      Attribut_Strukturstueckliste = propertyvalue[1];
                      break;
                    case "BOM_Oberflaeche":
                      Attribut_Oberflaeche = propertyvalue[1];
                      break;
                    case "BOM_Material":
                      Attribut_Material = propertyvalue[1];
                      break;
                    case "Attribut_Materialdicke":
                      Attribut_Dicke = propertyvalue[1];
                      break;
                    case "BOM_Flaeche":
                      Attribut_Flaeche = propertyvalue[1];
                      break;
                    case "BOM_PartsList_Laengsmarkierung":
                      Attribut_PartsList_Laengsmarkierung = propertyvalue[1];
                      break;
                    case "BOM_PartsList_Piktogramm":
                      Attribut_PartsList_Piktogramm = propertyvalue[1];
                      break;
                    case "BOM_PartsList_Quermarkierung":
                      Attribut_PartsList_Quermarkierung = propertyvalue[1];
                      break;
                    case "BOM_PICTOGRAM":
                      Attribut_PICTOGRAM = propertyvalue[1];
                      break;
                    case "BOM_LAENGS":
                      Attribut_LAENGS = propertyvalue[1];
                      break;
                    case "BOM_QUER":
                      Attribut_QUER = propertyvalue[1];
                      break;
                    default:
                      break;
                  }
                }
              }
            }
            catch {
              // Any exception while handling one line drops only that line, and reading goes on
              // with the next.
              continue;
            }
          }
        }
      }

    }

    /// <summary>
    /// Generates the parts lists (txt and html) of the markings and symbols
    /// used in the current CAD file and opens them
    /// </summary>
    public void Generate() {
      // There is one list per marking category plus listall, which receives every accepted part
      // whatever its type.
      List<PartsCount> listpictogram = new List<PartsCount>();
      List<PartsCount> listlaengs = new List<PartsCount>();
      List<PartsCount> listquer = new List<PartsCount>();
      List<PartsCount> listall = new List<PartsCount>();
      // All objects are opened read-only in this single transaction. The early return disposes the
      // transaction without committing, and then no file is written or opened.
      using (Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction()) {
        BlockTable block = trans.GetObject(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
        if (block == null) {
          return;
        }

        // Every block table record is visited, model space and layouts included.
        // GetBlockReferenceIds(true, false) yields only the direct references to that record, not
        // references nested inside other blocks.
        foreach (ObjectId bti in block) {
          BlockTableRecord record = trans.GetObject(bti, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as BlockTableRecord;
          if (record != null) {
            ObjectIdCollection blockRefIds = record.GetBlockReferenceIds(true, false);
            foreach (ObjectId objid in blockRefIds) {
              BlockReference bref = trans.GetObject(objid, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as BlockReference;
              // For each reference, found becomes true only through the type tag, and flaeche
              // receives the identifier text. anzahl stays 1, so each reference counts as one
              // piece.
              bool found = false;
              string flaeche = "";
              string markingstyp = "";
              string zeichen = "";
              string motivgroesse = "";
              string oberflaeche = "";
              string dicke = "";
              int anzahl = 1;
              // Tags are compared with case-sensitive string.Equals against the names read from
              // the attribute file, and a null name never matches.
              foreach (ObjectId item in bref.AttributeCollection) {
                AttributeReference attref = trans.GetObject(item, OpenMode.ForRead) as AttributeReference;
                // The identifier text is kept in flaeche, and this value decides whether the
                // reference is listed at all.
                if (attref.Tag.Equals(Attribut_BLOCKIDENT)) {
                  flaeche = attref.TextString;
                } else if (attref.Tag.Equals(Attribut_Typ)) {
                // Only the exact value 2D-EINZEL-MARKINGS, with case counted, sets found. The
                // continue merely moves on to the next attribute, so any other value leaves found
                // unchanged.
                if (attref.TextString.Equals("2D-EINZEL-MARKINGS")) {
                  found = true;
                } else {
                    continue;
                  }
                } else if (attref.Tag.Equals(Attribut_MARKINGSTYP)) {
                  markingstyp = attref.TextString;
                } else if (attref.Tag.Equals(Attribut_Motivgroesse)) {
                motivgroesse = attref.TextString;
              } else if (attref.Tag.Equals(Attribut_Zeichen)) {
                  zeichen = attref.TextString;
                } else if (attref.Tag.Equals(Attribut_Oberflaeche)) {
                  // The Oberflaeche, Strukturstueckliste and Markierungen tags all write into
                  // oberflaeche, so whichever of them comes last in the attribute collection
                  // supplies the value.
                  oberflaeche = attref.TextString;
                } else if (attref.Tag.Equals(Attribut_Strukturstueckliste)) {
                  oberflaeche = attref.TextString;
                } else if (attref.Tag.Equals(Attribut_Markierungen)) {
                  oberflaeche = attref.TextString;
                } else if (attref.Tag.Equals(Attribut_Dicke)) {
                  dicke = attref.TextString;
                }
              }

              // A reference needs both non-empty identifier text and the single-marking type;
              // otherwise it is left out of every list.
              if (flaeche.Length > 0) {
                if (found) {
                  double menge = Autocad_Functions.GetQuantity(bref);
                  double dickemm = menge * MathFunctions.ToDouble(dicke) * 1000;
                  PartsCount partscount = new PartsCount(markingstyp, zeichen, motivgroesse, oberflaeche, menge, dicke, dickemm, anzahl);
                  // The three checks are separate ifs. A marking type equal to none of the three
                  // category names reaches only listall, and two equal category names would list
                  // the part twice.
                  if (markingstyp.Equals(Attribut_PICTOGRAM)) {
                    listpictogram.Add(partscount);
                  }

                  if (markingstyp.Equals(Attribut_LAENGS)) {
                    listlaengs.Add(partscount);
                  }

                  if (markingstyp.Equals(Attribut_QUER)) {
                    listquer.Add(partscount);
                  }

                  listall.Add(partscount);
                }
              }
            }
          }
        }
        // Commit ends the read-only transaction; no object was changed.
        trans.Commit();
      }

      // Both writers run before anything is opened, and each checks its own output flag. A
      // disabled format is therefore neither rewritten nor opened, even if an older file exists.
      CreateTXTStrukturListe(listpictogram, listlaengs, listquer);
      CreateHTMLStrukturListe(listpictogram, listlaengs, listquer);
      // open files to show
      if (File.Exists(TXTStrukturStueckliste_Datei)) {
        // UseShellExecute makes Process.Start open the file with the application the shell
        // associates with its extension, which a document path needs.
        if (TXTStrukturStueckliste) {
          ProcessStartInfo info = new ProcessStartInfo(TXTStrukturStueckliste_Datei) {
            UseShellExecute = true
          };
          System.Diagnostics.Process.Start(info);
        }
      }

      if (File.Exists(HTMLStrukturStueckliste_Datei)) {
        // The HTML file is opened the same way, after the text file, and only when it exists and
        // its output is enabled.
        if (HTMLStrukturStueckliste) {
          ProcessStartInfo infostueckliste = new ProcessStartInfo(HTMLStrukturStueckliste_Datei) {
            UseShellExecute = true
          };
          System.Diagnostics.Process.Start(infostueckliste);
        }
      }
    }

    /// <summary>
    /// Writes the parts list as txt-file
    /// </summary>
    public void CreateTXTStrukturListe(List<PartsCount> listpictogram, List<PartsCount> listlaengs, List<PartsCount> listquer) {
      // Nothing happens when the txt output is off. Any failure inside the try ends the write and
      // shows one message naming the path. This includes deleting the old file, a null definition
      // list or a write error.
      if (TXTStrukturStueckliste) {
        try {
        if (File.Exists(TXTStrukturStueckliste_Datei)) {
          File.Delete(TXTStrukturStueckliste_Datei);
        }
          string exportfileline;

          // The old file was deleted just before, so append mode starts a new file. Encoding.UTF8
          // makes the writer put a byte order mark at its start.
          using (StreamWriter filestream = new StreamWriter(TXTStrukturStueckliste_Datei, true, Encoding.UTF8)) {
            // The first line is today's date in the current culture's long date pattern, then a
            // comma and the list title.
            exportfileline = DateTime.Today.ToString("D") + "," + Attribut_Strukturstueckliste;
            filestream.WriteLine(exportfileline);
            String separator = ";";
            // The loop with its switch writes the three sections in a fixed order: pictograms,
            // then longitudinal markings, then transverse markings.
            for (int i = 0; i < 3; i++) {
              switch (i) {
                case 0:
                  filestream.WriteLine("");
                  // The heading is the category title, ": " and the display names of all columns
                  // whose Drawing flag is set, joined by ";". For example, enabled columns named
                  // Zeichen and Menge give "Title: Zeichen;Menge".
                  exportfileline = Attribut_PartsList_Piktogramm + ": ";
                  // pictogram
                  bool itscomma = false;
                  foreach (STLDefinition_Pictogram def in STLDefinition_PictogramList) {
                    if (def.Drawing) {
                      if (itscomma) {
                        exportfileline += separator;
                      }

                      exportfileline += def.DisplayName;
                      itscomma = true;
                    }
                  }

                  filestream.WriteLine(exportfileline);
                  // One line is written per part, with values in the order of the definition list.
                  // Disabled columns are skipped without leaving an empty field.
                  foreach (PartsCount pc in listpictogram) {
                    exportfileline = "";
                    bool firstcolumn = true;
                    foreach (STLDefinition_Pictogram def in STLDefinition_PictogramList) {
                      String itscomma1 = "";
                      // A separator is placed only after an earlier column has been written.
                      if (!firstcolumn) {
                        itscomma1 = separator;
                      }

                      if (def.Drawing) {
                        // Only these five internal names produce a value, and Name prints the
                        // part's Zeichen. A column with any other internal name takes the default
                        // branch, whose continue skips firstcolumn = false, so it adds nothing to
                        // the row though its display name is in the heading. For example, a part
                        // with Zeichen Z1 and Menge 3 and only those columns enabled gives "Z1;3".
                        switch (def.InternalName) {
                          case "Name":
                            exportfileline += itscomma1 + pc.Zeichen;
                            break;

                          case "Flaeche":
                            exportfileline += itscomma1 + pc.Flaeche;
                            break;

                          case "Oberflaeche":
                            exportfileline += itscomma1 + pc.Oberflaeche;
                            break;

                          case "Menge":
                            exportfileline += itscomma1 + pc.Menge;
                            break;

                          case "Materialdicke":
                            exportfileline += itscomma1 + pc.Dicke;
                            break;

                          default:
                            continue;
                        }
                        firstcolumn = false;
                      }
                    }

                    filestream.WriteLine(exportfileline);
                  }

                  break;

                case 1:
                  filestream.WriteLine("");
                  // Same layout as the pictogram section, built from the longitudinal definitions
                  // and parts.
                  exportfileline = Attribut_PartsList_Laengsmarkierung + ": ";
                  // laengsmarkierungen
                  bool itscomma2 = false;
                  foreach (STLDefinition_Laengsmarkierung def in STLDefinition_LaengsmarkierungList) {
                    if (def.Drawing) {
                      if (itscomma2) {
                        exportfileline += separator;
                      }

                      exportfileline += def.DisplayName;
                      itscomma2 = true;
                    }
                  }

                  filestream.WriteLine(exportfileline);
                  foreach (PartsCount pc in listlaengs) {
                    exportfileline = "";
                    bool firstcolumn = true;
                    foreach (STLDefinition_Laengsmarkierung def in STLDefinition_LaengsmarkierungList) {
                      String itscomma1 = "";
                      if (!firstcolumn) {
                        itscomma1 = separator;
                      }

                      if (def.Drawing) {
                        switch (def.InternalName) {
                          case "Name":
                            exportfileline += itscomma1 + pc.Zeichen;
                            break;

                          case "Flaeche":
                            exportfileline += itscomma1 + pc.Flaeche;
                            break;

                          case "Oberflaeche":
                            exportfileline += itscomma1 + pc.Oberflaeche;
                            break;

                          case "Menge":
                            exportfileline += itscomma1 + pc.Menge;
                            break;

                          case "Materialdicke":
                            exportfileline += itscomma1 + pc.Dicke;
                            break;

                          default:
                            continue;
                        }
                        firstcolumn = false;
                      }
                    }

                    filestream.WriteLine(exportfileline);
                  }

                  break;

                case 2:
                  filestream.WriteLine("");
                  // Same layout again, built from the transverse definitions and parts.
                  exportfileline = Attribut_PartsList_Quermarkierung + ": ";
                  // quermarkierungen
                  bool itscomma3 = false;
                  foreach (STLDefinition_Quermarkierung def in STLDefinition_QuermarkierungList) {
                    if (def.Drawing) {
                      if (itscomma3) {
                        exportfileline += separator;
                      }

                      exportfileline += def.DisplayName;
                      itscomma3 = true;
                    }
                  }

                  filestream.WriteLine(exportfileline);
                  foreach (PartsCount pc in listquer) {
                    exportfileline = "";
                    bool firstcolumn = true;
                    foreach (STLDefinition_Quermarkierung def in STLDefinition_QuermarkierungList) {
                      String itscomma1 = "";
                      if (!firstcolumn) {
                        itscomma1 = separator;
                      }

                      if (def.Drawing) {
                        switch (def.InternalName) {
                          case "Name":
                            exportfileline += itscomma1 + pc.Zeichen;
                            break;

                          case "Flaeche":
                            exportfileline += itscomma1 + pc.Flaeche;
                            break;

                          case "Oberflaeche":
                            exportfileline += itscomma1 + pc.Oberflaeche;
                            break;

                          case "Menge":
                            exportfileline += itscomma1 + pc.Menge;
                            break;

                          case "Materialdicke":
                            exportfileline += itscomma1 + pc.Dicke;
                            break;

                          default:
                            continue;
                        }
                        firstcolumn = false;
                      }
                    }

                    filestream.WriteLine(exportfileline);
                  }

                  break;
              }
            }
          }
        } catch {
          // The message is built from the path between two resource texts.
          System.Windows.MessageBox.Show(Properties.Resources.Speichenin + TXTStrukturStueckliste_Datei + Properties.Resources.nichtmoeglich);
        }
      }
    }

    /// <summary>
    /// Umschließt eine Zeile mit einem HTML-Absatz
    /// </summary>
    /// <param name="line">Text der Zeile</param>
    public string CreateHTMLString(string line, string tag = "") {
      // HtmlEncode escapes characters such as < and &, so A<B becomes <p>A&lt;B</p> and an empty
      // line becomes <p></p>.
      StringBuilder outputline = new StringBuilder();
      outputline.Append("<p>");
      outputline.Append(System.Web.HttpUtility.HtmlEncode(line));
      outputline.Append("</p>");
      return outputline.ToString();
    }

    /// <summary>
    /// Writes the parts list as html-file
    /// </summary>
    public void CreateHTMLStrukturListe(List<PartsCount> listpictogram, List<PartsCount> listlaengs, List<PartsCount> listquer) {
      // The old file is deleted before the try, so an exception from that delete is not caught
      // here and passes on to Generate. Failures after it show the same kind of message as in the
      // txt writer.
      if (HTMLStrukturStueckliste) {
        if (File.Exists(HTMLStrukturStueckliste_Datei)) {
          File.Delete(HTMLStrukturStueckliste_Datei);
        }

        try {

          String exportfileline;
          using (StreamWriter filestream = new StreamWriter(HTMLStrukturStueckliste_Datei, true, Encoding.UTF8)) {
            exportfileline = DateTime.Today.ToString("D") + "," + Attribut_Strukturstueckliste;
            // Every line of this file, the header included, is written as one encoded paragraph
            // and carries no other markup.
            filestream.WriteLine(CreateHTMLString(exportfileline));
            String separator = ";";
            for (Int32 i = 0; i < 3; i++) {
              switch (i) {
                case 0:
                  filestream.WriteLine(CreateHTMLString(""));
                  // Unlike the txt heading, this one is only the category title, without the
                  // column names.
                  exportfileline = Attribut_PartsList_Piktogramm;
                  filestream.WriteLine(CreateHTMLString(exportfileline));
                  // pictogram
                  foreach (PartsCount pc in listpictogram) {
                    exportfileline = "";
                    // Each part gets an empty paragraph first, followed by the paragraph holding
                    // its row.
                    filestream.WriteLine(CreateHTMLString(exportfileline));
                    bool firstcolumn = true;
                    // The row is built as in the txt writer: enabled columns with known internal
                    // names, in definition order, joined by ";".
                    foreach (STLDefinition_Pictogram def in STLDefinition_PictogramList) {
                      String itscomma1 = "";
                      if (!firstcolumn) {
                        itscomma1 = separator;
                      }

                      if (def.Drawing) {
                        switch (def.InternalName) {
                          case "Name":
                            exportfileline += itscomma1 + pc.Zeichen;
                            break;

                          case "Flaeche":
                            exportfileline += itscomma1 + pc.Flaeche;
                            break;

                          case "Oberflaeche":
                            exportfileline += itscomma1 + pc.Oberflaeche;
                            break;

                          case "Menge":
                            exportfileline += itscomma1 + pc.Menge;
                            break;

                          case "Materialdicke":
                            exportfileline += itscomma1 + pc.Dicke;
                            break;

                          default:
                            continue;
                        }
                        firstcolumn = false;
                      }
                    }

                    filestream.WriteLine(CreateHTMLString(exportfileline));
                  }

                  break;

                case 1:
                  filestream.WriteLine(CreateHTMLString(""));
                  // The longitudinal section follows the same pattern, with a blank paragraph, the
                  // title and then an empty paragraph plus a row per part.
                  exportfileline = Attribut_PartsList_Laengsmarkierung;
                  filestream.WriteLine(CreateHTMLString(exportfileline));
                  // laengsmarkierungen
                  foreach (PartsCount pc in listlaengs) {
                    exportfileline = "";
                    filestream.WriteLine(CreateHTMLString(exportfileline));
                    bool firstcolumn = true;
                    foreach (STLDefinition_Laengsmarkierung def in STLDefinition_LaengsmarkierungList) {
                      String itscomma1 = "";
                      if (!firstcolumn) {
                        itscomma1 = separator;
                      }

                      if (def.Drawing) {
                        switch (def.InternalName) {
                          case "Name":
                            exportfileline += itscomma1 + pc.Zeichen;
                            break;

                          case "Flaeche":
                            exportfileline += itscomma1 + pc.Flaeche;
                            break;

                          case "Oberflaeche":
                            exportfileline += itscomma1 + pc.Oberflaeche;
                            break;

                          case "Menge":
                            exportfileline += itscomma1 + pc.Menge;
                            break;

                          case "Materialdicke":
                            exportfileline += itscomma1 + pc.Dicke;
                            break;

                          default:
                            continue;
                        }
                        firstcolumn = false;
                      }
                    }

                    filestream.WriteLine(CreateHTMLString(exportfileline));
                  }

                  break;

                case 2:
                  filestream.WriteLine(CreateHTMLString(""));
                  // The transverse section follows the same pattern as the other two sections.
                  exportfileline = Attribut_PartsList_Quermarkierung;
                  filestream.WriteLine(CreateHTMLString(exportfileline));
                  // quermarkierungen
                  foreach (PartsCount pc in listquer) {
                    exportfileline = "";
                    filestream.WriteLine(CreateHTMLString(exportfileline));
                    bool firstcolumn = true;
                    foreach (STLDefinition_Quermarkierung def in STLDefinition_QuermarkierungList) {
                      String itscomma1 = "";
                      if (!firstcolumn) {
                        itscomma1 = separator;
                      }

                      if (def.Drawing) {
                        switch (def.InternalName) {
                          case "Name":
                            exportfileline += itscomma1 + pc.Zeichen;
                            break;

                          case "Flaeche":
                            exportfileline += itscomma1 + pc.Flaeche;
                            break;

                          case "Oberflaeche":
                            exportfileline += itscomma1 + pc.Oberflaeche;
                            break;

                          case "Menge":
                            exportfileline += itscomma1 + pc.Menge;
                            break;

                          case "Materialdicke":
                            exportfileline += itscomma1 + pc.Dicke;
                            break;

                          default:
                            continue;
                        }
                        firstcolumn = false;
                      }
                    }

                    filestream.WriteLine(CreateHTMLString(exportfileline));
                  }

                  break;
              }
            }
          }
        } catch {
          // The message names the HTML path in the same way as the txt writer does.
          System.Windows.MessageBox.Show(Properties.Resources.Speichenin + HTMLStrukturStueckliste_Datei + Properties.Resources.nichtmoeglich);
        }
      }
    }
  }
}
