namespace TurningSystems.TSTypes;

/// <summary>
/// The lines of a turning system: its two edges, the two sides of the carriageway axis through it
/// and the central island. The carriageway sides and the island exist only for some types.
/// </summary>
public enum TSAlignmentSide
{
    Left,
    Right,
    AlignmentLeftSide,
    AlignmentRightSide,
    CentralIsland
}
