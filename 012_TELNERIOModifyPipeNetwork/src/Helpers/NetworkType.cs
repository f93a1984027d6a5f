namespace TELNERIO.ModifyPipeNetwork.Helpers
{
    /// <summary>
    /// Kind of object a stored volume belongs to; kept as int in the extension data.
    /// </summary>
    public enum NetworkType
    {
        Area,
        Structure,
        Pipe,
        Corridor
    }
}
