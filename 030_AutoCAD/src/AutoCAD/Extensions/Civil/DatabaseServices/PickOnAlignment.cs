namespace AutoCAD.Extensions.Civil.DatabaseServices {
	/// <summary>
	/// Specifies with wich location value to pick an <see cref="AlignmentLocation"/>
	/// </summary>
	public enum PickOnAlignment {
		/// <summary>
		/// Specifies that the (horizontal) station-value should be picked
		/// </summary>
		Station,
		/// <summary>
		/// Specifies that the (horizontal) offset-value should be picked
		/// </summary>
		Offset
	}
}
