using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace AutoCAD.Extensions.DatabaseServices
{
    /// <summary>
    /// Runs code in a transaction of the active document (or a given database): the top transaction
    /// is reused when one is open, else a new one is started, committed on success and aborted on an
    /// exception, which is rethrown.
    /// </summary>
    public static class TransactionHelper
    {
        private static Database ActiveDatabase => Application.DocumentManager.MdiActiveDocument.Database;

        /// <summary>
        /// The top transaction of the active document, null when none is open.
        /// </summary>
        public static Transaction TheTransaction => Application.DocumentManager.MdiActiveDocument?.TransactionManager.TopTransaction;

        /// <summary>
        /// Throws when the active document has no open transaction; <paramref name="name"/> names the caller.
        /// </summary>
        public static void Check(string name)
        {
            if (TheTransaction == null)
                throw new Exception(ErrorStatus.NotApplicable, name + ": eNoActiveTransactions");
        }

        public static void Wrap(Action<Transaction> action) => Wrap(ActiveDatabase, action);

        /// <summary>
        /// With <paramref name="mustBeInTransaction"/> false a body that only reads runs, when no transaction
        /// is open, in an open-close transaction of its own.
        /// </summary>
        public static T Wrap<T>(Func<Transaction, T> function, bool mustBeInTransaction = true) => Wrap(ActiveDatabase, function, mustBeInTransaction);

        public static void Wrap(this Database db, Action<Transaction> action) => Run(db, ta => { action(ta); return true; }, false, false);

        public static T Wrap<T>(this Database db, Func<Transaction, T> function, bool mustBeInTransaction = true) => Run(db, function, false, !mustBeInTransaction);

        /// <summary>
        /// Runs the action in a transaction of its own (nested when one is open) on the active document.
        /// </summary>
        public static void ExecuteTransaction(Action<Transaction> action) => Run(ActiveDatabase, ta => { action(ta); return true; }, true, false);

        private static T Run<T>(Database db, Func<Transaction, T> function, bool newTransaction, bool openClose)
        {
            Transaction top = db.TransactionManager.TopTransaction;
            if (top != null && !newTransaction)
                return function(top);

            using (Transaction ta = openClose ? db.TransactionManager.StartOpenCloseTransaction() : db.TransactionManager.StartTransaction())
            {
                T result = function(ta);
                ta.Commit();
                return result;
            }
        }
    }
}
