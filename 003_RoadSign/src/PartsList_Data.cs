/*
 * Builds parts lists for block references in the active AutoCAD drawing and writes them as up to
 * four text and HTML files. The constructor loads column captions from a comma-separated attribute
 * file, fetches four column-definition lists (Position, VKZ, Befestigung, Zubehoer) and derives
 * the output paths from the drawing's name. Generate collects the BLOCKIDENT values of references
 * typed 2D-EINZEL, SearchSign groups every matching reference under its identifier as a
 * DialogData_RoadSign record, and CreateEinzelListdata condenses those records into counted parts.
 * The structure writers print the grouped records and the single-part writers print the counts,
 * with each definition's Drawing flag deciding whether its column appears. The IsDrawing_*
 * switches and the file path properties raise PropertyChanged, so a bound dialog can change them
 * before Generate runs.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows.Data;
using NLog;
using RoadSign.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows;

namespace RoadSign
{
    /// <summary>
    /// Serves as the bindable settings model and as the list generator in one object. Construct it
    /// only while a drawing is open, because the constructor reads the active document's name to
    /// build the output paths.
    /// </summary>
    public class PartsList_Data : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised through OnPropertyChanged; every setter in this class passes an empty name rather
        /// than its own.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName would fill in the calling property's name, but the setters pass ""
        /// explicitly, which binding clients read as "all properties changed", so any single change
        /// makes a bound view refresh every field.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public DialogData_RoadSign dialogdata_roadsign;
        public List<PartListIdent> PartListIdents;

        /// <summary>
        /// Full path of the caption file chosen by the constructor: STLNamen.txt when it exists,
        /// otherwise BOMNames.txt, both resolved through RoadSignFile.GetPropertiesFile.
        /// </summary>
        public string Attributedatei { get; set; }
        /// <summary>
        /// Filled by SetAttributnamen and left null for any key the file lacks. Attribut_Menge is
        /// appended after the first caption of each group header in both single-part lists, above
        /// the count column.
        /// </summary>
        public string Attribut_Menge { get; set; }
        /// <summary>
        /// Attribut_GruppeZubehoer, Attribut_GruppeVerkehrszeichen and Attribut_GruppeBefestigung
        /// become the group titles (followed by ":") in the single-part lists.
        /// </summary>
        public string Attribut_GruppeZubehoer { get; set; }
        public string Attribut_Zubehoer { get; set; }
        /// <summary>
        /// Read from the file key #Attribut_GruppeVerkehrszeichen, unlike the other group keys,
        /// which carry only a # before the group name.
        /// </summary>
        public string Attribut_GruppeVerkehrszeichen { get; set; }
        public string Attribut_ImgName { get; set; }
        public string Attribut_Bauform { get; set; }
        public string Attribut_Oberflaeche { get; set; }
        public string Attribut_ZeichenGroesse { get; set; }
        public string Attribut_GruppePosition { get; set; }
        public string Attribut_Position { get; set; }
        public string Attribut_AlignmentName { get; set; }
        public string Attribut_Befestigunghoehe { get; set; }
        public string Attribut_HoeheGelaende { get; set; }
        public string Attribut_Rechtswert { get; set; }
        public string Attribut_Hochwert { get; set; }
        public string Attribut_GruppeBefestigung { get; set; }
        public string Attribut_Name { get; set; }
        public string Attribut_Pfostenanzahl { get; set; }
        public string Attribut_Querschnitt { get; set; }
        public string Attribut_Laenge { get; set; }
        public string Attribut_Material { get; set; }

        /// <summary>
        /// Backing field; the constructor sets it to true.
        /// </summary>
        private bool _IsDrawing_Position;

        /// <summary>
        /// Master switch for all Position columns: a new value is copied onto the Drawing flag of
        /// every entry in STLDefinition_PositionList, so the structure writers include or drop the
        /// whole position row's columns together. While the list is still null only the field
        /// changes. Assigning the current value does nothing and raises no event.
        /// </summary>
        public bool IsDrawing_Position
        {
            get { return _IsDrawing_Position; }
            set
            {
                if (value != _IsDrawing_Position)
                {
                    _IsDrawing_Position = value;

                    if(STLDefinition_PositionList != null)
                        foreach (STLDefinition_Position stldefinition_position in STLDefinition_PositionList)
                        {
                            stldefinition_position.Drawing = _IsDrawing_Position;
                        }

                    OnPropertyChanged(""); // Benachrichtigung senden
                }
            }
        }

        /// <summary>
        /// Backing field; the constructor sets it to true.
        /// </summary>
        private bool _IsDrawing_Zubehoer;

        /// <summary>
        /// Copies a new value onto the Drawing flag of every Zubehoer definition, which decides
        /// whether Zubehoer rows get any text; same null guard and no-change rule as
        /// IsDrawing_Position.
        /// </summary>
        public bool IsDrawing_Zubehoer
        {
            get { return _IsDrawing_Zubehoer; }
            set
            {
                if (value != _IsDrawing_Zubehoer)
                {
                    _IsDrawing_Zubehoer = value;

                    if (STLDefinition_ZubehoerList != null)
                        foreach (STLDefinition_Zubehoer stldefinition_position in STLDefinition_ZubehoerList)
                        {
                            stldefinition_position.Drawing = _IsDrawing_Zubehoer;
                        }

                    OnPropertyChanged(""); // Benachrichtigung senden
                }
            }
        }

        /// <summary>
        /// Backing field; the constructor sets it to true.
        /// </summary>
        private bool _IsDrawing_Befestigung;

        /// <summary>
        /// Copies a new value onto the Drawing flag of every Befestigung definition; a Befestigung
        /// row with all columns switched off is written as an empty line.
        /// </summary>
        public bool IsDrawing_Befestigung
        {
            get { return _IsDrawing_Befestigung; }
            set
            {
                if (value != _IsDrawing_Befestigung)
                {
                    _IsDrawing_Befestigung = value;

                    if (STLDefinition_BefestigungList != null)
                        foreach (STLDefinition_Befestigung stldefinition_position in STLDefinition_BefestigungList)
                        {
                            stldefinition_position.Drawing = _IsDrawing_Befestigung;
                        }

                    OnPropertyChanged(""); // Benachrichtigung senden
                }
            }
        }

        /// <summary>
        /// Backing field; the constructor sets it to true.
        /// </summary>
        private bool _IsDrawing_VKZ;

        /// <summary>
        /// Copies a new value onto the Drawing flag of every VKZ definition, which drives the
        /// image-name, size and extra-attribute columns in all four outputs.
        /// </summary>
        public bool IsDrawing_VKZ
        {
            get { return _IsDrawing_VKZ; }
            set
            {
                if (value != _IsDrawing_VKZ)
                {
                    _IsDrawing_VKZ = value;

                    if (STLDefinition_VKZList != null)
                        foreach (STLDefinition_VKZ stldefinition_position in STLDefinition_VKZList)
                        {
                            stldefinition_position.Drawing = _IsDrawing_VKZ;
                        }

                    OnPropertyChanged(""); // Benachrichtigung senden
                }
            }
        }


        /// <summary>
        /// Each flag enables one of the four outputs: a writer whose flag is false neither deletes
        /// nor writes its file. The constructor sets all four to true. These are plain
        /// auto-properties and raise no PropertyChanged.
        /// </summary>
        public bool TXTStrukturStueckliste { get; set; }
        public bool HTMLStrukturStueckliste { get; set; }
        public bool TXTEinzelStueckliste { get; set; }
        public bool HTMLEinzelStueckliste { get; set; }

        /// <summary>
        /// Backing field for the text structure list path.
        /// </summary>
        private string _TXTStrukturStueckliste_Datei;

        /// <summary>
        /// Path of the text structure list, set in the constructor from the drawing name and
        /// editable before Generate; Generate opens the file afterwards when it exists.
        /// </summary>
        public string TXTStrukturStueckliste_Datei
        {
            get { return _TXTStrukturStueckliste_Datei; }
            set
            {
                if (value != _TXTStrukturStueckliste_Datei)
                {
                    _TXTStrukturStueckliste_Datei = value;

                    OnPropertyChanged(""); // Benachrichtigung senden
                }
            }
        }

        private string _HTMLStrukturStueckliste_Datei;

        /// <summary>
        /// Path of the HTML structure list; the change event fires only when the text actually
        /// differs.
        /// </summary>
        public string HTMLStrukturStueckliste_Datei
        {
            get { return _HTMLStrukturStueckliste_Datei; }
            set
            {
                if (value != _HTMLStrukturStueckliste_Datei)
                {
                    _HTMLStrukturStueckliste_Datei = value;

                    OnPropertyChanged(""); // Benachrichtigung senden
                }
            }
        }

        private string _TXTEinzelStueckliste_Datei;

        /// <summary>
        /// Path of the text single-part list, written from the counted parts of
        /// CreateEinzelListdata.
        /// </summary>
        public string TXTEinzelStueckliste_Datei
        {
            get { return _TXTEinzelStueckliste_Datei; }
            set
            {
                if (value != _TXTEinzelStueckliste_Datei)
                {
                    _TXTEinzelStueckliste_Datei = value;

                    OnPropertyChanged(""); // Benachrichtigung senden
                }
            }
        }

        private string _HTMLEinzelStueckliste_Datei;

        /// <summary>
        /// Path of the HTML single-part list, written by CreateHTMLEinzelListe.
        /// </summary>
        public string HTMLEinzelStueckliste_Datei
        {
            get { return _HTMLEinzelStueckliste_Datei; }
            set
            {
                if (value != _HTMLEinzelStueckliste_Datei)
                {
                    _HTMLEinzelStueckliste_Datei = value;

                    OnPropertyChanged(""); // Benachrichtigung senden
                }
            }
        }

        /// <summary>
        /// VKZ column definitions; their order is the column order in every output, and each
        /// entry's InternalName and Drawing flag decide what it prints and whether it prints. The
        /// setter compares references, so assigning the same list instance again raises no event.
        /// </summary>
        private List<STLDefinition_VKZ> _STLDefinition_VKZList;

        public List<STLDefinition_VKZ> STLDefinition_VKZList
        {
            get { return _STLDefinition_VKZList; }
            set
            {
                if (value != _STLDefinition_VKZList)
                {
                    _STLDefinition_VKZList = value;
                    OnPropertyChanged(""); // Benachrichtigung senden
                }
            }
        }

        /// <summary>
        /// Position column definitions used for the first row under each identifier in the
        /// structure lists.
        /// </summary>
        private List<STLDefinition_Position> _STLDefinition_PositionList;

        public List<STLDefinition_Position> STLDefinition_PositionList
        {
            get { return _STLDefinition_PositionList; }
            set
            {
                if (value != _STLDefinition_PositionList)
                {
                    _STLDefinition_PositionList = value;
                    OnPropertyChanged(""); // Benachrichtigung senden
                }
            }
        }

        /// <summary>
        /// Zubehoer column definitions; only an entry with InternalName Zubehoer ever prints
        /// anything.
        /// </summary>
        private List<STLDefinition_Zubehoer> _STLDefinition_ZubehoerList;

        public List<STLDefinition_Zubehoer> STLDefinition_ZubehoerList
        {
            get { return _STLDefinition_ZubehoerList; }
            set
            {
                if (value != _STLDefinition_ZubehoerList)
                {
                    _STLDefinition_ZubehoerList = value;
                    OnPropertyChanged(""); // Benachrichtigung senden
                }
            }
        }

        /// <summary>
        /// Befestigung column definitions used for the Befestigung row of the structure lists and
        /// the Befestigung group of the single-part lists.
        /// </summary>
        private List<STLDefinition_Befestigung> _STLDefinition_BefestigungList;

        public List<STLDefinition_Befestigung> STLDefinition_BefestigungList
        {
            get { return _STLDefinition_BefestigungList; }
            set
            {
                if (value != _STLDefinition_BefestigungList)
                {
                    _STLDefinition_BefestigungList = value;
                    OnPropertyChanged(""); // Benachrichtigung senden
                }
            }
        }

        /// <summary>
        /// Supplies attribute tag names and selection texts and is handed to every record built in
        /// SearchSign. Generate replaces it with a new instance at the start of each run, while the
        /// four definition objects keep the instance created in the constructor.
        /// </summary>
        public RoadSignFile RoadSignFile;

        /// <summary>
        /// Definition objects that produce the column lists through GetTextDefinitionList; each was
        /// given this instance when created.
        /// </summary>
        public STLDefinition_VKZ STLDefinition_VKZ;
        public STLDefinition_Position STLDefinition_Position;
        public STLDefinition_Befestigung STLDefinition_Befestigung;
        public STLDefinition_Zubehoer STLDefinition_Zubehoer;

        /// <summary>
        /// Order matters here: the caption file must be located before SetAttributnamen reads it,
        /// the definition objects must exist before their lists are fetched, and the document name
        /// must be available for the paths.
        /// </summary>
        public PartsList_Data()
        {
            RoadSignFile = new RoadSignFile(false, false);

            PartListIdents = new List<PartListIdent>();
            // Cleared when neither caption file exists, so SetAttributnamen is skipped and all
            // captions stay null; construction still continues.
            bool ok = true;

            // STLNamen.txt is preferred and BOMNames.txt is the fallback; the message names the
            // RoadSign directory so the user knows where both were looked for.
            Attributedatei = RoadSignFile.GetPropertiesFile("STLNamen.txt");           
            if (!File.Exists(Attributedatei))
            {
                Attributedatei = RoadSignFile.GetPropertiesFile("BOMNames.txt");
                if (!File.Exists(Attributedatei))
                {
                    MessageBox.Show("STL-Definitionsdatei-Datei" + Properties.Resources.existiertnicht + " in " + RoadSignFile.RoadSignDirectory);
                    ok = false;
                }
            }
            
            if(ok)
                SetAttributnamen();

            // Each definition receives this instance and then loads its start settings through
            // SetSettingsStart before its list is requested.
            STLDefinition_VKZ = new STLDefinition_VKZ(RoadSignFile, this);
            STLDefinition_Position = new STLDefinition_Position(RoadSignFile, this);
            STLDefinition_Befestigung = new STLDefinition_Befestigung(RoadSignFile, this);
            STLDefinition_Zubehoer = new STLDefinition_Zubehoer(RoadSignFile, this);
            STLDefinition_VKZ.SetSettingsStart();
            STLDefinition_Position.SetSettingsStart();
            STLDefinition_Befestigung.SetSettingsStart();
            STLDefinition_Zubehoer.SetSettingsStart();
            // The four lists are still null at this point, so these setters only store true and
            // raise the change event; the Drawing flags of the individual entries come from
            // GetTextDefinitionList below.
            this.IsDrawing_Position = true;
            this.IsDrawing_VKZ = true;
            this.IsDrawing_Befestigung = true;
            this.IsDrawing_Zubehoer = true;

            // Each list assignment raises PropertyChanged with an empty name.
            this.STLDefinition_VKZList = STLDefinition_VKZ.GetTextDefinitionList();

            this.STLDefinition_PositionList = STLDefinition_Position.GetTextDefinitionList();

            this.STLDefinition_BefestigungList = STLDefinition_Befestigung.GetTextDefinitionList();
            this.STLDefinition_ZubehoerList = STLDefinition_Zubehoer.GetTextDefinitionList();

            // All four outputs start enabled; the user may switch them off before Generate.
            TXTStrukturStueckliste = true;
            HTMLStrukturStueckliste = true;
            TXTEinzelStueckliste = true;
            HTMLEinzelStueckliste = true;

            // The output base is the drawing path without its extension: D:\Plan\Knoten.dwg gives
            // D:\Plan\Knoten, and each file name adds a space, a resource caption and .txt or
            // .html. MdiActiveDocument must not be null when this runs.
            string path = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Name;
            string dir = Path.GetDirectoryName(path) + Path.DirectorySeparatorChar +
                Path.GetFileNameWithoutExtension(path);

            // A drawing name without a directory part, such as Drawing1.dwg, makes
            // GetDirectoryName return an empty string, so the base falls back to C:\Drawing1.
            if (Path.GetDirectoryName(path).Length <= 0)
                dir = "C:" + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(path);

            // Structure lists use the Strukturstueckliste caption and single-part lists the
            // Stueckliste caption, so the two kinds never share a file name.
            TXTStrukturStueckliste_Datei = dir + " " + Properties.Resources.Strukturstueckliste + ".txt";
            HTMLStrukturStueckliste_Datei = dir + " " + Properties.Resources.Strukturstueckliste + ".html";
            TXTEinzelStueckliste_Datei = dir + " " + Properties.Resources.Stueckliste + ".txt";
            HTMLEinzelStueckliste_Datei = dir + " " + Properties.Resources.Stueckliste + ".html";
        }

        /// <summary>
        /// Reads the caption file as UTF-8 with one key,value pair per line, using only the first
        /// two comma-separated fields. Example: the line Menge,Stk sets Attribut_Menge to Stk. Keys
        /// of one character, empty keys and empty values are skipped, unknown keys are ignored, and
        /// a key that occurs twice keeps the later value.
        /// </summary>
        public void SetAttributnamen()
        {
            char[] delimiterChars = { ',' };

            // Checked again because the method is public and may run when Attributedatei points
            // nowhere; in that case nothing changes.
            if (File.Exists(Attributedatei))
            {
                string[] line;

                using (StreamReader r = new StreamReader(Attributedatei, Encoding.UTF8))
                {
                    // Peek returns -1 only at end of stream, so every line including the last is
                    // read.
                    while (r.Peek() >= 0)
                    {
                        line = r.ReadLine().Split(delimiterChars);

                        // A line without a comma splits into a single field, so reading line[1]
                        // throws IndexOutOfRangeException; the empty catch swallows it and the
                        // loop moves on to the next line.
                        try
                        {
                            // The length check drops one-character keys before the switch; a value
                            // containing a comma is cut at its first comma.
                            if (line != null && !string.IsNullOrEmpty(line[0]) && line[0].Length > 1)
                                if (!string.IsNullOrEmpty(line[1]))
                                    switch (line[0])
                                    {
                                        case "Menge": Attribut_Menge = line[1]; break;
                                        case "#Zubehoer": Attribut_GruppeZubehoer = line[1]; break;
                                        case "Zubehoer": Attribut_Zubehoer = line[1]; break;
                                        case "#Attribut_GruppeVerkehrszeichen": Attribut_GruppeVerkehrszeichen = line[1]; break;
                                        case "ImgName": Attribut_ImgName = line[1]; break;
                                        case "Bauform": Attribut_Bauform= line[1]; break;
                                        case "Oberflaeche": Attribut_Oberflaeche=line[1]; break;
                                        case "ZeichenGroesse": Attribut_ZeichenGroesse=line[1]; break;
                                        case "#Position": Attribut_GruppePosition=line[1]; break;
                                        case "Position": Attribut_Position=line[1]; break;
                                        case "AlignmentName": Attribut_AlignmentName=line[1]; break;
                                        case "Befestigungshoehe": Attribut_Befestigunghoehe=line[1]; break;
                                        case "HoeheGelaende": Attribut_HoeheGelaende=line[1]; break;
                                        case "Rechtswert": Attribut_Rechtswert=line[1]; break;
                                        case "Hochwert": Attribut_Hochwert=line[1]; break;
                                        case "#Befestigung": Attribut_GruppeBefestigung=line[1]; break;
                                        case "Name": Attribut_Name=line[1]; break;
                                        case "Pfostenanzahl": Attribut_Pfostenanzahl=line[1]; break;
                                        case "Querschnitt": Attribut_Querschnitt=line[1]; break;
                                        case "Laenge": Attribut_Laenge=line[1]; break;
                                        case "Material": Attribut_Material=line[1]; break;

                                        default:
                                            break;
                                    }
                        }
                        catch
                        {

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs one complete list generation: collect identifiers, group references with
        /// SearchSign, write the structure lists, count parts, write the single-part lists and open
        /// the results. The identifier scan uses a transaction of
        /// HostApplicationServices.WorkingDatabase while reading the block table of
        /// MdiActiveDocument.
        /// </summary>
        public void Generate()
        {
            // A fresh RoadSignFile per run means the records built in SearchSign read the current
            // settings and extra-attribute definitions.
            RoadSignFile = new RoadSignFile(false, false);

            List<string> identlist = new List<string>();

            // The transaction only reads objects; Commit just ends it.
            using (Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                BlockTable ltr = trans.GetObject(Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead)
                        as BlockTable;

                // Returning here writes no files and opens nothing.
                if (ltr == null)
                    return;

                // Every block table record is visited, and GetBlockReferenceIds with true as first
                // argument returns only direct references to that definition.
                foreach (ObjectId blockOJId in ltr)
                {
                    BlockTableRecord btr = trans.GetObject(blockOJId, OpenMode.ForRead) as BlockTableRecord;

                    if (btr != null)
                    {
                        ObjectIdCollection ids = btr.GetBlockReferenceIds(true, false);

                        foreach (ObjectId id in ids)
                        {
                            BlockReference blockRef = trans.GetObject(id, OpenMode.ForRead) as BlockReference;

                            // Both flags are reset for each reference so values from the previous
                            // reference never carry over.
                            bool istzeichen = false;
                            string ident = "";

                            // Both tags are checked on every attribute, so attribute order does
                            // not matter; if BLOCKIDENT occurred twice the later value would win.
                            foreach (ObjectId atrid in blockRef.AttributeCollection)
                            {
                                AttributeReference acAttRef = trans.GetObject(atrid, OpenMode.ForRead) as AttributeReference;
                                if (acAttRef.Tag.Equals(RoadSignFile.Attribut_BLOCKIDENT))
                                    ident = acAttRef.TextString;



                                if (acAttRef.Tag.Equals(RoadSignFile.Attribut_TYP))
                                    if (acAttRef.TextString.Equals("2D-EINZEL"))
                                        istzeichen = true;
                            }

                            // An identifier enters the list once, in first-seen order: references
                            // carrying A, B, A produce [A, B]. Alphabetical order is applied later
                            // by the writers through the dictionary values.
                            if (ident.Length > 0)
                                if (istzeichen)
                                    if (!identlist.Contains(ident))
                                        identlist.Add(ident);
                        }
                    }
                }
                trans.Commit();
            }

            // SearchSign rescans the drawing and attaches every matching reference to its
            // identifier.
            var dictintent = SearchSign(identlist);

            // Both structure writers share one try, so an exception escaping the text writer also
            // skips the HTML structure list; the empty catch hides it.
            try
            {
                CreateTXTStrukturListe(dictintent);
                CreateHTMLStrukturListe(dictintent);
            }
            catch
            {

            }

            // The counted parts are built outside a try, so an exception from CreateEinzelListdata
            // leaves Generate before any file is opened.
            var eintelliste = CreateEinzelListdata(dictintent);
            try
            {
                CreateTXTEinzelListe(eintelliste);
                CreateHTMLEinzelListe(eintelliste);
            }
            catch
            {

            }

            // Each existing file is opened with its shell-associated program, in the order text
            // structure, text single-part, HTML single-part, HTML structure. Only File.Exists is
            // checked, not the four output flags.
            if (File.Exists(TXTStrukturStueckliste_Datei))
            {
                ProcessStartInfo si = new ProcessStartInfo(TXTStrukturStueckliste_Datei);
                si.UseShellExecute = true;

                Process.Start(si);
            }

            if (File.Exists(TXTEinzelStueckliste_Datei))
            {
                ProcessStartInfo si = new ProcessStartInfo(TXTEinzelStueckliste_Datei);
                si.UseShellExecute = true;

                Process.Start(si);
            }

            if (File.Exists(HTMLEinzelStueckliste_Datei))
            {
                ProcessStartInfo si = new ProcessStartInfo(HTMLEinzelStueckliste_Datei);
                si.UseShellExecute = true;

                Process.Start(si);
            }

            if (File.Exists(HTMLStrukturStueckliste_Datei))
            {
                ProcessStartInfo si = new ProcessStartInfo(HTMLStrukturStueckliste_Datei);
                si.UseShellExecute = true;

                Process.Start(si);
            }
        }

        /// <summary>
        /// Condenses the grouped records into counted parts and returns VKZ entries first, then
        /// Befestigung, then Zubehoer, each block sorted alphabetically. The single-part writers
        /// rely on this grouping, because they print a group header only when Typ changes from one
        /// entry to the next.
        /// </summary>
        public List<PartsCount> CreateEinzelListdata(Dictionary<PartListIdent, string> dictintent)
        {
            // Distinct names per part kind; Contains keeps each name once.
            List<string> vkzliste = new List<string>();
            List<string> befestigunsliste = new List<string>();
            List<string> zubehoerliste = new List<string>();

            // The first pass collects names: every record's ImgName, but Befestigung and Zubehoer
            // only from the first record of each identifier, since the writers treat those as
            // shared by the whole identifier.
            foreach (var line in
                        dictintent.OrderBy(user => user.Value))
            {
                PartListIdent ident = line.Key;

                if (ident.SignListForIdent != null)
                    if (ident.SignListForIdent.Count > 0)
                    {
                        DialogData_RoadSign data = ident.SignListForIdent[0];

                        // Befestigung classes with Typ 0 never enter the name list.
                        if (data.BefestigungClass.Typ != 0)
                            if (!befestigunsliste.Contains(data.BefestigungClass.Befestigung))
                                befestigunsliste.Add(data.BefestigungClass.Befestigung);

                        // The test uses Contains, so any Zubehoer text that includes the
                        // Selection_keinZubehoer text is left out, not only an exact match.
                        if (data.Zubehoer != null)
                            if (!data.Zubehoer.Contains(RoadSignFile.Selection_keinZubehoer))
                                if (!zubehoerliste.Contains(data.Zubehoer))
                                    zubehoerliste.Add(data.Zubehoer);

                        foreach (DialogData_RoadSign ds in ident.SignListForIdent)
                        {
                            if (!vkzliste.Contains(ds.ImageBlock.ImgName))
                                vkzliste.Add(ds.ImageBlock.ImgName);
                        }
                    }
            }

            List<PartsCount> counteinzellist = new List<PartsCount>();

            vkzliste.Sort();
            // Counts every record of every identifier whose ImgName matches: identifiers holding
            // [A, B] and [A] give A = 2 and B = 1. datanew keeps the last matching record, whose
            // other fields fill the row.
            foreach (string name in vkzliste)
            {
                int anz = 0;
                DialogData_RoadSign datanew = null;

                // Iterating in identifier-name order makes the kept record deterministic: it comes
                // from the alphabetically last identifier containing the name.
                foreach (var line in
                        dictintent.OrderBy(user => user.Value))
                {
                    PartListIdent ident = line.Key;

                    if (ident.SignListForIdent != null)
                        if (ident.SignListForIdent.Count > 0)
                        {
                            foreach(DialogData_RoadSign data in ident.SignListForIdent)
                            {
                                if (name.Equals(data.ImageBlock.ImgName))
                                {
                                    datanew = data;
                                    anz ++;
                                }
                            }
                        }
                }

                // Only names with a positive count become PartsCount entries, tagged with the Typ
                // text the writers switch on.
                if (anz > 0)
                    counteinzellist.Add(new PartsCount(anz, name, "VKZ", datanew));
            }

            befestigunsliste.Sort();
            // Befestigung is counted per identifier from its first record: Selection_einfach adds
            // 1, Selection_doppelt adds 2, any other Pfostenanzahl adds nothing. Three identifiers
            // sharing one Befestigung, two einfach and one doppelt, give 1 + 1 + 2 = 4.
            foreach (string name in befestigunsliste)
            {
                int anz = 0;
                DialogData_RoadSign datanew = null;

                foreach (var line in
                        dictintent.OrderBy(user => user.Value))
                {
                    PartListIdent ident = line.Key;

                    if (ident.SignListForIdent != null)
                        if (ident.SignListForIdent.Count > 0)
                        {
                            DialogData_RoadSign data = ident.SignListForIdent[0];

                            if (name.Equals(data.BefestigungClass.Befestigung))
                            {
                                if (data.Pfostenanzahl.Equals(RoadSignFile.Selection_einfach))
                                    anz++;
                                // datanew is set for every identifier with this Befestigung, even
                                // one whose Pfostenanzahl adds nothing.
                                datanew = data;

                                if (data.Pfostenanzahl.Equals(RoadSignFile.Selection_doppelt))
                                    anz += 2;
                            }
                        }
                }

                if (anz > 0)
                    counteinzellist.Add(new PartsCount(anz, name, "Befestigung", datanew));
            }

            zubehoerliste.Sort();
            // Zubehoer counts one per identifier whose first record holds exactly this text: two
            // identifiers with the same Zubehoer give 2.
            foreach (string name in zubehoerliste)
            {
                int anz = 0;
                DialogData_RoadSign datanew = null;

                foreach (var line in
                        dictintent.OrderBy(user => user.Value))
                {
                    PartListIdent ident = line.Key;

                    if (ident.SignListForIdent != null)
                        if (ident.SignListForIdent.Count > 0)
                        {
                            DialogData_RoadSign data = ident.SignListForIdent[0];

                            if (name.Equals(data.Zubehoer))
                            {
                                datanew = data;

                                anz++;
                            }
                        }
                }

                if (anz > 0)
                    counteinzellist.Add(new PartsCount(anz, name, "Zubehoer", datanew));
            }
            return counteinzellist;
        }

        /// <summary>
        /// Builds one PartListIdent per identifier and fills its SignListForIdent with a record for
        /// each matching block reference, ordered by the BLOCKMEMBER number. The dictionary value
        /// is the identifier text, which the writers sort by and print as a heading. The whole
        /// block table is scanned once per identifier, so the work grows with identifiers times
        /// references. Returns null when the block table cannot be read as a BlockTable.
        /// </summary>
        public Dictionary<PartListIdent, string> SearchSign(List<string> identlist)
        {
            Dictionary<PartListIdent, string> dictintent = new Dictionary<PartListIdent, string>();

            using (Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (string ident in identlist)
                {
                    // Added before its references are searched, so an identifier whose references
                    // all fail the test still appears; the writers check SignListForIdent for null
                    // and zero count before using it.
                    PartListIdent partListIdent = new PartListIdent(ident);
                    dictintent.Add(partListIdent, ident);

                    // Maps each matching reference to its BLOCKMEMBER number; rebuilt for every
                    // identifier.
                    Dictionary<BlockReference, int> dicblocknameid = new Dictionary<BlockReference, int>();

                    BlockTable ltr = trans.GetObject(Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead)
                            as BlockTable;

                    if (ltr == null)
                        return null;

                    foreach (ObjectId blockOJId in ltr)
                    {
                        BlockTableRecord btr = trans.GetObject(blockOJId, OpenMode.ForRead) as BlockTableRecord;

                        if (btr != null)
                        {
                            ObjectIdCollection ids = btr.GetBlockReferenceIds(true, false);

                            foreach (ObjectId id in ids)
                            {
                                BlockReference blockRef = trans.GetObject(id, OpenMode.ForRead) as BlockReference;

                                // nr counts three separate hits: BLOCKIDENT equal to the
                                // identifier, TYP equal to 2D-EINZEL, and a BLOCKMEMBER attribute.
                                // A reference with one of each reaches exactly 3; one lacking any
                                // of them stays below 3 and is skipped.
                                int nr = 0;
                                int zeichenblockanz = 0;
                                foreach (ObjectId atrid in blockRef.AttributeCollection)
                                {
                                    AttributeReference acAttRef = trans.GetObject(atrid, OpenMode.ForRead) as AttributeReference;

                                    if (acAttRef.Tag.Equals(RoadSignFile.Attribut_BLOCKIDENT))
                                        if (acAttRef.TextString.Equals(ident))
                                            nr++;

                                    if (acAttRef.Tag.Equals(RoadSignFile.Attribut_TYP))
                                        if (acAttRef.TextString.Equals("2D-EINZEL"))
                                            nr++;

                                    if (acAttRef.Tag.Equals(RoadSignFile.Attribut_BlOCKMEMBER))
                                    {
                                        // Convert.ToInt32 returns 0 for null and throws
                                        // FormatException for non-numeric text; such an exception
                                        // leaves SearchSign, and the using statement disposes the
                                        // transaction.
                                        zeichenblockanz = Convert.ToInt32(acAttRef.TextString);
                                        nr++;
                                    }
                                }

                                if (nr == 3)
                                {
                                    dicblocknameid.Add(blockRef, zeichenblockanz);
                                }
                            }
                        }
                    }

                    // OrderBy is stable, so references with equal member numbers keep block table
                    // order. Members 2, 1, 3 end up in SignListForIdent as 1, 2, 3.
                    foreach (var line in 
                        dicblocknameid.OrderBy(user => user.Value))
                    {
                        BlockReference id = line.Key;

                        string imgname = "";

                        // Each reference gets a fresh record with empty collections;
                        // GetZusatzdateien fills ListZusatzdateien from the settings so unhandled
                        // tags can be matched by name further down.
                        DialogData_RoadSign dialogdata = new DialogData_RoadSign();
                        dialogdata.RoadSignAttributs = new System.Collections.ObjectModel.ObservableCollection<RoadSignAttribut>();
                        dialogdata.ListZusatzdateien = new System.Collections.ObjectModel.ObservableCollection<Zusatzdateien>();
                        dialogdata.RoadSignFile = RoadSignFile;
                        RoadSignFile.GetZusatzdateien(dialogdata.ListZusatzdateien, dialogdata.RoadSignFile.Zusatzdateien);

                        foreach (ObjectId atrid in id.AttributeCollection)
                        {
                            AttributeReference acAttRef = trans.GetObject(atrid, OpenMode.ForRead) as AttributeReference;
                            // The chain takes the first test that matches an attribute. The
                            // ATTRIBUT test uses Contains, all others use Equals. Substring(9)
                            // keeps the tag text after its first nine characters as the attribute
                            // name; a tag of exactly nine characters gives an empty name, and a
                            // shorter one throws ArgumentOutOfRangeException.
                            if (acAttRef.Tag.Contains(RoadSignFile.Attribut_ATTRIBUT))
                            {
                                RoadSignAttribut roadSignAttribut = new RoadSignAttribut(acAttRef.Tag.Substring(9), acAttRef.TextString);
                                dialogdata.RoadSignAttributs.Add(roadSignAttribut);
                            }
                            else
                          if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Befestigung))
                                dialogdata.Befestigung = acAttRef.TextString;
                            else
                         if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Befestigunghoehe))
                                dialogdata.Befestigunghoehe = Autocad_Functions.ToDouble(acAttRef.TextString);
                            else
                        if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Hochwert))
                                dialogdata.Hochwert = Autocad_Functions.ToDouble(acAttRef.TextString);
                            else
                         if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Rechtswert))
                                dialogdata.Rechtswert = Autocad_Functions.ToDouble(acAttRef.TextString);
                            else
                         if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Winkel))
                                dialogdata.Winkel = acAttRef.TextString;
                            else
                         if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Status))
                                dialogdata.Status = acAttRef.TextString;
                            else
                         if (acAttRef.Tag.Equals(RoadSignFile.Attribut_HoeheGelaende))
                                dialogdata.HoeheGelaende = Autocad_Functions.ToDouble(acAttRef.TextString);
                            else
                         if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Pfostenanzahl))
                            {
                                // Pfostenanzahl text 2 gives Selection_doppelt, 0 gives
                                // Selection_keine, and any other integer such as 1 or 3 stays
                                // Selection_einfach; non-numeric text throws FormatException.
                                dialogdata.Pfostenanzahl = RoadSignFile.Selection_einfach;
                                    if (Convert.ToInt32(acAttRef.TextString) == 2)
                                        dialogdata.Pfostenanzahl = RoadSignFile.Selection_doppelt;
                                if (Convert.ToInt32(acAttRef.TextString) == 0)
                                    dialogdata.Pfostenanzahl = RoadSignFile.Selection_keine;
                            }
                            else if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Skalierung))
                                dialogdata.Skalierung = Autocad_Functions.ToDouble(acAttRef.TextString);
                            else
                         if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Zeichenskalierung))
                                dialogdata.Zeichenskalierung = Autocad_Functions.ToDouble(acAttRef.TextString);
                            else
                         if (acAttRef.Tag.Equals(RoadSignFile.Attribut_ZeichenGroesse))
                                dialogdata.ZeichenGroesse = Convert.ToInt32(acAttRef.TextString);
                            else
                         if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Zeichenunterkante))
                                dialogdata.Zeichenunterkante = Autocad_Functions.ToDouble(acAttRef.TextString);
                            else
                         if (acAttRef.Tag.Equals(RoadSignFile.Attribut_LayerAttribute))
                                dialogdata.LayerAttribute = acAttRef.TextString;
                            else
                         if (acAttRef.Tag.Equals(RoadSignFile.Attribut_BefestigungClass))
                            {
                                // Builds the BefestigungClass from the stored name and copies its
                                // Befestigung into the record, so this overwrites an earlier plain
                                // Befestigung attribute, while a later one would overwrite it
                                // again.
                                string name = acAttRef.TextString;
                                if (name != null)
                                {
                                    BefestigungClass cl = new BefestigungClass(RoadSignFile, name);

                                    dialogdata.BefestigungClass = cl;
                                    dialogdata.Befestigung = cl.Befestigung;
                                }
                            }
                            else
                         if (acAttRef.Tag.Equals(RoadSignFile.Attribut_ZEICHEN))
                                dialogdata.VKZ_Einzel_Name = acAttRef.TextString;
                            else
                         if (acAttRef.Tag.Equals(RoadSignFile.Attribut_BLOCKIDENT))
                                dialogdata.VKZ_Gesamt_Name = acAttRef.TextString;
                            else
                         if (acAttRef.Tag.Equals(RoadSignFile.Attribut_Zubehoer))
                                dialogdata.Zubehoer = acAttRef.TextString;
                            else
                         if (acAttRef.Tag.Equals(RoadSignFile.Attribut_ACHSE))
                                dialogdata.AlignmentName = acAttRef.TextString;
                            else
                        if (acAttRef.Tag.Equals(RoadSignFile.Attribut_ImgName))
                            imgname = acAttRef.TextString;
                        else
                        {
                            // Any tag not handled above is compared with the extra-attribute
                            // names, and every entry with an equal Name receives the text.
                            foreach (Zusatzdateien zusatzdateien in dialogdata.ListZusatzdateien)
                            {
                                if (acAttRef.Tag.Equals(zusatzdateien.Name))
                                    zusatzdateien.Data = acAttRef.TextString;
                            }
                        }
                    }

                    // Pairs the block definition name of the reference with its ImgName; imgname
                    // stays empty when the reference has no ImgName attribute.
                    PicClass picClass = new PicClass();
                    picClass.Block = id.Name;
                    picClass.ImgName = imgname;

                    dialogdata.ImageBlock = picClass;

                        // Records are appended in member-number order, which becomes the row order
                        // under the identifier in both structure lists.
                        partListIdent.SignListForIdent.Add(dialogdata);
                    }
                }
                trans.Commit();
            }
   
            return dictintent;
        }

        /// <summary>
        /// Writes the structure list as text: a date line, then for each identifier sorted by name
        /// a blank line, the name, a Position row from the first record, one VKZ row per record, a
        /// Befestigung row and a Zubehoer row. Any exception inside the try shows a message with
        /// the path; lines already written stay in the file.
        /// </summary>
        public void CreateTXTStrukturListe(Dictionary<PartListIdent,string> dictintent)
        {
            if (TXTStrukturStueckliste)
            {
                // Deleting first makes the appending StreamWriter start from an empty file.
                if (File.Exists(TXTStrukturStueckliste_Datei))
                    File.Delete(TXTStrukturStueckliste_Datei);

                try
                {
                    using (StreamWriter w = new StreamWriter(TXTStrukturStueckliste_Datei, true))
                    {
                        // The "D" format is the long date pattern of the current culture.
                        string line = DateTime.Today.ToString("D") + "," +
                            Properties.Resources.Strukturstueckliste;
                        w.WriteLine(line);

                        string delimiter = ";";
                        foreach (var line1 in 
                            dictintent.OrderBy(user => user.Value))
                        {
                            string name = line1.Value;
                            PartListIdent ident = line1.Key;

                            w.WriteLine("");
                            line = name;
                            w.WriteLine(line);

                            if (ident.SignListForIdent != null)
                                if (ident.SignListForIdent.Count > 0)
                                {
                                    line = "";
                                    DialogData_RoadSign data = ident.SignListForIdent[0];

                                    foreach( STLDefinition_Position stldefinitionposition in STLDefinition_PositionList)
                                    {
                                        // Separator rule used by all writers: a column gets a
                                        // leading ";" only if the row already holds text, so the
                                        // first printed column has none. With Achse and Rechtswert
                                        // enabled a row reads A1;4501234.57.
                                        string line1_dlim = "";

                                        if (line.Length > 0)
                                            line1_dlim = delimiter;

                                        if (stldefinitionposition.Drawing)
                                        {
                                            switch (stldefinitionposition.InternalName)
                                            {
                                                case "Achse": line += line1_dlim + data.AlignmentName;
                                                    break;
                                                // Math.Round takes DecimalPlace digits, valid from 0
                                                // to 15: 312.4567 with 2 gives 312.46. ToString uses
                                                // the current culture, so the decimal separator may
                                                // be a comma.
                                                case "HoeheGelaende": line += line1_dlim + Math.Round(data.HoeheGelaende,
                                                        stldefinitionposition.DecimalPlace).ToString();
                                                    break;
                                                case "Befestigungshoehe": line += line1_dlim + Math.Round(data.Befestigunghoehe,
                                                        stldefinitionposition.DecimalPlace).ToString();
                                                    break;
                                                case "Rechtswert": line += line1_dlim + Math.Round(data.Rechtswert,
                                                        stldefinitionposition.DecimalPlace).ToString();
                                                    break;
                                                case "Hochwert": line += line1_dlim + Math.Round(data.Hochwert,
                                                        stldefinitionposition.DecimalPlace).ToString();
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                    w.WriteLine(line);

                                    // VKZ rows print ImgName and ZeichenGroesse from the record;
                                    // any other InternalName is looked up among the extra
                                    // attributes, and when none matches the column is left out
                                    // entirely rather than written empty.
                                    foreach (DialogData_RoadSign data2 in ident.SignListForIdent)
                                    {
                                        line = "";
                                        foreach (STLDefinition_VKZ stldefinitionvkz in STLDefinition_VKZList)
                                        {
                                            string line1_dlim = "";

                                            if (line.Length > 0)
                                                line1_dlim = delimiter;

                                            if (stldefinitionvkz.Drawing)
                                            {
                                                switch (stldefinitionvkz.InternalName)
                                                {
                                                    case "ImgName": line += line1_dlim + data2.ImageBlock.ImgName;
                                                        break;

                                                    case "ZeichenGroesse": line += line1_dlim + data2.ZeichenGroesse;
                                                        break;
                                                    default:
                                                        foreach (Zusatzdateien zusatz in data2.ListZusatzdateien)
                                                        {
                                                            if (stldefinitionvkz.InternalName.Equals(zusatz.Name))
                                                                line += line1_dlim + zusatz.Data;
                                                        }
                                                        break;
                                                }
                                            }
                                        }
                                        w.WriteLine(line);
                                    }

                                    // The Befestigung row is written only for Typ other than 0.
                                    // The printed Pfostenanzahl is 1 by default, 2 for
                                    // Selection_doppelt and 0 for Selection_keine.
                                    if (data.BefestigungClass.Typ != 0)
                                    {
                                        line = "";

                                        int anzpfosten = 1;

                                        if (data.Pfostenanzahl.Equals(RoadSignFile.Selection_doppelt))
                                            anzpfosten = 2;


                                        if (data.Pfostenanzahl.Equals(RoadSignFile.Selection_keine))
                                            anzpfosten = 0;

                                        foreach(STLDefinition_Befestigung stldefinitionbefestigung in STLDefinition_BefestigungList)
                                        {
                                            string line1_dlim = "";

                                            if (line.Length > 0)
                                                line1_dlim = delimiter;

                                            if (stldefinitionbefestigung.Drawing)
                                            {
                                                switch (stldefinitionbefestigung.InternalName)
                                                {
                                                    case "Name": line += line1_dlim + data.BefestigungClass.Name;
                                                        break;
                                                    case "Material": line += line1_dlim + data.BefestigungClass.Material;
                                                        break;
                                                    case "Querschnitt": line += line1_dlim + data.BefestigungClass.Querschnitt;
                                                        break;
                                                    case "Laenge": line += line1_dlim + Math.Round(
                                                            data.BefestigungClass.Laenge,
                                                        stldefinitionbefestigung.DecimalPlace).ToString();
                                                        break;
                                                    // Convert.ToInt32 on an int returns the same value.
                                                    case "Pfostenanzahl": line += line1_dlim + Convert.ToInt32(anzpfosten);
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                        }
                                        w.WriteLine(line);
                                    }

                                    // Skipped when Zubehoer is null or contains the
                                    // Selection_keinZubehoer text, the same test
                                    // CreateEinzelListdata uses.
                                    if (data.Zubehoer != null)
                                        if (!data.Zubehoer.Contains(RoadSignFile.Selection_keinZubehoer))
                                        {
                                            line = "";
                                            foreach (STLDefinition_Zubehoer stldefinitionzubehoer in STLDefinition_ZubehoerList)
                                            {
                                                string line1_dlim = "";

                                                if (line.Length > 0)
                                                    line1_dlim = delimiter;

                                                if (stldefinitionzubehoer.Drawing)
                                                {
                                                    // The tab is written before the separator, so the
                                                    // Zubehoer row starts with a tab.
                                                    if (stldefinitionzubehoer.InternalName == "Zubehoer")
                                                        line += "\t" + line1_dlim + data.Zubehoer;
                                                }
                                            }
                                            w.WriteLine(line);
                                        }
                                }
                        }
                    }
                }
                catch
                {
                    MessageBox.Show(Properties.Resources.Speichenin + TXTStrukturStueckliste_Datei + Properties.Resources.nichtmoeglich);
                }
            }
        }

        /// <summary>
        /// Writes the counted parts as text. tnam remembers the previous Typ; whenever it changes a
        /// header block follows: a blank line, the group title padded with dashes, the caption row
        /// and a dashed underline. The data row for the entry comes next, and an unknown Typ writes
        /// nothing.
        /// </summary>
        public void CreateTXTEinzelListe(List<PartsCount> list)
        {
            // tnam starts empty, so the first entry always triggers a header.
            string tnam = "";
            string line1 = "";

            if (TXTEinzelStueckliste)
            {
                if (File.Exists(TXTEinzelStueckliste_Datei))
                    File.Delete(TXTEinzelStueckliste_Datei);

                try
                {
                    using (StreamWriter w = new StreamWriter(TXTEinzelStueckliste_Datei, true))
                    {
                        string line = DateTime.Today.ToString("D") + "," +
                            Properties.Resources.Einzelstueckliste;
                        w.WriteLine(line);

                        string delimiter = ";";
                        foreach (PartsCount partsCount in list)
                        {
                            // The same line variable first holds the header caption row and is
                            // reset further down before the data row is built.
                            line = "";
                            int anz = partsCount.Count;
                            DialogData_RoadSign data = partsCount.Data;

                            if(!partsCount.Typ.Equals(tnam))
                            {
                                tnam = partsCount.Typ;
                                switch (partsCount.Typ)
                                {
                                    case "VKZ":
                                        foreach (STLDefinition_VKZ stldefinitionvkz in STLDefinition_VKZList)
                                        {
                                            string line1_dlim = "";

                                            if (line.Length > 0)
                                                line1_dlim = delimiter;

                                            if (stldefinitionvkz.Drawing)
                                            {
                                                switch (stldefinitionvkz.InternalName)
                                                {
                                                    // The ImgName column shows its DisplayName followed
                                                    // by the Menge caption, matching the data row where
                                                    // the image name is followed by the count.
                                                    case "ImgName": line += line1_dlim +  stldefinitionvkz.DisplayName + delimiter +
                                                            Attribut_Menge; ;
                                                        break;
                                                    case "ZeichenGroesse":
                                                    case "Oberflaeche":
                                                    case "Bauform":
                                                        line += line1_dlim + stldefinitionvkz.DisplayName;
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                        }

                                        line1 = Attribut_GruppeVerkehrszeichen + ":";
                                        // The title gets line.Length - 15 dashes when that is
                                        // positive: a 40-character caption row runs i from 0 to
                                        // 24, giving 25 dashes; rows of 15 characters or fewer get
                                        // none.
                                        for (int i = 0; i <= line.Length - 16; i++)
                                            line1 += "-";


                                        w.WriteLine("");
                                        w.WriteLine(line1);
                                        w.WriteLine(line);

                                        line1 = "";
                                        // The underline has line.Length + 1 dashes, 41 for a
                                        // 40-character row.
                                        for (int i = 0; i <= line.Length ; i++)
                                            line1 += "-";
                                        w.WriteLine(line1);
                                        break;
                                    case "Befestigung":

                                        foreach (STLDefinition_Befestigung stldefinitionbefestigung in STLDefinition_BefestigungList)
                                        {
                                            string line1_dlim = "";

                                            if (line.Length > 0)
                                                line1_dlim = delimiter;

                                            if (stldefinitionbefestigung.Drawing)
                                            {
                                                switch (stldefinitionbefestigung.InternalName)
                                                {
                                                    // Name carries the Menge caption here, because the
                                                    // Befestigung data row puts the count right after
                                                    // the name.
                                                    case "Name": line += line1_dlim + stldefinitionbefestigung.DisplayName + delimiter +
                                                            Attribut_Menge; ;
                                                        break;
                                                    case "Material": line += line1_dlim + stldefinitionbefestigung.DisplayName;
                                                        break;
                                                    case "Querschnitt": line += line1_dlim + stldefinitionbefestigung.DisplayName;
                                                        break;
                                                    case "Laenge": line += line1_dlim + stldefinitionbefestigung.DisplayName;
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                        }
                                        line1 = Attribut_GruppeBefestigung + ":";
                                        // Same padding rule with line.Length - 11 dashes: a
                                        // 30-character caption row gives 19.
                                        for (int i = 0; i <= line.Length - 12; i++)
                                            line1 += "-";

                                        w.WriteLine("");
                                        w.WriteLine(line1);
                                        w.WriteLine(line);

                                        line1 = "";
                                        for (int i = 0; i <= line.Length; i++)
                                            line1 += "-";
                                        w.WriteLine(line1);
                                        break;
                                    case "Zubehoer":
                                        foreach (STLDefinition_Zubehoer stldefinitionzubehoer in
                                        STLDefinition_ZubehoerList)
                                        {
                                            string line1_dlim = "";

                                            if (line.Length > 0)
                                                line1_dlim = delimiter;

                                            if (stldefinitionzubehoer.Drawing)
                                            {
                                                if (stldefinitionzubehoer.InternalName == "Zubehoer")
                                                    line += line1_dlim + stldefinitionzubehoer.DisplayName + delimiter +
                                                            Attribut_Menge; ;
                                            }
                                        }

                                        line1 = Attribut_GruppeZubehoer + ":";
                                        // Padding here is line.Length - 8 dashes: a 20-character
                                        // caption row gives 12.
                                        for (int i = 0; i <= line.Length - 9; i++)
                                            line1 += "-";

                                        w.WriteLine("");
                                        w.WriteLine(line1);
                                        w.WriteLine(line);

                                        line1 = "";
                                        for (int i = 0; i <= line.Length; i++)
                                            line1 += "-";
                                        w.WriteLine(line1);
                                        break;
                                    default: break;
                                }
                            }

                            // Cleared so the data row does not start after the header text.
                            line = "";

                            switch (partsCount.Typ)
                            {
                                case "VKZ":

                                    foreach (STLDefinition_VKZ stldefinitionvkz in STLDefinition_VKZList)
                                    {
                                        string line1_dlim = "";

                                        if (line.Length > 0)
                                            line1_dlim = delimiter;

                                        if (stldefinitionvkz.Drawing)
                                        {
                                            switch (stldefinitionvkz.InternalName)
                                            {
                                                // Prints the image name followed by its count from
                                                // CreateEinzelListdata, for example A;3.
                                                case "ImgName": line += line1_dlim + data.ImageBlock.ImgName + delimiter +
                                                        anz;
                                                    break;

                                                case "ZeichenGroesse": line += line1_dlim + data.ZeichenGroesse;
                                                    break;
                                                default:
                                                    foreach (Zusatzdateien zusatz in data.ListZusatzdateien)
                                                    {
                                                        if (stldefinitionvkz.InternalName.Equals(zusatz.Name))
                                                            line += line1_dlim + zusatz.Data;
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                    w.WriteLine(line);
                                    break;
                                case "Befestigung":
                                    foreach (STLDefinition_Befestigung stldefinitionbefestigung in STLDefinition_BefestigungList)
                                    {
                                        string line1_dlim = "";

                                        if (line.Length > 0)
                                            line1_dlim = delimiter;

                                        if (stldefinitionbefestigung.Drawing)
                                        {
                                            switch (stldefinitionbefestigung.InternalName)
                                            {
                                                // The count follows the name and already includes
                                                // the double counting for Selection_doppelt, so no
                                                // Pfostenanzahl column is printed in this list.
                                                case "Name": line += line1_dlim + data.BefestigungClass.Name + delimiter +
                                                            anz;
                                                    break;
                                                case "Material": line += line1_dlim + data.BefestigungClass.Material;
                                                    break;
                                                case "Querschnitt": line += line1_dlim + data.BefestigungClass.Querschnitt;
                                                    break;
                                                // Length is rounded to the definition's
                                                // DecimalPlace, which must lie between 0 and 15.
                                                case "Laenge": line += line1_dlim + Math.Round(data.BefestigungClass.Laenge,
                                                        stldefinitionbefestigung.DecimalPlace).ToString();
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                    w.WriteLine(line);
                                    break;
                                case "Zubehoer":
                                    foreach (STLDefinition_Zubehoer stldefinitionzubehoer in
                                       STLDefinition_ZubehoerList)
                                    {
                                            string line1_dlim = "";

                                        if (line.Length > 0)
                                            line1_dlim = delimiter;

                                        if (stldefinitionzubehoer.Drawing)
                                        {
                                            // Zubehoer rows are the name followed by the number of
                                            // identifiers that carry it.
                                            if (stldefinitionzubehoer.InternalName == "Zubehoer")
                                                line += line1_dlim + data.Zubehoer + delimiter +
                                                            anz;
                                        }
                                    }
                                    w.WriteLine(line);
                                    break;
                                default:
                                    break;
                            }
                            
                        }
                    }
                }
                catch
                {
                    MessageBox.Show(Properties.Resources.Speichenin + TXTEinzelStueckliste_Datei + Properties.Resources.nichtmoeglich);
                }
            }
        }

        /// <summary>
        /// HtmlEncode escapes markup characters and the result is wrapped in a paragraph: "A &amp;
        /// B" becomes &lt;p&gt;A &amp;amp; B&lt;/p&gt;, and an empty string gives
        /// &lt;p&gt;&lt;/p&gt;.
        /// </summary>
        public string CreateHTMLString(string line,string tag="")
        {
            StringBuilder htmlline= new StringBuilder();

            htmlline.Append("<p>");
            string dir = HttpUtility.HtmlEncode(line);
            htmlline.Append(dir);
            htmlline.Append("</p>");

            return htmlline.ToString();
        }

        /// <summary>
        /// HTML counterpart of CreateTXTEinzelListe with the same Typ-change headers and columns;
        /// each line becomes an encoded paragraph and no dash lines are written. This method has no
        /// catch of its own, so a write failure reaches the catch in Generate.
        /// </summary>
        public void CreateHTMLEinzelListe(List<PartsCount> list)
        {
            if (HTMLEinzelStueckliste)
            {
                if (File.Exists(HTMLEinzelStueckliste_Datei))
                    File.Delete(HTMLEinzelStueckliste_Datei);

                // tnam starts empty, so the first entry always writes a group header.
                string tnam = "";
                string line1 = "";

                // The file was deleted above, so appending starts on an empty file.
                using (StreamWriter w = new StreamWriter(HTMLEinzelStueckliste_Datei, true))
                {
                    string line = CreateHTMLString(DateTime.Today.ToString("D") + "," +
                        Properties.Resources.Einzelstueckliste);
                    w.WriteLine(line);

                    string delimiter = ";";
                    foreach (PartsCount partsCount in list)
                    {
                        line = "";
                        int anz = partsCount.Count;
                        DialogData_RoadSign data = partsCount.Data;

                        if (!partsCount.Typ.Equals(tnam))
                        {
                            tnam = partsCount.Typ;
                            switch (partsCount.Typ)
                            {
                                case "VKZ":
                                    foreach (STLDefinition_VKZ stldefinitionvkz in STLDefinition_VKZList)
                                    {
                                        string line1_dlim = "";

                                        if (line.Length > 0)
                                            line1_dlim = delimiter;

                                        if (stldefinitionvkz.Drawing)
                                        {
                                            switch (stldefinitionvkz.InternalName)
                                            {
                                                case "ImgName":
                                                    line += line1_dlim + stldefinitionvkz.DisplayName + delimiter +
                                                            Attribut_Menge; ;
                                                    break;
                                                case "ZeichenGroesse":
                                                case "Oberflaeche":
                                                case "Bauform":
                                                    line += line1_dlim + stldefinitionvkz.DisplayName;
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }

                                    line1 = Attribut_GruppeVerkehrszeichen + ":";                                    

                                    w.WriteLine("");
                                    // The group title and the caption row become two separate
                                    // paragraphs.
                                    w.WriteLine(CreateHTMLString(line1,"b"));
                                    w.WriteLine(CreateHTMLString(line));

                                    break;
                                case "Befestigung":

                                    foreach (STLDefinition_Befestigung stldefinitionbefestigung in STLDefinition_BefestigungList)
                                    {
                                        string line1_dlim = "";

                                        if (line.Length > 0)
                                            line1_dlim = delimiter;

                                        if (stldefinitionbefestigung.Drawing)
                                        {
                                            switch (stldefinitionbefestigung.InternalName)
                                            {
                                                case "Name":
                                                    line += line1_dlim + stldefinitionbefestigung.DisplayName + delimiter +
                                                            Attribut_Menge; ;
                                                    break;
                                                case "Material":
                                                    line += line1_dlim + stldefinitionbefestigung.DisplayName;
                                                    break;
                                                case "Querschnitt":
                                                    line += line1_dlim + stldefinitionbefestigung.DisplayName;
                                                    break;
                                                case "Laenge":
                                                    line += line1_dlim + stldefinitionbefestigung.DisplayName;
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                    line1 = Attribut_GruppeBefestigung + ":";                                   

                                    w.WriteLine("");
                                    w.WriteLine(CreateHTMLString(line1,"b"));
                                    w.WriteLine(CreateHTMLString(line));

                                    break;
                                case "Zubehoer":
                                    foreach (STLDefinition_Zubehoer stldefinitionzubehoer in
                                    STLDefinition_ZubehoerList)
                                    {
                                        string line1_dlim = "";

                                        if (line.Length > 0)
                                            line1_dlim = delimiter;

                                        if (stldefinitionzubehoer.Drawing)
                                        {
                                            if (stldefinitionzubehoer.InternalName == "Zubehoer")
                                                line += line1_dlim + stldefinitionzubehoer.DisplayName + delimiter +
                                                            Attribut_Menge; ;
                                        }
                                    }

                                    line1 = Attribut_GruppeZubehoer + ":";                                    

                                    w.WriteLine("");
                                    w.WriteLine(CreateHTMLString(line1,"b"));
                                    w.WriteLine(CreateHTMLString(line));
                                    break;
                                default: break;
                            }
                        }

                        // Cleared so the data row starts empty after the header.
                        line = "";

                        switch (partsCount.Typ)
                        {
                            case "VKZ":

                                foreach (STLDefinition_VKZ stldefinitionvkz in STLDefinition_VKZList)
                                {
                                    string line1_dlim = "";

                                    if (line.Length > 0)
                                        line1_dlim = delimiter;

                                    if (stldefinitionvkz.Drawing)
                                    {
                                        switch (stldefinitionvkz.InternalName)
                                        {
                                            // The count follows the image name, as in the text
                                            // list.
                                            case "ImgName": line += line1_dlim + data.ImageBlock.ImgName + delimiter +
                                                        anz;
                                                break;

                                            case "ZeichenGroesse": line += line1_dlim + data.ZeichenGroesse;
                                                break;
                                            default:
                                                foreach (Zusatzdateien zusatz in data.ListZusatzdateien)
                                                {
                                                    if (stldefinitionvkz.InternalName.Equals(zusatz.Name))
                                                        line += line1_dlim + zusatz.Data;
                                                }
                                                break;
                                        }
                                    }
                                }
                                w.WriteLine(CreateHTMLString(line));
                                break;
                            case "Befestigung":
                                foreach (STLDefinition_Befestigung stldefinitionbefestigung in STLDefinition_BefestigungList)
                                {
                                    string line1_dlim = "";

                                    if (line.Length > 0)
                                        line1_dlim = delimiter;

                                    if (stldefinitionbefestigung.Drawing)
                                    {
                                        switch (stldefinitionbefestigung.InternalName)
                                        {
                                            // Name followed by the summed count, then Material,
                                            // Querschnitt and the rounded Laenge.
                                            case "Name": line += line1_dlim + data.BefestigungClass.Name + delimiter +
                                                        anz;
                                                break;
                                            case "Material": line += line1_dlim + data.BefestigungClass.Material;
                                                break;
                                            case "Querschnitt": line += line1_dlim + data.BefestigungClass.Querschnitt;
                                                break;
                                            case "Laenge": line += line1_dlim + Math.Round(data.BefestigungClass.Laenge,
                                                        stldefinitionbefestigung.DecimalPlace).ToString();
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }

                                w.WriteLine(CreateHTMLString(line));
                                break;
                            case "Zubehoer":
                                foreach (STLDefinition_Zubehoer stldefinitionzubehoer in
                                   STLDefinition_ZubehoerList)
                                {
                                    string line1_dlim = "";

                                    if (line.Length > 0)
                                        line1_dlim = delimiter;

                                    if (stldefinitionzubehoer.Drawing)
                                    {
                                        if (stldefinitionzubehoer.InternalName == "Zubehoer")
                                            line += line1_dlim + data.Zubehoer + delimiter +
                                                        anz;
                                    }
                                }
                                w.WriteLine(CreateHTMLString(line));
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// HTML counterpart of CreateTXTStrukturListe: the same rows per identifier, each written
        /// as an encoded paragraph, an empty paragraph in place of the blank line, and a Zubehoer
        /// row without the leading tab. Any exception inside the try shows a message with the path.
        /// </summary>
        public void CreateHTMLStrukturListe(Dictionary<PartListIdent, string> dictintent)
        {
            if (HTMLStrukturStueckliste)
            {
                if (File.Exists(HTMLStrukturStueckliste_Datei))
                    File.Delete(HTMLStrukturStueckliste_Datei);

                try
                {
                    using (StreamWriter w = new StreamWriter(HTMLStrukturStueckliste_Datei, true))
                    {
                        string line = DateTime.Today.ToString("D") + "," +
                            Properties.Resources.Strukturstueckliste;

                        // The date line is wrapped in a paragraph like every other line.
                        w.WriteLine(CreateHTMLString(line,"h1"));

                        string delimiter = ";";
                        foreach (var line1 in
                            dictintent.OrderBy(user => user.Value))
                        {
                            string name = line1.Value;
                            PartListIdent ident = line1.Key;

                            // Empty paragraph as spacer between identifiers.
                            w.WriteLine(CreateHTMLString(""));                      
                            line = name;

                            w.WriteLine(CreateHTMLString(line,"h2"));

                            if (ident.SignListForIdent != null)
                                if (ident.SignListForIdent.Count > 0)
                                {
                                    line = "";
                                    // The Position row and the Befestigung and Zubehoer rows all
                                    // come from the first record of the identifier.
                                    DialogData_RoadSign data = ident.SignListForIdent[0];

                                    foreach (STLDefinition_Position stldefinitionposition in STLDefinition_PositionList)
                                    {
                                        string line1_dlim = "";

                                        if (line.Length > 0)
                                            line1_dlim = delimiter;

                                        if (stldefinitionposition.Drawing)
                                        {
                                            switch (stldefinitionposition.InternalName)
                                            {
                                                case "Achse":
                                                    line += line1_dlim + data.AlignmentName;
                                                    break;
                                                case "HoeheGelaende":
                                                    line += line1_dlim + Math.Round(data.HoeheGelaende,
                                                            stldefinitionposition.DecimalPlace).ToString();
                                                    break;
                                                case "Befestigungshoehe":
                                                    line += line1_dlim + Math.Round(data.Befestigunghoehe,
                                                            stldefinitionposition.DecimalPlace).ToString();
                                                    break;
                                                case "Rechtswert":
                                                    line += line1_dlim + Math.Round(data.Rechtswert,
                                                            stldefinitionposition.DecimalPlace).ToString();
                                                    break;
                                                case "Hochwert":
                                                    line += line1_dlim + Math.Round(data.Hochwert,
                                                            stldefinitionposition.DecimalPlace).ToString();
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                    w.WriteLine(CreateHTMLString(line));

                                    // One VKZ row per record, in member-number order.
                                    foreach (DialogData_RoadSign data2 in ident.SignListForIdent)
                                    {
                                        line = "";
                                        foreach (STLDefinition_VKZ stldefinitionvkz in STLDefinition_VKZList)
                                        {
                                            string line1_dlim = "";

                                            if (line.Length > 0)
                                                line1_dlim = delimiter;

                                            if (stldefinitionvkz.Drawing)
                                            {
                                                switch (stldefinitionvkz.InternalName)
                                                {
                                                    case "ImgName":
                                                        line += line1_dlim + data2.ImageBlock.ImgName;
                                                        break;

                                                    case "ZeichenGroesse":
                                                        line += line1_dlim + data2.ZeichenGroesse;
                                                        break;
                                                    default:
                                                        foreach (Zusatzdateien zusatz in data2.ListZusatzdateien)
                                                        {
                                                            if (stldefinitionvkz.InternalName.Equals(zusatz.Name))
                                                                line += line1_dlim + zusatz.Data;
                                                        }
                                                        break;
                                                }
                                            }
                                        }
                                        w.WriteLine(CreateHTMLString(line));
                                    }

                                    // Written only for Typ other than 0; Pfostenanzahl is 1, 2 for
                                    // Selection_doppelt or 0 for Selection_keine.
                                    if (data.BefestigungClass.Typ != 0)
                                    {
                                        line = "";

                                        int anzpfosten = 1;

                                        if (data.Pfostenanzahl.Equals(RoadSignFile.Selection_doppelt))
                                            anzpfosten = 2;


                                        if (data.Pfostenanzahl.Equals(RoadSignFile.Selection_keine))
                                            anzpfosten = 0;

                                        foreach (STLDefinition_Befestigung stldefinitionbefestigung in STLDefinition_BefestigungList)
                                        {
                                            string line1_dlim = "";

                                            if (line.Length > 0)
                                                line1_dlim = delimiter;

                                            if (stldefinitionbefestigung.Drawing)
                                            {
                                                switch (stldefinitionbefestigung.InternalName)
                                                {
                                                    case "Name":
                                                        line += line1_dlim + data.BefestigungClass.Name;
                                                        break;
                                                    case "Material":
                                                        line += line1_dlim + data.BefestigungClass.Material;
                                                        break;
                                                    case "Querschnitt":
                                                        line += line1_dlim + data.BefestigungClass.Querschnitt;
                                                        break;
                                                    case "Laenge":
                                                        line += line1_dlim + Math.Round(
                                                                data.BefestigungClass.Laenge,
                                                            stldefinitionbefestigung.DecimalPlace).ToString();
                                                        break;
                                                    case "Pfostenanzahl":
                                                        line += line1_dlim + Convert.ToInt32(anzpfosten);
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                        }
                                        w.WriteLine(CreateHTMLString(line));
                                    }

                                    // Skipped when Zubehoer is null or contains the
                                    // Selection_keinZubehoer text.
                                    if (data.Zubehoer != null)
                                        if (!data.Zubehoer.Contains(RoadSignFile.Selection_keinZubehoer))
                                        {
                                            line = "";
                                            foreach (STLDefinition_Zubehoer stldefinitionzubehoer in STLDefinition_ZubehoerList)
                                            {
                                                string line1_dlim = "";

                                                if (line.Length > 0)
                                                    line1_dlim = delimiter;

                                                if (stldefinitionzubehoer.Drawing)
                                                {
                                                    if (stldefinitionzubehoer.InternalName == "Zubehoer")
                                                        line += line1_dlim + data.Zubehoer;
                                                }
                                            }
                                            w.WriteLine(CreateHTMLString(line));
                                        }
                                }
                        }
                    }
                }
                catch
                {
                    MessageBox.Show(Properties.Resources.Speichenin + HTMLStrukturStueckliste_Datei + Properties.Resources.nichtmoeglich);
                }
            }
        }
    }
}
