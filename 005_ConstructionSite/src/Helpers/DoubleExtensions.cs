namespace ConstructionSite.Helpers
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// True when both values agree to six decimal places.
        /// </summary>
        public static bool Equals6DigitPrecision(this double value, double other) => Math.Abs(value - other) < 1e-6;
    }
}
