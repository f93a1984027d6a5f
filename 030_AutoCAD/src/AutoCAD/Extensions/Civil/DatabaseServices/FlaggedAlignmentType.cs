using System;

namespace AutoCAD.Extensions.Civil.DatabaseServices {
	/// <summary>
	/// Flagged variant of the type of alignment
	/// </summary>
	[Flags]
	public enum FlaggedAlignmentType {
		/// <summary>
		/// The alignment represents a centerline
		/// </summary>
		Centerline = 0b_0000_0001,
		/// <summary>
		/// The alignment represents a offset line
		/// </summary>
		Offset = 0b_0000_0010,
		/// <summary>
		/// The alignment represents a curb return line
		/// </summary>
		CurbReturn = 0b_0000_0100,
		/// <summary>
		/// The alignment represents a utility line
		/// </summary>
		Utility = 0b_0000_1000,
		/// <summary>
		/// The alignment represents a rail line
		/// </summary>
		Rail = 0b_0001_0000,
		/// <summary>
		/// Flags all available values
		/// </summary>
		All = 0b_0001_1111
	}
}
