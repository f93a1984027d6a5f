/*
 * Uses the same signed lane numbers as SpurMapping, but without Achselage or Keine.
 */
namespace OKSTRA.Model.Import;

public enum SuperElevationTypes
{
	RightOutShoulderCrossSlope = 4,
	RightOutLaneCrossSlope = 3,
	RightInShoulderCrossSlope = 2,
	RightInLaneCrossSlope = 1,
	LeftOutShoulderCrossSlope = -4,
	LeftOutLaneCrossSlope = -3,
	LeftInShoulderCrossSlope = -2,
	LeftInLaneCrossSlope = -1
}
