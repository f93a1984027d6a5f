// Stand-in for the dbd classification library (Fdata.Dbd.Classification): the captions of the classification systems'
// keys (DIN 276 cost groups, OmniClass tables, STLB-Bau work categories), looked up by key; a key that is not known in
// the full form falls back to its parent key, as the systems are hierarchical.
using System.Collections.Generic;

namespace Fdata.Dbd.Classification
{
    public enum ClassificationSystem { DIN276, OmniClass, NATs }

    public class ClassificationSystemService
    {
        private static readonly Dictionary<ClassificationSystem, Dictionary<string, string>> Captions = new Dictionary<ClassificationSystem, Dictionary<string, string>>
        {
            [ClassificationSystem.DIN276] = new Dictionary<string, string>
            {
                ["300"] = "Bauwerk - Baukonstruktionen", ["320"] = "Gründung, Unterbau", ["330"] = "Außenwände/Vertikale Baukonstruktionen, außen",
                ["340"] = "Innenwände/Vertikale Baukonstruktionen, innen", ["350"] = "Decken/Horizontale Baukonstruktionen",
                ["500"] = "Außenanlagen und Freiflächen", ["520"] = "Befestigte Flächen", ["540"] = "Technische Anlagen in Außenanlagen und Freiflächen",
            },
            [ClassificationSystem.OmniClass] = new Dictionary<string, string>
            {
                ["21-01"] = "Substructure", ["21-02"] = "Shell", ["21-02 10"] = "Superstructure", ["21-02 20"] = "Exterior Vertical Enclosures",
                ["21-07"] = "Sitework", ["21-07 20"] = "Site Improvements",
            },
            [ClassificationSystem.NATs] = new Dictionary<string, string>
            {
                ["002"] = "Erdarbeiten", ["012"] = "Mauerarbeiten", ["013"] = "Betonarbeiten", ["080"] = "Straßen, Wege, Plätze", ["009"] = "Entwässerungskanalarbeiten",
            },
        };

        /// <summary>The caption of the key, else of its nearest known parent key; null when none is known.</summary>
        public string GetCaption(string key, ClassificationSystem classificationSystem)
        {
            var captions = Captions[classificationSystem];
            for (var k = key?.Trim(); !string.IsNullOrEmpty(k); k = Parent(k))
                if (captions.TryGetValue(k, out var caption))
                    return caption;
            return null;
        }

        // "331" -> "330" -> "300"; "21-02 20" -> "21-02".
        private static string Parent(string key)
        {
            var space = key.LastIndexOf(' ');
            if (space > 0) return key.Substring(0, space);
            var digits = key.TrimEnd('0');
            return digits.Length <= 1 || digits.Length == key.Length && key.Length != 3 ? null : digits.Substring(0, digits.Length - 1).PadRight(key.Length, '0');
        }
    }
}
