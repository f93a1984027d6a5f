using Autodesk.Civil.Land;

namespace AutoCAD.Extensions.Civil.DatabaseServices {
	/// <summary>
	/// Flagged type of surface
	/// </summary>
	public enum FlaggedSurfaceType {
		/// <summary>
		/// Represents a grid surface
		/// </summary>
		GridSurface = 0b_0001,
		/// <summary>
		/// Represents a grid surface used for volume calculation
		/// </summary>
		GridVolumeSurface = 0b_0010,
		/// <summary>
		/// Represents a TIN Surface
		/// </summary>
		TinSurface = 0b_0100,
		/// <summary>
		/// Represents a TIN surface used for volume calculation
		/// </summary>
		TinVolumeSurface = 0b_1000,
		/// <summary>
		/// Represents all surface types
		/// </summary>
		All = 0b_1111
	}
}
