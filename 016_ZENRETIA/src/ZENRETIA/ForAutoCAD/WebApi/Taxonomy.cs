using System.Collections.Generic;
using System.Linq;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;

namespace ZENRETIA.ForAutoCAD.WebApi;

/// <summary>
/// The keys of an element or work item in the classification systems; null where a system gives none.
/// </summary>
public class Taxonomy
{
    private readonly IEnumerable<BIMTaxonomy> _taxonomies;

    public Taxonomy(IEnumerable<BIMTaxonomy> taxonomies)
    {
        _taxonomies = taxonomies ?? Enumerable.Empty<BIMTaxonomy>();
    }

    public string DIN276 => Key("DIN276");
    public string OmniClass => Key("OmniClass");

    /// <summary>
    /// The STLB-Bau work category (Leistungsbereich).
    /// </summary>
    public string WorkCategory => Key("STLB");

    private string Key(string system) => _taxonomies.FirstOrDefault(taxonomy => taxonomy.System == system)?.Key;
}
