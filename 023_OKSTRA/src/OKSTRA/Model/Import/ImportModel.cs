/*
 * Holds the state behind importing OKSTRA objects into a Civil 3D drawing: the full set of read
 * objects, per-kind lists split from it, per-kind lists of objects chosen for import, the
 * drawing's style, layer and hatch pattern lookups, and the mapping settings of the selected
 * state. Assigning AllOkstraObjects fills every per-kind source list in one pass. The constructor
 * opens the settings database, loads the states, reads the lookups from the document and starts
 * the point, line, hatch, surface, text, alignment, corridor and SE import collections empty. The
 * Fach lookups return an empty SettingData until a state is selected, and SaveDataBase writes
 * nothing while no state is selected.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Microsoft.EntityFrameworkCore;
using Oklabi.NET.Wrapper;
using Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.OklabiHelper;
using OKSTRA.Model.Properties;
using OKSTRA.Model.SettingsDataBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using SettingsContext = OKSTRA.Model.SettingsDataBase.SettingsContext;

namespace OKSTRA.Model.Import
{
   
    /// <summary>
    /// View model whose backing-field properties raise PropertyChanged on every assignment, so
    /// bound views refresh when a whole list is replaced.
    /// </summary>
    public class ImportModel:INotifyPropertyChanged
    {

        private ImportService _importService;
        public ImportService importService
        {
            get { return _importService; }
            set
            {
                _importService = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Source set from which all the per-kind lists below are derived; being a HashSet, an
        /// object appears in it at most once.
        /// </summary>
        private HashSet<OkstraObject> _allOkstraObjects;

        /// <summary>
        /// The setter must receive a non-null set, because every derived query below enumerates it
        /// immediately.
        /// </summary>
        public HashSet<OkstraObject> AllOkstraObjects
        {
            get { return _allOkstraObjects; }
            set
            {
                _allOkstraObjects = value;
                NotifyPropertyChanged();

                // Matching uses GetType() == typeof(...), an exact runtime type test, so an object
                // whose type derives from allgemeines_Punktobjekt lands in none of these lists.
                AllPointObjects = AllOkstraObjects.Where(o => o.GetType() == typeof(allgemeines_Punktobjekt)).Select(l => (allgemeines_Punktobjekt)l).ToList();
                AllLineObjects = AllOkstraObjects.Where(o => o.GetType() == typeof(allgemeines_Linienobjekt)).Select(l => (allgemeines_Linienobjekt)l).ToList();
                AllHatcheObjects=AllOkstraObjects.Where(o => o.GetType() == typeof(allgemeines_Flaechenobjekt)).Select(l => (allgemeines_Flaechenobjekt)l).ToList();
                AllSurfaceObjects=AllOkstraObjects.Where(o => o.GetType() == typeof(DGM)).Select(l => (DGM)l).ToList();
                AllTextObjects=AllOkstraObjects.Where(o => o.GetType() == typeof(Beschriftung)).Select(l => (Beschriftung)l).ToList();
         
                // AllAlignmentObjects must be assigned here before the two filters below, which
                // read it rather than AllOkstraObjects.
                AllAlignmentObjects=AllOkstraObjects.Where(o => o.GetType() == typeof(Achse)).Select(l => (Achse)l).ToList();

                // Only alignments with at least two hat_Querprofil entries count as having a
                // corridor: one with exactly one entry is left out, one with two is kept.
                AllAlignmentWithCorridor=AllAlignmentObjects.Where(a=> a.hat_Querprofil.Count > 1).ToList();
                // An alignment qualifies when it has a Deckenbuch and at least one of that
                // Deckenbuch's verallg_Spur entries carries a Querneigungsband; a Deckenbuch with
                // no such Spur excludes it.
                AllAlignmentWithSE = AllAlignmentObjects.Where(a=> a.hat_Deckenbuch != null && a.hat_Deckenbuch.hat_verallg_Spur.Any(s=>s.hat_Querneigungsband!=null)).ToList();
                AllEmbankmentObjects = AllOkstraObjects.Where(o => o.GetType() == typeof(Boeschung)).Select(l => (Boeschung)l).ToList();

                AllTreeObjects = AllOkstraObjects.Where(o => o.GetType() == typeof(Baum)).Select(l => (Baum)l).ToList();
            }
        }

        private List<allgemeines_Punktobjekt> _allPointObjects;

        public List<allgemeines_Punktobjekt> AllPointObjects
        {
            get { return _allPointObjects; }
            set
            {
                _allPointObjects = value;                
                NotifyPropertyChanged();
            }
        }

        private List<Baum> _allTreeObjects;

        public List<Baum> AllTreeObjects
        {
            get { return _allTreeObjects; }
            set { _allTreeObjects = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The constructor starts this list empty rather than null; adding to it raises no
        /// notification, only replacing the list does.
        /// </summary>
        private List<ImportObject> _PointsToImport;

        public List<ImportObject> PointsToImport
        {
            get { return _PointsToImport; }
            set
            {
                _PointsToImport = value;
                NotifyPropertyChanged();
            }
        }

        private List<allgemeines_Linienobjekt> _allLineObjects;

        public List<allgemeines_Linienobjekt> AllLineObjects
        {
            get { return _allLineObjects; }
            set
            {
                _allLineObjects = value;
                NotifyPropertyChanged();
            }
        }

        private List<ImportObject> _LinesToImport;

        public List<ImportObject> LinesToImport
        {
            get { return _LinesToImport; }
            set
            {
                _LinesToImport = value;
                NotifyPropertyChanged();
            }
        }

        private List<allgemeines_Flaechenobjekt> _allHatcheObjects;

        public List<allgemeines_Flaechenobjekt> AllHatcheObjects
        {
            get { return _allHatcheObjects; }
            set
            {
                _allHatcheObjects = value;
                NotifyPropertyChanged();
            }
        }

        private List<ImportObject> _hatchesToImport;

        public List<ImportObject> HatchesToImport
        {
            get { return _hatchesToImport; }
            set
            {
                _hatchesToImport = value;
                NotifyPropertyChanged();
            }
        }

        private List<DGM> _allSurfaceObjects;

        public List<DGM> AllSurfaceObjects
        {
            get { return _allSurfaceObjects; }
            set
            {
                _allSurfaceObjects = value;
                NotifyPropertyChanged();
            }
        }

        private List<ImportObject> _surfacesToImport;

        public List<ImportObject> SurfacesToImport
        {
            get { return _surfacesToImport; }
            set
            {
                _surfacesToImport = value;
                NotifyPropertyChanged();
            }
        }

        private List<Beschriftung> _allTextObjects;

        public List<Beschriftung> AllTextObjects
        {
            get { return _allTextObjects; }
            set
            {
                _allTextObjects = value;
                NotifyPropertyChanged();
            }
        }

        private List<ImportObject> _textToImport;

        public List<ImportObject> TextToImport
        {
            get { return _textToImport; }
            set
            {
                _textToImport = value;
                NotifyPropertyChanged();
            }
        }

        private List<Achse> _allAlignmentObjects;

        public List<Achse> AllAlignmentObjects
        {
            get { return _allAlignmentObjects; }
            set
            {
                _allAlignmentObjects = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// ObservableCollection raises CollectionChanged on each add or remove, so views bound here
        /// see single changes, unlike the List-based import properties.
        /// </summary>
        private ObservableCollection<ImportObject> _AlignmentsToImport;

        public ObservableCollection<ImportObject> AlignmentToImport
        {
            get { return _AlignmentsToImport; }
            set
            {
                _AlignmentsToImport = value;
                NotifyPropertyChanged();
            }
        }

        private List<Achse> _allAlignmentWithCorridor;

        public List<Achse> AllAlignmentWithCorridor
        {
            get { return _allAlignmentWithCorridor; }
            set
            {
                _allAlignmentWithCorridor = value;
                NotifyPropertyChanged();
            }
        }

        private ObservableCollection<ImportObject> _CorridorToImport;

        public ObservableCollection<ImportObject> CorridorToImport
        {
            get { return _CorridorToImport; }
            set
            {
                _CorridorToImport = value;
                NotifyPropertyChanged();
            }
        }

        private List<Achse> _allAlignmentWithSE;

        public List<Achse> AllAlignmentWithSE
        {
            get { return _allAlignmentWithSE; }
            set
            {
                _allAlignmentWithSE = value;
                NotifyPropertyChanged();
            }
        }

        private ObservableCollection<ImportObject> _SEToImport;

        public ObservableCollection<ImportObject> SEToImport
        {
            get { return _SEToImport; }
            set
            {
                _SEToImport = value;
                NotifyPropertyChanged();
            }
        }

        private List<Boeschung> _allEmbankmentObjects;

        public List<Boeschung> AllEmbankmentObjects
        {
            get { return _allEmbankmentObjects; }
            set
            {
                _allEmbankmentObjects = value;
                NotifyPropertyChanged();
            }
        }

        private List<ImportObject> _embankmentToImport;

        public List<ImportObject> EmbankmentToImport
        {
            get { return _embankmentToImport; }
            set
            {
                _embankmentToImport = value;
                NotifyPropertyChanged();
            }

        }

        private string _importPath;
        public string ImportPath
        {
            get { return _importPath; }
            set
            {
                _importPath = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Filled once in the constructor from GetSortedStatesData.
        /// </summary>
        private List<StateData> _states;

        public List<StateData> States
        {
            get { return _states; }
            set
            {
                _states = value;
                NotifyPropertyChanged();
            }
        }

        private StateData _selectedState;
        public StateData SelectedState
        {
            get => _selectedState;
            // The value is stored and announced before its data is loaded, so listeners may see
            // the state before UpdateData runs.
            set
            {
                _selectedState = value;
                NotifyPropertyChanged();
                // Both guards matter: clearing the selection or having no database skips the
                // reload instead of querying.
                if (_SettingsDataBase != null && SelectedState != null)
                {
                    // Passes only the FachData rows whose StateDataId equals the selected state's
                    // Id, so each state works on its own mapping rows.
                    SelectedState.UpdateData(_SettingsDataBase.FachData.Where(f => f.StateDataId == SelectedState.Id).ToList());
                }
            }
        }


        private bool _isSaveMapping;

        public bool IsSaveMapping
        {
            get { return _isSaveMapping; }
            set
            {
                _isSaveMapping = value;
                NotifyPropertyChanged();
            }
        }

        #region Civil3d
        public CivilDocument civilDocument { get; set; }

        /// <summary>
        /// Settings database context opened in the constructor and used for the state list, the
        /// per-state FachData and SaveDataBase.
        /// </summary>
        private SettingsContext _SettingsDataBase { get; set; }
        #endregion
        #region ObjectProperties      
        public Dictionary<ObjectId, string> PointStyles { get; set; }
        public Dictionary<ObjectId, string> PointLabelsStyles { get; set; }
        public Dictionary<ObjectId, string> AlignmentStyles { get; set; }
        public Dictionary<ObjectId, string> AlignmentLabelStyles { get; set; }
        public Dictionary<ObjectId, string> ProfileStyles { get; set; }
        public Dictionary<ObjectId, string> SurfaceStyles { get; set; }
        public Dictionary<ObjectId, string> TextStyles { get; set; }
        public Dictionary<ObjectId, string> AllLayers { get; set; }
        public List<string> HatchPatterns { get; set; }
        #endregion
        /// <summary>
        /// The database is opened first because States is read from it; SelectedState stays unset
        /// here, so no FachData is loaded yet.
        /// </summary>
        public ImportModel( CivilDocument Document)
        {
            // The database location comes from the application setting DirectoryDB.
            _SettingsDataBase = SettingsHelper.GetDataBase(Settings.Default.DirectoryDB, false);
            States = _SettingsDataBase.GetSortedStatesData().ToList();
            civilDocument = Document;
            // Restores the persisted choice that SaveSettings writes back.
            IsSaveMapping = Settings.Default.IsSaveMapping;

            // Each lookup maps a drawing ObjectId to its name and is read once here; later changes
            // in the drawing are not picked up.
            PointStyles = PointsHelper.GetPointStyleNames(Document);
            PointLabelsStyles = PointsHelper.GetPointLaybelStyleNames(Document);
            AlignmentStyles = AlignmentHelper.GetAlignmentStyles(Document);
            AlignmentLabelStyles = AlignmentHelper.GetAlignmentlabelStyles(Document);
            ProfileStyles = AlignmentHelper.GetProfileStyles(Document);
            HatchPatterns = HatchesHelper.GetHatchPatterns();
            SurfaceStyles = DGMHelper.GetDGMStyles(Document);
            TextStyles = TextHelper.GetTextStyles();
            AllLayers = DrawingHelper.GetLayerIDS();

            // Starting the import lists empty lets views and callers add to them without null
            // checks.
            PointsToImport = new List<ImportObject>();
            LinesToImport = new List<ImportObject>();       
            HatchesToImport = new List<ImportObject>();
            SurfacesToImport = new List<ImportObject>();
            TextToImport = new List<ImportObject>();
            AlignmentToImport = new ObservableCollection<ImportObject>();
            CorridorToImport = new ObservableCollection<ImportObject>();
            SEToImport = new ObservableCollection<ImportObject>();

        }

        /// <summary>
        /// Commits pending changes tracked by the settings context, but only while a state is
        /// selected; with no selection the call does nothing.
        /// </summary>
        public void SaveDataBase()
        {
            if (SelectedState != null)
            {
                _SettingsDataBase.SaveChanges();
    
            }
           
        }

        /// <summary>
        /// Returns a fresh, unsaved SettingData when fachbed is null or empty, no database is open,
        /// or no state is selected; otherwise the selected state resolves the entry by fachbed and
        /// type.
        /// </summary>
        public SettingData GetFachData(FachDataType type, string fachbed)
        {
            if (String.IsNullOrEmpty(fachbed) || _SettingsDataBase == null || SelectedState == null)
            {
                return new SettingData();
            }

            return SelectedState.GetSettingDataByFach(fachbed, type);
        }

        /// <summary>
        /// Same guards as GetFachData, but the selected state resolves the entry through
        /// GetFachbedeutungByComparer using comp and type.
        /// </summary>
        public SettingData GetFachDataForTree(FachDataType type, string comp)
        {
            if (String.IsNullOrEmpty(comp) || _SettingsDataBase == null || SelectedState == null)
            {
                return new SettingData();
            }
            return SelectedState.GetFachbedeutungByComparer(comp, type);
        }

        /// <summary>
        /// Copies IsSaveMapping into the application settings and persists them, so the next
        /// ImportModel starts with the same value.
        /// </summary>
        public void SaveSettings()
        {
            Settings.Default.IsSaveMapping = IsSaveMapping;
            Settings.Default.Save();
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// CallerMemberName fills propertyName with the calling property's name, so each setter can
        /// call this without arguments.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
