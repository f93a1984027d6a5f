using System.Collections.Generic;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;

/// <summary>
/// The value of one property of the object (e.g. its layer) chooses the DIN SPEC element type.
/// </summary>
public class MapByProperty : TypeMapping
{
    public string MappedPropertyName { get; set; }

    public Dictionary<string, MapByType> MappedPropertyValues { get; set; } = new();

    public override MapByType GetMapByType(DBObject entity, Transaction ta)
    {
        var value = entity.GetValue<object>(MappedPropertyName, ta)?.ToString();
        return value != null && MappedPropertyValues.TryGetValue(value, out var map) ? map.GetMapByType(entity, ta) : null;
    }
}
