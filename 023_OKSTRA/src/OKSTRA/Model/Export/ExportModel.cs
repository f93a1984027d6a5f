/*
 * Backs the OKSTRA export settings with bindable state. The constructor opens the settings
 * database through the DBdirectory setter, chooses a state, reads the OKSTRA key tables for
 * version 2.022, and gathers the candidate drawing and Civil 3D objects through the helper classes
 * while advancing an AutoCAD progress meter. Choosing a state stores its name in the user
 * settings, loads that state's technical data and pushes the matching category of it into each
 * point, line, hatch and text object. The backed property setters raise PropertyChanged under
 * their own names, so a bound view follows each change. OkstraSymbol holds the four point-symbol
 * dimensions that are persisted in the settings.
 */
using Autodesk.AutoCAD.ApplicationServices;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.OklabiHelper;
using OKSTRA.Model.SettingsDataBase;
using Oklabi.NET.Wrapper;
using Oklabi.NET.Wrapper.Models.Daten;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Civ = Autodesk.Civil.ApplicationServices;
using Generic = System.Collections.Generic;

namespace OKSTRA.Model.Export
{
    public partial class ExportModel : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// There is one list per object category, and each is replaced as a whole through its
        /// property; when the state changes, only the point, line, hatch and text lists are
        /// refreshed in place.
        /// </summary>
        private Generic.List<ExportableObject> _PointsObjects;
        private Generic.List<ExportableObject> _LinesObjects;
        private Generic.List<ExportableObject> _hatchesObjects;
        private Generic.List<ExportableObject> _textsObjects;
        private Generic.List<ExportableObject> _DGMObjects;
        private Generic.List<ExportableObject> _AlignmentObjects;
        private Generic.List<ExportableObject> _CorridorObjects;
        private Generic.List<ExportableObject> _SEObjects;
        private Generic.List<ExportableObject> _EmbankmentObjects;

        /// <summary>
        /// These key tables are loaded in the constructor, keyed by code with the display text as
        /// value; each one has a matching string collection built from it.
        /// </summary>
        private Generic.Dictionary<string, string> _OkstraDGMType;

        private Generic.Dictionary<string, string> _OkstraAlignmentTypes;

        private Generic.Dictionary<string, string> _OkstraProfileTypes;

        private Generic.Dictionary<string, string> _OkstraNetzTypes;

        private Generic.Dictionary<string, string> _OkstraStreetCatgry;

        private Generic.Dictionary<string, string> _CrossSectionTyps;

        private Generic.Dictionary<string, string> _SpurTyps;

        private Generic.Dictionary<string, string> _OkstraEmbankmentType;

        /// <summary>
        /// This is the version passed to every key-table lookup, so the constructor sets it before
        /// any table is read.
        /// </summary>
        private Oklabi_NET.Version _OkstraVersion;

        /// <summary>
        /// This public field backs ExportPath; writing to it directly skips the PropertyChanged
        /// notification that the property setter raises.
        /// </summary>
        public string _ExportPath;

        /// <summary>
        /// The meter is created, stopped and disposed inside the constructor, so after a successful
        /// construction this field refers to a disposed meter.
        /// </summary>
        public Autodesk.AutoCAD.Runtime.ProgressMeter _progressMeter;

        /// <summary>
        /// This public field backs PointSymbol; the constructor fills it from the saved wl, wr, hu
        /// and hd settings, and SaveSymbol writes it back.
        /// </summary>
        public OkstraSymbol _pointSymbol;
        #endregion

        #region Props

        /// <summary>
        /// Each setter replaces the whole list and notifies under the property name; changing items
        /// inside the list raises nothing, which is why UpdateStateContent notifies explicitly.
        /// </summary>
        public Generic.List<ExportableObject> PointsObjects
        {
            get => _PointsObjects;
            set
            {
                _PointsObjects = value;
                NotifyPropertyChanged();
            }
        }
        public Generic.List<ExportableObject> LinesObjects
        {
            get => _LinesObjects;
            set
            {
                _LinesObjects = value;
                NotifyPropertyChanged();
            }
        }
        public Generic.List<ExportableObject> HatchesObjects
        {
            get => _hatchesObjects;
            set
            {
                _hatchesObjects = value;
                NotifyPropertyChanged();
            }
        }
        public Generic.List<ExportableObject> TextsObjects
        {
            get => _textsObjects;
            set
            {
                _textsObjects = value;
                NotifyPropertyChanged();
            }
        }


        public Generic.List<ExportableObject> DGMObjects
        {
            get => _DGMObjects;
            set
            {
                _DGMObjects = value;
                NotifyPropertyChanged();
            }
        }
        public Generic.List<ExportableObject> AlignmentObjects
        {
            get => _AlignmentObjects;
            set
            {
                _AlignmentObjects = value;
                NotifyPropertyChanged();
            }
        }
        public Generic.List<ExportableObject> CorridorObjects
        {
            get => _CorridorObjects;
            set
            {
                _CorridorObjects = value;
                NotifyPropertyChanged();
            }
        }

        public Generic.List<ExportableObject> SEObjects
        {
            get => _SEObjects;
            set
            {
                _SEObjects = value;
                NotifyPropertyChanged();
            }
        }

        public Generic.List<ExportableObject> EmbankmentObjects
        {
            get => _EmbankmentObjects;
            set
            {
                _EmbankmentObjects = value;
                NotifyPropertyChanged();
            }
        }

        public Generic.Dictionary<string, string> OkstraDGMTypes
        {
            get => _OkstraDGMType;
            set
            {
                _OkstraDGMType = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// This is a sorted view of OkstraDGMTypes as "Value;Key" strings: an entry with key K and
        /// value V becomes "V;K", so sorting orders by display text first. Every other key-table
        /// collection below follows the same pattern.
        /// </summary>
        public Generic.IEnumerable<string> OkstraDGMTypesCollection { get; set; }

        public Generic.Dictionary<string, string> OkstraAlignmentTypes
        {
            get => _OkstraAlignmentTypes;
            set
            {
                _OkstraAlignmentTypes = value;
                NotifyPropertyChanged();
            }
        }
        public Generic.IEnumerable<string> OkstraAlignmentTypesCollection { get; set; }

        public Generic.Dictionary<string, string> OkstraProfileTypes
        {
            get => _OkstraProfileTypes;
            set
            {
                _OkstraProfileTypes = value;
                NotifyPropertyChanged();
            }
        }
        public Generic.IEnumerable<string> OkstraProfileTypesCollection { get; set; }

        public Generic.Dictionary<string, string> OkstraNetzTypes
        {
            get => _OkstraNetzTypes;
            set
            {
                _OkstraNetzTypes = value;
                NotifyPropertyChanged();
            }
        }
        public Generic.IEnumerable<string> OkstraNetzCollection { get; set; }

        public Generic.Dictionary<string, string> OkstraStreetCatgry
        {
            get => _OkstraStreetCatgry;
            set
            {
                _OkstraStreetCatgry = value;
                NotifyPropertyChanged();
            }
        }
        public Generic.IEnumerable<string> StreetCatgryCollection { get; set; }

        public Generic.Dictionary<string, string> CrossSectionTyps
        {
            get => _CrossSectionTyps;
            set
            {
                _CrossSectionTyps = value;
                NotifyPropertyChanged();
            }
        }
        public Generic.IEnumerable<string> CrossSectionTypsCollection { get; set; }

        public Generic.Dictionary<string, string> SpurTyps
        {
            get => _SpurTyps;
            set
            {
                _SpurTyps = value;
                NotifyPropertyChanged();
            }
        }
        public Generic.IEnumerable<string> SpurTypsCollection { get; set; }

        public Generic.Dictionary<string, string> OkstraEmbankmentTypes
        {
            get => _OkstraEmbankmentType;
            set
            {
                _OkstraEmbankmentType = value;
                NotifyPropertyChanged();
            }
        }

        public Generic.IEnumerable<string> OkstraEmbankmentTypesCollection { get; set; }

        public Oklabi_NET.Version SelectedOkstraVersion
        {
            get => _OkstraVersion;
            set
            {
                _OkstraVersion = value;
                NotifyPropertyChanged();
            }
        }

        public string ExportPath
        {
            get => _ExportPath;
            set
            {
                _ExportPath = value;
                NotifyPropertyChanged();
            }
        }
        public OkstraSymbol PointSymbol
        {
            get => _pointSymbol;
            set
            {
                _pointSymbol = value;
                NotifyPropertyChanged();
            }
        }

        private List<StateData> _states;

        private StateData _selectedState;

        /// <summary>
        /// Opening a database reloads everything derived from it. The settings context is replaced
        /// first, so the SelectedState setter triggered below already sees the new context and can
        /// load that state's data.
        /// </summary>
        public string DBdirectory
        {
            get => _dBdirectory;
            set
            {
                _SettingsDataBase = SettingsHelper.GetDataBase(value, false);
                _dBdirectory = Path.GetDirectoryName(_SettingsDataBase.DbPath);
                States = _SettingsDataBase.GetSortedStatesData().ToList();
                // With no current selection, the state named in the saved settings is used, or the
                // first state when no name is saved; a saved name that matches no state yields
                // null.
                if (SelectedState == null)
                {
                    SelectedState = string.IsNullOrEmpty(Properties.Settings.Default.SelectedDb) ? States.FirstOrDefault() : States.FirstOrDefault(s => s.Name == Properties.Settings.Default.SelectedDb);
                }
                else
                {
                    // A previous selection is looked up again by name in the freshly loaded list,
                    // because the old object belongs to the previous list. If that name no longer
                    // exists, the selection becomes null and the setter stops before saving
                    // anything.
                    SelectedState = States.FirstOrDefault(s => s.Name == SelectedState.Name);
                }
                _dBdirectory = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// This is the settings database context. It is assigned only by the DBdirectory setter and
        /// read by the constructor and the SelectedState setter, which skips loading technical data
        /// while it is null.
        /// </summary>
        private SettingsContext _SettingsDataBase { get; set; }
        private string _dBdirectory;
        public List<StateData> States
        {
            get => _states;
            set
            {
                _states = value;
                NotifyPropertyChanged();
            }
        }
        public StateData SelectedState
        {
            get => _selectedState;
            set
            {
                // The notification goes out before the null check, so a bound view also learns of
                // a cleared selection; the remaining steps need a state.
                _selectedState = value; NotifyPropertyChanged();
                if (_selectedState == null)
                {
                    return;
                }
                // The chosen state's name is saved immediately, so the next session and the
                // constructor's lookup by SelectedDb both find it.
                Properties.Settings.Default.SelectedDb = _selectedState.Name;
                Properties.Settings.Default.Save();
                if (_SettingsDataBase != null)
                {
                    // Only technical data whose StateDataId equals this state's Id is handed over;
                    // without a settings context, the state keeps whatever data it already had.
                    SelectedState.UpdateData(_SettingsDataBase.FachData.Where(f => f.StateDataId == SelectedState.Id).ToList());
                }

                // This runs after UpdateData, so the object lists are filled from this state's
                // freshly loaded data.
                UpdateStateContent();
            }
        }
        #endregion

        /// <summary>
        /// An exception during loading reaches the caller (the command reports it); the cursor is
        /// always reset.
        /// </summary>
        public ExportModel(Civ.CivilDocument civilDoc)
        {

            try
            {
                // Assigning DBdirectory opens the settings database and selects a state, so it
                // must come first: the next line dereferences the context it creates.
                DBdirectory = Properties.Settings.Default.DirectoryDB;
                States = _SettingsDataBase.GetSortedStatesData().ToList();

                // The state is chosen again from the saved name, against the list just reloaded;
                // the SelectedState setter stores that name whenever it receives a non-null state.
                SelectedState = string.IsNullOrEmpty(Properties.Settings.Default.SelectedDb) ? States.FirstOrDefault() : States.FirstOrDefault(s => s.Name == Properties.Settings.Default.SelectedDb);
                PointSymbol = new OkstraSymbol(Properties.Settings.Default.wl, Properties.Settings.Default.wr,
                    Properties.Settings.Default.hu, Properties.Settings.Default.hd);
                // The wait cursor is shown only from this point on; the finally block restores the
                // arrow even when a lookup or helper throws.
                Mouse.OverrideCursor = Cursors.Wait;
                _progressMeter = new Autodesk.AutoCAD.Runtime.ProgressMeter();

                SelectedOkstraVersion = OkstraVersion.Parse("2.022");

                // GetFileName already ends the name in .xml, so ChangeExtension leaves it as it
                // is.
                ExportPath = Path.ChangeExtension(GetFileName(), ".xml");
                // Each load step below advances the meter once; Stop and Dispose are reached only
                // when every step succeeds.
                _progressMeter.SetLimit(10);
                _progressMeter.Start("Reading C3D Data");
                _progressMeter.MeterProgress();
                // Each key table is fetched by its table name for the selected version and then
                // turned straight into its sorted "Value;Key" collection.
                OkstraDGMTypes = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Art_DGM", SelectedOkstraVersion);
                // The ToList snapshot fixes the entries, but OrderBy is deferred, so the
                // collection is sorted afresh each time it is enumerated.
                OkstraDGMTypesCollection = OkstraDGMTypes.Select(t => $"{t.Value};{t.Key}").ToList().OrderBy(t => t);
                OkstraAlignmentTypes = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Art_Achse", SelectedOkstraVersion);
                OkstraAlignmentTypesCollection = OkstraAlignmentTypes.Select(t => $"{t.Value};{t.Key}").ToList().OrderBy(t => t);
                OkstraProfileTypes = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Art_Gradiente", SelectedOkstraVersion);
                OkstraProfileTypesCollection = OkstraProfileTypes.Select(t => $"{t.Value};{t.Key}").ToList().OrderBy(t => t);
                OkstraNetzTypes = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Netzfunktion_Achse", SelectedOkstraVersion);
                OkstraNetzCollection = OkstraNetzTypes.Select(t => $"{t.Value};{t.Key}").ToList().OrderBy(t => t);
                OkstraStreetCatgry = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Strassenkategorie_RAS_N_RIN", SelectedOkstraVersion);
                StreetCatgryCollection = OkstraStreetCatgry.Select(t => $"{t.Value};{t.Key}").ToList().OrderBy(t => t);
                CrossSectionTyps = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Art_Profillinie", SelectedOkstraVersion);
                CrossSectionTypsCollection = CrossSectionTyps.Select(t => $"{t.Value};{t.Key}").ToList().OrderBy(t => t);
                SpurTyps = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Art_verallg_Spur", SelectedOkstraVersion);
                SpurTypsCollection = SpurTyps.Select(t => $"{t.Value};{t.Key}").ToList().OrderBy(t => t);
                OkstraEmbankmentTypes = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Art_Boeschung", SelectedOkstraVersion);
                OkstraEmbankmentTypesCollection = OkstraEmbankmentTypes.Select(t => $"{t.Value};{t.Key}").ToList().OrderBy(t => t);
                _progressMeter.MeterProgress();
                // The point, line, hatch and text candidates depend on the selected state. The
                // DGM, alignment and superelevation helpers read the Civil 3D document, and the
                // corridor and embankment helpers take no argument.
                PointsToExport = PointsHelper.GetPointIds(SelectedState);
                _progressMeter.MeterProgress();
                LinesToExport = LinesHelper.GetLinesIds(SelectedState);
                _progressMeter.MeterProgress();
                HatchesToExport = HatchesHelper.GetHatchIds(SelectedState);
                _progressMeter.MeterProgress();
                TextsToExport = TextHelper.GetTextIds(SelectedState);
                _progressMeter.MeterProgress();
                DGMToExport = DGMHelper.GetDGMS(civilDoc);
                _progressMeter.MeterProgress();
                AlignmentToExport = AlignmentHelper.GetAlignments(civilDoc);
                _progressMeter.MeterProgress();
                CorridorToExport = CorridorHelper.GetCorridors();
                _progressMeter.MeterProgress();
                SEToExport = SuperelevationHelper.GetSuperElevationData(civilDoc);
                _progressMeter.MeterProgress();
                EmbankmentToExport = EmbankmentHelper.GetEmbankments();
                _progressMeter.MeterProgress();
                _progressMeter.Stop();
                _progressMeter.Dispose();
            }
            catch { throw; }
            finally { Mouse.OverrideCursor = Cursors.Arrow; }
        }

        /// <summary>
        /// This pushes the selected state's technical data into each loaded point, line, hatch and
        /// text object, passing the object's Name to UpdateData. Lists not yet loaded are skipped,
        /// and the other categories are left untouched. SelectedState must not be null, because its
        /// FachData is read directly.
        /// </summary>
        private void UpdateStateContent()
        {
            if (PointsObjects != null)
            {
                foreach (var o in PointsObjects)
                {
                    // The filter runs again for each object, so every call gets its own list
                    // holding only entries of that category.
                    o.UpdateData(SelectedState.FachData.Where(f => f.DataType == FachDataType.Point).ToList(), o.Name);
                }
                // An explicit notification is needed because the list reference is unchanged, so
                // the property setter never fires.
                NotifyPropertyChanged(nameof(PointsObjects));
            }
            if (LinesObjects != null)
            {
                foreach (var o in LinesObjects)
                {
                    o.UpdateData(SelectedState.FachData.Where(f => f.DataType == FachDataType.Line).ToList(), o.Name);
                }
                NotifyPropertyChanged(nameof(LinesObjects));
            }
            if (HatchesObjects != null)
            {
                foreach (var o in HatchesObjects)
                {
                    o.UpdateData(SelectedState.FachData.Where(f => f.DataType == FachDataType.Hatch).ToList(), o.Name);
                }
                NotifyPropertyChanged(nameof(HatchesObjects));
            }
            if (TextsObjects != null)
            {
                foreach (var o in TextsObjects)
                {
                    o.UpdateData(SelectedState.FachData.Where(f => f.DataType == FachDataType.Text).ToList(), o.Name);
                }
                NotifyPropertyChanged(nameof(TextsObjects));
            }

        }

        /// <summary>
        /// This builds the default export name from the active drawing's folder and base name plus
        /// the suffix _okstra.xml. A drawing name without a folder part, such as an unsaved
        /// drawing, falls back to the user's Documents folder.
        /// </summary>
        private string GetFileName()
        {
            string defaultPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager
                                                           .MdiActiveDocument;

            string path = Path.GetDirectoryName(doc.Name);
            if (string.IsNullOrEmpty(path))
            {
                path = defaultPath;
            }

            // For example, a drawing named C:\Projects\road.dwg yields
            // C:\Projects\road_okstra.xml.
            return $"{path}{Path.DirectorySeparatorChar}{Path.GetFileNameWithoutExtension(doc.Name)}_okstra.xml";
        }
        /// <summary>
        /// This persists the current symbol dimensions under the same settings keys the constructor
        /// reads them from (wl, wr, hu and hd) and saves the settings at once.
        /// </summary>
        public void SaveSymbol()
        {
            Properties.Settings.Default.wl = PointSymbol.WidthLeft;
            Properties.Settings.Default.wr = PointSymbol.WidthRight;
            Properties.Settings.Default.hu = PointSymbol.HeightAbove;
            Properties.Settings.Default.hd = PointSymbol.HeightDown;
            Properties.Settings.Default.Save();
        }
        #region Notify
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling setter's name, so setters pass nothing;
        /// UpdateStateContent passes names explicitly because it is not a setter.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        #endregion
    }



    /// <summary>
    /// This is a plain holder for the four point-symbol extents, with no validation, so zero or
    /// negative values pass through unchanged.
    /// </summary>
    public class OkstraSymbol
    {
        public double WidthLeft { get; set; }
        public double WidthRight { get; set; }
        public double HeightAbove { get; set; }
        public double HeightDown { get; set; }

        /// <summary>
        /// The arguments follow the settings order wl, wr, hu, hd, which maps hu to HeightAbove and
        /// hd to HeightDown.
        /// </summary>
        public OkstraSymbol(double wl, double wr, double ha, double hd)
        {
            WidthLeft = wl;
            WidthRight = wr;
            HeightAbove = ha;
            HeightDown = hd;
        }

    }
}
