namespace RoadSign
{
    public static class StringExtensions
    {
        /// <summary>Attribute texts to numbers, with "." or "," as decimal mark.</summary>
        public static double ToDouble(this string text) => Autocad_Functions.ToDouble(text);
    }
}
