namespace TELNERIO.ModifyPipeNetwork
{
    /// <summary>
    /// The dialog a <see cref="NetWorkData"/> is built for.
    /// </summary>
    public enum ModifyDialogType
    {
        Gefaelle,
        Material,
        Hoehe,
        Deckel,
        Profiles
    }
}
