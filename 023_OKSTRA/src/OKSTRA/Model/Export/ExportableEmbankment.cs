/*
 * Export entry for an embankment block reference, with an optional name and lists of upper and
 * lower curves. The constructor creates both lists empty, so callers can add to them without null
 * checks.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using System.Collections.Generic;

namespace OKSTRA.Model.Export
{
    public class ExportableEmbankment : Exportable<BlockReference>
    {
		public string? Name { get; set; }
        public List<GeometryInfo> UpperCurves { get; set; }
        public List<GeometryInfo> LowerCurves { get; set; }  
        public ExportableEmbankment(ObjectId<BlockReference> objectId)
            : base(objectId)
        {
            UpperCurves = [];
            LowerCurves = [];
        }
    }
}
