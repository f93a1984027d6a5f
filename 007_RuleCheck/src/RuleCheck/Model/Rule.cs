using CsvHelper.Configuration.Attributes;

namespace RuleCheck.Model
{
    /// <summary>
    /// One row of the guideline table: a limit value of one guideline, category and design speed.
    /// </summary>
    public class Rule
    {
        [Name("Richtlinie")]
        public string Guideline { get; set; }

        [Name("Kategorie")]
        public string Category { get; set; }

        [Name("Entwurfsgeschwindigkeit")]
        public string DesignSpeed { get; set; }

        /// <summary>Lageplan, Höhenplan or Querschnitt.</summary>
        [Name("Planart")]
        public string Plan { get; set; }

        [Name("Elementart")]
        public string Elementart { get; set; }

        /// <summary>The key the checkers look the rule up by, e.g. MinimumArcRadius.</summary>
        [Name("Parameter")]
        public string Name { get; set; }

        [Name("Langtext")]
        public string Description { get; set; }

        [Name("Wert")]
        public string Value { get; set; }

        [Name("Einheit")]
        public string Unit { get; set; }

        [Name("Prüfen")]
        public bool Check { get; set; }

        /// <summary>A rule runs when it is switched on and has a limit value.</summary>
        public bool IsPerformTest() => Check && !string.IsNullOrWhiteSpace(Value);

        public bool IsAlignmentTest() => Plan == "Lageplan";

        public bool IsProfileTest() => Plan == "Höhenplan";

        public bool IsCorridorTest() => Plan == "Querschnitt";
    }
}
