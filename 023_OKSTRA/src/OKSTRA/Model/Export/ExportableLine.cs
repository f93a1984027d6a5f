/*
 * Export entry for a line-like entity, with its layer, its LineType kind and its geometry info.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using OKSTRA.Model.CivilHelper;

namespace OKSTRA.Model.Export
{
    public class ExportableLine : Exportable<Entity>
    {
		public ExportableLine(ObjectId<Entity> objectId)
            : base(objectId)
        {
        }

        public string? LayerName { get; set; }

        /// <summary>
        /// Defaults to Line, the zero member, until it is set.
        /// </summary>
        public LineType Type { get; set; }

        public GeometryInfo? geometryInfo { get; set; }

        /// <summary>
        /// A default display of an entry therefore shows its layer name, which is null when none is
        /// set.
        /// </summary>
        public override string? ToString()
        {
            return LayerName;
        }
    }
}
