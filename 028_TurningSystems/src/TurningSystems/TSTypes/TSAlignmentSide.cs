namespace TurningSystems.TSTypes;

/// <summary>
/// The lines of a turning system: the two sides of the carriageway axis through it, its two edges
/// and the central island. The default (first) side is a carriageway side: CreateCorridor gives
/// the carriageway baselines the edges as targets.
/// </summary>
public enum TSAlignmentSide
{
    AlignmentLeftSide,
    AlignmentRightSide,
    Left,
    Right,
    CentralIsland
}
