using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.Properties;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;

namespace ZENRETIA.ForAutoCAD.Mappings.DinSpec;

/// <summary>
/// The DIN SPEC 91350 mappings of drawing object classes, kept as a JSON file: the user's (setting
/// UserMappingFilePath), else DinspecMapping.json beside the add-in.
/// </summary>
public class DinspecMappingFile
{
    internal static readonly JsonSerializerSettings JsonSettings = new() { TypeNameHandling = TypeNameHandling.Auto, Formatting = Formatting.Indented };

    public DinspecMappingFile(IEnumerable<TypeMapping> typeMappings)
    {
        TypeMappings = typeMappings.ToList();
    }

    public static string FilePath => string.IsNullOrEmpty(Settings.Default.UserMappingFilePath)
        ? Path.Combine(Path.GetDirectoryName(typeof(DinspecMappingFile).Assembly.Location), "DinspecMapping.json")
        : Settings.Default.UserMappingFilePath;

    public List<TypeMapping> TypeMappings { get; }

    /// <summary>
    /// Reads the mapping file; without one nothing is mapped.
    /// </summary>
    public static DinspecMappingFile Read()
        => new(File.Exists(FilePath) ? JsonConvert.DeserializeObject<List<TypeMapping>>(File.ReadAllText(FilePath), JsonSettings) : new List<TypeMapping>());

    public void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(TypeMappings, JsonSettings));

    /// <summary>
    /// The mapping of the class, else of its nearest mapped base class; null when none is mapped.
    /// </summary>
    public TypeMapping GetMappingFor(Type type)
    {
        for (; type != null; type = type.BaseType)
            if (TypeMappings.FirstOrDefault(mapping => mapping.MappedTypeName == type.FullName) is { } mapping)
                return mapping;
        return null;
    }
}
