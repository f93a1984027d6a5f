/*
 * Drives the settings database dialog by opening the database from a folder and loading one
 * state's meanings, split by kind, into four mapping lists whose rows offer the drawing's layers.
 * Setting DBdirectory starts everything: it opens the context through SettingsHelper.GetDataBase,
 * which creates and seeds a missing database, takes the folder from the opened file's path, and
 * then loads the state named in the saved settings. SaveSettings writes the chosen layer of each
 * checked row into its meaning and saves the context and the folder. ResetAndUpdateDadaBase
 * reseeds and then reloads the same state by name.
 */
using Autodesk.Civil.ApplicationServices;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Properties;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace OKSTRA.Model.SettingsDataBase
{
    /// <summary>
    /// Model of the settings database dialog: the database folder, the selected state's meanings
    /// per kind with the layer each is matched by, reset and update of the catalogue.
    /// </summary>
    public class DataBaseModel : INotifyPropertyChanged
    {
        private readonly CivilDocument _document;
        private SettingsContext _settingsDataBase;
        private string _dBdirectory;
        private List<DatabaseObject> _mappingPoints = new(), _mappingLines = new(), _mappingHatches = new(), _mappingText = new();

        public DataBaseModel(CivilDocument document)
        {
            _document = document;
            // Assigned through the property rather than the field, so constructing the model
            // already opens the database and fills the mapping lists.
            DBdirectory = Settings.Default.DirectoryDB;
        }

        public StateData? SelectedState { get; private set; }

        public string DBdirectory
        {
            get => _dBdirectory;
            set
            {
                _settingsDataBase = SettingsHelper.GetDataBase(value, false);
                // The folder is read back from the opened database's path, so it can differ from
                // the value given, for example when that value is empty.
                _dBdirectory = Path.GetDirectoryName(_settingsDataBase.DbPath)!;
                LoadState(Settings.Default.SelectedDb);
                NotifyPropertyChanged();
            }
        }

        public List<DatabaseObject> MappingPoints { get => _mappingPoints; set { _mappingPoints = value; NotifyPropertyChanged(); } }
        public List<DatabaseObject> MappingLines { get => _mappingLines; set { _mappingLines = value; NotifyPropertyChanged(); } }
        public List<DatabaseObject> MappingHatches { get => _mappingHatches; set { _mappingHatches = value; NotifyPropertyChanged(); } }
        public List<DatabaseObject> MappingText { get => _mappingText; set { _mappingText = value; NotifyPropertyChanged(); } }

        private void LoadState(string name)
        {
            var states = _settingsDataBase.GetSortedStatesData().ToList();
            // Falls back to the first state in sorted order; with no states at all SelectedState
            // becomes null and the four mapping lists keep what they held before.
            SelectedState = states.FirstOrDefault(s => s.Name == name) ?? states.FirstOrDefault();
            if (SelectedState == null)
                return;
            // The state's meanings are queried by StateDataId and then sorted into the per-kind
            // lists used below.
            SelectedState.UpdateData(_settingsDataBase.FachData.Where(f => f.StateDataId == SelectedState.Id).ToList());
            // The layers a meaning can be matched by, listed as "Layer-name".
            var layers = DrawingHelper.GetLayerIDS().ToDictionary(l => l.Key, l => "Layer-" + l.Value);
            MappingPoints = SelectedState.PointData.Select(d => new DatabaseObject(d, layers, (ImageSource)null!)).ToList();
            MappingLines = SelectedState.LineData.Select(d => new DatabaseObject(d, layers, (ImageSource)null!)).ToList();
            MappingHatches = SelectedState.HatchData.Select(d => new DatabaseObject(d, layers, (ImageSource)null!)).ToList();
            MappingText = SelectedState.TextData.Select(d => new DatabaseObject(d, layers, (ImageSource)null!)).ToList();
        }

        /// <summary>Keeps the folder and stores the layer chosen for each checked meaning.</summary>
        public void SaveSettings()
        {
            foreach (var item in MappingPoints.Concat(MappingLines).Concat(MappingHatches).Concat(MappingText).Where(i => i.IsChecked))
            {
                // The selected key is looked up in the row's options, which read "Layer-name";
                // everything after the first '-' is stored, so "Layer-Road-Edge" gives
                // "Road-Edge". A key with no option leaves the comparer as it was.
                if (item.ComparerOptions != null && item.ComparerOptions.TryGetValue(item.SelectedComparer, out var option))
                    item.DbData.Comparer = option.Substring(option.IndexOf('-') + 1);
            }
            _settingsDataBase.SaveChanges();
            Settings.Default.DirectoryDB = _dBdirectory;
            Settings.Default.Save();
        }

        /// <summary>Rebuilds (reset) or completes (update) the selected state's catalogue from its file.</summary>
        public void ResetAndUpdateDadaBase(DBCreatorType type)
        {
            // The name is taken before seeding so that LoadState can select the same state again
            // afterwards; an empty name falls back to the first state.
            var name = SelectedState?.Name ?? "";
            // The constructor does all of the seeding and saving, so the instance itself is not
            // kept.
            _ = new DataBaseSeeder(_settingsDataBase, type, SelectedState);
            LoadState(name);
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
