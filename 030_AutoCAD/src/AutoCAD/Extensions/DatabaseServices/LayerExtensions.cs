/*
 * Adds, creates and looks up layers in a database's layer table, each inside a transaction from
 * TransactionHelper.Wrap. CreateLayer copies the current layer's settings into a new record and
 * passes it to AddLayer, which registers it. The query methods return typed layer ids or names.
 */
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static class LayerExtensions
    {
        public static ObjectId<LayerTableRecord> AddLayer(this Database db, LayerTableRecord layer)
        {
            return TransactionHelper.Wrap(db, (ta =>
            {
                // Opened ForWrite because Add changes the table. The new record must also be
                // registered with the transaction.
                using var layerTable = db.LayerTableId.GetObject(OpenMode.ForWrite) as LayerTable;
                var layerId = layerTable.Add(layer);
                ta.AddNewlyCreatedDBObject(layer, true);

                return new ObjectId<LayerTableRecord>(layerId);
            }));
        }

        public static ObjectId<LayerTableRecord> CreateLayer(this Database db, string name)
        {
            // A null, empty or whitespace name returns a null id without touching the database.
            if (!string.IsNullOrWhiteSpace(name))
            {
                return TransactionHelper.Wrap(db, _ =>
                {
                    var newLayer = new LayerTableRecord();
                    // Copying first and then renaming gives the new layer the current layer's
                    // settings under the new name.
                    newLayer.CopyFrom(db.GetCurrentLayer());
                    newLayer.Name = name;

                    return db.AddLayer(newLayer);
                });
            }

            return ObjectId<LayerTableRecord>.Null;
        }

        public static System.Collections.Generic.List<ObjectId<LayerTableRecord>> GetAllLayerIds(this Database db)
        {
            return TransactionHelper.Wrap(db, ta =>
            {
                var layerNames = db.GetAllLayerNames();
                // ToList below runs the lazy Select before this transaction and the layer table
                // are disposed. Returning the bare query would read from a closed table.
                using var trans = db.TransactionManager.StartTransaction();
                using var layerTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                // ReSharper disable once PossibleMultipleEnumeration
                return layerNames.Select(layerTable.GetElement)
                                 // ReSharper disable once PossibleMultipleEnumeration
                                 .Select(layerId => new ObjectId<LayerTableRecord>(layerId))
                                 .ToList();
            });
        }

        public static LayerTableRecord GetCurrentLayer(this Database db, OpenMode mode = OpenMode.ForRead)
        {
            TransactionHelper.Check($"{nameof(GetCurrentLayer)}");
            return db.Clayer.GetObject(mode) as LayerTableRecord;
        }

        public static string GetLayerName(this ObjectId objectId)
        {
            return TransactionHelper.Wrap(objectId.Database,
                                          ta =>
                                          {
                                              using var dbObject = ta.GetObject(objectId, OpenMode.ForRead);
                                              // Objects that are not entities yield null.
                                              return (dbObject as Entity)?.Layer;
                                          });
        }

        public static ObjectId<LayerTableRecord> HasLayer(this Database db, string layerName)
        {
            return TransactionHelper.Wrap(db, ta =>
            {
                var id = db.LayerTableId;
                using var layerTable = id.GetObject(OpenMode.ForRead) as LayerTable;

                // Returns the layer's id when it exists, otherwise a null id, so callers test the
                // result for Null rather than a bool.
                return layerTable.Has(layerName)
                           ? new ObjectId<LayerTableRecord>(layerTable[layerName])
                           : ObjectId<LayerTableRecord>.Null;
            });
        }
    }
}
