/*
 * Wraps a FeatureMapping for one property together with the type declaring that property and a
 * sort order. CreateMany pairs each property of a type with its existing mapping, if any, and
 * ToFeatureMapping copies the mapping fields back into a plain FeatureMapping.
 */
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;

using System;
using System.Collections.Generic;
using System.Linq;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels;

public class PropertyMappingViewModel : FeatureMapping {
    public Type MappedType { get; }
    public uint Order { get; }

    /// <summary>
    /// Used for a property without a mapping: only the member name is set, and the other
    /// FeatureMapping fields keep their defaults.
    /// </summary>
    public PropertyMappingViewModel(string mappedMembername, Type mappedType, uint order) {
        MappedMemberName = mappedMembername;
        MappedType = mappedType;
        Order = order;
    }

    public PropertyMappingViewModel(FeatureMapping from, Type mappedType, uint order) {
        MappedType = mappedType;
        Order = order;

        DinspecKey = from.DinspecKey;
        DomainValues = from.DomainValues;
        ExpectedUnit = from.ExpectedUnit;
        MappedMemberName = from.MappedMemberName;
        Type = from.Type;
    }

    public static IEnumerable<PropertyMappingViewModel> CreateMany(IEnumerable<FeatureMapping> mappedProperties,
                                                         Type mappedType,
                                                         uint order = 0) =>
                AutoCADReflection.GetPropertiesNotOverriden(mappedType)
                     .Select(p =>
                         {
                             // SingleOrDefault throws InvalidOperationException if two mappings
                             // share a member name. A mapping whose name is not a property of the
                             // type is not in the result. For example, with mappings for Layer and
                             // Foo on a type that has Layer and Color, Layer keeps its mapping,
                             // Color is bare and Foo is absent.
                             var elementProp = mappedProperties.SingleOrDefault(mp =>
                                                         mp.MappedMemberName == p.Name);
                             // DeclaringType can be a base class of mappedType when the property
                             // is inherited.
                             return elementProp == null ?
                                 new PropertyMappingViewModel(p.Name, p.DeclaringType!, order) :
                                 new PropertyMappingViewModel(elementProp, p.DeclaringType!, order);
                         });

    /// <summary>
    /// Only the five mapping fields are copied; MappedType and Order stay in the view model.
    /// </summary>
    public FeatureMapping ToFeatureMapping() {
        return new FeatureMapping {
            DinspecKey = DinspecKey,
            DomainValues = DomainValues,
            ExpectedUnit = ExpectedUnit,
            MappedMemberName = MappedMemberName,
            Type = Type
        };
    }
}
