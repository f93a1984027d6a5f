namespace AutoCAD.Extensions.Civil.DatabaseServices
{
	/// <summary>
	/// Mode to pick a Point on an Alignment
	/// </summary>
	public enum PickOnAlignment
	{
		/// <summary>
		/// Station value
		/// </summary>
		Station,
		/// <summary>
		/// Offset value
		/// </summary>
		Offset
	}
}
