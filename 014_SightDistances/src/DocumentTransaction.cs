using System;
using Autodesk.AutoCAD.DatabaseServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SightDistances
{
    /// <summary>
    /// A transaction of the active document that commits what was done in it when it is disposed.
    /// </summary>
    public sealed class DocumentTransaction : IDisposable
    {
        private readonly Transaction _transaction = Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction();

        public DBObject GetObject(ObjectId id, OpenMode mode) => _transaction.GetObject(id, mode);

        public void AddNewlyCreatedDBObject(DBObject obj, bool add) => _transaction.AddNewlyCreatedDBObject(obj, add);

        public static implicit operator Transaction(DocumentTransaction transaction) => transaction._transaction;

        public void Dispose()
        {
            _transaction.Commit();
            _transaction.Dispose();
        }
    }
}
