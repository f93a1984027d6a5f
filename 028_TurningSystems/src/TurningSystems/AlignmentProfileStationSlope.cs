/*
 * Holds one sample along an alignment: its station, its elevation and the cross slopes to the left
 * and right.
 */
using Autodesk.AutoCAD.Geometry;

namespace TurningSystems;

public class AlignmentProfileStationSlope
{
    public readonly double Station;
    public readonly double SlopeLeft;
    public readonly double SlopeRight;
    public readonly double Elevation;

    /// <summary>
    /// The right slope is passed before the left.
    /// </summary>
    public AlignmentProfileStationSlope (double station, double r, double l, double el)
    {
        Station = station;
        SlopeLeft = l;
        SlopeRight = r;
        Elevation = el;
    }
}
