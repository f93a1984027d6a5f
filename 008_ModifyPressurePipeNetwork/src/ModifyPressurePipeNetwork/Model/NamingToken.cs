namespace ModifyPressurePipeNetwork.Model
{
    /// <summary>
    /// The placeholders a naming template may hold.
    /// </summary>
    public enum NamingToken
    {
        NetworkName,
        PipeRun,
        Counter
    }

    /// <summary>
    /// How the counter is written: as is, or padded with zeros to 2..5 digits.
    /// </summary>
    public enum NumberStyle
    {
        None,
        D2,
        D3,
        D4,
        D5
    }

    /// <summary>
    /// What happens when a new name is already taken in the network.
    /// </summary>
    public enum NameConflictOption
    {
        Skip,
        RenameExisting
    }

    /// <summary>
    /// The part categories that each have their own naming template.
    /// </summary>
    public enum PressurePartType
    {
        Pipe,
        Fitting,
        Appurtenance
    }
}
