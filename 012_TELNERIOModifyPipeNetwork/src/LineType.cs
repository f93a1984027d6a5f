namespace TELNERIO.ModifyPipeNetwork
{
    /// <summary>
    /// Shape of a pipe section's alignment: straight or arc (0 = straight, see PipeCorridor).
    /// </summary>
    public enum LineType
    {
        Line,
        Arc
    }
}
