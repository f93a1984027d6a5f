/*
 * Extension helpers for DINSPEC data: testing whether an object has a feature set, mapping an
 * entity to a DINSPEC type, and merging feature values.
 */
using Autodesk.AutoCAD.DatabaseServices;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;

namespace ZENRETIA.ForAutoCAD.AutoCADApi
{
    public static partial class DINSPECFeatures
    {
        public static bool HasDINSPECFeatureSet(this ObjectId entityId, out DINSPECFeatureSet? dinspecFeatures)
        {
            // Returns true exactly when GetDINSPECFeatureSet finds a set. Otherwise the out value
            // is null.
            dinspecFeatures = GetDINSPECFeatureSet(entityId);

            return dinspecFeatures != null;
        }

        public static (string, Guid?)? GetDinspecType(this DBObject entity, Transaction ta, DinspecMappingFile dinspecMappings)
        {
            // Null when the mapping file has no mapping for the entity's runtime type.
            return dinspecMappings.GetMappingFor(entity.GetType())?.GetDinspecType(entity, ta);
        }

        public static DINSPECFeatureSet UpdateFeatureValues(
            this DINSPECFeatureSet to,
            DINSPECFeatureSet from)
        {
            var featureValues = new List<DINSPECFeatureValueIdentification>();

            foreach (var toFeature in to.FeatureValues)
            {
                // SingleOrDefault throws if from holds two values with the same FeatureId. Only
                // features of to survive, in to's order. For example, to {1:a, 2:b} merged with
                // from {2:x, 3:y} gives {1:a, 2:x}.
                var fromFeature = from.FeatureValues.SingleOrDefault(value => value.FeatureId == toFeature.FeatureId);
                featureValues.Add(fromFeature ?? toFeature);
            }

            return new DINSPECFeatureSet
            {
                ElementId = to.ElementId,
                FeatureSets = to.FeatureSets,
                FeatureValues = featureValues.ToArray()
            };
        }
    }
}
