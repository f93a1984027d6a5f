namespace ConstructionSite.Model
{
    /// <summary>
    /// Anchor of a sign block; the name is matched against the layer names of the block's marker circles.
    /// </summary>
    public enum ReferencePointType
    {
        TopLeft,
        TopMiddle,
        TopRight,
        MiddleLeft,
        MiddleMiddle,
        MiddleRight,
        BottomLeft,
        BottomMiddle,
        BottomRight
    }
}
