/*
 * Lists the drawing's layers as pairs of id and name for the import dialog. ToString returns the
 * name, so a list control shows it directly.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace GaebImport.Model.Common
{
    /// <summary>
    /// A layer of the drawing as the import dialog offers it: its id and name.
    /// </summary>
    public class Layer
    {
        /// <summary>
        /// Stands for "no layer": its id is ObjectId.Null, so IsNull is true.
        /// </summary>
        public static readonly Layer Null = new Layer(ObjectId.Null, "");

        public Layer(ObjectId id, string name)
        {
            Id = id;
            Name = name;
        }

        public ObjectId Id { get; }
        public string Name { get; }
        public bool IsNull => Id.IsNull;

        public static List<Layer> GetAllLayers(Database db)
        {
            var layers = new List<Layer>();
            // An open-close transaction is enough here because the code only reads the layer table
            // and its records.
            using (var ta = db.TransactionManager.StartOpenCloseTransaction())
            {
                var table = (LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForRead);
                foreach (ObjectId id in table)
                    layers.Add(new Layer(id, ((LayerTableRecord)ta.GetObject(id, OpenMode.ForRead)).Name));
                ta.Commit();
            }
            return layers;
        }

        public override string ToString() => Name;
    }
}
