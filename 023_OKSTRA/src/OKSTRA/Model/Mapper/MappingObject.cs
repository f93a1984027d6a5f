/*
 * Represents one row of the mapping view. A row holds the values describing a source object
 * (Comparer, Value1 to Value4, Icon), a check mark, and the Fach data name chosen for it from a
 * filterable list. AddFachData replaces the list of choices and wires a filtered collection view
 * over it. Typing into FilterTextFach refreshes that view, and opening the drop-down clears the
 * filter. When given setting data instead of plain names, AddFachData also picks the selection.
 */
using OKSTRA.Model.SettingsDataBase;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Windows.Media;

namespace OKSTRA.Model.Mapper
{
    public class MappingObject : INotifyPropertyChanged
    {
        private ObservableCollection<string> _alFachData;
        private ICollectionView _FachObjects;
        private string _FilterTextFach = string.Empty;
        private string _selectedData;
        private string _comparer;
        private string _value1;
        private string _value2;
        private string _value3;
        private string _value4;
        private bool _isChecked;
        private bool _isDropDownOpen;
        private ImageSource _Icon;

        public ObservableCollection<string> AlFachData 
        { 
            get => _alFachData; 
            set
            {
                _alFachData = value;
                NotifyPropertyChanged();
            }
        }
        public ICollectionView FachObjects
        {
            get => _FachObjects;
            set
            {
                _FachObjects = value;
                NotifyPropertyChanged();
            }
        }
        public string SelectedFachData
        {
            get => _selectedData;
            set
            {
                _selectedData = value;
                NotifyPropertyChanged();
            }
        }
        public string Comparer
        {
            get => _comparer;
            set
            {
                _comparer = value;
                NotifyPropertyChanged();
            }
        }
        public string Value1
        {
            get => _value1;
            set
            {
                _value1 = value;
                NotifyPropertyChanged();
            }
        }
        public string Value2
        {
            get => _value2;
            set
            {
                _value2 = value;
                NotifyPropertyChanged();
            }
        }
        public string Value3
        {
            get => _value3;
            set
            {
                _value3 = value;
                NotifyPropertyChanged();
            }
        }
        public string Value4
        {
            get => _value4;
            set
            {
                _value4 = value;
                NotifyPropertyChanged();
            }
        }
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                NotifyPropertyChanged();
            }
        }
        public string FilterTextFach
        {
            get => _FilterTextFach;
            set
            {
                // Needs FachObjects to exist, so AddFachData has to have run first; the second
                // constructor leaves it null.
                if (_FilterTextFach != value)
                {
                    _FilterTextFach = value;
                    FachObjects.Refresh();
                    NotifyPropertyChanged();
                }
            }
        }
        public bool IsDropDownOpen
        {
            get => _isDropDownOpen;
            set
            {
                // Opening the drop-down clears any earlier filter so the full list shows. The
                // extra notification for FilterTextFach is raised even when the text was already
                // empty.
                if(value == true)
                    FilterTextFach = string.Empty;
                NotifyPropertyChanged(nameof(FilterTextFach));
                _isDropDownOpen = value;
                NotifyPropertyChanged();
            }
        }
        public ImageSource Icon
        {
            get => _Icon;
            set 
            {
                _Icon = value;
                NotifyPropertyChanged();
            }
        }

        public MappingObject(List<string> allFachData ,
            string comp ,string v1 , string v2,
            string selectedFachdata , ImageSource icon ,
            string v3 = "" ,string v4 = "")
        {
            Comparer = comp;
            Value1 = v1;
            Value2 = v2;
            AddFachData(allFachData);
            SelectedFachData = selectedFachdata;
            Icon = icon;
            Value3 = v3;
            Value4 = v4;
        }
        /// <summary>
        /// Sets no choice list, so AlFachData and FachObjects stay null until AddFachData is
        /// called.
        /// </summary>
        public MappingObject(string selectedFachData, string comp, string v1, string v2, string v4 = "")
        {
            SelectedFachData = selectedFachData;
            Comparer = comp;
            Value1 = v1;
            Value2 = v2;
            Value4 = v4;

        } 

        public void AddFachData(List<string> allFachData)
        {
            // Clearing the old collection before replacing it also empties any view still bound to
            // it.
            if (AlFachData != null)
                AlFachData.Clear();
            AlFachData = new ObservableCollection<string>(allFachData);
            // A new collection gets a new default view, so the filter has to be attached again
            // each time.
            FachObjects = CollectionViewSource.GetDefaultView(AlFachData);
            FachObjects.Filter = new(FilterFach);
            FachObjects.Refresh();
        }
        public void AddFachData(List<SettingData> allSettingdata)
        {
            AddFachData(allSettingdata.Select(p => p.Name).ToList());
            // Selection order: first the setting whose Comparer equals this row's Comparer, else
            // the first whose Description equals the saved Sonstiges setting, else the first
            // setting. An empty list yields a new SettingData. Example: with settings A (Comparer
            // "K1") and B (Description equal to the Sonstiges setting), a row with Comparer "K2"
            // does not match A, so B is selected.
            SettingData settingData = allSettingdata.Count > 0 ? allSettingdata?.FirstOrDefault(f => f.Comparer == Comparer) ?? allSettingdata?.FirstOrDefault(f => f.Description == Properties.Settings.Default.Sonstiges) ?? allSettingdata.First() : new SettingData();
            SelectedFachData = settingData.Name;

        }

        /// <summary>
        /// Matches case-insensitively on a substring, by lowering both sides. Non-string items are
        /// hidden, and an empty filter text shows every string.
        /// </summary>
        private bool FilterFach(object o)
        {
            var item = o as string;
            return item != null && item.ToLower().Contains(FilterTextFach.ToLower());
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        void NotifyPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new(propertyName));
        }
    }
}
