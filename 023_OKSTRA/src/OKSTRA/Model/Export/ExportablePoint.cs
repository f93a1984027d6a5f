/*
 * Export entry for a COGO point that also carries a Location, which stays at the origin until set.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace OKSTRA.Model.Export
{
    public partial class ExportablePoint : Exportable<CogoPoint>
    {
		public ExportablePoint(ObjectId<CogoPoint> objectId) : base(objectId) { }
		public Point3d Location { get; set; }
	}
}
