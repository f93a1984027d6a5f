/*
 * Opens the database's text style table in a transaction from TransactionHelper.Wrap and returns
 * the record ids sorted by style name.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static class TextStyleExtensions
    {
        /// <summary>
        /// The database's text styles, ordered by name.
        /// </summary>
        public static List<ObjectId<TextStyleTableRecord>> GetAllTextStyleIds(this Database db)
        {
            // Wrap reuses the database's top transaction when one is open; otherwise it starts a
            // regular transaction and commits it after the list is built.
            return TransactionHelper.Wrap(db, ta =>
            {
                var table = (TextStyleTable)ta.GetObject(db.TextStyleTableId, OpenMode.ForRead);
                return table
                    .Cast<ObjectId>()
                    .Select(id => new ObjectId<TextStyleTableRecord>(id))
                    .OrderBy(id => id.GetObject(ta, OpenMode.ForRead).Name)
                    .ToList();
            });
        }
    }
}
