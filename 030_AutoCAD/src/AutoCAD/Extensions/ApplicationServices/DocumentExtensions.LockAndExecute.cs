using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.ApplicationServices
{
    public static partial class DocumentExtensions
    {
        /// <summary>
        /// Locks the document and runs the action in a transaction of its database (an open one is reused).
        /// </summary>
        public static void LockAndExecute(this Document document, Action<Transaction> action)
        {
            using (document.LockDocument())
                document.Database.Wrap(action);
        }

        public static T LockAndExecute<T>(this Document document, Func<Transaction, T> function)
        {
            using (document.LockDocument())
                return document.Database.Wrap(function);
        }
    }
}
