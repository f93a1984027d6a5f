namespace AutoCAD.Extensions.Civil.DatabaseServices;

/// <summary>
/// Enum to state which kind of <see cref="Autodesk.Civil.DatabaseServices.Surface"/>s shall be selected by <see cref="Autodesk.Civil.Database.ObjectId"/>
/// </summary>
public enum FlaggedSurfaceType
{
	/// <summary>
	/// Each type is its own bit so they can be combined, although the enum has no [Flags]
	/// attribute.
	/// </summary>
	GridSurface = 1 << 0,
	GridVolumeSurface = 1 << 1,
	TinSurface = 1 << 2,
	TinVolumeSurface = 1 << 3,
	All = GridSurface | GridVolumeSurface | TinSurface | TinVolumeSurface
}
