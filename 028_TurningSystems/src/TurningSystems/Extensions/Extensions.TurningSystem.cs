using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;

namespace TurningSystems.Extensions;

public static partial class Extensions
{
    /// <summary>
    /// The corridor whose baseline follows the alignment (with the profile, when one is chosen)
    /// and has a region at the station: its id and name, the baseline, the region and the name
    /// of the surface its region targets. Nulls and empty names when there is none.
    /// </summary>
    public static (ObjectId<Corridor>, string, Baseline, BaselineRegion, string) GetCorridorBlBlrSite(ObjectId<Alignment> alignmentId, ObjectId<Profile> profileId, double station)
    {
        if (alignmentId.IsNull)
        {
            return (ObjectId<Corridor>.Null, string.Empty, null, null, string.Empty);
        }

        foreach (var corridorItem in DWGObjects.Corridors)
        {
            var result = corridorItem.Value.TransactWith(ta =>
            {
                Corridor corridor = corridorItem.Value.GetObject(ta);
                foreach (Baseline baseline in corridor.Baselines)
                {
                    if (baseline.AlignmentId != alignmentId.OId || (!profileId.IsNull && baseline.ProfileId != profileId.OId))
                    {
                        continue;
                    }

                    foreach (BaselineRegion region in baseline.BaselineRegions)
                    {
                        if (region.StartStation - Tol <= station && station <= region.EndStation + Tol)
                        {
                            return (baseline, region, GetSurfaceTargetName(region));
                        }
                    }
                }

                return ((Baseline)null, (BaselineRegion)null, string.Empty);
            });
            if (result.Item2 != null)
            {
                return (corridorItem.Value, corridorItem.Key, result.Item1, result.Item2, result.Item3);
            }
        }

        return (ObjectId<Corridor>.Null, string.Empty, null, null, string.Empty);
    }

    private static string GetSurfaceTargetName(BaselineRegion region)
    {
        foreach (SubassemblyTargetInfo target in region.GetTargets())
        {
            if (target.LogicalName.IndexOf("TargetDTM") < 0)
            {
                continue;
            }

            foreach (ObjectId id in target.TargetIds)
            {
                if (id.GetObject(OpenMode.ForRead) is Autodesk.Civil.DatabaseServices.Surface surface)
                {
                    return surface.Name;
                }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Length of the alignment (from its starting to its ending station); 0 without one.
    /// </summary>
    public static double GetEndDistance(ObjectId<Alignment> alignmentId)
    {
        if (alignmentId.IsNull) return 0;
        return alignmentId.TransactWith(ta =>
        {
            Alignment alignment = alignmentId.GetObject(ta);
            return alignment.EndingStation - alignment.StartingStation;
        });
    }

    /// <summary>
    /// The point of the alignment at the station.
    /// </summary>
    public static Point3d GetPoint(ObjectId<Alignment> alignmentId, double station)
    {
        return alignmentId.TransactWith(ta =>
        {
            double x = 0, y = 0;
            alignmentId.GetObject(ta).PointLocation(station, 0, ref x, ref y);
            return new Point3d(x, y, 0);
        });
    }

    /// <summary>
    /// Adds the entity to the model space of the active drawing on the layer and tags it with the
    /// name in its XData (application, key).
    /// </summary>
    public static ObjectId AddToDataBase(this Entity entity, string layerName, string name, string appName, string key)
    {
        var db = Application.DocumentManager.MdiActiveDocument.Database;
        var id = db.TransactionManager.InTransaction(ta =>
        {
            var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
            entity.SetDatabaseDefaults(db);
            if (!string.IsNullOrEmpty(layerName))
            {
                entity.Layer = layerName;
            }

            ms.AppendEntity(entity);
            ta.AddNewlyCreatedDBObject(entity, true);
            return entity.ObjectId;
        });
        if (!string.IsNullOrEmpty(appName) && !string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(name))
        {
            id.AddOrUpdateXData(appName, key, new TypedValue((int)DxfCode.ExtendedDataAsciiString, name));
        }

        return id;
    }

    /// <summary>
    /// The restricted areas tagged with the name (see AddToDataBase).
    /// </summary>
    public static ObjectIdCollection GetRestrictedAreas(string name)
    {
        var db = Application.DocumentManager.MdiActiveDocument.Database;
        return db.TransactionManager.InTransaction(ta =>
        {
            var ids = new ObjectIdCollection();
            var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
            foreach (ObjectId id in ms)
            {
                var buffer = ta.GetObject(id, OpenMode.ForRead).GetXDataForApplication("TurningSystems");
                if (buffer != null && buffer.AsArray().Any(v => v.Value as string == name))
                {
                    ids.Add(id);
                }
            }

            return ids;
        });
    }
}
