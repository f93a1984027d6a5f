/*
 * Holds the typed object ids of the main and secondary alignments.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace SightDistances.Model
{
	public partial class CreateTrianglesModel
	{
		private ObjectId<Alignment> _mainAlignmentId;
		private ObjectId<Alignment> _secondaryAlignmentId;
	}
}
