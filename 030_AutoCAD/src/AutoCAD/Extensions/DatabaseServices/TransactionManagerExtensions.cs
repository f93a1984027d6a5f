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

        /// <summary>
        /// Runs the action in the top transaction when one is open (the caller commits it), else in a
        /// new transaction that is committed afterwards.
        /// </summary>
        public static void TopTransaction(this TransactionManager transactionManager, Action<Transaction> action)
        {
            var top = transactionManager.TopTransaction;
            if (top != null)
            {
                action(top);
                return;
            }
            using var ta = transactionManager.StartTransaction();
            action(ta);
            ta.Commit();
        }
    }
}
