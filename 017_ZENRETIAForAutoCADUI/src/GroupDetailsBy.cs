namespace ZENRETIA.ForAutoCAD.UI
{
    /// <summary>
    /// How the cost details are grouped.
    /// </summary>
    public enum GroupDetailsBy
    {
        ComponentGroups,
        DIN276,
        OmniClass,
        STLB
    }
}
