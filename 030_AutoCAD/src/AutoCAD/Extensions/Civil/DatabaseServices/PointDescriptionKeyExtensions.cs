/*
 * Collects the ids of every point description key in every key set of a database and returns them
 * sorted by display name. Collecting and sorting share one transaction because the sort comparer
 * opens both keys read-only on each comparison.
 */
using System.Collections.Generic;
using Autodesk.Aec.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    public static class PointDescriptionKeyExtensions
    {
        public static IEnumerable<ObjectId<PointDescriptionKey>> GetAllPointDescriptionKeyIds(this Database db)
        {
            List<ObjectId<PointDescriptionKey>> keys = new List<ObjectId<PointDescriptionKey>>();
            TransactionHelper.Wrap(ta =>
            {
                foreach (ObjectId keySetId in PointDescriptionKeySetCollection.GetPointDescriptionKeySets(db))
                {
                    ObjectId<PointDescriptionKeySet> typedKeySetId = (ObjectId<PointDescriptionKeySet>)keySetId;
                    using var keySet = typedKeySetId.GetObject(ta, OpenMode.ForRead);
                    foreach (ObjectId keyId in keySet.GetPointDescriptionKeyIds())
                    {
                        keys.Add((ObjectId<PointDescriptionKey>)keyId);
                    }
                }
                // Each comparison opens two objects, so sorting n keys opens on the order of
                // 2·n·log n objects; string.CompareTo orders names by the current culture.
                keys.Sort((key1Id,key2Id) =>
                {
                    using var key1 = key1Id.GetObject(ta, OpenMode.ForRead);
                    using var key2 = key2Id.GetObject(ta, OpenMode.ForRead);
                    return key1.DisplayName.CompareTo(key2.DisplayName);
                });
            });
            // The list is filled eagerly, so the returned sequence needs no open transaction.
            return keys;
        }
    }
}
