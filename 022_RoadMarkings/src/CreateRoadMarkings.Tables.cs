using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;

namespace RoadMarkings
{
    public partial class CreateRoadMarkings
    {
        /// <summary>Names of the drawing's layers, in table order.</summary>
        public static List<string> GetAllLayers()
        {
            var layers = new List<string>();
            using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                var lt = (LayerTable)tr.GetObject(HostApplicationServices.WorkingDatabase.LayerTableId, OpenMode.ForRead);
                foreach (ObjectId id in lt)
                {
                    layers.Add(((LayerTableRecord)tr.GetObject(id, OpenMode.ForRead)).Name);
                }
                tr.Commit();
            }
            return layers;
        }

        /// <summary>The drawing's current text style, used for the attributes of the marking blocks.</summary>
        public static ObjectId GetTextStyle(Transaction tr)
        {
            return HostApplicationServices.WorkingDatabase.Textstyle;
        }
    }
}
