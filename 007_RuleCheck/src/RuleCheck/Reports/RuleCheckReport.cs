/*
 * Builds an HTML report in memory and writes it to PathToSave in one go: a table of the checked
 * objects and the chosen guideline, then one section per plan with its limit values and each
 * test's headings and findings. Field and Row write table rows, Section writes a plan, and all
 * text passes through Encode before it enters the markup.
 */
using System.IO;
using System.Net;
using System.Text;
using RuleCheck.Model;

namespace RuleCheck.Reports
{
    /// <summary>
    /// Writes the check's results as an HTML page: the checked objects and guideline, then per plan the limit values
    /// and each test with its findings.
    /// </summary>
    public class RuleCheckReport
    {
        public void CreateReport(ReportContent content)
        {
            var html = new StringBuilder();
            html.AppendLine("<!DOCTYPE html>");
            html.AppendLine("<html><head><meta charset=\"utf-8\"><title>Richtlinienüberprüfung</title></head><body>");
            html.AppendLine("<h1>Richtlinienüberprüfung</h1>");
            html.AppendLine("<table>");
            Field(html, "Achse", content.AlignmentName);
            Field(html, "Gradiente", content.ProfileName);
            Field(html, "Korridor", content.CorridorName);
            Field(html, "Richtlinie", content.SelectedGuideLine);
            Field(html, "Kategorie", content.SelectedCategory);
            Field(html, "Entwurfsgeschwindigkeit", content.SelectedDesignSpeed);
            html.AppendLine("</table>");

            Section(html, "Lageplan", content.AchseRuleSet, content.AllAlignmentResults);
            Section(html, "Höhenplan", content.GradientenRuleSet, content.AllProfileResults);
            Section(html, "Querschnitt", content.QuerschnittsRuleSet, content.AllCrosssSectionResults);

            html.AppendLine("</body></html>");
            // WriteAllText replaces any existing file; UTF-8 matches the charset declared in the
            // head.
            File.WriteAllText(content.PathToSave, html.ToString(), Encoding.UTF8);
        }

        private static void Section(StringBuilder html, string title, IEnumerable<Rule> rules, IEnumerable<Test> tests)
        {
            html.AppendLine($"<h2>{Encode(title)}</h2>");
            // A null or empty rule set leaves out the limit table, but the plan heading is still
            // written.
            if (rules != null && rules.Any())
            {
                html.AppendLine("<table border=\"1\">");
                Row(html, "th", "Elementart", "Parameter", "Beschreibung", "Grenzwert");
                foreach (var rule in rules)
                    Row(html, "td", rule.Elementart, rule.Name, rule.Description, rule.Value + rule.Unit);
                html.AppendLine("</table>");
            }
            // Null tests are treated as none.
            foreach (var test in tests ?? Enumerable.Empty<Test>())
            {
                html.AppendLine($"<h3>{Encode(test.TestName)}</h3>");
                html.AppendLine($"<p>{Encode(test.TestDescription)}</p>");
                html.AppendLine($"<p>{Encode(test.Heading1)}</p>");
                // The colour is encoded as well, since it lands inside the style attribute.
                html.AppendLine($"<p style=\"color:{Encode(test.Heading2Colour)}\">{Encode(test.Heading2)}</p>");
                // A test without findings shows only its headings.
                if (!test.Results.Any())
                    continue;
                html.AppendLine("<table border=\"1\">");
                // Nine header cells, five of them blank, so the columns line up with Value through
                // Value6 and Difference.
                Row(html, "th", "ID", "Station", "Wert", "", "", "", "", "", "Abweichung");
                foreach (var r in test.Results)
                    Row(html, "td", r.ID, r.Station, r.Value, r.Value2, r.Value3, r.Value4, r.Value5, r.Value6, r.Difference);
                html.AppendLine("</table>");
            }
        }

        private static void Field(StringBuilder html, string label, string value)
        {
            html.AppendLine($"<tr><th>{Encode(label)}</th><td>{Encode(value)}</td></tr>");
        }

        private static void Row(StringBuilder html, string cell, params string[] values)
        {
            html.Append("<tr>");
            foreach (var value in values)
                html.Append($"<{cell}>{Encode(value)}</{cell}>");
            html.AppendLine("</tr>");
        }

        /// <summary>
        /// Null becomes an empty cell; HtmlEncode escapes characters such as &lt; and &amp; that
        /// would otherwise break the markup.
        /// </summary>
        private static string Encode(string text) => WebUtility.HtmlEncode(text ?? "");
    }
}
