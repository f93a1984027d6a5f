using Autodesk.AutoCAD.Geometry;

namespace RuleCheck.Model
{
    /// <summary>
    /// The outcome of one rule: its headings and the findings.
    /// </summary>
    public class Test : IDisposable
    {
        public ElementCategory ElementCategory { get; set; }
        public string TestName { get; set; }
        public string TestDescription { get; set; }
        public string Heading1 { get; set; }
        public string Heading2 { get; set; }
        public string Heading2Colour { get; set; }
        public IEnumerable<Result> Results { get; set; } = Enumerable.Empty<Result>();

        /// <summary>Takes the findings' highlights off the screen.</summary>
        public void Dispose()
        {
            foreach (var result in Results.Where(r => r.highlightData != null))
                result.highlightData.PerformUnHighlight(new IntegerCollection());
        }
    }
}
