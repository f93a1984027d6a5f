using System;

using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static class ObjectIdExtensions
    {
        /// <summary>
        /// Runs the function in a transaction of the id's database; an open top transaction is reused.
        /// </summary>
        public static TResult TransactWith<T, TResult>(this ObjectId<T> id, Func<Transaction, TResult> function) where T : DBObject
        {
            return TransactionHelper.Wrap(id.TheId.Database, function);
        }

        /// <summary>
        /// The object as a T; null when it is of another type.
        /// </summary>
        public static T As<T>(this DBObject obj) where T : DBObject
        {
            return obj as T;
        }

        /// <summary>
        /// The object's extension dictionary entry of the application (see ExtensionDictionary.Get).
        /// </summary>
        public static ExtensionDictionary Get(this ObjectId id, string application, OpenMode openMode)
        {
            return ExtensionDictionary.Get(id, application, openMode);
        }
    }
}
