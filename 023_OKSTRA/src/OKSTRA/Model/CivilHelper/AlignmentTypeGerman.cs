namespace OKSTRA.Model.CivilHelper
{
    /// <summary>
    /// Enum for different Alignment types according to OKSTRA.
    /// </summary>
    public enum AlignmentTypeGerman
    {
        /// <summary>
        /// Refers to the Civil3D-Type "Centerline".
        /// </summary>
        Mittellinienachsen = 1,

        /// <summary>
        /// Refers to the Civil3D-Type "Offset".
        /// </summary>
        Achsparallelen,

        /// <summary>
        /// Refers to the Civil3D-Type "Curb Return".
        /// </summary>
        Randachsen,

		/// <summary>
		/// Refers to the Civil3D-Type "Utility".
		/// </summary>
		VerschiedeneAchsen,

		/// <summary>
		/// Refers to the Civil3D-Type "Rail".
		/// </summary>
		Gleisachsen
	}
}
