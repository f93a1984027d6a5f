namespace ZENRETIA.ForAutoCAD.Export.GAEB
{
    /// <summary>
    /// Enumeration of the different GAEB data exchange phases
    /// </summary>
    public enum GaebDataExchangePhase
    {
        /// <summary>
        /// Phase 81 according to GAEB data exchange phases
        /// </summary>
        X81,

        /// <summary>
        /// Phase 82 according to GAEB data exchange phases
        /// </summary>
        X82
    }
}
