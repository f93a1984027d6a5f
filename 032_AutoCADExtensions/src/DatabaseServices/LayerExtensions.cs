/*
 * Creates, looks up and lists layer table records. CreateLayer copies the current layer's settings
 * into a new record under the given name and passes it to AddLayer, which first asks HasLayer
 * whether that name exists and only adds to the layer table when it does not. GetAllLayers and
 * GetCurrentLayer open records through ObjectId.GetObject rather than inside
 * TransactionHelper.Wrap, while the other methods run their work through Wrap.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using System.Linq;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static class LayerExtensions
    {
        public static ObjectId<LayerTableRecord> AddLayer(this Database db, LayerTableRecord layer)
        {
            return TransactionHelper.Wrap(db, ta =>
            {
                // An existing layer with the same name is returned as is, and the passed record is
                // then not added to the database.
                var layerId = db.HasLayer(layer.Name);

                if(!layerId.IsNull)
                    return layerId;

                // The layer table is opened for write only when a new record has to be added, and
                // AddNewlyCreatedDBObject then registers that record with the transaction.
                ObjectId objId = ((LayerTable)db.LayerTableId.GetObject(OpenMode.ForWrite)).Add(layer);
                ta.AddNewlyCreatedDBObject(layer, true);

                return new ObjectId<LayerTableRecord>(objId);
            });
        }

        public static ObjectId<LayerTableRecord> CreateLayer(this Database db, string name)
        {
            // A null, empty or whitespace name returns ObjectId<LayerTableRecord>.Null without
            // opening anything.
            if (!string.IsNullOrWhiteSpace(name))
            {
                return TransactionHelper.Wrap(db, ta =>
                {
                    var newLayer = new LayerTableRecord();
                    // CopyFrom gives the new layer the current layer's settings, and Name is set
                    // after it so the given name is the one that remains.
                    newLayer.CopyFrom(db.GetCurrentLayer());

                    newLayer.Name = name;
                    // If a layer with this name already exists, AddLayer returns its id and
                    // newLayer is not added.
                    return db.AddLayer(newLayer);
                });
            }
            
            return ObjectId<LayerTableRecord>.Null;
        }

        public static List<ObjectId<LayerTableRecord>> GetAllLayerIds(this Database db)
        {
            return TransactionHelper.Wrap(db, ta =>
            {
                LayerTable lt = db.LayerTableId.GetObject(OpenMode.ForRead) as LayerTable;
                
                // A layer table object that does not cast to LayerTable yields an empty list.
                if (lt == null)
                {
                    return new List<ObjectId<LayerTableRecord>>();    
                }

                return lt
                    .Cast<ObjectId>()
                    .Select(layerId => new ObjectId<LayerTableRecord>(layerId))
                    .OrderBy(layerId =>
                    {
                        using (LayerTableRecord ltr = layerId.GetObject(ta, OpenMode.ForRead))
                        {
                            return ltr.Name;
                        }
                    }).ToList();
            });
        }

        /// <summary>
        /// Gets all layers.
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public static IEnumerable<LayerTableRecord> GetAllLayers(this Database db)
        {
            TransactionHelper.Check("GetAllLayers");
            
            LayerTable lt = db.LayerTableId.GetObject(OpenMode.ForRead) as LayerTable;
            var layers = new List<LayerTableRecord>();

            foreach (ObjectId layerId in lt)
            {
                // Each record is opened for read through the top transaction, so the returned list
                // is only usable while that transaction is active.
                layers.Add(layerId.GetObject(OpenMode.ForRead) as LayerTableRecord);
            }
            
            return layers;
        }

        /// <summary>
        /// Gets the current layer.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static LayerTableRecord GetCurrentLayer(this Database db, OpenMode mode = OpenMode.ForRead)
        {
            TransactionHelper.Check("GetCurrentLayer");
            // Clayer holds the id of the current layer, and mode lets a caller open it for write
            // to change it.
            return db.Clayer.GetObject(mode) as LayerTableRecord;
        }

        /// <summary>
        /// Gets the name of the associated Entity's Layer.
        /// </summary>
        /// <param name="objectId">object Id.</param>
        /// <returns></returns>
        public static string GetLayerName(this ObjectId objectId)
        {
            return TransactionHelper.Wrap(objectId.Database, ta =>
            {
                using (var obj = ta.GetObject(objectId, OpenMode.ForRead))
                {
                    // An object that is not an Entity, such as a table record, has no layer and
                    // yields null.
                    return (obj as Entity)?.Layer;
                }
            }, false);
        }

        /// <summary>
        /// Gets the layer <see cref="ObjectId"/> by layer name or <see cref="ObjectId.Null"/> if the layer with given have not been found.
        /// </summary>
        public static ObjectId<LayerTableRecord> HasLayer(this Database db, string layerName)
        {
            return TransactionHelper.Wrap(db, ta =>
            {
                LayerTable lt = db.LayerTableId.GetObject(OpenMode.ForRead) as LayerTable;

                // Despite the name, this returns the layer's id, or
                // ObjectId<LayerTableRecord>.Null when the table has no layer of that name.
                if (lt.Has(layerName))
                    return new ObjectId<LayerTableRecord>(lt[layerName]);

                return ObjectId<LayerTableRecord>.Null;
            });
        }
    }
}
