using System.Linq;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;
using ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.Converters;

/// <summary>
/// Turns the mappings of the file into their view models and back.
/// </summary>
public class TypeMappingConverter {
    public TypeMapping Convert(TypeMapping mapping) => mapping switch {
        MapByTypeViewModel or MapByPropertyViewModel => mapping,
        MapByType byType => new MapByTypeViewModel(byType),
        MapByProperty byProperty => new MapByPropertyViewModel(byProperty),
        _ => mapping
    };

    /// <summary>
    /// Only the property rows given a DIN SPEC feature key are kept as feature mappings.
    /// </summary>
    public TypeMapping ConvertBack(TypeMapping mapping) => mapping switch {
        MapByTypeViewModel byType => new MapByType {
            MappedTypeName = byType.MappedTypeName,
            DinspecKey = byType.DinspecKey,
            MappedProperties = byType.AllProperties.Where(p => !string.IsNullOrEmpty(p.DinspecKey)).Select(p => p.ToFeatureMapping()).ToList()
        },
        MapByPropertyViewModel byProperty => new MapByProperty {
            MappedTypeName = byProperty.MappedTypeName,
            MappedPropertyName = byProperty.MappedPropertyName,
            MappedPropertyValues = byProperty.MappedPropertyValues
        },
        _ => mapping
    };
}
