/*
 * Export entry for a TIN surface, with an optional list of its points that stays null until set.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using System.Collections.Generic;

namespace OKSTRA.Model.Export;

public partial class ExportableDGM(ObjectId<TinSurface> ObjectId) : Exportable<TinSurface>(ObjectId)
{
       public List<Point3d>? AllPoints { get; set; }
}
