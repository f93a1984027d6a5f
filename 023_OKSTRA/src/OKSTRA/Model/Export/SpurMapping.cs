/*
 * Signed cross-slope lanes: negative is left, positive is right, and 1 to 4 run from the inner
 * lane out to the outer shoulder; Achselage is 0 and Keine is 99.
 */
namespace OKSTRA.Model.Export;

public enum SpurMapping
{
	LeftOutShoulderCrossSlope = -4,
	LeftOutLaneCrossSlope = -3,
	LeftInShoulderCrossSlope = -2,
	LeftInLaneCrossSlope = -1,
	Achselage = 0,
	/// <summary>A cross segment without an OKSTRA lane.</summary>
	Keine = 99,
	RightOutShoulderCrossSlope = 4,
	RightOutLaneCrossSlope = 3,
	RightInShoulderCrossSlope = 2,
	RightInLaneCrossSlope = 1
}
