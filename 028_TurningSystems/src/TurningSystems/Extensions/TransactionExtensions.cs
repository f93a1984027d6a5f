using Autodesk.AutoCAD.DatabaseServices;

namespace TurningSystems.Extensions;

/// <summary>
/// Runs work in a transaction of its own, committed when the work returns (nested inside an open
/// one when there is one).
/// </summary>
public static class TransactionExtensions
{
    public static T InTransaction<T>(this TransactionManager transactionManager, Func<Transaction, T> function)
    {
        using (var ta = transactionManager.StartTransaction())
        {
            var result = function(ta);
            ta.Commit();
            return result;
        }
    }

    public static void InTransaction(this TransactionManager transactionManager, Action<Transaction> action)
        => transactionManager.InTransaction(ta => { action(ta); return true; });

    public static T GetObject<T>(this ObjectId id, OpenMode openMode) where T : DBObject
        => (T)id.GetObject(openMode);
}
