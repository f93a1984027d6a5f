/*
 * Export entry for an alignment's superelevation; the constructor starts OffsetAlignmentData
 * empty, while the string-keyed AllAlignments map stays null until set.
 */
namespace OKSTRA.Model.Export;

using System.Collections.Generic;

using AutoCAD.Extensions.DatabaseServices;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

public partial class ExportableSuperelevation : Exportable<Alignment>
{
	public Dictionary<string, ObjectId>? AllAlignments { get; set; }

	public ExportableSuperelevation(ObjectId<Alignment> ObjectId) : base(ObjectId)
	{
		OffsetAlignmentData = [];
	}
}
