/*
 * Export entry for an Alignment; the constructor only passes the id to Exportable.
 */
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace OKSTRA.Model.Export
{
    public partial class ExportableAlignment : Exportable<Alignment>
    {
        public ExportableAlignment(ObjectId<Alignment> ObjectId)
            : base(ObjectId)
        {
        }
    }
}
