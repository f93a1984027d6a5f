/*
 * Holds a right and a left slope as two settable doubles.
 */
namespace RoadSegmentation.Model
{
    public class Slope
    {
        public double SlopeRight { get; set; }
        public double SlopeLeft { get; set; }
    }
}
