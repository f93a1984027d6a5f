/*
 * Combines the geometric extents of the entities behind a set of ids into one box, reading them
 * inside a transaction. It also applies this to everything in model space.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AutoCAD.Extensions.Geometry
{
	using DatabaseServices;

	public static class Extents3dExtensions
    {
		/// <summary>
		/// Calculates a combined extents out of a collection of ids.
        /// They need not to be entities, other objects are skipped.
		/// </summary>
		/// <param name="objectIds">The ids.</param>
		/// <returns>The Extents3d.</returns>
        public static
        Extents3d GetExtents (this IEnumerable<ObjectId> objectIds)
        {
            return TransactionHelper.Wrap
            (
                trans =>
                {
                    Extents3d ext = new Extents3d ();
                    // The first valid extents seed the result, because merging into a default
                    // Extents3d would also take in the origin. With no usable entity, the default
                    // Extents3d is returned.
                    bool empty = true;
                    foreach (ObjectId id in objectIds)
                        if (!id.IsNull)
                        {
                            Entity ent = trans.GetObject (id, OpenMode.ForRead) as Entity;
                            if (ent != null)
                            {
                                // Entities whose extents cannot be computed throw an AutoCAD
                                // exception and are skipped. For example, (0,0,0)-(1,1,0) and
                                // (5,5,0)-(6,7,0) combine to (0,0,0)-(6,7,0).
                                try
                                {
                                    Extents3d entExt = ent.GeometricExtents;
                                    if (empty) { ext = entExt; empty = false; }
                                    else ext.AddExtents (entExt);
                                }
                                catch (Autodesk.AutoCAD.Runtime.Exception) { }
                            }
                        }
                    return ext;
                }
            );
        }
        [Obsolete ("Use Database.ExtMin and Database.ExtMax instead.")]
        public static
        Extents3d GetModelSpaceExtents (this Database db)
        {
            return db.Wrap
            (
                trans =>
                {
                    // Passes every id in the model space record to GetExtents, so any non-entities
                    // there are skipped as well.
                    return (
                            (BlockTableRecord)trans.GetObject
                            (
                                SymbolUtilityServices
                                .GetBlockModelSpaceId (db),
                                OpenMode.ForRead
                            )
                        )
                        .Cast<ObjectId> ()
                        .GetExtents ();
                }
            );
        }
    }
}
