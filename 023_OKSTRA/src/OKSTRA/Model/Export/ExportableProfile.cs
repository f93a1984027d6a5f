/*
 * Export entry for a Profile; the constructor only passes the id to Exportable.
 */
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using OKSTRA.Model.CivilHelper;

namespace OKSTRA.Model.Export
{
    public partial class ExportableProfile : Exportable<Profile>
    {
        public ExportableProfile(ObjectId<Profile> ObjectId) : base(ObjectId) { }
    }
}
