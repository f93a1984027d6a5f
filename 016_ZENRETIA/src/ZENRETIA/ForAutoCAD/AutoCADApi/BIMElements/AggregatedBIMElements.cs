/*
 * Groups elements by BIM key and prices each group as one. Aggregate puts null and empty keys in
 * the same group. Each AggregatedBIMElements takes its service, key, information, name and DIN
 * SPEC type from its first element, and sums the prices and quantities of all its elements.
 */
using System.Collections.Generic;
using System.Linq;
using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;

/// <summary>
/// The elements with one BIM key, priced together.
/// </summary>
public class AggregatedBIMElements : AbstractBIMElement
{
    /// <summary>
    /// Needs at least one element, because elements[0] throws on an empty list; GroupBy never
    /// yields an empty group.
    /// </summary>
    public AggregatedBIMElements(IReadOnlyList<BIMElement> elements)
        : base(elements[0]._zenretiaService, elements[0].BIMKey, elements[0].Information, null)
    {
        Elements = elements;
        Name = elements[0].Information.ShortDescription ?? elements[0].Name;
        DinspecType = elements[0].DinspecType;
    }

    public IReadOnlyList<BIMElement> Elements { get; }

    public override Pricing ElementPrice => Elements.Sum(element => element.ElementPrice);

    public override Quantity Quantity => Elements.Sum(element => element.Quantity);

    public override Pricing UnitPrice => Elements[0].UnitPrice;
}

public static class AggregatedBIMElementsExtensions
{
    /// <summary>
    /// Groups the elements by BIM key.
    /// </summary>
    public static IEnumerable<AggregatedBIMElements> Aggregate(this IEnumerable<BIMElement> bimElements)
        => bimElements.GroupBy(element => element.BIMKey ?? string.Empty).Select(group => new AggregatedBIMElements(group.ToList()));
}
