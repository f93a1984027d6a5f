using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using System.Linq;


namespace AutoCAD.Extensions.DatabaseServices
{
    /// <summary>
    /// Model-space queries returning object ids; filters run against each entity's layer name or
    /// runtime class.
    /// </summary>
    public static partial class DatabaseExtensions
    {
        /// <summary>
        /// Filter all entities within the current model space by multiple layer names.
        /// </summary>
        public static IEnumerable<ObjectId> FilterByLayers(this Database db, IEnumerable<string> layerFilter)
        {
            // The Where clause runs and the result is materialised inside this transaction, before
            // it ends.
            return
              TransactionHelper.Wrap
              (db,
                (ta) => {

                    // Layer names match only by exact, case-sensitive string equality; an empty
                    // filter yields no ids.
                    return ((BlockTableRecord)ta
                        .GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead))
                        .Cast<ObjectId>()
                        .Where(id => layerFilter.Any(layerName => layerName == id.GetLayerName()))
                        .ToList();
                }
              );
        }

        /// <summary>
        /// Gets a list of object ids for all objects of a specified type within the model space of the database.
        /// </summary>
        public static IEnumerable<ObjectId> GetAllObjectIdsOfType(this Database db, Autodesk.AutoCAD.Runtime.RXClass type)
        {
            return
              TransactionHelper.Wrap
              (db,
                (ta) => {

                    return ((BlockTableRecord)ta
                        .GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead))
                        .Cast<ObjectId>()
                        .Where(id => id.ObjectClass.IsDerivedFrom(type))
                        .ToList();
                }
              );
        }

        /// <summary>
        /// Gets a list of object ids for all objects of a specified type within the model space of the database.
        /// </summary>
        public static IEnumerable<ObjectId<T>> GetAllObjectIdsOfType<T>(this Database db) where T : Entity
        {
            // The RXClass for T drives the filter; each id is then wrapped as ObjectId<T> without
            // further checking.
            var rxClass = Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(T));
            return db
                .GetAllObjectIdsOfType(rxClass)
                .Select(id => new ObjectId<T>(id));
        }
    }
}
