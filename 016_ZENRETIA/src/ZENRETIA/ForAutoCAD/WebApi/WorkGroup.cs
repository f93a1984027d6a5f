using System.Collections.Generic;
using System.Linq;
using ZENRETIA.ForAutoCAD.AutoCADApi;

namespace ZENRETIA.ForAutoCAD.WebApi;

/// <summary>
/// Work items of one STLB work category.
/// </summary>
public class WorkGroup
{
    public WorkGroup(string workCategory, IEnumerable<BIMElementWorkItem> workItems)
    {
        WorkCategory = workCategory;
        WorkItems = workItems.ToList();
    }

    public string WorkCategory { get; }

    public IEnumerable<BIMElementWorkItem> WorkItems { get; }

    /// <summary>
    /// One item per kind of work (same text, unit, cost group and unit price) with the summed quantity; its
    /// group holds the items of that kind.
    /// </summary>
    public IEnumerable<BIMElementWorkItem> WorkItemsAggregated => WorkItems
        .GroupBy(item => (item.ShortDescription, item.Quantity.Unit, item.DIN276, item.UnitPrice.Sum))
        .Select(kind => new BIMElementWorkItem(kind.First().DIN276, kind.First().Pricing, kind.Sum(item => item.Quantity))
        {
            Group = new WorkGroup(WorkCategory, kind)
        })
        .ToList();
}
