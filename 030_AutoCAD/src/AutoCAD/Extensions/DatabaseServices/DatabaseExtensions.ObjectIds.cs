using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static partial class DatabaseExtensions
    {
        /// <summary>
        /// The ids of all objects of the database that are not erased, in handle order (every handle below the handle seed).
        /// </summary>
        public static IEnumerable<ObjectId> GetObjectIds(this Database database)
        {
            for (long handle = 1; handle < database.Handseed.Value; handle++)
                if (database.TryGetObjectId(new Handle(handle), out var id) && !id.IsErased)
                    yield return id;
        }
    }
}
