using System;

namespace AutoCAD.Extensions.ApplicationServices {

	/// <summary>
	/// Workloads allowed within AutoCAD that plugins must be ran under for proper object creation/destruction
	/// </summary>
	[Flags]
	public enum AutoCADWorkloads {
		/// <summary>
		/// Plain AutoCAD
		/// </summary>
		Vanilla = 0,
		/// <summary>
		/// Civil3D
		/// </summary>
		Civil = 1
	}
}
