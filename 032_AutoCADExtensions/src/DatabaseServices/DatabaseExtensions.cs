/*
 * Collects object ids from a database's model space, filtered either by the layer of each entity
 * or by runtime class, with each query run inside TransactionHelper.Wrap and returned as a
 * materialized list. The generic type query resolves the RXClass of T, reuses the RXClass overload
 * and wraps each plain id into ObjectId<T>.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using System.Linq;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static class DatabaseExtensions
    {
        /// <summary>
        /// Gathers all <see cref="ObjectId"/>s with filtered by layer.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="layerFilter"></param>
        /// <returns></returns>
        public static IEnumerable<ObjectId> FilterByLayers(this Database db, IEnumerable<string> layerFilter)
        {
            return TransactionHelper.Wrap(db, ta =>
            {
                // Layer names are compared with exact, case-sensitive string equality, and an
                // empty filter yields an empty list. Each id's layer is read through GetLayerName,
                // which opens that object separately.
                return ((BlockTableRecord) ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead))
                    .Cast<ObjectId>()
                    .Where(
                        id =>
                            layerFilter.Any(
                                layerName =>
                                    layerName == id.GetLayerName())).ToList();
            });
        }

        public static IEnumerable<ObjectId> GetAllObjectIdsOfType(this Database db, Autodesk.AutoCAD.Runtime.RXClass type)
        {
            return TransactionHelper.Wrap(db, ta =>
            {
                return ((BlockTableRecord) ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead))
                    .Cast<ObjectId>().Where(id => id.ObjectClass.IsDerivedFrom(type)).ToList();
            });
        }

        public static IEnumerable<ObjectId<T>> GetAllObjectIdsOfType<T>(this Database db) where T : Entity
        {
            Autodesk.AutoCAD.Runtime.RXClass type = Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(T));
            // RXObject.GetClass maps the .NET type T to its RXClass, so
            // GetAllObjectIdsOfType<Circle>() returns the same ids as the RXClass overload given
            // the Circle class.
            return GetAllObjectIdsOfType(db, type).Select(id => new ObjectId<T>(id));
        } 
    }
}
