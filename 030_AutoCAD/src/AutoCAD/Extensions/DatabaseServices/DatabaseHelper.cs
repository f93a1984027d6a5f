using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;

namespace AutoCAD.Extensions.DatabaseServices
{
    /// <summary>
    /// The working database's transaction manager and object lookups.
    /// </summary>
    public static class DatabaseHelper
    {
        public static TransactionManager TransactionManager => HostApplicationServices.WorkingDatabase.TransactionManager;

        public static IEnumerable<ObjectId<T>> GetAllObjectIdsOfType<T>(Database db) where T : Entity => db.GetAllObjectIdsOfType<T>();

        /// <summary>
        /// A transaction only read in: it is never committed, so disposing it ends it.
        /// </summary>
        public static Transaction StartReadTransaction(this TransactionManager transactionManager) => transactionManager.StartTransaction();
    }
}
