using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;

/// <summary>
/// Every object of the class is of one DIN SPEC element type; its features come from the mapped members.
/// </summary>
public class MapByType : TypeMapping
{
    public string DinspecKey { get; set; }

    public List<FeatureMapping> MappedProperties { get; set; } = new();

    public override MapByType GetMapByType(DBObject entity, Transaction ta) => string.IsNullOrEmpty(DinspecKey) ? null : this;
}
