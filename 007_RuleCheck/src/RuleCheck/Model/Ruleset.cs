namespace RuleCheck.Model
{
    /// <summary>
    /// A guideline with its categories (one per category name and design speed).
    /// </summary>
    public class Ruleset
    {
        public string Name { get; set; }

        public IEnumerable<Category> Categories { get; set; }

        /// <summary>Groups the table's rows by guideline, then by category and design speed, in the order of the table.</summary>
        public static IEnumerable<Ruleset> GetRulesets(IEnumerable<Rule> rules)
        {
            return rules.GroupBy(r => r.Guideline ?? "")
                .Select(g => new Ruleset
                {
                    Name = g.Key,
                    Categories = g.GroupBy(r => (r.Category, r.DesignSpeed))
                        .Select(c => new Category { Name = c.Key.Category, DesignSpeed = c.Key.DesignSpeed, Rules = c.ToList() })
                        .ToList()
                })
                .ToList();
        }

        public override string ToString() => Name;
    }
}
