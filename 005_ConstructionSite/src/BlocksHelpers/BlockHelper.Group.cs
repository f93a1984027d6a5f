using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ConstructionSite.BlocksHelpers
{
    public partial class BlockHelper
    {
        /// <summary>
        /// Groups the entities into a new block based at the curve's start point and inserts it there.
        /// </summary>
        public static ObjectId<BlockReference> CreateABlockFromEntites(ObjectIdCollection EntityIds, string Name, ObjectId EntityAttachedToId) => CreateBlock(EntityAttachedToId, EntityIds, Name);

        /// <summary>
        /// Groups the entities into a new block based at Origin and inserts it there.
        /// </summary>
        public static ObjectId<BlockReference> CreateABlockFromEntites(ObjectIdCollection EntityIds, string Name, Point3d Origin) => CreateBlock(Origin, EntityIds, Name);
    }
}
