using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static class TransactionManagerExtensions
    {
        /// <summary>
        /// Runs the function in a new transaction and commits it; an exception aborts the transaction.
        /// </summary>
        public static T PerformTransaction<T>(this TransactionManager transactionManager, Func<Transaction, T> function)
        {
            using var ta = transactionManager.StartTransaction();
            var result = function(ta);
            ta.Commit();
            return result;
        }
    }
}
