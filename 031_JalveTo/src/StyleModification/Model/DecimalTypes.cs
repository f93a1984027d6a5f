namespace StyleModification.Model
{
    /// <summary>
    /// The decimal separator written into the style formats (see DecimalSeperator.GetReplaceDecimalString).
    /// </summary>
    public enum DecimalTypes
    {
        Comma,
        Dot,
        SystemSettings
    }
}
