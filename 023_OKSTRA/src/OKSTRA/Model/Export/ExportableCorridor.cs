/*
 * Export entry for a Corridor; the constructor starts Baselines as an empty collection rather than
 * null.
 */
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace OKSTRA.Model.Export
{
    public partial class ExportableCorridor : Exportable<Corridor>
    {
        public ExportableCorridor(ObjectId<Corridor> objectId)
            : base(objectId)
        {
            Baselines = [];
        }
    }
}
