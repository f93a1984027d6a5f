namespace SBCommon
{
    /// <summary>Single carriageway, or one direction of a dual carriageway (in / against the alignment's direction).</summary>
    public enum RoadType { Single, DoubleI, DoubleO }

    public enum Side { left, right }
}
