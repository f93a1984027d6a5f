/*
 * Copies a MapByType and builds AllProperties, one PropertyMappingViewModel per public property of
 * the mapped type. Each one carries the existing FeatureMapping whose member name matches.
 * SelectedProperty raises PropertyChanged for binding.
 */
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;

using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels;

public class MapByTypeViewModel : MapByType, INotifyPropertyChanged {
    public MapByTypeViewModel(MapByType from) {
        DinspecKey = from.DinspecKey;
        // This assigns the same collection instance, not a copy.
        MappedProperties = from.MappedProperties;
        MappedTypeName = from.MappedTypeName;


        // An unknown type name gives null here, which makes AllProperties empty.
        var typeOfMap = AutoCADReflection.GetType(from.MappedTypeName);
        // CreateMany is called with its default order of 0, so every Order is equal and the sort
        // effectively runs by MappedMemberName alone.
        AllProperties = new ObservableCollection<PropertyMappingViewModel>(
            PropertyMappingViewModel.CreateMany(MappedProperties, typeOfMap)
                                        .OrderBy(mp => mp.Order)
                                        .ThenBy(mp => mp.MappedMemberName));
    }

    public ObservableCollection<PropertyMappingViewModel> AllProperties { get; }

    private PropertyMappingViewModel? _selectedProperty;
    public PropertyMappingViewModel? SelectedProperty {
        get => _selectedProperty;
        set {
            _selectedProperty = value;
            NotifyPropertyChanged();
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "") {
        PropertyChanged?.Invoke(this, new(propertyName));
    }
}
