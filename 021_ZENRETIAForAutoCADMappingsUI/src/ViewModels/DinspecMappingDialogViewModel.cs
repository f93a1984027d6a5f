/*
 * Holds the type mappings a dialog edits. Incoming mappings pass through a shared
 * TypeMappingConverter into view-model form, both on construction and on add, and GetTypeMappings
 * converts them back. SelectedMapping raises PropertyChanged so a bound view follows the
 * selection.
 */
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;
using ZENRETIA.ForAutoCAD.Mappings.UI.Converters;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels;

public class DinspecMappingDialogViewModel : INotifyPropertyChanged {
    private static readonly TypeMappingConverter _typeMappingConverter = new();

    private TypeMapping? _selectedmapping;
    public TypeMapping? SelectedMapping {
        get => _selectedmapping;
        set {
            _selectedmapping = value;
            NotifyPropertyChanged();
        }
    }
    public ObservableCollection<TypeMapping> MappedTypes { get; set; }

    public DinspecMappingDialogViewModel(IEnumerable<TypeMapping> typeMappings) {
        MappedTypes = new ObservableCollection<TypeMapping>(
            typeMappings.Select(tm =>
                _typeMappingConverter.Convert(tm)
            )
        );
    }

    public void AddTypeMapping(TypeMapping mapping) {
        // Mapped type names are unique in the list: adding a second mapping for a name already
        // present does nothing, and the selection stays as it was.
        if (!MappedTypes.Any(m => m.MappedTypeName == mapping.MappedTypeName)) {
            TypeMapping viewModelMapping = _typeMappingConverter.Convert(mapping);
            MappedTypes.Add(viewModelMapping);
            // The newly added mapping becomes the selected one.
            SelectedMapping = viewModelMapping;
        }
    }

    /// <summary>
    /// Evaluated lazily, so each enumeration runs ConvertBack again. The result is sorted by
    /// MappedTypeName, whatever the list order is.
    /// </summary>
    public IEnumerable<TypeMapping> GetTypeMappings() => MappedTypes.Select(mapping =>
    _typeMappingConverter.ConvertBack(mapping)).OrderBy(mapping => mapping.MappedTypeName);

    public event PropertyChangedEventHandler? PropertyChanged;
    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") {
        PropertyChanged?.Invoke(this, new(propertyName));
    }
}
