/*
 * Builds structure sketches for a Civil 3D pipe network. The constructor finds a per-country
 * resource folder, reads sheet block names and sizes from its Attributenames.txt, imports the
 * needed block definitions, shows the settings dialog and then calls Create. Create picks the head
 * and connection networks from the saved settings, removes earlier sketches and lays out a grid of
 * cells, either inside a sheet format or as a free raster. It then draws each selected structure,
 * sorted by name, into a new block definition. The drawing helpers all append to the shared
 * _blocktablerecord through the shared _acttransaction, so they work only while Create's
 * transaction is open and after CreateNewBlock has run. CloseStructure moves to the next cell and,
 * once a block is finished, inserts a scaled reference of it into model space; Scale_Sketch then
 * sets those scales again in a separate transaction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using AutoCAD.Extensions.UI.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil.Settings;
using TELNERIO.StructureSketch.Properties;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using Profile = AutoCAD.Extensions.UI.Runtime.Profile;

namespace TELNERIO.StructureSketch
{
    public partial class CreateStructureSketch
    {
        /// <summary>
        /// Dialog state built in the constructor after SearchDialogData. Create and the drawing
        /// helpers read the unit factor, the dimension style and the structure selection from it,
        /// so they need the constructor to have reached that point.
        /// </summary>
        private DialogData     m_oDialogData;
        /// <summary>
        /// Sheet block names read from the A0 to A3 and A4h keys of Attributenames.txt. Create
        /// compares Settings.Default.SheetFormat with them to choose the sheet template and its
        /// size.
        /// </summary>
        public string          Attributname_A0;
        public string          Attributname_A1;
        public string          Attributname_A2;
        public string          Attributname_A3;
        public string          Attributname_A4h;
        /// <summary>
        /// Sheet width (_H) and height (_V) for each format, parsed with ConvertToDouble from the
        /// matching keys. Create copies the chosen pair into m_dFormatH and m_dFormatV.
        /// </summary>
        public double          Attribut_A0_H;
        public double          Attribut_A0_V;
        public double          Attribut_A1_H;
        public double          Attribut_A1_V;
        public double          Attribut_A2_H;
        public double          Attribut_A2_V;
        public double          Attribut_A3_H;
        public double          Attribut_A3_V;
        public double          Attribut_A4h_H;
        public double          Attribut_A4h_V;
        /// <summary>
        /// Name of the chosen resource subfolder under StructureDetails. It stays empty until the
        /// constructor finds a folder that holds Attributenames.txt.
        /// </summary>
        public string          CountryName;
        /// <summary>
        /// Name of every subfolder that holds an Attributenames.txt, in the order GetDirectories
        /// returns them.
        /// </summary>
        public List<string>    ListCountryNames;
        /// <summary>
        /// Name of the sheet block that CreateDrawing inserts. Create sets it to string.Empty when
        /// no format name matches, so no template block is found then.
        /// </summary>
        private string         m_sBlockNameTemplate = "A4h";
        /// <summary>
        /// Sheet width and height in sheet units. These defaults apply until Create overwrites them
        /// from the chosen format or, for the free setting, from the raster sizes.
        /// </summary>
        private double         m_dFormatH          = 290;
        private double         m_dFormatV          = 210;
        /// <summary>
        /// True while the current sketch block is open for more structures. CreateNewBlock sets it,
        /// and CloseStructure or Create clear it when the block must be finished and inserted.
        /// </summary>
        private bool           bIsNewBlock;
        /// <summary>
        /// Title block lookup state for one Create run: 0 means not yet checked, 1 means a
        /// reference of TitleBlockName exists, and -1 means none exists. With -1 the message is
        /// shown once and no later sheet gets a title block.
        /// </summary>
        private int            iTitleBlockfound;
        /// <summary>
        /// Base arrow length. It is part of m_dOutLenghtArrow, and CreateArrow moves an inflow
        /// arrow 2.5 times this value further out.
        /// </summary>
        private double         m_dArrowLenght = 0.2;
        /// <summary>
        /// Width and height of one grid cell in sheet units, set in Create. Every step in
        /// CloseStructure and every cell centre in DrawStructure is based on them.
        /// </summary>
        private double         m_oRasterHorizontalStructure;
        private double         m_oRasterVerticalStructure;
        /// <summary>
        /// Frame diameter and angle of the current structure. The try block in Create sets them,
        /// and they are not reset for a structure whose FrameDiameter throws.
        /// </summary>
        private double         m_FrameDiameter;
        private bool           m_bIsFrame;
        private double         m_FrameAngle;
        /// <summary>
        /// Structure sizes already multiplied by _structurescale. The two lengths are set only for
        /// box-shaped structures.
        /// </summary>
        private double         m_InnerDiameter;
        private double         m_OuterDiameter;
        private double         m_InnerLength;
        private double         m_OuterLength;
        /// <summary>
        /// m_dAngleOut is the direction the reference pipe is turned to (1.5π or 0.5π).
        /// m_dAngleRotation is the turn applied to the sketch to get it there.
        /// </summary>
        private double         m_dAngleOut;
        private double         m_dAngleRotation;
        /// <summary>
        /// Radius at which angle dimensions start, computed for each structure in Create.
        /// </summary>
        private double         m_dOutLenghtArrow;
        /// <summary>
        /// Reset to 0 before each structure. CreateAngleDim places its arc at m_dOutLenghtArrow
        /// plus 0.5 × (this count + 1).
        /// </summary>
        private int            m_iCountDraw;
        /// <summary>
        /// Grid size in rows and columns and the index of the current cell. CloseStructure advances
        /// the indices and compares them with the sizes.
        /// </summary>
        private int            m_iCountRow    = 1;
        private int            m_iActCountRow;
        private int            m_iCountColumn = 1;
        private int            m_iActCountColumn;
        /// <summary>
        /// Direction multipliers (+1 or -1) chosen from the start corner in Create. They steer the
        /// step to the next free-format cell and to the next sheet.
        /// </summary>
        private double         _ymove = 1;
        private double         _xmove = 1;
        /// <summary>
        /// Pipe used as the reference direction for the current structure. It is an outflowing pipe
        /// chosen by invert level, or any connected pipe when none flows out.
        /// </summary>
        private Pipe           m_oPipeOutDef;
        /// <summary>
        /// Network that is drawn. Create takes it only from the name in
        /// Settings.Default.NetWorkHead.
        /// </summary>
        private Network        m_oNetWorkHead;
        /// <summary>
        /// Second gravity network. Its pipes that touch a drawn structure are drawn too, and its
        /// structures are cached in m_lNetConnectionStructure.
        /// </summary>
        private Network        m_oNetWorkConnection;
        /// <summary>
        /// All pipe networks of the document, filled by SearchDialogData and exposed through
        /// NetWorks.
        /// </summary>
        private List<Network>  m_lNetWork;
        private List<Structure> m_lNetConnectionStructure;
        /// <summary>
        /// Names of the block definitions created in this Create run. Scale_Sketch rescales only
        /// references of these blocks.
        /// </summary>
        private List<string>   _listreference;
        private List<string>   m_lTitleBlock;
        /// <summary>
        /// _structurescale is StructureScale × 100 and scales structure sizes inside a sketch.
        /// _drawingScale is DrawingScale / 100 and scales sketch references and position steps in
        /// model space; for example, DrawingScale 500 gives 5.
        /// </summary>
        private double         _structurescale;
        private double         _drawingScale;
        public List<Network> NetWorks { get { return m_lNetWork; } }
        /// <summary>
        /// True when the drawing units are anything other than meters. SetSettingsUnit chooses its
        /// default set from it.
        /// </summary>
        public bool         IsImperial;
        /// <summary>
        /// Full path of the block source drawing in the chosen country folder. It is empty when no
        /// folder was found.
        /// </summary>
        private string      sBlock;
        public string       sAttributnames;

        /// <summary>
        /// Runs the whole command: resource lookup, dialog and drawing. An exception in the main
        /// block ends in a message box with its text. A cancelled dialog leaves only the imported
        /// blocks and the saved defaults behind.
        /// </summary>
        public CreateStructureSketch()
        {
            // These are set before the early return, so the centre and position are defined even
            // without an active Civil document.
            m_oCenter    = Point3d.Origin;
            m_rActPos    = Point3d.Origin;
            // Without an active Civil document nothing else happens, and the string fields and
            // ListCountryNames stay null.
            if (CivilApplication.ActiveDocument == null) return;
            // Any drawing unit other than meters counts as imperial.
            if (!CivilApplication.ActiveDocument.Settings.DrawingSettings.UnitZoneSettings.DrawingUnits.Equals(DrawingUnitType.Meters)) IsImperial = true;
            CountryName  = "";
            ListCountryNames = new List<string>();
            sAttributnames = "";
            sBlock = "";
            // The resource root is the StructureDetails folder in the profile data directory, and
            // each subfolder of it is one country set.
            DirectoryInfo di =
                new DirectoryInfo(Profile.Current.DataDir.FullName + Path.DirectorySeparatorChar + "StructureDetails" +
                                  Path.DirectorySeparatorChar);
            if (!di.Exists)
            {
                MessageBox.Show("Unable to find resource files " + di.FullName);
                return;
            }
            try
            {
                // A subfolder counts only if it holds Attributenames.txt. The first such folder is
                // chosen, and a later one replaces it only when its name equals the saved
                // RessourcenDirectory. So the saved choice wins whenever it still exists, and
                // otherwise the first folder is used.
                foreach (DirectoryInfo d in di.GetDirectories("*"))
                {
                    DirectoryInfo diCountry =
                        new DirectoryInfo(d.FullName + Path.DirectorySeparatorChar);
                    if (File.Exists(diCountry.FullName + "Attributenames.txt"))
                    {
                        ListCountryNames.Add(d.Name);
                        if ((CountryName.Length > 0) && ((Settings.Default.RessourcenDirectory.Length > 0) && (Settings.Default.RessourcenDirectory.Equals(d.Name))))
                        {
                            CountryName = d.Name;
                            sBlock      = diCountry.FullName + "Civil.App_BlockDefinition.dwg";
                            sAttributnames = diCountry.FullName + "Attributenames.txt";
                        }
                        if (CountryName.Length <= 0)
                        {
                            CountryName = d.Name;
                            sBlock      = diCountry.FullName + "Civil.App_BlockDefinition.dwg";
                            sAttributnames = diCountry.FullName + "Attributenames.txt";
                        }
                    }
                }

                // sBlock is still empty only when no subfolder held Attributenames.txt.
                if (sBlock.Length < 1)
                {
                    MessageBox.Show("Project cannot be edited, no data available for imperial drawings!");
                    return;
                }

                // The file is read as UTF-8 text with one key,value pair per line.
                if (File.Exists(sAttributnames))
                {
                    using (StreamReader sr = new StreamReader(sAttributnames, System.Text.Encoding.UTF8))
                    {
                        // The first line is read and discarded, so it is never parsed as a pair.
                        string s = sr.ReadLine();
                        while (sr.Peek() >= 0)
                        {
                            s = sr.ReadLine();
                            string sKey;
                            string sValue;
                            try
                            {
                                // Splits the line at its first comma; for example, "A4h_H,290"
                                // gives key "A4h_H" and value "290". A line without a comma makes
                                // IndexOf return -1, so Substring throws and the line is skipped.
                                sKey   = s.Substring(0, s.IndexOf(','));
                                sValue = s.Substring(s.IndexOf(',') + 1);
                            }
                            catch { continue; }

                            try
                            {
                                // One-character keys and empty values are ignored, keys are
                                // matched after trimming, and unknown keys fall through. A value
                                // that ConvertToDouble cannot read throws into the catch, so that
                                // field keeps its earlier value.
                                if ((sKey != null) && (!string.IsNullOrEmpty(sKey)) && (sKey.Length > 1) && (!string.IsNullOrEmpty(sValue)))
                                    switch (sKey.Trim())
                                    {
                                        case "A0":             Attributname_A0  = sValue.Trim(); break;
                                        case "A1":             Attributname_A1  = sValue.Trim(); break;
                                        case "A2":             Attributname_A2  = sValue.Trim(); break;
                                        case "A3":             Attributname_A3  = sValue.Trim(); break;
                                        case "A0_H":           Attribut_A0_H    = ConvertToDouble(sValue.Trim()); break;
                                        case "A0_V":           Attribut_A0_V    = ConvertToDouble(sValue.Trim()); break;
                                        case "A1_H":           Attribut_A1_H    = ConvertToDouble(sValue.Trim()); break;
                                        case "A1_V":           Attribut_A1_V    = ConvertToDouble(sValue.Trim()); break;
                                        case "A2_H":           Attribut_A2_H    = ConvertToDouble(sValue.Trim()); break;
                                        case "A2_V":           Attribut_A2_V    = ConvertToDouble(sValue.Trim()); break;
                                        case "A3_H":           Attribut_A3_H    = ConvertToDouble(sValue.Trim()); break;
                                        case "A3_V":           Attribut_A3_V    = ConvertToDouble(sValue.Trim()); break;
                                        case "A4h_H":          Attribut_A4h_H   = ConvertToDouble(sValue.Trim()); break;
                                        case "A4h_V":          Attribut_A4h_V   = ConvertToDouble(sValue.Trim()); break;
                                        case "A4h":            Attributname_A4h = sValue.Trim(); break;
                                    }
                            }
                            catch { }
                        }
                    }
                }

                // Without the block drawing nothing is imported and no dialog is shown.
                if (!File.Exists(sBlock)) return;
                // _db is the database that every later block table lookup uses.
                _db = HostApplicationServices.WorkingDatabase;
                // Copies the sheet templates, both north arrow names and the arrow block from the
                // country drawing before the dialog opens.
                AutoCADFunctions.ImportBlocks("A4h",         sBlock);
                AutoCADFunctions.ImportBlocks(Attributname_A0, sBlock);
                AutoCADFunctions.ImportBlocks(Attributname_A1, sBlock);
                AutoCADFunctions.ImportBlocks(Attributname_A2, sBlock);
                AutoCADFunctions.ImportBlocks(Attributname_A3, sBlock);
                AutoCADFunctions.ImportBlocks("Nordpfeil",   sBlock);
                AutoCADFunctions.ImportBlocks("Northarrow",  sBlock);
                AutoCADFunctions.ImportBlocks("Arrow",       sBlock);
                // Unit defaults are applied first, then label defaults where they are empty. Both
                // methods save the settings.
                SetSettingsUnit();
                SetSettings(false);
                // Fills the network list and the head and connection choices before DialogData is
                // built from this object.
                SearchDialogData();
                m_oDialogData = new DialogData(this);
                // The dialog edits m_oDialogData, and the code below reads the user's choices back
                // from it.
                bool? ok      = Application.ShowModalWindow(new StructureSketchDialog(m_oDialogData));
                // Anything other than an explicit true, including closing the window, ends the
                // command here.
                if (ok != true) return;
                // Create must start with no open sketch block, so that the first drawn structure
                // calls CreateNewBlock.
                bIsNewBlock = false;
                // When the user picked another country, its paths are rebuilt and its
                // Attributenames.txt is read again with the same rules. Its sheet and arrow blocks
                // are then deleted and imported again.
                if (!CountryName.Equals(m_oDialogData.DefResources))
                {
                    sBlock      = "";
                    CountryName = m_oDialogData.DefResources;
                    DirectoryInfo dic =
                        new DirectoryInfo(Profile.Current.DataDir.FullName + Path.DirectorySeparatorChar + "StructureDetails" +
                                          Path.DirectorySeparatorChar);
                    try
                    {
                        DirectoryInfo diCountry =
                            new DirectoryInfo(dic.FullName + Path.DirectorySeparatorChar + CountryName + Path.DirectorySeparatorChar);
                        sBlock      = diCountry.FullName + "Civil.App_BlockDefinition.dwg";
                        sAttributnames = diCountry.FullName + "Attributenames.txt";
                        if (sBlock.Length < 1)
                        {
                            MessageBox.Show("Country cannot be edited");
                            return;
                        }

                        // A missing block drawing in the chosen folder stops the command with a
                        // message before any block is deleted.
                        if (!File.Exists(sBlock))
                        {
                            MessageBox.Show("Country cannot be edited");
                            return;
                        }

                        // Parsing matches the loop above: the first line is skipped, lines are
                        // split at the first comma, and unreadable values leave the field
                        // unchanged.
                        if (File.Exists(sAttributnames))
                        {
                            using (StreamReader sr = new StreamReader(sAttributnames, System.Text.Encoding.UTF8))
                            {
                                string s = sr.ReadLine();
                                while (sr.Peek() >= 0)
                                {
                                    s = sr.ReadLine();
                                    string sKey;
                                    string sValue;
                                    try
                                    {
                                        sKey   = s.Substring(0, s.IndexOf(','));
                                        sValue = s.Substring(s.IndexOf(',') + 1);
                                    }
                                    catch { continue; }

                                    try
                                    {
                                        if ((sKey != null) && (!string.IsNullOrEmpty(sKey)) && (sKey.Length > 1) && (!string.IsNullOrEmpty(sValue)))
                                            switch (sKey.Trim())
                                            {
                                                case "A0":             Attributname_A0  = sValue.Trim(); break;
                                                case "A0_H":           Attribut_A0_H    = ConvertToDouble(sValue.Trim()); break;
                                                case "A0_V":           Attribut_A0_V    = ConvertToDouble(sValue.Trim()); break;
                                                case "A1":             Attributname_A1  = sValue.Trim(); break;
                                                case "A1_H":           Attribut_A1_H    = ConvertToDouble(sValue.Trim()); break;
                                                case "A1_V":           Attribut_A1_V    = ConvertToDouble(sValue.Trim()); break;
                                                case "A2":             Attributname_A2  = sValue.Trim(); break;
                                                case "A2_H":           Attribut_A2_H    = ConvertToDouble(sValue.Trim()); break;
                                                case "A2_V":           Attribut_A2_V    = ConvertToDouble(sValue.Trim()); break;
                                                case "A3":             Attributname_A3  = sValue.Trim(); break;
                                                case "A3_H":           Attribut_A3_H    = ConvertToDouble(sValue.Trim()); break;
                                                case "A3_V":           Attribut_A3_V    = ConvertToDouble(sValue.Trim()); break;
                                                case "A4h":            Attributname_A4h = sValue.Trim(); break;
                                                case "A4h_H":          Attribut_A4h_H   = ConvertToDouble(sValue.Trim()); break;
                                                case "A4h_V":          Attribut_A4h_V   = ConvertToDouble(sValue.Trim()); break;
                                            }
                                    }
                                    catch { }
                                }
                            }
                        }
                        // Deletion uses the names just read from the new file. Each name is then
                        // imported again from the new country drawing.
                        AutoCADFunctions.Delete_Autocad_Block("A4h");
                        AutoCADFunctions.Delete_Autocad_Block(Attributname_A0);
                        AutoCADFunctions.Delete_Autocad_Block(Attributname_A1);
                        AutoCADFunctions.Delete_Autocad_Block(Attributname_A2);
                        AutoCADFunctions.Delete_Autocad_Block(Attributname_A3);
                        AutoCADFunctions.Delete_Autocad_Block("Nordpfeil");
                        AutoCADFunctions.Delete_Autocad_Block("Northarrow");
                        AutoCADFunctions.Delete_Autocad_Block("Arrow");
                        AutoCADFunctions.ImportBlocks("A4h",         sBlock);
                        AutoCADFunctions.ImportBlocks(Attributname_A0, sBlock);
                        AutoCADFunctions.ImportBlocks(Attributname_A1, sBlock);
                        AutoCADFunctions.ImportBlocks(Attributname_A2, sBlock);
                        AutoCADFunctions.ImportBlocks(Attributname_A3, sBlock);
                        AutoCADFunctions.ImportBlocks("Nordpfeil",   sBlock);
                        AutoCADFunctions.ImportBlocks("Northarrow",  sBlock);
                        AutoCADFunctions.ImportBlocks("Arrow",       sBlock);
                    }
                    catch { }
                }
                // The dialog's choices become the saved settings that Create reads. The free
                // setting stores Resources.FreieEinstellung as SheetFormat, which selects the
                // raster branches in Create and CloseStructure.
                Settings.Default.DimensionStyle = m_oDialogData.SketchDimensionStyle.Description;
                Settings.Default.Layer          = m_oDialogData.SketchLayer.Description;
                if (m_oDialogData.IsFreiesFormat) Settings.Default.SheetFormat = Resources.FreieEinstellung;
                else                             Settings.Default.SheetFormat = m_oDialogData.DefiniertesFormat;
                // Saving the country name makes the constructor's folder loop choose this folder
                // on the next run.
                Settings.Default.RessourcenDirectory = CountryName;
                // The text definitions take their settings from the dialog before drawing starts,
                // so the texts written during Create use the new choices.
                PipeTextDefinition.SetSettings(m_oDialogData);
                StructureTextDefinition.SetSettings(m_oDialogData);
                // Settings are saved before drawing, so they persist even if Create fails.
                Settings.Default.Save();
                Create();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Parses a number written with '.' or ',' as its decimal separator. A string without a
        /// comma is parsed with the invariant culture. A string with a comma gets it replaced by
        /// '.', so "2,5" gives 2.5.
        /// </summary>
        public static double ConvertToDouble(string s)
        {
            char decChar = Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalSeparator[0];
            double number = 0;
            try
            {
                if (s != null) {
                    // For example, "290" parses directly and "12,75" becomes "12.75", giving
                    // 12.75. "1.234,5" becomes "1.234.5", fails, and goes to the catch below.
                    if (!s.Contains(","))
                        number = Double.Parse(s, CultureInfo.InvariantCulture);
                    else
                        number = Double.Parse(s.Replace(",", "."), CultureInfo.InvariantCulture);
                }
            }
            catch
            {
                // If parsing fails, the same string is parsed again with the current culture. A second
                // failure falls through to the '.'-to-',' attempt, and only that attempt's failure
                // becomes the "Wrong string-to-double format" exception.
                try { number = Double.Parse(s, CultureInfo.CurrentCulture); }
                catch
                {
                    try { number = Double.Parse(s.Replace(".", ","), CultureInfo.CurrentCulture); }
                    catch { throw new Exception("Wrong string-to-double format"); }
                }
            }
            // A null string skips all parsing and returns 0.
            return number;
        }

        /// <summary>
        /// Fills m_lNetWork and picks default networks for the dialog. The head is the first
        /// network, replaced by the one named in NetWorkHead. The connection is the first network
        /// with a different name, replaced by one named NetWorkConnection that is not the head. Any
        /// exception is swallowed, leaving the lists as far as they got, and the read-only
        /// transaction is committed either way.
        /// </summary>
        private void SearchDialogData()
        {
            m_oNetWorkHead      = null;
            m_oNetWorkConnection  = null;
            m_lNetWork           = new List<Network>();
            m_lNetConnectionStructure = new List<Structure>();
            m_lTitleBlock = new List<string>();
            using (Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    foreach (ObjectId id in CivilApplication.ActiveDocument.GetPipeNetworkIds())
                    {
                        Network acNet = tr.GetObject(id, OpenMode.ForRead) as Network;
                        m_lNetWork.Add(acNet);
                        if (m_oNetWorkHead == null) m_oNetWorkHead = acNet;
                        // When several networks share the saved name, the last one in
                        // GetPipeNetworkIds order is kept.
                        if (Settings.Default.NetWorkHead.Equals(acNet.Name)) m_oNetWorkHead = acNet;
                    }

                    if (m_oNetWorkHead != null)
                    {
                        foreach (ObjectId id in CivilApplication.ActiveDocument.GetPipeNetworkIds())
                        {
                            Network acNet = tr.GetObject(id, OpenMode.ForRead) as Network;
                            if ((m_oNetWorkConnection == null) && (!m_oNetWorkHead.Name.Equals(acNet.Name))) m_oNetWorkConnection  = acNet;
                            if ((!m_oNetWorkHead.Name.Equals(acNet.Name)) && (Settings.Default.NetWorkConnection.Equals(acNet.Name))) m_oNetWorkConnection  = acNet;
                        }
                    }

                    // Caches the connection network's structures so the drawing loop can look up
                    // its pipes without reading them again.
                    if ((m_oNetWorkConnection != null) && (m_oNetWorkConnection.GetStructureIds() != null))
                        foreach (ObjectId id in m_oNetWorkConnection.GetStructureIds()) {
                            Structure s = tr.GetObject(id, OpenMode.ForRead) as Structure;
                            m_lNetConnectionStructure.Add(s);
                        }
                }
                catch { }
                tr.Commit();
            }
        }

        /// <summary>
        /// Chooses networks only by their saved names, with no fallback, and refreshes
        /// m_lNetConnectionStructure. It expects that list to exist from SearchDialogData. It
        /// returns false when no network matches NetWorkHead, which makes Create stop; with
        /// duplicate names the first match wins.
        /// </summary>
        private bool SetNetWork()
        {
            m_oNetWorkHead      = null;
            m_oNetWorkConnection  = null;
            if (CivilApplication.ActiveDocument != null)
            {
                using (Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId id in CivilApplication.ActiveDocument.GetPipeNetworkIds())
                    {
                        Network acNet = tr.GetObject(id, OpenMode.ForRead) as Network;
                        if ((m_oNetWorkHead == null) &&
                            (Settings.Default.NetWorkHead.Equals(acNet.Name))) m_oNetWorkHead = acNet;
                        if ((m_oNetWorkConnection == null) &&
                            (Settings.Default.NetWorkConnection.Equals(acNet.Name))) m_oNetWorkConnection = acNet;
                    }

                    m_lNetConnectionStructure.Clear();
                    if ((m_oNetWorkConnection != null) && (m_oNetWorkConnection.GetStructureIds() != null))
                        foreach (ObjectId id in m_oNetWorkConnection.GetStructureIds()) {
                            Structure s = tr.GetObject(id, OpenMode.ForRead) as Structure;
                            m_lNetConnectionStructure.Add(s);
                        }
                    tr.Commit();
                }
            }
            return m_oNetWorkHead != null;
        }

        /// <summary>
        /// Draws the sketches for the head network. It first loads line types, scales and the
        /// format. Then, inside one locked document and one transaction, the insertion point is
        /// picked, old sketches are removed, the grid is laid out and each structure is drawn and
        /// closed. Scale_Sketch runs after that transaction commits.
        /// </summary>
        public void Create()
        {
            // Nothing is drawn when the saved head network name matches no network.
            if (!SetNetWork()) return;
            // The title block lookup is redone once per Create run.
            iTitleBlockfound = 0;
            AutoCADFunctions.LoadLinetype(Settings.Default.BoundLineType,  Settings.Default.AcadLineTable);
            AutoCADFunctions.LoadLinetype(Settings.Default.CenterLineType, Settings.Default.AcadLineTable);
            _listreference = new List<string>();
            // For example, StructureScale 0.1 gives 10, so an outer diameter of 1.0 is drawn 10
            // units wide.
            _structurescale = Settings.Default.StructureScale * 100;
            _drawingScale   = Settings.Default.DrawingScale   / 100;
            m_lOuterEntityList  = new List<Entity>();
            // SheetFormat is compared with A4h first and then with A3 down to A0. A value that
            // matches none, the free setting included, uses the raster sizes as the sheet size and
            // an empty template name.
            if (Settings.Default.SheetFormat.Equals(Attributname_A4h))
            {
                m_sBlockNameTemplate = "A4h";
                m_dFormatH           = Attribut_A4h_H;
                m_dFormatV           = Attribut_A4h_V;
            }
            else if (Settings.Default.SheetFormat.Equals(Attributname_A3))
            {
                m_sBlockNameTemplate = Attributname_A3;
                m_dFormatH           = Attribut_A3_H;
                m_dFormatV           = Attribut_A3_V;
            }
            else if (Settings.Default.SheetFormat.Equals(Attributname_A2))
            {
                m_sBlockNameTemplate = Attributname_A2;
                m_dFormatH           = Attribut_A2_H;
                m_dFormatV           = Attribut_A2_V;
            }
            else if (Settings.Default.SheetFormat.Equals(Attributname_A1))
            {
                m_sBlockNameTemplate = Attributname_A1;
                m_dFormatH           = Attribut_A1_H;
                m_dFormatV           = Attribut_A1_V;
            }
            else if (Settings.Default.SheetFormat.Equals(Attributname_A0))
            {
                m_sBlockNameTemplate = Attributname_A0;
                m_dFormatH           = Attribut_A0_H;
                m_dFormatV           = Attribut_A0_V;
            }
            else
            {
                m_sBlockNameTemplate = string.Empty;
                m_dFormatH           = Settings.Default.RasterHorizontal;
                m_dFormatV           = Settings.Default.RasterVertical;
            }

            // Imports the arrow and north arrow blocks named in the settings from the current
            // country drawing, so CreateArrow and DrawStructure can find them.
            AutoCADFunctions.ImportBlocks(Settings.Default.ArrowName, sBlock);
            AutoCADFunctions.ImportBlocks(Settings.Default.NorthArrow, sBlock);
            // The document lock and this transaction stay open for all drawing. _acttransaction is
            // the field that every helper appends through.
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            using (Transaction acTrans = _acttransaction =
                       Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                // If the user cancels the point pick, the empty transaction is committed and
                // nothing is drawn or deleted.
                if (!Civil3DFunctions.GetPickPointObject(Resources.Position1, ref m_oPosition)) { acTrans.Commit(); return; }
                // Old sketches are removed only after a point was picked.
                Delete_Sketch();
                _ymove = 1;
                _xmove = 1;
                // The picked point is moved to the top-left of the first sheet: up one sheet
                // height for bottom corners and left one sheet width for right corners. _xmove and
                // _ymove are set so that later cells and sheets grow away from the picked corner.
                // For example, UntenLinks with height 210, unit factor 1 and drawing scale 5 moves
                // the point up by 1050.
                switch (Settings.Default.StartCorner) {
                    case StartCorner.ObenLinks:
                        _ymove = -1;
                        break;
                    case StartCorner.UntenLinks:
                        m_oPosition = new Point3d(m_oPosition.X, m_oPosition.Y + (m_dFormatV / m_oDialogData.m_Unitfactor) * _drawingScale, m_oPosition.Z);
                        break;
                    case StartCorner.UntenRechts:
                        _xmove = -1;
                        m_oPosition = new Point3d(m_oPosition.X - (m_dFormatH / m_oDialogData.m_Unitfactor) * _drawingScale, m_oPosition.Y + (m_dFormatV / m_oDialogData.m_Unitfactor) * _drawingScale, m_oPosition.Z);
                        break;
                    case StartCorner.ObenRechts:
                        _ymove = -1;
                        _xmove = -1;
                        m_oPosition = new Point3d(m_oPosition.X - (m_dFormatH / m_oDialogData.m_Unitfactor) * _drawingScale, m_oPosition.Y, m_oPosition.Z);
                        break;
                }
                // m_oPositionStart marks the first cell of the current row or column in model
                // space. m_oPositionDWG is where the next sketch reference is inserted.
                m_oPositionStart     = new Point3d(m_oPosition.X,  m_oPosition.Y, m_oPosition.Z);
                m_oPositionDWG       = new Point3d(m_oPosition.X,  m_oPosition.Y, m_oPosition.Z);
                double             startX = 0;
                double             startY = 0;
                m_oRasterHorizontalStructure = 0;
                m_oRasterVerticalStructure   = 0;
                // In a sheet format, the usable area is the sheet minus its bounds and, depending
                // on FlaecheohneZeichnen, minus the title block. AreaLeft or AreaAll removes
                // TitleBlockVertical from the height, and AreaTop or AreaAll removes
                // TitleBlockHorizontal from the width.
                if (!Settings.Default.SheetFormat.Equals(Resources.FreieEinstellung))
                {
                    double      dBugdetT = 0;
                    double      dBugdetK = 0;
                    if ((Settings.Default.FlaecheohneZeichnen == AreaWithout.AreaLeft) ||
                        (Settings.Default.FlaecheohneZeichnen == AreaWithout.AreaAll))
                        dBugdetT = Settings.Default.TitleBlockVertical;
                    if ((Settings.Default.FlaecheohneZeichnen == AreaWithout.AreaTop) ||
                        (Settings.Default.FlaecheohneZeichnen == AreaWithout.AreaAll))
                        dBugdetK = Settings.Default.TitleBlockHorizontal;
                    // With the title block at the bottom left and the width reduced, cells start
                    // after the title block width, but only in the multi-cell branch below.
                    double      dBugdetLeftB = 0;
                    if ((Settings.Default.FlaecheohneZeichnen == AreaWithout.AreaTop) ||
                        (Settings.Default.FlaecheohneZeichnen == AreaWithout.AreaAll))
                        if (Settings.Default.TitleBlockPosition == TitleBlockPosition.LinksUnten)
                            dBugdetLeftB = Settings.Default.TitleBlockHorizontal;

                    m_iCountRow    = Settings.Default.RowsPerSheet;
                    m_iCountColumn = Settings.Default.ColumnsPerSheet;
                    // A single cell takes the whole usable area, so the centring term is zero and
                    // the cell starts at the left and top bounds.
                    if ((m_iCountRow == 1) && (m_iCountColumn == 1))
                    {
                        m_oRasterHorizontalStructure = m_dFormatH - Settings.Default.SheetBoundRight - Settings.Default.SheetBoundLeft - dBugdetK;
                        m_oRasterVerticalStructure   = m_dFormatV - Settings.Default.SheetBoundBottom - Settings.Default.SheetBoundTop - dBugdetT;
                        startX                       = Settings.Default.SheetBoundLeft   + (m_dFormatH - Settings.Default.SheetBoundLeft - Settings.Default.SheetBoundRight - dBugdetK - m_oRasterHorizontalStructure) / 2;
                        startY                       = -Settings.Default.SheetBoundTop   -  (m_dFormatV - Settings.Default.SheetBoundTop - Settings.Default.SheetBoundBottom - dBugdetT - m_oRasterVerticalStructure) / 2;
                    }
                    else
                    {
                        // Several cells split the usable area evenly. For example, a 290 × 210
                        // sheet with bounds 20/5/5/5, no title block area and 2 × 2 cells gives a
                        // cell height of (210−5−5)/2 = 100, a width of (290−20−5)/2 = 132.5 and a
                        // start of (20, −5).
                        m_oRasterVerticalStructure = (m_dFormatV  - Settings.Default.SheetBoundBottom - Settings.Default.SheetBoundTop    - dBugdetT) / m_iCountRow;
                        m_oRasterHorizontalStructure = (m_dFormatH - Settings.Default.SheetBoundLeft - Settings.Default.SheetBoundRight - dBugdetK) / m_iCountColumn;
                        startX                       = Settings.Default.SheetBoundLeft + dBugdetLeftB                     + (m_dFormatH - Settings.Default.SheetBoundLeft - Settings.Default.SheetBoundRight - dBugdetK - (m_iCountColumn * m_oRasterHorizontalStructure)) / 2;
                        startY                       = -Settings.Default.SheetBoundTop - (m_dFormatV  - Settings.Default.SheetBoundTop - Settings.Default.SheetBoundBottom - dBugdetT - (m_iCountRow * m_oRasterVerticalStructure)) / 2;
                    }
                }
                else
                {
                    // In free format, the number of lines needed is the structure count divided by
                    // LinesCount, rounded up. For example, 7 structures with LinesCount 3 give 7/3
                    // = 2; the check finds 7/3.0 ≠ 2 and raises it to 3. All head-network
                    // structures are counted, selected or not.
                    int iAnzkol         = m_oNetWorkHead.GetStructureIds().Count / Math.Max(1, Settings.Default.LinesCount);
                    if (!((1.0 * m_oNetWorkHead.GetStructureIds().Count) / ((1.0 * Math.Max(1.0, Settings.Default.LinesCount))) == iAnzkol)) iAnzkol++;
                    // NachZeilen uses the computed count as rows and LinesCount as columns; any
                    // other setting swaps the two.
                    if (Settings.Default.SketchPositions == SketchPosition.NachZeilen)
                    {
                        m_iCountRow    = iAnzkol;
                        m_iCountColumn = Settings.Default.LinesCount;
                    }
                    else
                    {
                        m_iCountRow    = Settings.Default.LinesCount;
                        m_iCountColumn = iAnzkol;
                    }

                    m_oRasterHorizontalStructure = Settings.Default.RasterHorizontal;
                    m_oRasterVerticalStructure   = Settings.Default.RasterVertical;
                    // For bottom or right start corners, the first cell origin in block space
                    // moves by one cell. The picked point in model space was already moved above.
                    switch (Settings.Default.StartCorner) {
                        case StartCorner.UntenLinks:
                            startY += (m_oRasterVerticalStructure / m_oDialogData.m_Unitfactor) * _drawingScale;
                            break;
                        case StartCorner.UntenRechts:
                            startX -= (m_oRasterHorizontalStructure / m_oDialogData.m_Unitfactor) * _drawingScale;
                            startY += (m_oRasterVerticalStructure / m_oDialogData.m_Unitfactor) * _drawingScale;
                            break;
                        case StartCorner.ObenRechts:
                            startX -= (m_oRasterHorizontalStructure / m_oDialogData.m_Unitfactor) * _drawingScale;
                            break;
                    }
                }
                // m_oStartPosStructure is the top-left of the first cell in the sketch block's own
                // coordinates, and m_rActPos steps on from it.
                m_oStartPosStructure = new Point3d(startX, startY, 0);
                m_iActCountRow    = 0;
                m_iActCountColumn = 0;
                Mouse.OverrideCursor = Cursors.Wait;
                // The pipe count is read once, and each pipe lookup below walks all head-network
                // pipes by index.
                int iPipeCount    = m_oNetWorkHead.GetPipeIds().Count;
                if (0 < m_oNetWorkHead.GetStructureIds().Count)
                {
                    List<Autodesk.Civil.DatabaseServices.Structure> lStructure = new List<Autodesk.Civil.DatabaseServices.Structure>();
                    for (int i = 0; i < m_oNetWorkHead.GetStructureIds().Count; i++)
                    {
                        ObjectId id    = m_oNetWorkHead.GetStructureIds()[i];
                        Structure s    = acTrans.GetObject(id, OpenMode.ForRead) as Structure;
                        // Only structures that have a dialog entry with the same name and Drawing
                        // set are drawn. A structure missing from StructureList is skipped.
                        bool browsable = false;
                        foreach (StructureData sd in m_oDialogData.StructureList)
                            if (sd.StructureDataName.Equals(s.Name))
                            {
                                if (!sd.Drawing) break;
                                browsable = true;
                                break;
                            }

                        if (!browsable) continue;
                        // Insertion sort by name with string.CompareTo. A structure goes before
                        // the first entry that sorts after it, so equal names keep network order.
                        // For example, inserting C into [B, D] finds j = 1 because C < D, giving
                        // [B, C, D].
                        int iNameCompared = 0;
                        if (lStructure.Count > 0)
                        {
                            iNameCompared = lStructure.Count;
                            for (int j = 0; j < lStructure.Count; j++)
                                if (s.Name.CompareTo(lStructure[j].Name) < 0)
                                {
                                    iNameCompared = j;
                                    break;
                                }
                        }
                        lStructure.Insert(iNameCompared, s);
                    }

                    if (lStructure.Count > 0)
                        for (int i = 0; i < lStructure.Count; i++)
                        {
                            Structure oStructure = lStructure[i];
                            m_StructurePosition  = oStructure.Position;
                            m_oPipeOutDef        = null;
                            string[] sConnectedPipe = oStructure.GetConnectedPipeNames();
                            // Clearing the outline list means pipe lines are clipped only against
                            // this structure's outline.
                            m_lOuterEntityList.Clear();
                            m_InnerDiameter      = oStructure.InnerDiameterOrWidth * _structurescale;
                            m_OuterDiameter      = oStructure.DiameterOrWidth * _structurescale;
                            m_bIsFrame           = false;
                            // If FrameDiameter throws, m_bIsFrame stays false, and m_FrameDiameter
                            // and m_FrameAngle keep their earlier values.
                            try
                            {
                                m_FrameDiameter = oStructure.FrameDiameter * _structurescale;
                                m_FrameAngle    = oStructure.Rotation;
                                m_bIsFrame      = true;
                            }
                            catch { }

                            // For example, outer diameter 1.0 and StructureScale 0.1 give
                            // _structurescale 10 and outer 10, so the result is 10/2 + 0.5 + 10/2
                            // × 0.2 = 6.5.
                            m_dOutLenghtArrow = (m_OuterDiameter / 2) + 0.5 + (_structurescale / 2 * m_dArrowLenght);
                            if (oStructure.BoundingShape.Equals(BoundingShapeType.Box))
                            {
                                m_InnerLength = oStructure.InnerLength * _structurescale;
                                m_OuterLength = oStructure.Length * _structurescale;
                            }

                            Pipe pipDef = null;
                            bool isInDef = false;
                            double dAngle;
                            List<Pipe> listPipe;
                            // pipDef ends as the last connected pipe found, in any direction. The
                            // first outflowing pipe becomes m_oPipeOutDef. A later outflowing pipe
                            // replaces it when its bottom is higher (HöchsterAuslauf) or lower
                            // (TiefsterAuslauf).
                            for (int k = 0; k < sConnectedPipe.Length; k++)
                            {
                                string sPipeName = sConnectedPipe[k];
                                for (int n = 0; n < iPipeCount; n++)
                                {
                                    Pipe pipe = acTrans.GetObject(m_oNetWorkHead.GetPipeIds()[n], OpenMode.ForRead) as Pipe;
                                    if (!pipe.Name.Equals(sPipeName)) continue;
                                    pipDef = pipe;
                                    if (!oStructure.IsConnectedPipeFlowingOut(k)) continue;
                                    if (m_oPipeOutDef != null)
                                    {
                                        // The bottom compared is the Z of the pipe end nearer the
                                        // structure in plan.
                                        double dPipeBottom = pipe.StartPoint.Z;
                                        if (MathFunctions.Distance2D(m_StructurePosition, pipe.StartPoint) > MathFunctions.Distance2D(m_StructurePosition, pipe.EndPoint))
                                            dPipeBottom = pipe.EndPoint.Z;
                                        double dOutPipeBottom = m_oPipeOutDef.StartPoint.Z;
                                        if (MathFunctions.Distance2D(m_StructurePosition, m_oPipeOutDef.StartPoint) > MathFunctions.Distance2D(m_StructurePosition, m_oPipeOutDef.EndPoint))
                                            dOutPipeBottom = m_oPipeOutDef.EndPoint.Z;
                                        if (((dOutPipeBottom < dPipeBottom) && (Settings.Default.ReferenceAngle == ReferenceAngle.HöchsterAuslauf)) || ((dOutPipeBottom > dPipeBottom) && (Settings.Default.ReferenceAngle == ReferenceAngle.TiefsterAuslauf)))
                                            m_oPipeOutDef = pipe;
                                    }
                                    else m_oPipeOutDef = pipe;
                                }
                            }

                            // With no outflowing pipe, the last matched pipe serves as the
                            // reference and is treated as inflow. With no connected pipes at all,
                            // m_oPipeOutDef stays null and both angles keep their earlier values.
                            isInDef = false;
                            if (m_oPipeOutDef == null)
                            {
                                m_oPipeOutDef = pipDef;
                                isInDef       = true;
                            }

                            if (m_oPipeOutDef != null)
                            {
                                // The reference angle points from the structure to the pipe's far
                                // end. If the structure lies within 0.01 of the start point, it
                                // points to the end point, and otherwise to the start point.
                                if (MathFunctions.Distance2D(m_StructurePosition, m_oPipeOutDef.StartPoint) < 0.01) m_dAngleOut = MathFunctions.GetAngle(m_StructurePosition, m_oPipeOutDef.EndPoint);
                                else                                                                               m_dAngleOut = MathFunctions.GetAngle(m_StructurePosition, m_oPipeOutDef.StartPoint);
                                // The sketch is turned so that an outflow reference points to 1.5π
                                // (straight down) and an inflow reference to 0.5π (straight up).
                                // For example, an outflow pipe at 0 rad gives a rotation of 1.5π.
                                if (!isInDef)
                                {
                                    m_dAngleRotation = (Math.PI * 1.5) - m_dAngleOut;
                                    m_dAngleOut      = Math.PI * 1.5;
                                }
                                else
                                {
                                    m_dAngleRotation = (Math.PI * 0.5) - m_dAngleOut;
                                    m_dAngleOut      = Math.PI * 0.5;
                                }
                            }
                            // The frame turns with the rest of the sketch.
                            m_FrameAngle = MathFunctions.NormAngle(m_FrameAngle + m_dAngleRotation);
                            // A new sketch block is started when none is open. It gets its sheet
                            // from CreateNewBlock, the block position restarts at the first cell,
                            // and a hidden NetName attribute tags the block with the head network.
                            if (!bIsNewBlock)
                            {
                                CreateNewBlock();
                                m_rActPos = m_oStartPosStructure;
                                string netValue          = m_oNetWorkHead.Name;
                                SetNetAttributs("NetName", netValue);
                            }
                            // dAngle receives a value from DrawStructure and is passed to every
                            // pipe drawing call for this structure.
                            dAngle            = 0;
                            m_iCountDraw      = 0;
                            // A structure with an unsupported shape makes DrawStructure return
                            // false. It is then skipped without CloseStructure, so its grid cell
                            // is used by the next structure. After the last structure the open
                            // sheet is still closed.
                            if (DrawStructure(oStructure, m_rActPos, ref dAngle))
                            {
                                // The structure name is stored as a hidden attribute.
                                // Delete_Sketch later reads it together with NetName to find
                                // sketches to replace.
                                SetNetAttributs("Structure_Name", oStructure.Name);
                                // Each connected head-network pipe is drawn with its flow
                                // direction as seen from this structure.
                                for (int k = 0; k < sConnectedPipe.Length; k++)
                                {
                                    string sPipeName = sConnectedPipe[k];
                                    for (int n = 0; n < iPipeCount; n++)
                                    {
                                        Pipe pipe = acTrans.GetObject(m_oNetWorkHead.GetPipeIds()[n], OpenMode.ForRead) as Pipe;
                                        if (pipe.Name.Equals(sPipeName)) DrawPipe(pipe, oStructure.IsConnectedPipeFlowingOut(k), oStructure, dAngle);
                                    }
                                }

                                // listPipe keeps a connection pipe from being drawn twice when
                                // several connection structures list it. For each listed name, the
                                // first pipe with that name not yet drawn is checked. The search
                                // for that name then stops, whether or not either end lies within
                                // 0.01 of this structure.
                                listPipe = new List<Pipe>();
                                if (m_oNetWorkConnection != null && m_oNetWorkConnection.GetStructureIds().Count > 0)
                                    foreach (Autodesk.Civil.DatabaseServices.Structure s in m_lNetConnectionStructure)
                                        for (int k = 0; k < s.GetConnectedPipeNames().Length; k++)
                                        {
                                            string sPipeName = s.GetConnectedPipeNames()[k];
                                            for (int n = 0; n < m_oNetWorkConnection.GetPipeIds().Count; n++)
                                            {
                                                Pipe pipe = acTrans.GetObject(m_oNetWorkConnection.GetPipeIds()[n], OpenMode.ForRead) as Pipe;
                                                if (pipe.Name.Equals(sPipeName) && (!listPipe.Contains(pipe)))
                                                {
                                                    bool isOut = false;
                                                    if (MathFunctions.Distance2D(m_StructurePosition, pipe.StartPoint) < 0.01)
                                                    {
                                                        // k indexes the connection structure's pipe list, so
                                                        // the direction is read at s and turned round when s
                                                        // lies at the pipe's other end. If that call throws,
                                                        // the catch below keeps isOut false.
                                                        try { isOut = s.IsConnectedPipeFlowingOut(k) == (MathFunctions.Distance2D(m_StructurePosition, s.Position) < 0.01); }
                                                        catch { }

                                                        DrawPipe(pipe, isOut, oStructure, dAngle, s);
                                                        listPipe.Add(pipe);
                                                        break;
                                                    }
                                                    if (MathFunctions.Distance2D(m_StructurePosition, pipe.EndPoint) < 0.01)
                                                    {
                                                        try { isOut = s.IsConnectedPipeFlowingOut(k) == (MathFunctions.Distance2D(m_StructurePosition, s.Position) < 0.01); }
                                                        catch { }

                                                        DrawPipe(pipe, isOut, oStructure, dAngle, s);
                                                        listPipe.Add(pipe);
                                                        break;
                                                    }
                                                    break;
                                                }
                                            }
                                        }

                                // Pressure pipes come from the network named
                                // DruckleitungConnection. Each pipe whose start or end connection
                                // lies within 0.01 of the structure in plan is drawn as outgoing,
                                // so a pipe with both ends there is drawn twice.
                                foreach (ObjectId id in CivilDocumentPressurePipesExtension.GetPressurePipeNetworkIds(CivilApplication.ActiveDocument))
                                {
                                    PressurePipeNetwork acNet = acTrans.GetObject(id, OpenMode.ForRead) as PressurePipeNetwork;
                                    if (Settings.Default.DruckleitungConnection.Equals(acNet.Name))
                                        foreach (ObjectId pipeId in acNet.GetPipeIds())
                                        {
                                            PressurePipe pipe          = acTrans.GetObject(pipeId, OpenMode.ForRead) as PressurePipe;
                                            PressurePartConnection oStartCon = pipe.StartConnection;
                                            if (oStartCon != null)
                                            {
                                                Point3d position = oStartCon.Position;
                                                if (MathFunctions.Distance2D(oStructure.Position, position) < 0.01)
                                                {
                                                    bool isOut = true;
                                                    DrawPressurePipe(pipe, isOut, oStructure, dAngle, oStructure);
                                                }
                                            }
                                            PressurePartConnection oEndCon = pipe.EndConnection;
                                            if (oEndCon != null)
                                            {
                                                Point3d position = oEndCon.Position;
                                                if (MathFunctions.Distance2D(oStructure.Position, position) < 0.01)
                                                {
                                                    bool isOut = true;
                                                    DrawPressurePipe(pipe, isOut, oStructure, dAngle, oStructure);
                                                }
                                            }
                                        }
                                }
                                // On the last structure, the open block is marked finished before
                                // CloseStructure, so CloseStructure inserts it even when the sheet
                                // still has free cells.
                                if (i == lStructure.Count - 1) bIsNewBlock = false;
                                CloseStructure();
                            }
                            else if (i == lStructure.Count - 1)
                            {
                                bIsNewBlock = false;
                                CloseStructure();
                            }
                        }
                }
                // The cursor is reset before the commit.
                Mouse.OverrideCursor = Cursors.Arrow;
                acTrans.Commit();
            }
            // Runs after the commit, in its own transaction.
            Scale_Sketch();
        }

        /// <summary>
        /// Adds an invisible attribute definition with tag sName and value sValue to the current
        /// sketch block. CloseStructure turns each non-constant definition into an attribute
        /// reference on the inserted block, which is how Delete_Sketch finds sketches by tag. The
        /// text style falls back to Resources.Standard when the saved style is empty or not in the
        /// drawing, and that fallback is written into the settings.
        /// </summary>
        private void SetNetAttributs(string sName, string sValue)
        {
            AttributeDefinition acAtt = new AttributeDefinition(Point3d.Origin, sValue, sName, sValue,
                                                                HostApplicationServices.WorkingDatabase.Textstyle);
            acAtt.SetDatabaseDefaults();
            try
            {
                if ((Settings.Default.TextStyle.Length <= 0) || (!AutoCADFunctions.GetTextStyle().Contains(Settings.Default.TextStyle))) Settings.Default.TextStyle = Resources.Standard;
                ObjectId txtId            = AutoCADFunctions.GetTextStyleId(Settings.Default.TextStyle);
                acAtt.TextStyleId = txtId;
            }
            catch { }
            acAtt.Visible    = false;
            acAtt.Position   = new Point3d(0, 0, 0);
            acAtt.TextString = sValue;
            acAtt.Height     = 0.0001;
            _blocktablerecord.AppendEntity(acAtt);
            _acttransaction.AddNewlyCreatedDBObject(acAtt, true);
        }

        /// <summary>
        /// Draws a pipe as two parallel lines dV to each side of the line from oLineStart to
        /// oLineEnd, offset perpendicular to dAngle. Each start point is moved onto the structure
        /// outline by IntersectWithStructure. For example, dAngle 0 and dV 0.5 give offsets of (0,
        /// 0.5) and (0, −0.5).
        /// </summary>
        private void PipeLines(Structure oStructure, DisplayStyle oStyle, double dV, Point3d oLineStart, Point3d oLineEnd, double dAngle)
        {
            Point3d Line1EndPoint = new Point3d(oLineEnd.X + (Math.Cos(dAngle + Math.PI / 2) * dV), oLineEnd.Y + (Math.Sin(dAngle + Math.PI / 2) * dV), 0);
            Point3d Line1StartPoint = new Point3d(oLineStart.X + (Math.Cos(dAngle + Math.PI / 2) * dV), oLineStart.Y + (Math.Sin(dAngle + Math.PI / 2) * dV), 0);
            Line1StartPoint = IntersectWithStructure(Line1StartPoint, Line1EndPoint, m_lOuterEntityList);
            Line line1       = new Line(Line1StartPoint, Line1EndPoint);
            line1.SetDatabaseDefaults();
            line1.Layer      = oStyle.Layer;
            line1.Color      = oStyle.Color;
            line1.Linetype   = oStyle.Linetype;
            line1.LineWeight = oStyle.Lineweight;
            _blocktablerecord.AppendEntity(line1);
            _acttransaction.AddNewlyCreatedDBObject(line1, true);

            Point3d Line2EndPoint = new Point3d(oLineEnd.X - (Math.Cos(dAngle + Math.PI / 2) * dV), oLineEnd.Y - (Math.Sin(dAngle + Math.PI / 2) * dV), 0);
            Point3d Line2StartPoint = new Point3d(oLineStart.X - (Math.Cos(dAngle + Math.PI / 2) * dV), oLineStart.Y - (Math.Sin(dAngle + Math.PI / 2) * dV), 0);
            Line2StartPoint = IntersectWithStructure(Line2StartPoint, Line2EndPoint, m_lOuterEntityList);
            Line line2       = new Line(Line2StartPoint, Line2EndPoint);
            line2.SetDatabaseDefaults();
            line2.Layer      = oStyle.Layer;
            line2.Color      = oStyle.Color;
            line2.Linetype   = oStyle.Linetype;
            line2.LineWeight = oStyle.Lineweight;
            _blocktablerecord.AppendEntity(line2);
            _acttransaction.AddNewlyCreatedDBObject(line2, true);
        }

        /// <summary>
        /// Copies all four visual properties of a display style; MakeLine uses it when a style is
        /// given.
        /// </summary>
        private void CopyStyleToLayer(Entity acLine, DisplayStyle oStyleCenterline)
        {
            acLine.Layer    = oStyleCenterline.Layer;
            acLine.Color    = oStyleCenterline.Color;
            acLine.Linetype = oStyleCenterline.Linetype;
            acLine.LineWeight = oStyleCenterline.Lineweight;
        }

        /// <summary>
        /// Straight-line distance in 3D; for example, (0,0,0) to (1,2,2) gives 3.
        /// </summary>
        public double Distance3D(Point3d p1, Point3d p2)
        {
            return Math.Sqrt(((p1.X - p2.X) * (p1.X - p2.X)) + ((p1.Y - p2.Y) * (p1.Y - p2.Y)) + ((p1.Z - p2.Z) * (p1.Z - p2.Z)));
        }

        /// <summary>
        /// Returns the outline intersection nearest pE, so a pipe line starts at the structure
        /// outline instead of at its centre. A temporary line is added to the block so
        /// IntersectWith can run, then erased. ExtendArgument extends that temporary line, so
        /// points beyond pA also count. With no outline entities or no intersection, pA is returned
        /// unchanged.
        /// </summary>
        private Point3d IntersectWithStructure(Point3d pA, Point3d pE, List<Entity> lOuterEntityList)
        {
            Point3d pS       = pA;
            // Starting value larger than any real distance, so the first intersection always
            // replaces it.
            double dEndToStart = 1E+32;
            Line acLine       = new Line(pA, pE);
            try
            {
                acLine.SetDatabaseDefaults();
                _blocktablerecord.AppendEntity(acLine);
                _acttransaction.AddNewlyCreatedDBObject(acLine, true);
                foreach (Entity l in lOuterEntityList)
                {
                    Point3dCollection acPointCol = new Point3dCollection();
                    l.IntersectWith(acLine, Intersect.ExtendArgument, acPointCol, IntPtr.Zero, IntPtr.Zero);
                    if (acPointCol.Count > 0)
                        foreach (Point3d p in acPointCol)
                        {
                            double dXE = MathFunctions.Distance2D(pE, p);
                            if (!(dXE < dEndToStart)) continue;
                            dEndToStart = dXE;
                            pS = p;
                        }
                }

                acLine.Erase();
            }
            finally { acLine.Dispose(); }
            
            return pS;
        }

        private void CreateAngleDim(double dAngle, bool kanal = true)
        {
            // The angle dimension measures from the reference direction m_dAngleOut to the pipe
            // direction. The arc point sits 0.1 rad to one side of the reference, or to the other
            // side for the Gon angle type.
            double angle2 = MathFunctions.NormAngle(dAngle);
            double angle3 = MathFunctions.NormAngle(m_dAngleOut);
            // The arc radius grows by 0.5 for each m_iCountDraw. For example, m_dOutLenghtArrow
            // 6.5 with count 0 puts the arc at 7.0.
            double length = m_dOutLenghtArrow + ((m_iCountDraw + 1) * 0.5);
            double laenge = m_OuterDiameter / 2;
            // Extension points lie on the outer circle, or almost at the centre when kanal is
            // false.
            if (!kanal) laenge = 0.001;
            Point3d xLine1 = new Point3d(m_oCenter.X + (Math.Cos(angle2) * laenge), m_oCenter.Y + (Math.Sin(angle2) * laenge), 0);
            Point3d xLine2 = new Point3d(m_oCenter.X + (Math.Cos(angle3) * laenge), m_oCenter.Y + (Math.Sin(angle3) * laenge), 0);
            Point3d arcPoint = new Point3d(m_oCenter.X + (Math.Cos(angle3 + 0.1) * length), m_oCenter.Y + (Math.Sin(angle3 + 0.1) * length), 0);
            if (Settings.Default.AngleTyp == AngleType.Gon) arcPoint = new Point3d(m_oCenter.X + (Math.Cos(angle3 - 0.1) * length), m_oCenter.Y + (Math.Sin(angle3 - 0.1) * length), 0);
            // Left of the centre, the two extension points are swapped, so the first extension
            // line follows the reference direction.
            if (arcPoint.X < m_oCenter.X)
            {
                xLine1 = new Point3d(m_oCenter.X + (Math.Cos(angle3) * laenge), m_oCenter.Y + (Math.Sin(angle3) * laenge), 0);
                xLine2 = new Point3d(m_oCenter.X + (Math.Cos(angle2) * laenge), m_oCenter.Y + (Math.Sin(angle2) * laenge), 0);
            }

            Point3AngularDimension dim = new Point3AngularDimension();
            dim.SetDatabaseDefaults();
            dim.DimensionStyle         = m_oDialogData.SketchDimensionStyle.ObjectId;
            // Dimtxt is half of TextHeight in sheet units. Dimscale 2 doubles it, so the drawn
            // text height equals TextHeight divided by the unit factor.
            dim.Dimtxt                 = (Settings.Default.TextHeight / 2) / m_oDialogData.m_Unitfactor;
            dim.Dimscale               = 2;
            dim.CenterPoint = m_oCenter;
            dim.XLine1Point = xLine1;
            dim.XLine2Point = xLine2;
            dim.ArcPoint    = arcPoint;
            // Gravity pipes suppress both extension lines. Otherwise only one is suppressed,
            // chosen by whether the arc point lies right or left of the centre.
            if (kanal)
            {
                dim.Dimse1 = true;
                dim.Dimse2 = true;
            }
            else
            {
                if (arcPoint.X > m_oCenter.X)
                {
                    dim.Dimse1 = true;
                    dim.Dimse2 = false;
                }
                else
                {
                    dim.Dimse1 = false;
                    dim.Dimse2 = true;
                }
            }

            // Dimaunit 0 shows decimal degrees and 2 shows grads.
            dim.Dimaunit = 0;
            if (Settings.Default.AngleTyp == AngleType.Gon) dim.Dimaunit = 2;
            _blocktablerecord.AppendEntity(dim);
            _acttransaction.AddNewlyCreatedDBObject(dim, true);
        }

        /// <summary>
        /// Inserts the arrow block at a scale of 0.25, 0.25 outside the outer wall along dAngle,
        /// pointing outward for outflow. Inflow arrows sit a further 2.5 × m_dArrowLenght = 0.5 out
        /// and are turned by π. Nothing is drawn if no block named ArrowName exists.
        /// </summary>
        private void CreateArrow(double dAngle, bool bOut)
        {
            double length = 0.25;
            double angle = dAngle;
            Point3d pArrow = new Point3d(m_oCenter.X + (Math.Cos(dAngle) * ((m_OuterDiameter / 2) + length)), m_oCenter.Y + (Math.Sin(dAngle) * ((m_OuterDiameter / 2) + length)), 0);
            if (!bOut)
            {
                angle = dAngle + Math.PI;
                pArrow = new Point3d(m_oCenter.X + (Math.Cos(dAngle) * ((m_OuterDiameter / 2) + length + (2.5 * m_dArrowLenght))), m_oCenter.Y + (Math.Sin(dAngle) * ((m_OuterDiameter / 2) + length + (2.5 * m_dArrowLenght))), 0);
            }
            // Only the first block record with the arrow name is used; the loop stops after
            // inserting it.
            foreach (ObjectId btrId in (BlockTable)_acttransaction.GetObject(_db.BlockTableId, OpenMode.ForRead))
            {
                BlockTableRecord btr = (BlockTableRecord)_acttransaction.GetObject(btrId, OpenMode.ForWrite);
                if ((btr != null) && (btr.Name.Equals(Settings.Default.ArrowName)))
                {
                    using (BlockReference br = new BlockReference(Point3d.Origin, btr.ObjectId))
                    {
                        double loss = 0.25;
                        br.SetDatabaseDefaults();
                        br.ScaleFactors = new Scale3d(loss, loss, loss);
                        br.Visible      = true;
                        br.Position     = pArrow;
                        br.Rotation     = angle;
                        try { br.Layer = Settings.Default.Layer; }
                        catch { }
                        _blocktablerecord.AppendEntity(br);
                        _acttransaction.AddNewlyCreatedDBObject(br, true);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Draws one structure into the cell whose top-left is rPosStart: attribute text, an
        /// optional north arrow, an optional cell frame, then the outline for its bounding shape.
        /// dHeadL returns the value from WriteStructureAttribut, which moves the symbol down. It
        /// returns false without drawing an outline for shapes other than cylinder, box or sphere.
        /// </summary>
        private bool DrawStructure(Structure oStructure, Point3d rPosStart, ref double dHeadL)
        {
            // For example, unit factor 1 and TextHeight 2.5 give 2.5/30 ≈ 0.083.
            double scaleTextHeight = (m_oDialogData.m_Unitfactor / 30) * Settings.Default.TextHeight;
            dHeadL = StructureTextDefinition.WriteStructureAttribut(oStructure, rPosStart, m_oRasterHorizontalStructure, m_oDialogData, Settings.Default.TextStyle, _blocktablerecord, _acttransaction, scaleTextHeight);

            foreach (ObjectId btrId in (BlockTable)_acttransaction.GetObject(_db.BlockTableId, OpenMode.ForRead))
            {
                BlockTableRecord btr = (BlockTableRecord)_acttransaction.GetObject(btrId, OpenMode.ForWrite);
                // The north arrow is drawn only when it is enabled and its block exists.
                if ((btr != null) && (btr.Name.Equals(Settings.Default.NorthArrow)) && (Settings.Default.IsNorthArrow))
                {
                    // This first position only matters for the GeometricExtents read below.
                    Point3d point = Point3d.Origin;
                    switch (Settings.Default.StructureDataPosition)
                    {
                        case StructureDataPosition.ObenLinks:
                        case StructureDataPosition.ObenMittig:
                            point = new Point3d(rPosStart.X / m_oDialogData.m_Unitfactor, rPosStart.Y / m_oDialogData.m_Unitfactor, 0);
                            break;
                        case StructureDataPosition.ObenRechts:
                            point = new Point3d((rPosStart.X + m_oRasterHorizontalStructure) / m_oDialogData.m_Unitfactor, rPosStart.Y / m_oDialogData.m_Unitfactor, 0);
                            break;
                    }

                    using (BlockReference br = new BlockReference(point, btr.ObjectId))
                    {
                        br.SetDatabaseDefaults();
                        br.Visible = true;
                        try { br.Layer = Settings.Default.Layer; }
                        catch { }

                        Extents3d extents = br.GeometricExtents;
                        double scale      = 1;
                        double height     = 1;
                        try
                        {
                            // Scales the block so its larger extent becomes 1.5; height then
                            // becomes 15 and serves as the offset from the cell corner. For
                            // example, a block 3 units wide gives scale 0.5 and height 3 × 0.5 ×
                            // 10 = 15. If reading the extents fails, scale and height stay 1.
                            height = Math.Max(extents.MaxPoint.X - extents.MinPoint.X, extents.MaxPoint.Y - extents.MinPoint.Y);
                            scale  = 1.5 / height;
                            height = height * scale * 10;
                        }
                        catch { }
                        br.ScaleFactors = new Scale3d(scale, scale, scale);
                        // AngleArrow is converted from degrees to radians, a quarter turn is
                        // subtracted, and the sketch rotation is added, so north stays correct
                        // after the sketch is turned. For example, AngleArrow 90 with no rotation
                        // gives 0.
                        br.Rotation     = MathFunctions.NormAngle(((Settings.Default.AngleArrow * 2) * Math.PI) / 360 - (Math.PI / 2) + m_dAngleRotation);
                        // The horizontal inset is a sixth of the cell width, or none for
                        // ObenMittig, which still uses the left-corner formula.
                        double startY   = m_oRasterHorizontalStructure / 6;
                        if (Settings.Default.StructureDataPosition.Equals(StructureDataPosition.ObenMittig)) startY = 0;
                        switch (Settings.Default.StructureDataPosition)
                        {
                            case StructureDataPosition.ObenLinks:
                            case StructureDataPosition.ObenMittig:
                                br.Position = new Point3d((rPosStart.X + height + startY) / m_oDialogData.m_Unitfactor, (rPosStart.Y - height) / m_oDialogData.m_Unitfactor, 0);
                                break;
                            case StructureDataPosition.ObenRechts:
                                br.Position = new Point3d((rPosStart.X + m_oRasterHorizontalStructure - height - startY) / m_oDialogData.m_Unitfactor, (rPosStart.Y - height) / m_oDialogData.m_Unitfactor, 0);
                                break;
                        }
                        _blocktablerecord.AppendEntity(br);
                        _acttransaction.AddNewlyCreatedDBObject(br, true);
                    }
                    break;
                }
            }

            // This first centre is the cell centre in block coordinates and is used only for the
            // cell frame.
            m_oCenter = new Point3d((rPosStart.X + (m_oRasterHorizontalStructure / 2)) / m_oDialogData.m_Unitfactor, (rPosStart.Y - (m_oRasterVerticalStructure / 2)) / m_oDialogData.m_Unitfactor, 0);
            // Cell frames are drawn only for grids larger than 1 × 1 and when BoundLineType is not
            // "keine". The frame is inset StructureGap/2 from each cell edge.
            if ((m_iCountRow != 1) || (m_iCountColumn != 1))
                if (!Settings.Default.BoundLineType.Equals("keine"))
                {
                    double startX = (m_oRasterHorizontalStructure - Settings.Default.StructureGap) / (2 * m_oDialogData.m_Unitfactor);
                    double startY = (m_oRasterVerticalStructure - Settings.Default.StructureGap) / (2 * m_oDialogData.m_Unitfactor);
                    Point3d startPointBound = new Point3d(m_oCenter.X - startX, m_oCenter.Y + startY, 0);
                    Point3d p1 = new Point3d(m_oCenter.X - startX, m_oCenter.Y - startY, 0);
                    Point3d p2 = new Point3d(m_oCenter.X + startX, m_oCenter.Y - startY, 0);
                    Point3d p3 = new Point3d(m_oCenter.X + startX, m_oCenter.Y + startY, 0);
                    CreateBoundSketch(startPointBound, p1);
                    CreateBoundSketch(p1, p2);
                    CreateBoundSketch(p3, p2);
                    CreateBoundSketch(startPointBound, p3);
                }
            // The centre used for the symbol is then moved down using the dHeadL value.
            m_oCenter = new Point3d((rPosStart.X + (m_oRasterHorizontalStructure / 2)) / m_oDialogData.m_Unitfactor, (rPosStart.Y - (dHeadL / m_oDialogData.m_Unitfactor) - ((m_oRasterVerticalStructure + dHeadL) / 2)) / m_oDialogData.m_Unitfactor, 0);
            if (oStructure.BoundingShape.Equals(BoundingShapeType.Cylinder))
            {
                // Cylinder: outer and inner circles, then the frame circle at (inner − frame)/2
                // from the centre along m_FrameAngle, so it touches the inner wall. For example,
                // inner 10 and frame 6 place it 2 from the centre.
                CreateStructureCircle(true, oStructure, m_OuterDiameter / 2);
                CreateStructureCircle(false, oStructure, m_InnerDiameter / 2);
                Point3d pPoint = new Point3d(m_oCenter.X + (Math.Cos(m_FrameAngle) * ((m_InnerDiameter / 2) - (m_FrameDiameter / 2))), m_oCenter.Y + (Math.Sin(m_FrameAngle) * ((m_InnerDiameter / 2) - (m_FrameDiameter / 2))), 0);
                CreateStructureFrame(oStructure, pPoint, m_FrameDiameter / 2);
            }
            else if (oStructure.BoundingShape.Equals(BoundingShapeType.Box))
            {
                // Box: outer and inner rectangles from length and width, with the frame at the
                // centre.
                CreateStructureRectangle(true, oStructure, m_OuterLength, m_OuterDiameter);
                CreateStructureRectangle(false, oStructure, m_InnerLength, m_InnerDiameter);
                CreateStructureFrame(oStructure, m_oCenter, m_FrameDiameter / 2);
            }
            else if (oStructure.BoundingShape.Equals(BoundingShapeType.Sphere))
            {
                // Sphere is drawn the same way as a cylinder.
                CreateStructureCircle(true, oStructure, m_OuterDiameter / 2);
                CreateStructureCircle(false, oStructure, m_InnerDiameter / 2);
                double x        = (m_oCenter.X + (Math.Cos(m_FrameAngle) * ((m_InnerDiameter / 2) - (m_FrameDiameter / 2))));
                double y        = (m_oCenter.Y + (Math.Sin(m_FrameAngle) * ((m_InnerDiameter / 2) - (m_FrameDiameter / 2))));
                Point3d pPoint = new Point3d(x, y, 0);
                CreateStructureFrame(oStructure, pPoint, m_FrameDiameter / 2);
            }
            else
            {
                // Only undefined shapes get a message; other unsupported shapes are skipped
                // without one.
                if (oStructure.BoundingShape.Equals(BoundingShapeType.Undefined)) MessageBox.Show("undefinierter Schacht " + oStructure.Name + " wird nicht dargestellt");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Draws one edge of a cell frame in the bound linetype, at linetype scale 0.05, on the
        /// sketch layer. A missing linetype or layer is ignored and the line keeps its defaults.
        /// </summary>
        private void CreateBoundSketch(Point3d p1, Point3d p2)
        {
            Line acLine = new Line(p1, p2);
            try
            {
                acLine.SetDatabaseDefaults();
                acLine.Visible = true;
                try
                {
                    acLine.Linetype      = Settings.Default.BoundLineType;
                    acLine.LinetypeScale = 0.05;
                }
                catch { }
                try { acLine.Layer = Settings.Default.Layer; }
                catch { }
                _blocktablerecord.AppendEntity(acLine);
                _acttransaction.AddNewlyCreatedDBObject(acLine, true);
            }
            finally { acLine.Dispose(); }
        }

        /// <summary>
        /// Examines every block definition whose name contains PreTextStructure, and within it the
        /// references tagged NetName equal to the head network. The definition is deleted when its
        /// Structure_Name names a head-network structure still selected for drawing, or when it has
        /// no Structure_Name at all. Sketches of unselected or missing structures and of other
        /// networks stay.
        /// </summary>
        private void Delete_Sketch()
        {
            List<string>    names = new List<string>();
            // Names of all structures in the head network, selected or not.
            foreach (ObjectId id in m_oNetWorkHead.GetStructureIds())
            {
                Structure s = _acttransaction.GetObject(id, OpenMode.ForRead) as Structure;
                names.Add(s.Name);
            }

            foreach (ObjectId id in (BlockTable)_acttransaction.GetObject(_db.BlockTableId, OpenMode.ForRead))
            {
                BlockTableRecord btr = (BlockTableRecord)_acttransaction.GetObject(id, OpenMode.ForWrite);
                if ((btr != null) && (btr.Name.Contains(Settings.Default.PreTextStructure)))
                {
                    foreach (ObjectId referenceId in btr.GetBlockReferenceIds(true, true))
                    {
                        BlockReference br2 = (BlockReference)_acttransaction.GetObject(referenceId, OpenMode.ForWrite);
                        bool dontDelete = false;
                        foreach (ObjectId attId in br2.AttributeCollection)
                        {
                            AttributeReference attrif = (AttributeReference)_acttransaction.GetObject(attId, OpenMode.ForWrite);
                            string tag                = attrif.Tag;
                            string text               = attrif.TextString;
                            if (tag.Equals("NetName") && text.Equals(Settings.Default.NetWorkHead))
                            {
                                dontDelete = true;
                                break;
                            }
                        }

                        if (dontDelete)
                        {
                            bool sameNetwork = false;
                            dontDelete       = false;
                            foreach (ObjectId attId in br2.AttributeCollection)
                            {
                                AttributeReference attrif = (AttributeReference)_acttransaction.GetObject(attId, OpenMode.ForWrite);
                                string tag                = attrif.Tag;
                                string text               = attrif.TextString;
                                if (tag.Equals("Structure_Name"))
                                {
                                    sameNetwork = true;
                                    if (names.Contains(text))
                                    {
                                        foreach (StructureData sd in m_oDialogData.StructureList)
                                            if (sd.StructureDataName.Equals(text))
                                            {
                                                if (!sd.Drawing) break;
                                                dontDelete = true;
                                                break;
                                            }

                                        break;
                                    }
                                }
                            }
                            // Deletion goes by block name, and any failure is ignored.
                            if (dontDelete || !sameNetwork)
                                try { AutoCADFunctions.Delete_Autocad_Block(btr.Name, _acttransaction); }
                                catch { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a new sketch block definition with the next free name for the prefix, records it
        /// for Scale_Sketch, draws the sheet into it and marks it open. The block table stays open
        /// for write until CloseStructure downgrades it.
        /// </summary>
        private void CreateNewBlock()
        {
            string blkName        = AutoCADFunctions.GetNextName(Settings.Default.PreTextStructure);
            _blocktable = (BlockTable)_acttransaction.GetObject(_db.BlockTableId, OpenMode.ForWrite);
            _blocktablerecord           = new BlockTableRecord();
            _blocktablerecord.Name      = blkName;
            _blocktable.Add(_blocktablerecord);
            _acttransaction.AddNewlyCreatedDBObject(_blocktablerecord, true);
            _listreference.Add(blkName);
            CreateDrawing(blkName);
            bIsNewBlock = true;
        }

        /// <summary>
        /// Draws the sheet into the new block: the template block scaled by 1/m_Unitfactor, the
        /// border inside the bounds, and a title block copied from an existing reference. In free
        /// format it draws nothing.
        /// </summary>
        private void CreateDrawing(string blkName)
        {
            double unit = 1 / m_oDialogData.m_Unitfactor;
            if (m_oDialogData.IsFreiesFormat) return;
            foreach (ObjectId btrId in (BlockTable)_acttransaction.GetObject(_db.BlockTableId, OpenMode.ForRead))
            {
                BlockTableRecord btr = (BlockTableRecord)_acttransaction.GetObject(btrId, OpenMode.ForWrite);
                if ((btr != null) && (btr.Name.Equals(m_sBlockNameTemplate)))
                {
                    using (BlockReference br = new BlockReference(Point3d.Origin, btr.ObjectId))
                    {
                        br.SetDatabaseDefaults();
                        br.ScaleFactors = new Scale3d(unit, unit, unit);
                        br.Visible      = true;
                        try { br.Layer = Settings.Default.Layer; }
                        catch { }
                        _blocktablerecord.AppendEntity(br);
                        _acttransaction.AddNewlyCreatedDBObject(br, true);
                        _blocktablerecord.UpdateAnonymousBlocks();
                    }
                    break;
                }
            }
            // Border corners in block units, with y negative so the sheet hangs down from the
            // origin. For example, a 290 × 210 sheet with bounds 20/5/5/5 and factor 1 spans (20,
            // −5) to (285, −205).
            Point3d leftO = new Point3d(Settings.Default.SheetBoundLeft / m_oDialogData.m_Unitfactor, -Settings.Default.SheetBoundTop / m_oDialogData.m_Unitfactor, 0);
            Point3d leftU = new Point3d(Settings.Default.SheetBoundLeft / m_oDialogData.m_Unitfactor, (-m_dFormatV + Settings.Default.SheetBoundBottom) / m_oDialogData.m_Unitfactor, 0);
            Point3d rightU = new Point3d((m_dFormatH - Settings.Default.SheetBoundRight) / m_oDialogData.m_Unitfactor, (-m_dFormatV + Settings.Default.SheetBoundBottom) / m_oDialogData.m_Unitfactor, 0);
            Point3d rightO = new Point3d((m_dFormatH - Settings.Default.SheetBoundRight) / m_oDialogData.m_Unitfactor, -Settings.Default.SheetBoundTop / m_oDialogData.m_Unitfactor, 0);
            CreateBoundLine(leftO, leftU);
            CreateBoundLine(leftU, rightU);
            CreateBoundLine(rightU, rightO);
            CreateBoundLine(rightO, leftO);
            // An empty TitleBlockName skips the title block.
            if (!Settings.Default.TitleBlockName.Equals(string.Empty))
            {
                BlockTable oBlockTable = (BlockTable)_acttransaction.GetObject(_db.BlockTableId, OpenMode.ForRead);
                // The existence check runs once per Create, so later sheets reuse its result.
                if (iTitleBlockfound == 0)
                {
                    iTitleBlockfound = -1;
                    foreach (ObjectId btrId in oBlockTable)
                    {
                        BlockTableRecord titleRecord = (BlockTableRecord)_acttransaction.GetObject(btrId, OpenMode.ForRead);
                        if ((titleRecord != null) && (titleRecord.Name.Equals(Settings.Default.TitleBlockName)))
                        {
                            ObjectIdCollection oId = titleRecord.GetBlockReferenceIds(true, true);
                            if ((oId != null) && (oId.Count > 0))
                            {
                                iTitleBlockfound = 1;
                                break;
                            }
                        }
                    }
                    if (iTitleBlockfound == -1) MessageBox.Show(Resources.NoReference);
                }
                if (iTitleBlockfound == -1) return;

                foreach (ObjectId btrId in oBlockTable)
                {
                    BlockReference brf = null;
                    BlockTableRecord btr = (BlockTableRecord)_acttransaction.GetObject(btrId, OpenMode.ForWrite);
                    if ((btr != null) && (btr.Name.Equals(Settings.Default.TitleBlockName)))
                    {
                        double faktorH = 0.1;
                        double faktorV = 0.1;
                        double minX    = 1E+32;
                        double maxX    = -1E+32;
                        double minY    = 1E+32;
                        double maxY    = -1E+32;
                        ObjectIdCollection oId2 = btr.GetBlockReferenceIds(true, true);
                        // The last reference of the title block is the model. The size comes from
                        // the coordinates of its exploded lines, divided by its scale, and the new
                        // reference is scaled uniformly by the smaller fit factor for
                        // TitleBlockHorizontal × TitleBlockVertical. If no lines are found, the
                        // size falls back to the settings and the factor becomes 1/m_Unitfactor.
                        if (oId2.Count > 0)
                        {
                            ObjectId id = oId2[oId2.Count - 1];
                            brf = (BlockReference)_acttransaction.GetObject(id, OpenMode.ForRead);
                            Scale3d scaleFact = brf.ScaleFactors;
                            DBObjectCollection explodeEntities = new DBObjectCollection();
                            brf.Explode(explodeEntities);
                            foreach (Entity ent in explodeEntities) {
                                if (ent.GetType().Name.Equals("Line"))
                                {
                                    Line lin = (Line)ent;
                                    minX     = Math.Min(minX, Math.Min(lin.StartPoint.X, lin.EndPoint.X));
                                    maxX     = Math.Max(maxX, Math.Min(lin.StartPoint.X, lin.EndPoint.X));
                                    minY     = Math.Min(minY, Math.Min(lin.StartPoint.Y, lin.EndPoint.Y));
                                    maxY     = Math.Max(maxY, Math.Min(lin.StartPoint.Y, lin.EndPoint.Y));
                                }
                            }
                            double boxed = (maxX - minX) / scaleFact.X;
                            double boxs  = (maxY - minY) / scaleFact.Y;
                            if (boxed <= 0) boxed = Settings.Default.TitleBlockHorizontal;
                            if (boxs <= 0)  boxs  = Settings.Default.TitleBlockVertical;
                            faktorH     = Settings.Default.TitleBlockHorizontal / boxed / m_oDialogData.m_Unitfactor;
                            faktorV     = Settings.Default.TitleBlockVertical / boxs / m_oDialogData.m_Unitfactor;
                            faktorH     = Math.Min(faktorH, faktorV);
                            faktorV     = faktorH;
                        }
                        Point3d point = Point3d.Origin;
                        // RechtsUnten anchors at the bottom-right inner corner. Every other
                        // position anchors at the left bound plus the title block width, on the
                        // bottom inner edge.
                        if (Settings.Default.TitleBlockPosition.Equals(TitleBlockPosition.RechtsUnten))
                        {
                            point = new Point3d((m_dFormatH / m_oDialogData.m_Unitfactor) - (Settings.Default.SheetBoundRight / m_oDialogData.m_Unitfactor), (-m_dFormatV / m_oDialogData.m_Unitfactor) + (Settings.Default.SheetBoundBottom / m_oDialogData.m_Unitfactor), 0);
                        }
                        else
                        {
                            point = new Point3d((Settings.Default.SheetBoundLeft / m_oDialogData.m_Unitfactor) + (Settings.Default.TitleBlockHorizontal / m_oDialogData.m_Unitfactor), (-m_dFormatV / m_oDialogData.m_Unitfactor) + (Settings.Default.SheetBoundBottom / m_oDialogData.m_Unitfactor), 0);
                        }

                        using (BlockReference br = new BlockReference(point, btr.ObjectId))
                        {
                            br.SetDatabaseDefaults();
                            // The reference is appended before its scale is set, and attribute
                            // references are then built with its final transform.
                            _blocktablerecord.AppendEntity(br);
                            _acttransaction.AddNewlyCreatedDBObject(br, true);
                            _blocktablerecord.UpdateAnonymousBlocks();
                            br.ScaleFactors = new Scale3d(faktorH, faktorV, faktorH);
                            br.Visible      = true;
                            // Each non-constant attribute gets its default text, then the value of
                            // the same tag on the model reference. Tags containing NAMEPIPENETWORK
                            // get the head network name instead.
                            foreach (ObjectId id in btr) {
                                AttributeDefinition att = id.GetObject(OpenMode.ForWrite) as AttributeDefinition;
                                if ((att != null) && (!att.Constant))
                                {
                                    AttributeReference acAttRe = new AttributeReference();
                                    try
                                    {
                                        acAttRe.SetAttributeFromBlock(att, br.BlockTransform);
                                        acAttRe.TextString = att.TextString;
                                        foreach (ObjectId id1 in brf.AttributeCollection)
                                        {
                                            AttributeReference att1 = (AttributeReference)_acttransaction.GetObject(id1, OpenMode.ForRead);
                                            if (att1.Tag.Equals(acAttRe.Tag))
                                            {
                                                if (att1.Tag.Contains("NAMEPIPENETWORK"))
                                                {
                                                    acAttRe.TextString = Settings.Default.NetWorkHead;
                                                    break;
                                                }
                                                acAttRe.TextString = att1.TextString;
                                                break;
                                            }
                                        }

                                        br.AttributeCollection.AppendAttribute(acAttRe);
                                        _acttransaction.AddNewlyCreatedDBObject(acAttRe, true);
                                    }
                                    finally { acAttRe.Dispose(); }
                                }
                            }
                            _blocktablerecord.UpdateAnonymousBlocks();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Border line on the sketch layer; a failing layer assignment is ignored.
        /// </summary>
        private void CreateBoundLine(Point3d p1, Point3d p2)
        {
            Line line = new Line(p1, p2);
            try
            {
                line.SetDatabaseDefaults();
                line.Visible = true;
                try { line.Layer = Settings.Default.Layer; }
                catch { }
                _blocktablerecord.AppendEntity(line);
                _acttransaction.AddNewlyCreatedDBObject(line, true);
                _blocktablerecord.UpdateAnonymousBlocks();
            } finally { line.Dispose(); }
        }

        /// <summary>
        /// Adds a line to the current block with the style's properties or the sketch layer. bOut
        /// registers it as outline for IntersectWithStructure.
        /// </summary>
        private void MakeLine(bool bOut, Point3d p1, Point3d p2, DisplayStyle oDisplayStyle)
        {
            Line line = new Line(p1, p2);
            line.SetDatabaseDefaults();
            try
            {
                if (oDisplayStyle != null) CopyStyleToLayer(line, oDisplayStyle);
                else                       line.Layer = Settings.Default.Layer;
            }
            catch { }
            _blocktablerecord.AppendEntity(line);
            _acttransaction.AddNewlyCreatedDBObject(line, true);
            if (bOut) m_lOuterEntityList.Add(line);
        }

        /// <summary>
        /// Draws a dL × dH rectangle at the structure's real position, turned by its rotation plus
        /// a quarter turn about that position. The four edges are collected in lEntityList.
        /// </summary>
        private void CreateStructureRectangleOrigin(Structure oStructure, double dL, double dH, List<Entity> lEntityList)
        {
            double angle = oStructure.Rotation + (Math.PI / 2);
            Point3d p1    = new Point3d(oStructure.Position.X - dL / 2, oStructure.Position.Y - dH / 2, 0);
            Point3d p2    = new Point3d(oStructure.Position.X + dL / 2, oStructure.Position.Y - dH / 2, 0);
            Point3d p3    = new Point3d(oStructure.Position.X + dL / 2, oStructure.Position.Y + dH / 2, 0);
            Point3d p4    = new Point3d(oStructure.Position.X - dL / 2, oStructure.Position.Y + dH / 2, 0);
            p1            = p1.TransformBy(Matrix3d.Rotation(angle, new Vector3d(0.0, 0.0, 1.0), oStructure.Position));
            p2            = p2.TransformBy(Matrix3d.Rotation(angle, new Vector3d(0.0, 0.0, 1.0), oStructure.Position));
            p3            = p3.TransformBy(Matrix3d.Rotation(angle, new Vector3d(0.0, 0.0, 1.0), oStructure.Position));
            p4            = p4.TransformBy(Matrix3d.Rotation(angle, new Vector3d(0.0, 0.0, 1.0), oStructure.Position));
            MakeLineOrigin(p1, p2, lEntityList);
            MakeLineOrigin(p2, p3, lEntityList);
            MakeLineOrigin(p3, p4, lEntityList);
            MakeLineOrigin(p4, p1, lEntityList);
        }

        /// <summary>
        /// Like MakeLine, but always on the sketch layer and always collected in the given list.
        /// </summary>
        private void MakeLineOrigin(Point3d p1, Point3d p2, List<Entity> lEntityList)
        {
            Line line = new Line(p1, p2);
            line.SetDatabaseDefaults();
            try { line.Layer = Settings.Default.Layer; }
            catch { }
            _blocktablerecord.AppendEntity(line);
            _acttransaction.AddNewlyCreatedDBObject(line, true);
            lEntityList.Add(line);
        }

        /// <summary>
        /// Moves to the next cell and, once the block is finished, inserts it. A sheet format fills
        /// left to right, then the next row down, and finishes the block with reset counters when
        /// all rows are used. Free format marks the block finished after every structure.
        /// </summary>
        private void CloseStructure()
        {
            if (!Settings.Default.SheetFormat.Equals(Resources.FreieEinstellung))
            {
                m_iActCountColumn++;
                // For example, with 2 columns and 2 rows the cells run (0,0), (0,1), (1,0), (1,1),
                // and the fourth finishes the sheet. A new row restarts at the row's first x.
                if (m_iActCountColumn < m_iCountColumn)
                {
                    m_oPosition = new Point3d(m_oPosition.X + (m_oRasterHorizontalStructure / m_oDialogData.m_Unitfactor) * _drawingScale, m_oPosition.Y, 0);
                    m_rActPos   = new Point3d(m_rActPos.X + m_oRasterHorizontalStructure, m_rActPos.Y, 0);
                }
                else
                {
                    m_iActCountRow++;
                    if (m_iActCountRow < m_iCountRow)
                    {
                        m_oPosition = new Point3d(m_oPositionStart.X, m_oPositionStart.Y - (m_oRasterVerticalStructure / m_oDialogData.m_Unitfactor) * _drawingScale, 0);
                        m_rActPos   = new Point3d(m_oStartPosStructure.X, m_rActPos.Y - m_oRasterVerticalStructure, 0);
                        m_oPositionStart = new Point3d(m_oPosition.X, m_oPosition.Y, 0);
                        m_iActCountColumn = 0;
                    }
                    else
                    {
                        bIsNewBlock = false;
                        m_iActCountRow    = 0;
                        m_iActCountColumn = 0;
                    }
                }
            }
            else
            {
                // NachSpalten steps along Y by _ymove until m_iCountColumn cells, then steps once
                // along X by _xmove and restarts the column. The other setting swaps the roles of
                // X and Y. When all cells are used, the counters are not reset.
                if (Settings.Default.SketchPositions == SketchPosition.NachSpalten)
                {
                    bIsNewBlock = false;
                    m_iActCountColumn++;
                    if (m_iActCountColumn < m_iCountColumn)
                    {
                        m_oPosition = new Point3d(m_oPosition.X, m_oPosition.Y + _ymove * (m_oRasterVerticalStructure / m_oDialogData.m_Unitfactor) * _drawingScale, 0);
                        m_rActPos   = new Point3d(m_rActPos.X, m_rActPos.Y + _ymove * m_oRasterVerticalStructure, 0);
                    }
                    else
                    {
                        m_iActCountRow++;
                        if (m_iActCountRow < m_iCountRow)
                        {
                            m_oPosition = new Point3d(m_oPositionStart.X + _xmove * (m_oRasterHorizontalStructure / m_oDialogData.m_Unitfactor) * _drawingScale, m_oPositionStart.Y, 0);
                            m_rActPos   = new Point3d(m_rActPos.X + _xmove * m_oRasterHorizontalStructure, m_rActPos.Y, 0);
                            m_oPositionStart = new Point3d(m_oPosition.X, m_oPosition.Y, 0);
                            m_iActCountColumn = 0;
                        }
                    }
                }
                else
                {
                    bIsNewBlock = false;
                    m_iActCountRow++;
                    if (m_iActCountRow < m_iCountRow)
                    {
                        m_oPosition = new Point3d(m_oPosition.X + _xmove * (m_oRasterHorizontalStructure / m_oDialogData.m_Unitfactor) * _drawingScale, m_oPosition.Y, 0);
                        m_rActPos   = new Point3d(m_rActPos.X + _xmove * m_oRasterHorizontalStructure, m_rActPos.Y, 0);
                    }
                    else
                    {
                        m_iActCountColumn++;
                        if (m_iActCountColumn < m_iCountColumn)
                        {
                            m_oPosition = new Point3d(m_oPositionStart.X, m_oPositionStart.Y + _ymove * (m_oRasterVerticalStructure / m_oDialogData.m_Unitfactor) * _drawingScale, 0);
                            m_rActPos   = new Point3d(m_oStartPosStructure.X, m_rActPos.Y + _ymove * m_oRasterVerticalStructure, 0);
                            m_oPositionStart = new Point3d(m_oPosition.X, m_oPosition.Y, 0);
                            m_iActCountRow = 0;
                        }
                    }
                }
            }
            // A finished block is inserted into model space at m_oPositionDWG, scaled by
            // _drawingScale, with attribute references for each non-constant definition. The block
            // table and record are downgraded first because they were open for write.
            if (!bIsNewBlock)
            {
                _blocktable.DowngradeOpen();
                _blocktablerecord.DowngradeOpen();
                BlockTable acBlkTbl;
                acBlkTbl = HostApplicationServices.WorkingDatabase.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;
                BlockTableRecord acBlkTblRec;
                acBlkTblRec =
                    acBlkTbl[_blocktablerecord.Name].GetObject(OpenMode.ForRead) as BlockTableRecord;
                BlockTableRecord acBlkTblModelRec;
                acBlkTblModelRec =
                    acBlkTbl[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite) as BlockTableRecord;
                BlockReference refBlock = new BlockReference(m_oPositionDWG, acBlkTblRec.ObjectId);
                try
                {
                    refBlock.SetDatabaseDefaults();
                    // A zero rotation about the insertion point leaves the reference as placed.
                    refBlock.TransformBy(Matrix3d.Rotation(0, new Vector3d(0.0, 0.0, 1.0), m_oPositionDWG));
                    try { refBlock.Layer = Settings.Default.Layer; }
                    catch { }
                    refBlock.ScaleFactors = new Scale3d(_drawingScale, _drawingScale, _drawingScale);
                    acBlkTblModelRec.AppendEntity(refBlock);
                    _acttransaction.AddNewlyCreatedDBObject(refBlock, true);
                    foreach (ObjectId id in acBlkTblRec) {
                        AttributeDefinition att = id.GetObject(OpenMode.ForRead) as AttributeDefinition;
                        if ((att != null) && (!att.Constant))
                        {
                            AttributeReference acAttRe = new AttributeReference();
                            try
                            {
                                acAttRe.SetAttributeFromBlock(att, refBlock.BlockTransform);
                                refBlock.AttributeCollection.AppendAttribute(acAttRe);
                                _acttransaction.AddNewlyCreatedDBObject(acAttRe, true);
                            }
                            finally { acAttRe.Dispose(); }
                        }
                    }

                    acBlkTblModelRec.UpdateAnonymousBlocks();
                } finally { refBlock.Dispose(); }
                
                // The next sheet position is the sheet width plus SheetGap along X for NachZeilen,
                // and otherwise the sheet height plus the gap along Y with _ymove. For example,
                // width 290, gap 25, factor 1 and drawing scale 5 give 1575. Free format uses the
                // next cell's position.
                if (Settings.Default.SheetFormat != Resources.FreieEinstellung)
                {
                    if (Settings.Default.SketchPositions == SketchPosition.NachZeilen)
                        m_oPositionDWG =
                            new Point3d(
                                m_oPositionDWG.X + (_xmove * ((Settings.Default.SheetGap / m_oDialogData.m_Unitfactor) + (m_dFormatH / m_oDialogData.m_Unitfactor)) * _drawingScale),
                                m_oPositionDWG.Y, 0);
                    else
                        m_oPositionDWG =
                            new Point3d(m_oPositionDWG.X,
                                        m_oPositionDWG.Y + (_ymove * ((Settings.Default.SheetGap / m_oDialogData.m_Unitfactor) + (m_dFormatV / m_oDialogData.m_Unitfactor)) * _drawingScale), 0);
                }
                else m_oPositionDWG = m_oPosition;
            }
        }

        /// <summary>
        /// Counts pipes at a structure: its connected head pipes, connection-network pipes with an
        /// end within 0.01 of m_StructurePosition (each counted once), and pressure pipe ends
        /// within 0.01 in the network named Resources.Druckleitungsnetz. m_StructurePosition must
        /// belong to oStructure for the count to be consistent.
        /// </summary>
        private int PipeCount(Structure oStructure)
        {
            int iPipeCount     = oStructure.GetConnectedPipeNames().Length;
            List<Pipe> listPipe = new List<Pipe>();
            if (m_oNetWorkConnection != null && m_oNetWorkConnection.GetStructureIds().Count > 0)
                foreach (Structure s in m_lNetConnectionStructure)
                    for (int k = 0; k < s.GetConnectedPipeNames().Length; k++)
                    {
                        string sPipeName = s.GetConnectedPipeNames()[k];
                        for (int n = 0; n < m_oNetWorkConnection.GetPipeIds().Count; n++)
                        {
                            Pipe pipe = _acttransaction.GetObject(m_oNetWorkConnection.GetPipeIds()[n], OpenMode.ForRead) as Pipe;
                            if (pipe.Name.Equals(sPipeName) && (!listPipe.Contains(pipe)))
                            {
                                if (MathFunctions.Distance2D(m_StructurePosition, pipe.StartPoint) < 0.01)
                                {
                                    listPipe.Add(pipe);
                                    iPipeCount++;
                                    break;
                                }
                                if (MathFunctions.Distance2D(m_StructurePosition, pipe.EndPoint) < 0.01)
                                {
                                    listPipe.Add(pipe);
                                    iPipeCount++;
                                    break;
                                }
                                break;
                            }
                        }
                    }
            listPipe.Clear();
            // Opens its own transaction to read the pressure networks.
            using (Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in CivilDocumentPressurePipesExtension.GetPressurePipeNetworkIds(CivilApplication.ActiveDocument))
                {
                    PressurePipeNetwork acNet = tr.GetObject(id, OpenMode.ForRead) as PressurePipeNetwork;
                    if (acNet.Name.Equals(Resources.Druckleitungsnetz))
                        foreach (ObjectId pipeId in acNet.GetPipeIds())
                        {
                            PressurePipe pipe           = tr.GetObject(pipeId, OpenMode.ForRead) as PressurePipe;
                            PressurePartConnection oStartCon = pipe.StartConnection;
                            if (oStartCon != null)
                            {
                                Point3d position = oStartCon.Position;
                                if (MathFunctions.Distance2D(oStructure.Position, position) < 0.01)
                                    iPipeCount++;
                            }
                            PressurePartConnection oEndCon = pipe.EndConnection;
                            if (oEndCon != null)
                            {
                                Point3d position = oEndCon.Position;
                                if (MathFunctions.Distance2D(oStructure.Position, position) < 0.01)
                                    iPipeCount++;
                            }
                        }
                }
                tr.Commit();
                return iPipeCount;
            }
        }

        /// <summary>
        /// Restores a default layout set when the saved values do not fit the unit system. Metric
        /// expects a TextHeight of at least 0.99, imperial one below 1. For example, TextHeight 2.5
        /// in an imperial drawing is ≥ 1, so every listed value becomes the imperial set. The
        /// settings are saved in every case.
        /// </summary>
        public void SetSettingsUnit()
        {
            if (!IsImperial)
            {
                if ((Settings.Default.TextHeight <= 0) || (Settings.Default.SheetGap <= 0) || (Settings.Default.TextHeight < 0.99))
                {
                    Settings.Default.TextHeight          = 2.5;
                    Settings.Default.RasterVertical      = 180;
                    Settings.Default.RasterHorizontal    = 180;
                    Settings.Default.SheetGap            = 25;
                    Settings.Default.SheetBoundBottom    = 5;
                    Settings.Default.SheetBoundTop       = 5;
                    Settings.Default.SheetBoundLeft      = 20;
                    Settings.Default.SheetBoundRight     = 5;
                    Settings.Default.TitleBlockHorizontal = 185;
                    Settings.Default.LenghtArrow         = 35;
                    Settings.Default.TitleBlockVertical  = 48;
                    Settings.Default.StructureGap        = 5;
                    Settings.Default.RowDistance         = 3.5;
                }
            }
            else
            {
                if ((Settings.Default.TextHeight <= 0) || (Settings.Default.SheetGap <= 0) || (Settings.Default.TextHeight >= 1))
                {
                    Settings.Default.TextHeight          = 0.2;
                    Settings.Default.RasterVertical      = 7;
                    Settings.Default.RasterHorizontal    = 7;
                    Settings.Default.SheetGap            = 1;
                    Settings.Default.SheetBoundBottom    = 0.2;
                    Settings.Default.SheetBoundTop       = 0.2;
                    Settings.Default.SheetBoundLeft      = 0.8;
                    Settings.Default.SheetBoundRight     = 0.2;
                    Settings.Default.TitleBlockHorizontal = 7;
                    Settings.Default.LenghtArrow         = 1.5;
                    Settings.Default.TitleBlockVertical  = 2;
                    Settings.Default.StructureGap        = 0.2;
                    Settings.Default.RowDistance         = 0.3;
                }
            }
            Settings.Default.Save();
        }

        /// <summary>
        /// Fills label captions from resources. The frame diameter caption is set when it is empty.
        /// The whole set is reset when any of four key labels is empty or when all is true.
        /// </summary>
        public static void SetSettings(bool all)
        {
            if (Settings.Default.StrukturFrameDiameter.Length <= 0)
            {
                Settings.Default.StrukturFrameDiameter = Resources.Deckeldurchmesser_Text;
                Settings.Default.Save();
            }
            if ((Settings.Default.Strukturbezeichnung.Length <= 0) ||
                (Settings.Default.StrukturDiameterOrWidth.Length <= 0) ||
                (Settings.Default.PipeName.Length <= 0) ||
                (Settings.Default.PipeInnerDM.Length <= 0) ||
                (all))
            {
                Settings.Default.Strukturbezeichnung        = Resources.Schachtbezeichnung_Text;
                Settings.Default.Strukturtyp                = Resources.Schachttyp_Text;
                Settings.Default.StrukturRechtswert         = Resources.Rechtswert_Mitte_Text;
                Settings.Default.StrukturHochwert           = Resources.Hochwert_Mitte_Text;
                Settings.Default.Strukturhoehe              = Resources.Deckelhoehe_Text;
                Settings.Default.Struktursohle              = Resources.Schachtsohle_Text;
                Settings.Default.StrukturDiameterOrWidth    = Resources.Schachtdurchmesser_Text;
                Settings.Default.StrukturHeight             = Resources.Schachthoehe_Text;
                Settings.Default.StrukturInnerLength        = Resources.Schachtlaenge_Text;
                Settings.Default.StrukturInnerWidth         = Resources.Schachtbreite_Text;
                Settings.Default.StrukturFrameDiameter      = Resources.Deckeldurchmesser_Text;
                Settings.Default.PipeName                   = Resources.Name_Text;
                Settings.Default.PipeTarget                 = Resources.von_nach_Text;
                Settings.Default.PipeMaterial               = Resources.Material_Text;
                Settings.Default.PipeInnerDM                = Resources.Innendurchmesser_Text;
                Settings.Default.PipeInnerHeight            = Resources.Profilhoehe_Text;
                Settings.Default.PipeInnerWidth             = Resources.Profilbreite_Text;
                Settings.Default.PipeGefaelle               = Resources.Gefaelle_Text;
                Settings.Default.PipeHoehe                  = Resources.Rohrsohle_Mitte_Text;
                Settings.Default.PipeWandung                = Resources.Rohrsohle_Innen_Text;
                Settings.Default.PipeProfil                 = Resources.Profilart_Text;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Applies _drawingScale again to references of blocks created in this run, in a separate
        /// locked transaction after Create's commit. For each prefixed block, only the first
        /// matching reference is changed, and a failing scale assignment is ignored.
        /// </summary>
        private void Scale_Sketch()
        {
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            using (Transaction acTrans =
                   HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in (BlockTable)acTrans.GetObject(_db.BlockTableId, OpenMode.ForRead))
                {
                    BlockTableRecord btr = (BlockTableRecord)acTrans.GetObject(id, OpenMode.ForWrite);
                    if ((btr != null) && (btr.Name.Contains(Settings.Default.PreTextStructure)))
                    {
                        foreach (ObjectId referenceId in btr.GetBlockReferenceIds(true, true))
                        {
                            BlockReference br2 = (BlockReference)acTrans.GetObject(referenceId, OpenMode.ForWrite);
                            if (_listreference.Contains(br2.Name))
                            {
                                try { br2.ScaleFactors = new Scale3d(_drawingScale, _drawingScale, _drawingScale); }
                                catch { }
                                break;
                            }
                        }
                    }
                }
                acTrans.Commit();
            }
        }
    }
}
