using System.Threading.Tasks;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;

namespace ZENRETIA.ForAutoCAD.WebApi;

/// <summary>
/// What the web service knows about a BIM key; without a key it is empty (no pricing).
/// </summary>
public class BIMInformation
{
    private BIMInformation(BIMElementInformation information)
    {
        BIMKey = information?.BIMKey;
        ShortDescription = information?.ShortDescription;
        Description = information?.Description;
        Taxonomy = new Taxonomy(information?.Taxonomies);
        DetailPricing = information?.DetailPricing;
    }

    public static async Task<BIMInformation> CreateAsync(ZENRETIAService zenretiaService, string bimKey)
        => new(string.IsNullOrEmpty(bimKey) ? null : await zenretiaService.GetBIMInformationAsync(bimKey));

    public string BIMKey { get; }
    public string ShortDescription { get; }
    public string Description { get; }
    public Taxonomy Taxonomy { get; }
    public BIMElementDetailPricing DetailPricing { get; }
}
