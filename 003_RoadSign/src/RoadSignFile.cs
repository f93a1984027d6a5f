/*
 * Loads the road-sign catalogue of one country part from a resource folder. The constructor takes
 * folders and country part from the saved settings, and MakeNewData lists the country-part
 * subfolders, finds each side file under its German or English name, applies renamed attribute
 * tags, reads the additional files and parses the catalogue into ListRoadSignData. Editing uses
 * the full row set in AllKategories: SetKategories fills the edited list from it,
 * SetActDWGToAllKategories merges edits back, Write saves AllKategories, and SetNew reloads both
 * lists. CopyFile and BackFile keep and restore a snapshot of the edited list. Further helpers
 * read the sizes and additional files, add rows or preview bitmaps from the drawings in the DWG
 * folder, and raise PropertyChanged for binding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autodesk.AutoCAD.DatabaseServices;
using RoadSign.Properties;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace RoadSign;

/// <summary>
/// The sign catalogue of one country part: resource folders, the files beside the catalogue
/// (fastenings, status, sizes, additional files, attribute names), the catalogue rows and the
/// attribute tags and selection texts the signs are written with. With IsOnlyDialog the
/// catalogue editor is shown.
/// </summary>
public class RoadSignFile : INotifyPropertyChanged
{
    /// <summary>
    /// Comma separator used by every comma-separated reader here; the sizes file is split on ';'
    /// instead.
    /// </summary>
    private static readonly char[] cSplit = { ',' };
    /// <summary>
    /// Snapshot made by CopyFile from copies of the rows, so later edits to the live rows leave it
    /// unchanged; BackFile copies again, so one snapshot can be restored more than once.
    /// </summary>
    private List<RoadSignData> m_CopySaveFile;
    private string _RoadSignDirectory;
    private string _ResourcenDirectory;
    private string _Country;
    private string _CountryPart;
    /// <summary>
    /// The constructor starts the four VisibleWert1/6/8 and VisibleName values at "Collapsed".
    /// </summary>
    private string _DialogHeaderBeschreibung;
    private string _VisibleWert1;
    private string _VisibleWert6;
    private string _VisibleWert8;
    private string _VisibleName;

    // Made when the catalogue is read.
    public ObservableCollection<RoadSignData> ListRoadSignData { get; set; }
    /// <summary>
    /// Every catalogue row, filled by AllKategoriesFile without images; Write saves this
    /// collection, not the edited list.
    /// </summary>
    public ObservableCollection<RoadSignData> AllKategories { get; set; }
    public ObservableCollection<Zusatzdaten> ListStringData { get; set; } = new ObservableCollection<Zusatzdaten>();
    public ObservableCollection<Zusatzdateien> ListZusatzdateien { get; set; } = new ObservableCollection<Zusatzdateien>();
    public ObservableCollection<string> ListCountryPart { get; set; } = new ObservableCollection<string>();

    /// <summary>
    /// The six file paths hold full paths from GetPropertiesFile, or "" when neither the German nor
    /// the English name exists.
    /// </summary>
    public string RoadSigndatei { get; set; } = "";
    public string Befestigungdatei { get; set; } = "";
    public string Statusdatei { get; set; } = "";
    public string Groessendatei { get; set; } = "";
    public string Zusatzdateien { get; set; } = "";
    public string Attributedatei { get; set; } = "";
    /// <summary>
    /// First line of the catalogue, written back unchanged by Write; an empty value makes Write
    /// create a new header.
    /// </summary>
    public string header1 { get; set; } = "";
    public bool NoChange { get; set; }
    /// <summary>True: the editor shows and writes every row; false: only the rows of the current DWG (ActDWG).</summary>
    public bool AlleDWG { get; set; } = true;
    /// <summary>
    /// Compared with each row's DWG column by exact, case-sensitive Equals; CreateDataFromDWG
    /// leaves it at the file name of the last drawing it read.
    /// </summary>
    public string ActDWG { get; set; } = "";

    public string RoadSignDirectory { get => _RoadSignDirectory; set { _RoadSignDirectory = value; NotifyPropertyChanged(); } }
    public string ResourcenDirectory { get => _ResourcenDirectory; set { _ResourcenDirectory = value; NotifyPropertyChanged(); } }
    public string Country { get => _Country; set { _Country = value; NotifyPropertyChanged(); } }
    public string CountryPart { get => _CountryPart; set { _CountryPart = value; NotifyPropertyChanged(); } }
    public string DialogHeaderBeschreibung { get => _DialogHeaderBeschreibung; set { _DialogHeaderBeschreibung = value; NotifyPropertyChanged(); } }
    public string VisibleWert1 { get => _VisibleWert1; set { _VisibleWert1 = value; NotifyPropertyChanged(); } }
    public string VisibleWert6 { get => _VisibleWert6; set { _VisibleWert6 = value; NotifyPropertyChanged(); } }
    public string VisibleWert8 { get => _VisibleWert8; set { _VisibleWert8 = value; NotifyPropertyChanged(); } }
    public string VisibleName { get => _VisibleName; set { _VisibleName = value; NotifyPropertyChanged(); } }

    // Attribute tags of the sign blocks; Attributnamen.txt / Attributenames.txt may rename them ("key,value").
    public string Attribut_BLOCKIDENT { get; set; } = "BLOCKIDENT";
    public string Attribut_BlOCKMEMBER { get; set; } = "BLOCKMEMBER";
    public string Attribut_TYP { get; set; } = "TYP";
    public string Attribut_ZEICHEN { get; set; } = "ZEICHEN";
    public string Attribut_ACHSE { get; set; } = "ACHSE";
    public string Attribut_ATTRIBUT { get; set; } = "ATTRIBUT";
    public string Attribut_STATION { get; set; } = "STATION";
    public string Attribut_AbstandAchseZeichen { get; set; } = "ABSTANDACHSEZEICHEN";
    public string Attribut_Anordnungsrichtung { get; set; } = "ANORDNUNGSRICHTUNG";
    public string Attribut_Befestigung { get; set; } = "BEFESTIGUNG";
    public string Attribut_BefestigungClass { get; set; } = "BEFESTIGUNGCLASS";
    public string Attribut_Befestigunghoehe { get; set; } = "BEFESTIGUNGHOEHE";
    public string Attribut_BefestigunghoeheManuell { get; set; } = "BEFESTIGUNGHOEHEMANUELL";
    public string Attribut_Beschriftung { get; set; } = "BESCHRIFTUNG";
    public string Attribut_BeschriftungshoeheStatus { get; set; } = "BESCHRIFTUNGSHOEHESTATUS";
    public string Attribut_BeschriftungshoeheVKZ { get; set; } = "BESCHRIFTUNGSHOEHEVKZ";
    public string Attribut_Blockname { get; set; } = "BLOCKNAME";
    public string Attribut_Bodenfreiheit { get; set; } = "BODENFREIHEIT";
    public string Attribut_Drehwinkel { get; set; } = "DREHWINKEL";
    public string Attribut_Fundamenttyp { get; set; } = "FUNDAMENTTYP";
    public string Attribut_Hochwert { get; set; } = "HOCHWERT";
    public string Attribut_HoeheAuswahl { get; set; } = "HOEHEAUSWAHL";
    public string Attribut_HoeheGelaende { get; set; } = "HOEHEGELAENDE";
    public string Attribut_ImageNummer { get; set; } = "IMAGENUMMER";
    public string Attribut_ImgName { get; set; } = "IMGNAME";
    public string Attribut_Kategorie { get; set; } = "KATEGORIE";
    public string Attribut_Layer { get; set; } = "LAYER";
    public string Attribut_LayerAttribute { get; set; } = "LAYERATTRIBUTE";
    public string Attribut_LayerBeschriftung { get; set; } = "LAYERBESCHRIFTUNG";
    public string Attribut_OriginX { get; set; } = "ORIGINX";
    public string Attribut_OriginY { get; set; } = "ORIGINY";
    public string Attribut_Pfostenanzahl { get; set; } = "PFOSTENANZAHL";
    public string Attribut_Positionierung { get; set; } = "POSITIONIERUNG";
    public string Attribut_Positionierungswinkel { get; set; } = "POSITIONIERUNGSWINKEL";
    public string Attribut_Rechtswert { get; set; } = "RECHTSWERT";
    public string Attribut_RichtungRiegel { get; set; } = "RICHTUNGRIEGEL";
    public string Attribut_Rohrdurchmesser { get; set; } = "ROHRDURCHMESSER";
    public string Attribut_Rohrlaenge { get; set; } = "ROHRLAENGE";
    public string Attribut_Rohrtyp { get; set; } = "ROHRTYP";
    public string Attribut_Schildlaenge { get; set; } = "SCHILDLAENGE";
    public string Attribut_Skalierung { get; set; } = "SKALIERUNG";
    public string Attribut_Status { get; set; } = "STATUS";
    public string Attribut_StatusGrey { get; set; } = "STATUSGREY";
    public string Attribut_TextStyle { get; set; } = "TEXTSTYLE";
    public string Attribut_Winkel { get; set; } = "WINKEL";
    public string Attribut_ZeichenGroesse { get; set; } = "ZEICHENGROESSE";
    public string Attribut_Zeichenskalierung { get; set; } = "ZEICHENSKALIERUNG";
    public string Attribut_Zeichenunterkante { get; set; } = "ZEICHENUNTERKANTE";
    public string Attribut_Zubehoer { get; set; } = "ZUBEHOER";

    // Selection texts of the dialog's lists; renamed the same way.
    public string Selection_Achse { get; set; } = "Achse";
    public string Selection_Frei { get; set; } = "frei";
    public string Selection_manuell { get; set; } = "manuell";
    public string Selection_sichtbar { get; set; } = "sichtbar";
    public string Selection_unsichtbar { get; set; } = "unsichtbar";
    public string Selection_zurFahrbahnmitte { get; set; } = "zur Fahrbahnmitte";
    public string Selection_gegenFahrbahnmitte { get; set; } = "gegen Fahrbahnmitte";
    public string Selection_nach_unten { get; set; } = "nach unten";
    public string Selection_nach_links { get; set; } = "nach links";
    public string Selection_nach_rechts { get; set; } = "nach rechts";
    public string Selection_integriert { get; set; } = "integriert";
    public string Selection_einfach { get; set; } = "einfach";
    public string Selection_doppelt { get; set; } = "doppelt";
    public string Selection_dreifach { get; set; } = "dreifach";
    public string Selection_keine { get; set; } = "keine";
    public string Selection_keinZubehoer { get; set; } = "kein Zubehör";
    public string Selection_rund { get; set; } = "rund";
    public string Selection_rechteckig { get; set; } = "rechteckig";
    public string Selection_grau { get; set; } = "_grau";
    public string Selection_Sondergroesse { get; set; } = "Sondergröße";
    public string Selection_HoehenreferenzVKZ_Standard { get; set; } = "Standard";
    public string Selection_HoehenreferenzVKZ_oben_oben { get; set; } = "oben - oben";
    public string Selection_HoehenreferenzVKZ_mitte_mitte { get; set; } = "mitte - mitte";
    public string Selection_HoehenreferenzVKZ_unten_unten { get; set; } = "unten - unten";

    /// <summary>
    /// bitmap decides whether catalogue images are loaded; IsOnlyDialog opens the editor modally,
    /// so the constructor only returns after the editor closes.
    /// </summary>
    public RoadSignFile(bool IsOnlyDialog, bool bitmap)
    {
        VisibleWert1 = VisibleWert6 = VisibleWert8 = VisibleName = "Collapsed";
        RoadSignDirectory = Settings.Default.RoadSignDirectory;
        ResourcenDirectory = Settings.Default.Resourcenverzeichnis;
        Country = Settings.Default.Country;
        CountryPart = Settings.Default.CountryPart;
        // The fallback folder is not checked here; MakeNewData tests it before listing subfolders.
        if (string.IsNullOrEmpty(ResourcenDirectory) || !Directory.Exists(ResourcenDirectory))
        {
            ResourcenDirectory = Resources.ResourceDirStandard;
        }
        MakeNewData(IsOnlyDialog, bitmap);
    }

    /// <summary>
    /// Country parts are the subfolders of the resource folder; the saved one is kept while it
    /// exists, else the first is taken. Then the files are looked up and the catalogue is read.
    /// </summary>
    public bool MakeNewData(bool IsOnlyDialog, bool bitmap)
    {
        // Cleared first because CreateNewCountryPart calls MakeNewData again on the same object.
        ListCountryPart.Clear();
        if (Directory.Exists(ResourcenDirectory))
        {
            foreach (DirectoryInfo dir in new DirectoryInfo(ResourcenDirectory).GetDirectories())
            {
                ListCountryPart.Add(dir.Name);
            }
        }
        // With no subfolders the saved CountryPart stays even though no folder exists for it; the
        // lookups below then return "" because RoadSignDirectory does not exist.
        if (!ListCountryPart.Contains(CountryPart) && ListCountryPart.Count > 0)
        {
            CountryPart = ListCountryPart[0];
        }
        // An empty CountryPart keeps RoadSignDirectory as read from the settings.
        if (!string.IsNullOrEmpty(CountryPart))
        {
            RoadSignDirectory = ResourcenDirectory + Path.DirectorySeparatorChar + CountryPart;
        }
        // German name first, English second: a folder holding only Trafficsigns.txt gives "" on
        // the first lookup and the full path on the second; with both missing the path stays "".
        if ((RoadSigndatei = GetPropertiesFile("Verkehrszeichen.txt")).Length == 0)
        {
            RoadSigndatei = GetPropertiesFile("Trafficsigns.txt");
        }
        if ((Befestigungdatei = GetPropertiesFile("Befestigung.txt")).Length == 0)
        {
            Befestigungdatei = GetPropertiesFile("Fastening.txt");
        }
        if ((Statusdatei = GetPropertiesFile("Status.txt")).Length == 0)
        {
            Statusdatei = GetPropertiesFile("State.txt");
        }
        if ((Groessendatei = GetPropertiesFile("Groessen.txt")).Length == 0)
        {
            Groessendatei = GetPropertiesFile("Sizes.txt");
        }
        if ((Zusatzdateien = GetPropertiesFile("Zusatzdateien.txt")).Length == 0)
        {
            Zusatzdateien = GetPropertiesFile("Additionalfiles.txt");
        }
        if ((Attributedatei = GetPropertiesFile("Attributnamen.txt")).Length == 0)
        {
            Attributedatei = GetPropertiesFile("Attributenames.txt");
        }
        // Runs before ShowEditor, so the editor already sees the renamed tags and selection texts.
        SetAttributnamen();
        GetZusatzdateien(ListZusatzdateien, Zusatzdateien);
        // Without a catalogue ListRoadSignData keeps its previous value, which is null on the
        // first call.
        if (File.Exists(RoadSigndatei))
        {
            ListRoadSignData = ReadData(bitmap);
        }
        // ShowEditor blocks until the editor closes, so the settings below take the values as they
        // are after editing.
        if (IsOnlyDialog)
        {
            ShowEditor();
        }
        // The settings object receives the resolved folders and country part; the method returns
        // true on every path.
        Settings.Default.RoadSignDirectory = RoadSignDirectory;
        Settings.Default.Resourcenverzeichnis = ResourcenDirectory;
        Settings.Default.CountryPart = CountryPart;
        return true;
    }

    private void ShowEditor()
    {
        Application.ShowModalWindow(new EditRoadSignFile(this));
    }

    /// <summary>
    /// Does nothing for an empty CountryPart; otherwise saves it, blanks the Attribut_ and
    /// OptionaleEigenschaft settings and reloads with images and without the editor.
    /// </summary>
    public void CreateNewCountryPart()
    {
        if (string.IsNullOrEmpty(CountryPart))
        {
            return;
        }
        Settings.Default.CountryPart = CountryPart;
        SetSettingsSTLEmpty();
        MakeNewData(false, true);
    }

    /// <summary>First file of RoadSignDirectory whose name is the given one (any case), else "".</summary>
    public string GetPropertiesFile(string file)
    {
        // Matching by name with OrdinalIgnoreCase means "verkehrszeichen.TXT" is found as well;
        // the first match in GetFiles order wins.
        if (string.IsNullOrEmpty(RoadSignDirectory) || !Directory.Exists(RoadSignDirectory))
        {
            return string.Empty;
        }
        return new DirectoryInfo(RoadSignDirectory).GetFiles()
            .FirstOrDefault(f => f.Name.Equals(file, StringComparison.OrdinalIgnoreCase))?.FullName ?? string.Empty;
    }

    /// <summary>
    /// Only lines with a non-empty second field and a key starting with Attribut_ or Selection_ are
    /// used; the prefix test runs on the untrimmed key, so a key with leading spaces is skipped,
    /// and an unknown name is ignored by the null-conditional SetValue.
    /// </summary>
    private void SetAttributnamen()
    {
        if (!File.Exists(Attributedatei))
        {
            return;
        }
        foreach (string line in File.ReadAllLines(Attributedatei, Encoding.UTF8))
        {
            string[] words = line.Split(cSplit);
            if (words.Length > 1 && words[1].Trim().Length > 0 && (words[0].StartsWith("Attribut_") || words[0].StartsWith("Selection_")))
            {
                GetType().GetProperty(words[0].Trim())?.SetValue(this, words[1].Trim());
            }
        }
    }

    /// <summary>
    /// Catalogue rows: Kategorie, Nummer, Beschreibung, Darstellung, DWG, Block, Form, OriginX,
    /// then per size 1..5 the flag and the x/y offsets, Attribut1..5, Bemerkung. Line 1 is the header.
    /// </summary>
    private ObservableCollection<RoadSignData> ReadData(bool bitmap)
    {
        // A missing catalogue gives an empty list, not null.
        ObservableCollection<RoadSignData> list = new ObservableCollection<RoadSignData>();
        if (!File.Exists(RoadSigndatei))
        {
            return list;
        }
        string[] lines = File.ReadAllLines(RoadSigndatei, Encoding.UTF8);
        // An empty file gives header1 "" and no rows.
        header1 = lines.Length > 0 ? lines[0] : "";
        foreach (string line in lines.Skip(1))
        {
            string[] w = line.Split(cSplit);
            // Lines with fewer than seven fields or an empty category are skipped; a blank line
            // splits into one empty field and is skipped too.
            if (w.Length < 7 || w[0].Length == 0)
            {
                continue;
            }
            string F(int i) => i < w.Length ? w[i] : "";
            double D(int i) => double.TryParse(F(i), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
            // Defaults: the flags of sizes 1 to 3 become 1 and of sizes 4 and 5 become 0 when
            // missing, so a seven-field row gets flags 1,1,1,0,0 and all offsets 0.
            int I(int i, int def) => int.TryParse(F(i), out int n) ? n : def;
            ImageSource image = null;
            // The image is Images/<fourth column> in the catalogue's folder.
            string imgFile = Path.GetDirectoryName(RoadSigndatei) + Path.DirectorySeparatorChar + "Images" + Path.DirectorySeparatorChar + w[3];
            // bitmap false skips all image loading, as AllKategoriesFile does, and the row gets a
            // null image.
            if (bitmap && w[3].Length > 0 && File.Exists(imgFile))
            {
                image = GetBlockImage(imgFile);
            }
            // Fields 0 to 6 are taken directly, which is safe because the check above ensures at
            // least seven.
            list.Add(new RoadSignData(w[0], w[1], w[2], w[3], w[4], w[5], image, w[6], D(7),
                I(8, 1), D(9), D(10), I(11, 1), D(12), D(13), I(14, 1), D(15), D(16), I(17, 0), D(18), D(19), I(20, 0), D(21), D(22),
                F(23), F(24), F(25), F(26), F(27), F(28)));
        }
        return list;
    }

    /// <summary>
    /// Writes the columns in the same order ReadData reads them; numbers use the invariant culture
    /// so they parse back the same way.
    /// </summary>
    private static string Row(RoadSignData d)
    {
        string N(double v) => v.ToString(CultureInfo.InvariantCulture);
        return string.Join(",", d.Kategorie, d.Nummer, d.Beschreibung, d.Darstellung, d.DWG, d.Block, d.Form, N(d.OriginX),
            d.Groesse1, N(d.Groesse1X), N(d.Groesse1Y), d.Groesse2, N(d.Groesse2X), N(d.Groesse2Y), d.Groesse3, N(d.Groesse3X), N(d.Groesse3Y),
            d.Groesse4, N(d.Groesse4X), N(d.Groesse4Y), d.Groesse5, N(d.Groesse5X), N(d.Groesse5Y),
            d.Attribut1, d.Attribut2, d.Attribut3, d.Attribut4, d.Attribut5, d.Bemerkung);
    }

    /// <summary>Writes the header and all rows (AllKategories) to the catalogue.</summary>
    public void Write()
    {
        // An empty header is replaced by today's long date in the current culture, a comma and the
        // resource text.
        if (header1.Length == 0)
        {
            header1 = DateTime.Today.ToString("D") + "," + Resources.Verkehrszeichen;
        }
        // Saves AllKategories, so edits reach the file only after SetActDWGToAllKategories has
        // merged them or when the rows are the same instances SetKategories put into the edited
        // list.
        File.WriteAllLines(RoadSigndatei, new[] { header1 }.Concat(AllKategories.Select(Row)), Encoding.UTF8);
    }

    /// <summary>
    /// A null edited list becomes an empty one, so the snapshot is an empty list rather than
    /// failing.
    /// </summary>
    public void CopyFile()
    {
        ListRoadSignData ??= new ObservableCollection<RoadSignData>();
        m_CopySaveFile = ListRoadSignData.Select(d => d.Copy()).ToList();
    }

    /// <summary>
    /// Refills the existing collection instead of replacing it, so views bound to ListRoadSignData
    /// keep their collection; CopyFile must have run first.
    /// </summary>
    public void BackFile()
    {
        ListRoadSignData.Clear();
        foreach (RoadSignData d in m_CopySaveFile)
        {
            ListRoadSignData.Add(d.Copy());
        }
    }

    /// <summary>AllKategories: every row of the catalogue as read now.</summary>
    public void AllKategoriesFile()
    {
        AllKategories = ReadData(false);
    }

    /// <summary>The editor's list: every row, or only those of ActDWG when AlleDWG is off.</summary>
    public void SetKategories()
    {
        // The same row instances as in AllKategories are added, so editing a row in the list also
        // changes it in AllKategories.
        ListRoadSignData.Clear();
        foreach (RoadSignData d in AllKategories.Where(d => AlleDWG || d.DWG.Equals(ActDWG)))
        {
            ListRoadSignData.Add(d);
        }
    }

    /// <summary>Before writing: the rows of ActDWG in AllKategories are replaced by the edited list.</summary>
    public void SetActDWGToAllKategories()
    {
        // Runs backwards so RemoveAt does not shift unvisited rows: for rows A(x), B(x), C(y) and
        // ActDWG x, i=2 keeps C, i=1 removes B, i=0 removes A.
        for (int i = AllKategories.Count - 1; i >= 0; i--)
        {
            if (AllKategories[i].DWG.Equals(ActDWG))
            {
                AllKategories.RemoveAt(i);
            }
        }
        // The edited rows are appended, so the rows of ActDWG end up after all others when Write
        // saves.
        foreach (RoadSignData d in ListRoadSignData)
        {
            AllKategories.Add(d);
        }
    }

    /// <summary>After writing: the catalogue is read back.</summary>
    public void SetNew()
    {
        // Both lists become new instances read from the file, so the edited list no longer shares
        // rows with AllKategories until SetKategories runs again.
        AllKategoriesFile();
        ListRoadSignData = ReadData(true);
    }

    /// <summary>
    /// One row per block (not layout, not anonymous) of each drawing in the DWG folder beside the
    /// catalogue that is not in the list yet; the drawing name is the category.
    /// </summary>
    public void CreateDataFromDWG()
    {
        // The DWG folder lies beside the catalogue; without it nothing is added.
        string dwgDir = Path.GetDirectoryName(RoadSigndatei) + Path.DirectorySeparatorChar + "DWG";
        if (!Directory.Exists(dwgDir))
        {
            return;
        }
        ListRoadSignData ??= new ObservableCollection<RoadSignData>();
        foreach (string file in Directory.GetFiles(dwgDir, "*.dwg"))
        {
            // Set per drawing, so after the loop ActDWG names the last drawing read.
            ActDWG = Path.GetFileName(file);
            using Database db = new Database(false, true);
            db.ReadDwgFile(file, FileShare.Read, true, "");
            using Transaction tr = db.TransactionManager.StartTransaction();
            foreach (ObjectId id in (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead))
            {
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(id, OpenMode.ForRead);
                // The Block check also sees rows added earlier in this loop, so a block name
                // present in two drawings gets one row, from the first drawing read.
                if (btr.IsLayout || btr.IsAnonymous || ListRoadSignData.Any(d => d.Block.Equals(btr.Name)))
                {
                    continue;
                }
                // Category is the drawing name without extension, description the block comments
                // or "", image name <block>.bmp, which matches the files GenerateBlockView writes,
                // and DWG the file name with extension, as ActDWG compares it.
                ListRoadSignData.Add(new RoadSignData(Path.GetFileNameWithoutExtension(file), btr.Name, btr.Comments ?? "", btr.Name + ".bmp",
                    ActDWG, btr.Name, null, ""));
            }
        }
    }

    /// <summary>Name of size number irow in the sizes file (';' rows, "Layer" rows not counted as names), else "".</summary>
    public string GetZeichGroesseString(int irow)
    {
        if (!File.Exists(Groessendatei))
        {
            return "";
        }
        // The file is read again on every call; irow is zero-based and no header is skipped, so
        // irow 0 is the first line.
        string[] lines = File.ReadAllLines(Groessendatei, Encoding.UTF8);
        if (irow < 0 || irow >= lines.Length)
        {
            return "";
        }
        // Only the text before the first ';' counts: "600 mm;..." gives "600 mm", while any name
        // containing "Layer" gives "".
        string name = lines[irow].Split(';')[0].Trim();
        return name.Contains("Layer") ? "" : name;
    }

    /// <summary>Additional files: "name,file" rows after a header, each read into a Zusatzdateien.</summary>
    public void GetZusatzdateien(ObservableCollection<Zusatzdateien> aList, string datei)
    {
        aList.Clear();
        if (string.IsNullOrEmpty(datei) || !File.Exists(datei))
        {
            return;
        }
        // index counts accepted rows only, starting at 1, so skipped lines leave no gap in the
        // numbering.
        int index = 0;
        foreach (string line in File.ReadAllLines(datei, Encoding.UTF8).Skip(1))
        {
            string[] words = line.Split(cSplit);
            if (words.Length < 2 || words[0].Length == 0 || words[1].Length == 0)
            {
                continue;
            }
            // Each entry gets this object, its name, the list file's folder, the named file and
            // its running number.
            aList.Add(new Zusatzdateien(this, words[0], Path.GetDirectoryName(datei), words[1], ++index));
        }
    }

    /// <summary>First fields of the rows after the header go into aList; returns compare if listed, else the first.</summary>
    public string GetOberflaeche(ObservableCollection<string> aList, string datei, string compare)
    {
        aList.Clear();
        if (!File.Exists(datei))
        {
            return "";
        }
        // The header is skipped and only the first field of each line is listed; empty first
        // fields are left out.
        foreach (string line in File.ReadAllLines(datei, Encoding.UTF8).Skip(1))
        {
            string word = line.Split(cSplit)[0];
            if (word.Length > 0)
            {
                aList.Add(word);
            }
        }
        if (aList.Count == 0)
        {
            return "";
        }
        // With entries A and B, compare "B" returns "B" while compare "C" or "" returns "A".
        return compare.Length > 0 && aList.Contains(compare) ? compare : aList[0];
    }

    /// <summary>The chosen values of the first six additional files become OptionaleEigenschaft1..6_Value.</summary>
    public void SetPropertieZusatzdateien(ObservableCollection<Zusatzdateien> list)
    {
        // At most six files are stored; a null Data value is stored as "".
        for (int i = 0; i < list.Count && i < 6; i++)
        {
            Settings.Default["OptionaleEigenschaft" + (i + 1) + "_Value"] = list[i].Data ?? "";
        }
    }

    /// <summary>Blanks the parts-list column names and the optional property names.</summary>
    public static void SetSettingsSTLEmpty()
    {
        // Only string settings with these prefixes are blanked; settings of other types keep their
        // values.
        foreach (SettingsProperty property in Settings.Default.Properties)
        {
            if (property.PropertyType == typeof(string) && (property.Name.StartsWith("Attribut_") || property.Name.StartsWith("OptionaleEigenschaft")))
            {
                Settings.Default[property.Name] = string.Empty;
            }
        }
    }

    /// <summary>The name of the construction-site entry in the entity's extension dictionary, else "".</summary>
    public static string IsConstructionSite(ObjectId id)
    {
        // Returns the key itself when present, so callers can simply test for a non-empty result.
        const string ConstructionSite = "ConstructionSite";
        using Transaction tr = id.Database.TransactionManager.StartTransaction();
        ObjectId dictId = tr.GetObject(id, OpenMode.ForRead).ExtensionDictionary;
        if (dictId.IsNull)
        {
            return "";
        }
        return ((DBDictionary)tr.GetObject(dictId, OpenMode.ForRead)).Contains(ConstructionSite) ? ConstructionSite : "";
    }

    /// <summary>Writes the stored preview of every block of the country part's drawings (DWG) to Images/&lt;block&gt;.bmp.</summary>
    public static void GenerateBlockView()
    {
        // A throwaway instance without editor or images, used only to resolve the country part
        // folder from the settings.
        RoadSignFile file = new RoadSignFile(false, false);
        string dir = file.RoadSignDirectory ?? "";
        string dwgDir = Path.Combine(dir, "DWG");
        string imagesDir = Path.Combine(dir, "Images");
        if (!Directory.Exists(dwgDir))
        {
            return;
        }
        // Creates Images when absent and does nothing when it already exists.
        Directory.CreateDirectory(imagesDir);
        foreach (string dwg in Directory.GetFiles(dwgDir, "*.dwg"))
        {
            using Database db = new Database(false, true);
            db.ReadDwgFile(dwg, FileShare.Read, true, "");
            using Transaction tr = db.TransactionManager.StartTransaction();
            foreach (ObjectId id in (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead))
            {
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(id, OpenMode.ForRead);
                // Blocks without a stored preview are skipped; a block name found in several
                // drawings is overwritten, so the last drawing read wins.
                if (!btr.IsLayout && !btr.IsAnonymous && btr.PreviewIcon != null)
                {
                    btr.PreviewIcon.Save(Path.Combine(imagesDir, btr.Name + ".bmp"));
                }
            }
        }
    }

    /// <summary>Reads the image into memory, so the file is not held open.</summary>
    public static ImageSource GetBlockImage(string fname)
    {
        BitmapImage result = new BitmapImage();
        result.BeginInit();
        // With CacheOption OnLoad the bitmap is decoded at EndInit from bytes already in memory,
        // so the file on disk is not locked and can be overwritten later.
        result.StreamSource = new MemoryStream(File.ReadAllBytes(fname));
        result.CacheOption = BitmapCacheOption.OnLoad;
        result.EndInit();
        return result;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the name of the calling property setter.
    /// </summary>
    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
