namespace RuleCheck.Model
{
    /// <summary>What a test looks at.</summary>
    public enum ElementCategory
    {
        Alignment,
        Profile,
        SubAssembly
    }

    /// <summary>How a finding is marked in the drawing.</summary>
    public enum HighlightCategory
    {
        Alignment,
        Arc,
        Station
    }
}
