using System.Linq;
using System.Threading.Tasks;
using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;

/// <summary>
/// A part of an element named by a code (a corridor's point or shape code) with a BIM key of its own. The
/// drawing gives no amount for a code, so its quantity is zero and only its unit price counts.
/// </summary>
public class BimSubElement : AbstractBIMElement
{
    private BimSubElement(ZENRETIAService zenretiaService, string code, string bimKey, BIMInformation information)
        : base(zenretiaService, bimKey, information, null)
    {
        Name = code;
    }

    public static async Task<BimSubElement> CreateAsync(ZENRETIAService zenretiaService, string code, string bimKey)
        => new(zenretiaService, code, bimKey, await BIMInformation.CreateAsync(zenretiaService, bimKey));

    public override Quantity Quantity => new(0, Information.DetailPricing?.Unit ?? string.Empty);

    public override Pricing UnitPrice => new((Information.DetailPricing?.WorkItems ?? []).SelectMany(item => item.PriceParts));

    public override Pricing ElementPrice => Quantity.Value * UnitPrice;
}
