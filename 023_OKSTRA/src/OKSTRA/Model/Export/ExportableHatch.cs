/*
 * Export entry for a hatch entity, carrying its layer name, pattern name and geometry info; all
 * three are optional and stay null until set.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using OKSTRA.Model.CivilHelper;

namespace OKSTRA.Model.Export
{
    public class ExportableHatch(ObjectId<Entity> objectId) : Exportable<Entity>(objectId)
    {
        public string? LayerName { get; set; }

        public GeometryInfo? geometryInfo { get; set; }
        public string? PatternName { get; set; }
    }
}
