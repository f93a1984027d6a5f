namespace AutoCAD.Extensions.Civil.DatabaseServices
{
	/// <summary>
	/// Enum to state which kind of <see cref="Autodesk.Civil.DatabaseServices.Alignment"/>s shall be selected by <see cref="Autodesk.Civil.Database.ObjectId"/>
	/// </summary>
	[System.Flags]
	public enum FlaggedAlignmentType
	{
		/// <summary>
		/// Each type is its own bit so several can be combined; All is the union of the five.
		/// </summary>
		Centerline = 1 << 0,
		Offset = 1 << 1,
		CurbReturn = 1 << 2,
		Utility = 1 << 3,
		Rail = 1 << 4,
		All = Centerline | Offset | CurbReturn | Utility | Rail
	}
}
