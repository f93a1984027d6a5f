/*
 * Finds Civil 3D objects in the working database by name or id, adds and erases temporary entities
 * in model space, and creates and removes numbered label blocks. Lookups fall back to a null id, a
 * null object or an empty string when nothing matches. Every method that writes or measures opens
 * its own transaction on the working database and commits it before returning. Label blocks are
 * tied together only by their name prefix: CreateBlockReference numbers them,
 * RemoveBlockReferences erases their references and RemoveBlocksFromDrawing their definitions.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace RuleCheck
{
    /// <summary>
    /// The drawing's side of the check: objects found by name and id, temporary graphics and the label blocks.
    /// </summary>
    public partial class CivilExplorer
    {
        /// <summary>Label blocks are named with this prefix and a number, so they can be found and deleted again.</summary>
        private const string LabelBlockPrefix = "GuideLineCheckLabel_";

        /// <summary>
        /// Each call reads and writes whichever database is the working one at the moment of that
        /// call.
        /// </summary>
        private static Database WorkingDatabase => HostApplicationServices.WorkingDatabase;

        #region Objects

        public static ObjectId<Alignment> GetAlignment(string name) => FindByName<Alignment>(name, a => a.Name);

        public static ObjectId<Profile> GetProfile(string name) => FindByName<Profile>(name, p => p.Name);

        public static ObjectId<Corridor> GetCorridor(string name) => FindByName<Corridor>(name, c => c.Name);

        /// <summary>The alignment, or null when the id is null or not in the drawing.</summary>
        public static Alignment GetAlignment(ObjectId<Alignment> alignment) => IsAlignmentInDrawing(alignment) ? alignment.Object : null;

        /// <summary>
        /// The id is dereferenced only after IsProfileInDrawing passes; otherwise null comes back.
        /// </summary>
        public static Profile GetProfile(ObjectId<Profile> profile) => IsProfileInDrawing(profile) ? profile.Object : null;

        /// <summary>
        /// The name getters return an empty string, not null, for a missing object, so callers can
        /// compare the result directly.
        /// </summary>
        public static string GetAlignmentName(ObjectId<Alignment> alignment) => IsAlignmentInDrawing(alignment) ? alignment.Object.Name : "";

        public static string GetProfileName(ObjectId<Profile> profile) => IsProfileInDrawing(profile) ? profile.Object.Name : "";

        public static string GetCorrridorName(ObjectId<Corridor> corridor) => IsCorridorInDrawing(corridor) ? corridor.Object.Name : "";

        /// <summary>The first profile view of the alignment; null without alignment, profile or view.</summary>
        public static ProfileView GetProfileView(Alignment alignment, Profile profile)
        {
            // The profile only decides whether a view is looked for at all; the view itself comes
            // from the alignment alone.
            if (alignment == null || profile == null)
                return null;
            var ids = alignment.GetProfileViewIds();
            // Only the first id is taken, so with several profile views the one listed first wins,
            // whichever profile it shows.
            return ids.Count == 0 ? null : new ObjectId<ProfileView>(ids[0]).Object;
        }

        private static ObjectId<T> FindByName<T>(string name, Func<T, string> nameOf) where T : Entity
        {
            // A null or empty name returns the null id without scanning the database.
            if (string.IsNullOrEmpty(name))
                return ObjectId<T>.Null;
            // Every object of the type is opened through its typed id and its name compared
            // exactly and case-sensitively, so the cost grows with the number of such objects.
            // With several matches the first one enumerated is returned; with none, FirstOrDefault
            // yields the type's default value.
            return WorkingDatabase.GetAllObjectIdsOfType<T>().FirstOrDefault(id => nameOf(id.Object) == name);
        }

        #endregion

        #region Temporary graphics

        /// <summary>
        /// Each Add method builds the entity with its Get counterpart and appends it to model
        /// space. It returns the new id, which can later be passed to RemoveObjects.
        /// </summary>
        public static ObjectId AddTemporaryText(string text, Point3d position, string color, double height) => Append(GetTemporaryText(text, position, color, height));

        public static ObjectId AddTemporaryLine(Point3d startPoint, Point3d endPoint) => Append(GetTemporaryLine(startPoint, endPoint));

        public static ObjectId AddBoundaryAroundText(Point2d bottomLeft, Point2d bottomRight, Point2d topLeft, Point2d topRight) => Append(GetBoundaryAroundText(bottomLeft, bottomRight, topLeft, topRight));

        /// <summary>
        /// The id must refer to a DBText.
        /// </summary>
        public static DBText Gettext(ObjectId id) => new ObjectId<DBText>(id).Object;

        public static void RemoveObjects(ObjectIdCollection ids)
        {
            using (var tr = WorkingDatabase.TransactionManager.StartTransaction())
            {
                // Null and already erased ids are skipped, so the same collection can be removed
                // twice without an error.
                foreach (ObjectId id in ids)
                    if (!id.IsNull && !id.IsErased)
                        tr.GetObject(id, OpenMode.ForWrite).Erase();
                tr.Commit();
            }
        }

        /// <summary>The extents around all the entities.</summary>
        public static Extents3d GetGeometricExtents(ObjectIdCollection ids)
        {
            using (var tr = WorkingDatabase.TransactionManager.StartTransaction())
            {
                var extents = new Extents3d();
                // The first entity's extents are taken as they are and the rest are added to them.
                // For example, (0,0)-(2,1) and (5,-1)-(6,3) give (0,-1)-(6,3). An empty collection
                // returns a default Extents3d.
                bool first = true;
                foreach (ObjectId id in ids)
                {
                    // Each id must refer to an entity, or the cast throws.
                    var e = ((Entity)tr.GetObject(id, OpenMode.ForRead)).GeometricExtents;
                    if (first)
                        extents = e;
                    else
                        extents.AddExtents(e);
                    first = false;
                }
                tr.Commit();
                return extents;
            }
        }

        /// <summary>
        /// The entity must not yet belong to a database; it is appended to model space in its own
        /// committed transaction.
        /// </summary>
        private static ObjectId Append(Entity entity)
        {
            using (var tr = WorkingDatabase.TransactionManager.StartTransaction())
            {
                var modelSpace = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(WorkingDatabase), OpenMode.ForWrite);
                var id = modelSpace.AppendEntity(entity);
                tr.AddNewlyCreatedDBObject(entity, true);
                tr.Commit();
                return id;
            }
        }

        #endregion

        #region Label blocks

        /// <summary>Puts the entities into a new label block and inserts it at the origin in model space.</summary>
        public static BlockReference CreateBlockReference(List<Entity> entities)
        {
            using (var tr = WorkingDatabase.TransactionManager.StartTransaction())
            {
                var blockTable = (BlockTable)tr.GetObject(WorkingDatabase.BlockTableId, OpenMode.ForWrite);
                // Picks the lowest unused number. With GuideLineCheckLabel_1 and _2 present, n
                // becomes 3; if _1 has been removed, 1 is reused.
                int n = 1;
                while (blockTable.Has(LabelBlockPrefix + n))
                    n++;
                // The definition's base point and the insertion point are both the origin, so the
                // entities keep their model-space coordinates.
                var block = new BlockTableRecord { Name = LabelBlockPrefix + n, Origin = Point3d.Origin };
                var blockId = blockTable.Add(block);
                tr.AddNewlyCreatedDBObject(block, true);
                // The entities must be new and not yet in a database, as each is added to the
                // block and to the transaction.
                foreach (var entity in entities)
                {
                    block.AppendEntity(entity);
                    tr.AddNewlyCreatedDBObject(entity, true);
                }
                var reference = new BlockReference(Point3d.Origin, blockId);
                var modelSpace = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(WorkingDatabase), OpenMode.ForWrite);
                modelSpace.AppendEntity(reference);
                tr.AddNewlyCreatedDBObject(reference, true);
                tr.Commit();
                return reference;
            }
        }

        /// <summary>Erases the label blocks' references in model space.</summary>
        public static void RemoveBlockReferences()
        {
            using (var tr = WorkingDatabase.TransactionManager.StartTransaction())
            {
                // Only references in model space are erased; references in other layouts or inside
                // blocks stay.
                var modelSpace = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(WorkingDatabase), OpenMode.ForRead);
                foreach (ObjectId id in modelSpace)
                {
                    // Any reference whose block name starts with the prefix is erased, whatever
                    // created it.
                    if (tr.GetObject(id, OpenMode.ForRead) is BlockReference reference && reference.Name.StartsWith(LabelBlockPrefix))
                    {
                        // Each reference is opened for read to test its name and upgraded to write
                        // only when it matches.
                        reference.UpgradeOpen();
                        reference.Erase();
                    }
                }
                tr.Commit();
            }
        }

        /// <summary>Erases the label blocks' definitions.</summary>
        public static void RemoveBlocksFromDrawing()
        {
            using (var tr = WorkingDatabase.TransactionManager.StartTransaction())
            {
                // Every block table record is checked, including the layout blocks, but only those
                // whose name starts with the prefix are erased.
                var blockTable = (BlockTable)tr.GetObject(WorkingDatabase.BlockTableId, OpenMode.ForRead);
                foreach (ObjectId id in blockTable)
                {
                    var block = (BlockTableRecord)tr.GetObject(id, OpenMode.ForRead);
                    if (block.Name.StartsWith(LabelBlockPrefix))
                    {
                        block.UpgradeOpen();
                        block.Erase();
                    }
                }
                tr.Commit();
            }
        }

        #endregion
    }
}
