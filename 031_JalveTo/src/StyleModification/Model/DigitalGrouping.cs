namespace StyleModification.Model
{
    /// <summary>
    /// The digit grouping written into the style formats (see DecimalSeperator.GetReplaceDigitalGroupingString).
    /// </summary>
    public enum DigitalGrouping
    {
        Comma,
        Dot,
        SystemSettings,
        Space
    }
}
