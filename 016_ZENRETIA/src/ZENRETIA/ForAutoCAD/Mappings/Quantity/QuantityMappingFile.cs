using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Newtonsoft.Json;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;

namespace ZENRETIA.ForAutoCAD.Mappings.Quantity;

/// <summary>
/// The quantity mappings of drawing object classes: QuantityMapping.json in the folder of the DIN SPEC mapping file.
/// </summary>
public class QuantityMappingFile
{
    public QuantityMappingFile(IEnumerable<TypeMapping> typeMappings)
    {
        TypeMappings = typeMappings.ToList();
    }

    public static string FilePath => Path.Combine(Path.GetDirectoryName(DinspecMappingFile.FilePath), "QuantityMapping.json");

    public List<TypeMapping> TypeMappings { get; }

    /// <summary>
    /// Reads the mapping file; without one no class has quantities.
    /// </summary>
    public static QuantityMappingFile Read()
        => new(File.Exists(FilePath) ? JsonConvert.DeserializeObject<List<TypeMapping>>(File.ReadAllText(FilePath)) : new List<TypeMapping>());

    public void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(TypeMappings, Formatting.Indented));

    public TypeMapping GetMappingFor(Type type)
    {
        for (; type != null; type = type.BaseType)
            if (TypeMappings.FirstOrDefault(mapping => mapping.MappedTypeName == type.FullName) is { } mapping)
                return mapping;
        return null;
    }

    /// <summary>
    /// The object's amount in the unit: m, m2 and m3 from the mapped length, area and volume property, St is one
    /// piece; zero when the class maps no property for that unit.
    /// </summary>
    public WebApi.Quantity GetQuantity(DBObject entity, string unit, Transaction ta)
    {
        if (unit is "St" or "Stk")
            return new WebApi.Quantity(1, unit);

        var mapping = GetMappingFor(entity.GetType());
        var property = unit switch
        {
            "m" => mapping?.LengthProperty,
            "m2" or "m²" => mapping?.AreaProperty,
            "m3" or "m³" => mapping?.VolumeProperty,
            _ => null
        };
        return new WebApi.Quantity(string.IsNullOrEmpty(property) ? 0 : Convert.ToDecimal(entity.GetValue<object>(property, ta)), unit);
    }
}
