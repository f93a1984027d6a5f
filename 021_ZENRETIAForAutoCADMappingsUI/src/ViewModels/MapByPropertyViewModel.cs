/*
 * Copies a MapByProperty and adds AllPropertyNames, the names of the mapped type's public instance
 * properties, one per name.
 */
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;

using System.Collections.Generic;
using System.Linq;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels;

public class MapByPropertyViewModel : MapByProperty {
    public MapByPropertyViewModel(MapByProperty from) {
        MappedTypeName = from.MappedTypeName;
        MappedPropertyName = from.MappedPropertyName;
        MappedPropertyValues = from.MappedPropertyValues;

        // A name matching no DBObject subclass gives null here, and AllPropertyNames is then empty
        // rather than throwing.
        var typeOfMap = AutoCADReflection.GetType(MappedTypeName);
        AllPropertyNames = AutoCADReflection.GetPropertiesNotOverriden(typeOfMap).Select(p => p.Name);
    }

    public IEnumerable<string> AllPropertyNames { get; }
}
