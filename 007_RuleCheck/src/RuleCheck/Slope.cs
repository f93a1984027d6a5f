namespace RuleCheck
{
    /// <summary>
    /// Cross slopes (percent) of the pavement on both sides of a baseline and the lengths of the segments they come from.
    /// </summary>
    public class Slope
    {
        public double SlopeLeft { get; set; }
        public double SlopeRight { get; set; }
        public double DistanceToLeft { get; set; }
        public double DistanceToRight { get; set; }
    }
}
