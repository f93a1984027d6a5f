/*
 * Collects the minimum and maximum corners of each readable entity's geometric extents inside one
 * read transaction, then builds a single box from all corners with GetMin and GetMax. When no
 * corner was collected, the single-argument GetExtents overload gives the result instead.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace TurningSystems.UI
{
    public static partial class Extensions
    {
        /// <summary>
        /// Extents of the entities, grown by the offset on every side; the drawing's extents when
        /// none of them has any.
        /// </summary>
        public static Extents3d GetExtents(Database db, ObjectIdCollection ids, double offset)
        {
            var points = new List<Point3d>();
            using (var ta = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in ids)
                {
                    // Null ids, erased ids and objects that are not entities are skipped, so a
                    // mixed id collection can be passed.
                    if (id.IsNull || id.IsErased || !(ta.GetObject(id, OpenMode.ForRead) is Entity entity))
                    {
                        continue;
                    }

                    // GeometricExtents can throw for an entity without extents; the empty catch
                    // drops that entity instead of failing the whole call.
                    try
                    {
                        Extents3d extents = entity.GeometricExtents;
                        points.Add(extents.MinPoint);
                        points.Add(extents.MaxPoint);
                    }
                    catch
                    {
                    }
                }

                ta.Commit();
            }

            if (points.Count == 0)
            {
                return GetExtents(db);
            }

            return new Extents3d(GetMin(points, offset), GetMax(points, offset));
        }
    }
}
