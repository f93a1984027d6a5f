namespace RuleCheck.Model
{
    /// <summary>
    /// What the HTML report shows: the checked objects, the chosen guideline and the results of the three checks.
    /// </summary>
    public class ReportContent
    {
        public string PathToSave { get; set; }
        public IEnumerable<Test> AllAlignmentResults { get; set; }
        public IEnumerable<Test> AllProfileResults { get; set; }
        public IEnumerable<Test> AllCrosssSectionResults { get; set; }
        public string AlignmentName { get; set; }
        public string ProfileName { get; set; }
        public string CorridorName { get; set; }
        public string SelectedGuideLine { get; set; }
        public string SelectedCategory { get; set; }
        public string SelectedDesignSpeed { get; set; }
        public IEnumerable<Rule> AchseRuleSet { get; set; }
        public IEnumerable<Rule> GradientenRuleSet { get; set; }
        public IEnumerable<Rule> QuerschnittsRuleSet { get; set; }
    }
}
