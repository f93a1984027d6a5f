using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;

/// <summary>
/// Something priced: an element, a sum of elements or a work item.
/// </summary>
public interface IBIMElementPricing
{
    Pricing ElementPrice { get; }
    Quantity Quantity { get; }
    Pricing UnitPrice { get; }
}
