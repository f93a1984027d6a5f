namespace RuleCheck.Model
{
    /// <summary>
    /// The rules of one road category at one design speed.
    /// </summary>
    public class Category
    {
        public string Name { get; set; }

        public string DesignSpeed { get; set; }

        public IEnumerable<Rule> Rules { get; set; }

        /// <summary>The rule of that name; a rule the table lacks comes back empty, so it is not performed.</summary>
        public Rule GetRule(string name) => Rules.FirstOrDefault(r => r.Name == name) ?? new Rule { Name = name };
    }
}
