using Autodesk.AutoCAD.DatabaseServices;

namespace RoadMarkings
{
    public partial class Autocad_Functions
    {
        /// <summary>The layer record of that name (opened in the running transaction), or null if the drawing lacks it.</summary>
        public static LayerTableRecord GetLayer(string name)
        {
            Database db = HostApplicationServices.WorkingDatabase;
            var lt = (LayerTable)db.LayerTableId.GetObject(OpenMode.ForRead);
            return lt.Has(name) ? lt[name].GetObject(OpenMode.ForRead) as LayerTableRecord : null;
        }
    }
}
