using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;

/// <summary>
/// Maps a drawing object class (full type name) to a DIN SPEC 91350 element type.
/// </summary>
public abstract class TypeMapping
{
    public string MappedTypeName { get; set; }

    /// <summary>
    /// The type mapping that applies to the object; null when none does.
    /// </summary>
    public abstract MapByType GetMapByType(DBObject entity, Transaction ta);

    /// <summary>
    /// The DIN SPEC key of the object and the element type's id (when the key is one); null when unmapped.
    /// </summary>
    public (string, Guid?)? GetDinspecType(DBObject entity, Transaction ta)
        => GetMapByType(entity, ta) is { } map ? (map.DinspecKey, Guid.TryParse(map.DinspecKey, out var id) ? id : null) : null;
}
