/*
 * Holds the state behind the mapping view: the open settings database, its list of states, the
 * chosen state and four lists of mapping rows for points, lines, hatches and texts. Setting
 * DBdirectory opens the database, reloads the states and picks a state. Setting SelectedState
 * stores its name in the user settings, loads that state's Fach data from the database and then
 * builds or refreshes the four lists. SaveDataBase writes the checked rows back, and
 * ResetAndUpdateDadaBase reseeds the database and reselects the same state by name. Every property
 * raises PropertyChanged so bound views follow.
 */
using CommunityToolkit.Mvvm.Messaging;
using OKSTRA.Model.OklabiHelper;
using OKSTRA.Model.SettingsDataBase;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;

namespace OKSTRA.Model.Mapper
{
    public class MappingModel : INotifyPropertyChanged
    {
        string _dBdirectory;
        List<StateData> _states;
        StateData _selectedState;

        List<MappingObject> _allPointsData;
        List<MappingObject> _allLinesData;
        List<MappingObject> _allTextData;
        List<MappingObject> _allHatchData;

        public string DBdirectory
        {
            get => _dBdirectory;
            set
            {
                // The directory kept is taken from the opened database's own path, not from the
                // value passed in.
                _SettingsDataBase = SettingsHelper.GetDataBase(value, false);
                _dBdirectory = Path.GetDirectoryName(_SettingsDataBase.DbPath);

                States = _SettingsDataBase
                    .GetSortedStatesData()
                    .ToList();

                // On first load the state named in the user settings is chosen, or the first state
                // when none is saved. Later loads look up the current state's name in the new
                // list, which gives null when that name is gone.
                if (SelectedState == null)
                {
                    SelectedState = string.IsNullOrEmpty(Properties.Settings.Default.SelectedDb)
                        ? States.FirstOrDefault()
                        : States.FirstOrDefault(s => s.Name == Properties.Settings.Default.SelectedDb);
                }
                else
                {
                    SelectedState = States.FirstOrDefault(s => s.Name == SelectedState.Name);
                }
                NotifyPropertyChanged();
            }
        }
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
                _selectedState = value;
                NotifyPropertyChanged();
                // A null state is stored and announced, but nothing is saved to the settings and
                // the four lists are left as they were.
                if (_selectedState != null)
                {
                    Properties.Settings.Default.SelectedDb = _selectedState.Name;
                    Properties.Settings.Default.Save();
                    // Passes only the Fach data rows whose StateDataId matches this state.
                    if (_SettingsDataBase != null)
                        SelectedState
                            .UpdateData(_SettingsDataBase
                            .FachData
                            .Where(f => f.StateDataId == SelectedState.Id)
                            .ToList());
                    
                    UpdateState();
                }
            }
        }
        public List<MappingObject> AllPointsData
        {
            get => _allPointsData;
            set
            {
                _allPointsData = value;
                NotifyPropertyChanged();
            }
        }
        public List<MappingObject> AllLinesData
        {
            get => _allLinesData;
            set
            {
                _allLinesData = value;
                NotifyPropertyChanged();
            }
        }
        public List<MappingObject> AllTextData
        {
            get => _allTextData;
            set
            {
                _allTextData = value;
                NotifyPropertyChanged();
            }
        }
        public List<MappingObject> AllHatchData 
        { 
            get => _allHatchData;
            set
            {
                _allHatchData = value;
                NotifyPropertyChanged();
            }
        }
        SettingsContext _SettingsDataBase { get; set; }

        public MappingModel()
        {
            DBdirectory = Properties.Settings.Default.DirectoryDB;
        }

        /// <summary>
        /// Existing non-empty lists keep their row objects, so values and check marks the user set
        /// survive a state change. Each row only gets the new state's choices and reselects from
        /// them. An empty or null list is built anew by the helper for that kind.
        /// </summary>
        void UpdateState()
        {
            if (SelectedState == null || _SettingsDataBase == null) return;

            if (AllPointsData != null && AllPointsData.Count > 0)
            {
                foreach (var item in AllPointsData)
                {
                    item.AddFachData(SelectedState.PointData);
                }
            }
            else
            {
                AllPointsData = CivilHelper.PointsHelper.GetPointMappingObjects(SelectedState.PointData);
            }
            if (AllLinesData != null && AllLinesData.Count > 0)
            {
                foreach (var item in AllLinesData)
                {
                    item.AddFachData(SelectedState.LineData);
                }
            }
            else
            {
                AllLinesData = CivilHelper.LinesHelper.GetLineMappingObject(SelectedState.LineData);
            }
            if (AllHatchData != null && AllHatchData.Count > 0)
            {
                foreach (var item in AllHatchData)
                {
                    item.AddFachData(SelectedState.HatchData);
                }
            }
            else
            {
                AllHatchData = CivilHelper.HatchesHelper.GetHatchMappingObject(SelectedState.HatchData);
            }
            if (AllTextData != null && AllTextData.Count > 0)
            {
                foreach (var item in AllTextData)
                {
                    item.AddFachData(SelectedState.TextData);
                }
            }
            else
            {
                AllTextData = CivilHelper.TextHelper.GetTextMappingObject(SelectedState.TextData);
            }
        }
        /// <summary>
        /// Expects SelectedState and all four lists to be set, as they are once UpdateState has
        /// run. Unchecked rows are skipped, and all changes are written with one SaveChanges at the
        /// end.
        /// </summary>
        public void SaveDataBase()
        {
            foreach (var item in AllPointsData)
            {
                if (item.IsChecked)
                {
                    SelectedState.SaveSettingData(item, FachDataType.Point);
                }
            }
            foreach (var item in AllLinesData)
            {
                if (item.IsChecked)
                {
                    SelectedState.SaveSettingData(item, FachDataType.Line);
                }
            }
            foreach (var item in AllHatchData)
            {
                if (item.IsChecked)
                {
                    SelectedState.SaveSettingData(item, FachDataType.Hatch);
                }
            }
            foreach (var item in AllTextData)
            {
                if (item.IsChecked)
                {
                    SelectedState.SaveSettingData(item, FachDataType.Text);
                }
            }
            _SettingsDataBase.SaveChanges();
        }
        public void ResetAndUpdateDadaBase(DBCreatorType type)
        {
            if (_SettingsDataBase == null)
            {
                MessageBox.Show("Dabase Not Found");
                return;
            }
            // Keeps the state's Name, because the reloaded list holds new objects and the state
            // has to be found again by name.
            string oldselectedStateId = SelectedState.Name;
            // The seeder does its work while being constructed, and the instance is not used
            // afterwards.
            DataBaseSeeder seeder = new(_SettingsDataBase, type,SelectedState);
            States = _SettingsDataBase.GetSortedStatesData()
                    .ToList();
            // Assigning the found state runs the SelectedState setter, which reloads its Fach data
            // and refreshes the lists from the reseeded database.
            SelectedState = States.FirstOrDefault(s => s.Name == oldselectedStateId);

        }
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters can call this with no
        /// argument.
        /// </summary>
        void NotifyPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new(propertyName));
        }
    }
}
