/*
 * Backs a quantity mapping dialog. The generated AddSelectedTypeCommand appends a
 * QuantityTypeMappingViewModel for the chosen type and is enabled only while a type is chosen.
 * Each entry holds its type, that type's property names, and the length, area and volume property
 * names picked from them, and converts to and from Quantity.TypeMapping.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels;

public partial class QuantityMappingDialogViewModel : ObservableObject {
    private Type? _selectedTypeToAdd;

    public ObservableCollection<QuantityTypeMappingViewModel> MappedTypes { get; set; }
    public Type? SelectedTypeToAdd {
        get => _selectedTypeToAdd;
        set {
            // SetProperty returns true only when the value actually changes. The command then
            // re-queries CanAddSelectedType, so its enabled state follows the selection.
            if (SetProperty(ref _selectedTypeToAdd, value)) {
                AddSelectedTypeCommand.NotifyCanExecuteChanged();
            }
        }
    }

    [RelayCommand(CanExecute = nameof(CanAddSelectedType))]
    private void AddSelectedType() {
        // The same type can be added more than once; nothing here checks MappedTypes first.
        MappedTypes.Add(new(SelectedTypeToAdd!));
    }

    private bool CanAddSelectedType => SelectedTypeToAdd != null;
}

public class QuantityTypeMappingViewModel {
    public Type MappedType { get; }
    public IEnumerable<string> MappedTypesProperties { get; }
    public string? LengthProperty { get; set; }
    public string? AreaProperty { get; set; }
    public string? VolumeProperty { get; set; }

    public QuantityTypeMappingViewModel(Type mappedType) {
        MappedType = mappedType;
        // GetProperties() with no flags returns public instance and static properties, inherited
        // ones included, and the names are produced lazily.
        MappedTypesProperties = mappedType.GetProperties().Select(info => info.Name);
    }
    /// <summary>
    /// An unknown type name passes null on, and the chained constructor then throws
    /// NullReferenceException when it reads the type's properties.
    /// </summary>
    public QuantityTypeMappingViewModel(Quantity.TypeMapping typeMapping) : this(AutoCADReflection.AllDBObjects.SingleOrDefault(t => t.FullName == typeMapping.MappedTypeName)!) {
        LengthProperty = typeMapping.LengthProperty;
        AreaProperty = typeMapping.AreaProperty;
        VolumeProperty = typeMapping.VolumeProperty;
    }

    public Quantity.TypeMapping ToTypeMapping() {
        return new Quantity.TypeMapping() {
            MappedTypeName = MappedType.FullName!,
            LengthProperty = LengthProperty,
            AreaProperty = AreaProperty,
            VolumeProperty = VolumeProperty
        };
    }
}
