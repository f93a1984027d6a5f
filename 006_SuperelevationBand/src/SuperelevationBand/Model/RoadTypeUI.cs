/*
 * Declares the two road kinds, single and double, as an enum.
 */
namespace SuperelevationBand.Model
{
    public enum RoadTypeUI { SingleRoad, DoubleRoad }
}
