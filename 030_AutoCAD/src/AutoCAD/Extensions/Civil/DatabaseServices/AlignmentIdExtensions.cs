using Autodesk.Civil.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices;

public static class AlignmentIdExtensions
{
	/// <summary>
	/// The station kept within the alignment: a station before its start gives the start, one past its end the end.
	/// </summary>
	public static double GetStationBetweenStartAndEnd(this ObjectId<Alignment> alignmentId, double station)
	{
		Alignment alignment = alignmentId.Object;
		return Math.Min(Math.Max(station, alignment.StartingStation), alignment.EndingStation);
	}
}
