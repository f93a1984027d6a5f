using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using AutoCAD.Extensions.DatabaseServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ProfileViewBandModifier.Helper
{
    /// <summary>
    /// The active drawing, as AutoCAD and Civil 3D document.
    /// </summary>
    public static class The
    {
        public static Document Document => Application.DocumentManager.MdiActiveDocument;

        public static CivilDocument Civildoc => CivilApplication.ActiveDocument;
    }

    /// <summary>
    /// Runs a piece of code on a document, a transaction or a document lock.
    /// </summary>
    public static class UseExtensions
    {
        public static void Use(this Document document, Action<Document> action) => action(document);

        public static void Use(this CivilDocument civilDocument, Action<CivilDocument> action) => action(civilDocument);

        /// <summary>
        /// Runs in the given (top) transaction; when none is open, in a new transaction of the active drawing that is
        /// committed afterwards.
        /// </summary>
        public static void Use(this Transaction transaction, Action<Transaction> action)
        {
            if (transaction == null)
                TransactionHelper.Wrap(action);
            else
                action(transaction);
        }

        /// <summary>
        /// Runs the action and releases the lock afterwards.
        /// </summary>
        public static void Using(this DocumentLock documentLock, Action<DocumentLock> action)
        {
            using (documentLock)
                action(documentLock);
        }
    }
}
