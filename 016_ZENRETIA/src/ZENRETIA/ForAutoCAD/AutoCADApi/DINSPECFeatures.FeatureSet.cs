using System;
using System.Globalization;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;

namespace ZENRETIA.ForAutoCAD.AutoCADApi;

public static partial class DINSPECFeatures
{
    /// <summary>
    /// The DIN SPEC feature set the mappings give the object: its element type and the values of its mapped
    /// members; null when its class is not mapped to an element type.
    /// </summary>
    public static DINSPECFeatureSet? GetDINSPECFeatureSet(ObjectId entityId)
    {
        using var ta = entityId.Database.TransactionManager.StartTransaction();
        var entity = ta.GetObject(entityId, OpenMode.ForRead);
        var map = DinspecMappingFile.Read().GetMappingFor(entity.GetType())?.GetMapByType(entity, ta);
        if (map == null || !Guid.TryParse(map.DinspecKey, out var elementId))
            return null;

        var featureValues = map.MappedProperties
            .Where(feature => Guid.TryParse(feature.DinspecKey, out _))
            .Select(feature => new DINSPECFeatureValueIdentification
            {
                FeatureId = Guid.Parse(feature.DinspecKey),
                Value = Convert.ToString(entity.GetValue<object>(feature.MappedMemberName, ta), CultureInfo.InvariantCulture)
            })
            .ToArray();
        ta.Commit();
        return new DINSPECFeatureSet { ElementId = elementId, FeatureSets = [elementId], FeatureValues = featureValues };
    }
}
