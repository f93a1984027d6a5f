/*
 * Hands the active drawing's working database and the caller's progress collection to
 * GetCostsAsync, and groups BIM elements' work items for cost reporting.
 */
using Autodesk.AutoCAD.DatabaseServices;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.Mappings.Quantity;
using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.AutoCADApi;

public partial class CostsService
{
    private readonly ZENRETIAService _zenretiaService;

    public CostsService(ZENRETIAService zenretiaService)
    {
        _zenretiaService = zenretiaService;
    }

    public async Task GetDrawingCostsAsync(ProgressCollection<BIMElement> progressCollection)
    {
        await GetCostsAsync(HostApplicationServices.WorkingDatabase, progressCollection);
    }

    /// <summary>
    /// All work items from all elements are pooled first, so items with the same WorkCategory from
    /// different elements share one WorkGroup. Empty input yields no groups.
    /// </summary>
    public static IEnumerable<WorkGroup> GroupByStlb(IEnumerable<BIMElement> bimElements)
    {
        return bimElements
            .SelectMany(bimElement => bimElement.WorkItems)
            .GroupBy(workItem => workItem.WorkCategory)
            .Select(group => new WorkGroup(group.Key, group));
    }
}
