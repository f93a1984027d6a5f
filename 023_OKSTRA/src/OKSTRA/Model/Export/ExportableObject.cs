using OKSTRA.Model.SettingsDataBase;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace OKSTRA.Model.Export
{
    /// <summary>
    /// A row of the export dialog: a group of drawing objects (by layer, point code or name) with the
    /// OKSTRA meaning and key-table types chosen for it; rows nest (alignment → profiles, corridor →
    /// baselines → codes). Icon and the column visibilities are held as plain objects (the dialog
    /// puts an ImageSource and a Visibility there), so the model stays free of WPF types.
    /// </summary>
    public class ExportableObject : INotifyPropertyChanged
    {
        private bool _isChecked;
        private SettingData? _selectedFachbedeutung;
        private SettingData? _selectedFachbedeutung1;

        public ExportableObject()
        {
        }

        public ExportableObject(ExportableObject parent)
        {
            Parent = parent;
        }

        public ExportableObject(List<SettingData> fachbedeutungen, SettingData? selected)
        {
            Fachbedeutungen = fachbedeutungen;
            SelectedFachbedeutung = selected ?? fachbedeutungen.FirstOrDefault();
        }

        /// <summary>A row with two meanings (terrain models: their points and their break lines).</summary>
        public ExportableObject(List<SettingData> fachbedeutungen, SettingData? selected, List<SettingData> fachbedeutungen1, SettingData? selected1)
            : this(fachbedeutungen, selected)
        {
            Fachbedeutungen1 = fachbedeutungen1;
            SelectedFachbedeutung1 = selected1 ?? fachbedeutungen1.FirstOrDefault();
        }

        public ExportableObject? Parent { get; }
        public ObservableCollection<ExportableObject> ChildObjects { get; } = new ObservableCollection<ExportableObject>();

        public string Name { get; set; } = "";
        public string Description { get; set; } = "";
        public object? Icon { get; set; }
        public object? Visibility1 { get; set; }
        public object? Visibility2 { get; set; }
        public object? Visibility3 { get; set; }
        public bool IsExpanded { get; set; }
        public bool IsReadOnly { get; set; }
        /// <summary>Points only: a symbol is written with each point.</summary>
        public bool IsWithSymbol { get; set; }

        /// <summary>Checking a row checks its children.</summary>
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                foreach (var child in ChildObjects)
                    child.IsChecked = value;
                NotifyPropertyChanged();
            }
        }

        public List<SettingData> Fachbedeutungen { get; set; } = new List<SettingData>();
        public SettingData? SelectedFachbedeutung
        {
            get => _selectedFachbedeutung;
            set { _selectedFachbedeutung = value; NotifyPropertyChanged(); }
        }
        public List<SettingData> Fachbedeutungen1 { get; set; } = new List<SettingData>();
        public SettingData? SelectedFachbedeutung1
        {
            get => _selectedFachbedeutung1;
            set { _selectedFachbedeutung1 = value; NotifyPropertyChanged(); }
        }

        /// <summary>Text the meaning lists are filtered by (case-insensitive part of the name).</summary>
        public string FilterTextFach { get; set; } = "";
        public string FilterTextFach1 { get; set; } = "";
        public IEnumerable<SettingData> FilteredFachbedeutungen => Fachbedeutungen.Where(f => f.Name.IndexOf(FilterTextFach ?? "", System.StringComparison.OrdinalIgnoreCase) >= 0);
        public IEnumerable<SettingData> FilteredFachbedeutungen1 => Fachbedeutungen1.Where(f => f.Name.IndexOf(FilterTextFach1 ?? "", System.StringComparison.OrdinalIgnoreCase) >= 0);

        /// <summary>Key-table entries ("key - text") offered for the row, and the chosen ones.</summary>
        public List<string> OkstraTypes { get; set; } = new List<string>();
        public string SelectedOkstraType { get; set; } = "";
        public List<string> OkstraTypes1 { get; set; } = new List<string>();
        public string SelectedOkstraType1 { get; set; } = "";
        public List<string> OkstraTypes2 { get; set; } = new List<string>();
        public string SelectedOkstraType2 { get; set; } = "";

        /// <summary>
        /// The meanings of another state: the one mapped to this row's name (layer or point code),
        /// else "Sonstiges", else the first.
        /// </summary>
        public void UpdateData(List<SettingData> fachbedeutungen, string name)
        {
            Fachbedeutungen = fachbedeutungen;
            SelectedFachbedeutung = fachbedeutungen.FirstOrDefault(f => f.Comparer == name)
                ?? fachbedeutungen.FirstOrDefault(f => f.Description == Properties.Settings.Default.Sonstiges)
                ?? fachbedeutungen.FirstOrDefault();
            NotifyPropertyChanged(nameof(Fachbedeutungen));
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
