using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.WebApi;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;
using static ZENRETIA.ForAutoCAD.AutoCADApi.Extensions;

namespace ZENRETIA.ForAutoCAD.AutoCADApi;

/// <summary>
/// Represents a work item of a <see cref="BIMElement"/>.
/// </summary>
public partial class BIMElementWorkItem : IBIMElementPricing
{
    /// <summary>
    /// Creates an instance of the <see cref="BIMElementWorkItem"/> class.
    /// </summary>
    /// <param name="din276">The classification according to DIN276.</param>
    /// <param name="pricing">The prices.</param>
    /// <param name="quantity">The quantities.</param>
    internal BIMElementWorkItem(string din276, BIMElementWorkItemPricing pricing, Quantity quantity)
    {
        DIN276 = din276;
        Pricing = pricing;
        Quantity = quantity;
    }

    /// <summary>
    /// Creates an instance of the <see cref="BIMElementWorkItem"/> class.
    /// Taken information from <see cref="BIMElement"/>.
    /// </summary>
    /// <param name="bimElement">The <see cref="BIMElement"/> of the work item.</param>
    /// <param name="pricing">The <see cref="BIMElementWorkItemPricing"/> of the work item.</param>
    /// <param name="quantity">The <see cref="Quantity"/> of the work item.</param>
    public BIMElementWorkItem(BIMElement bimElement, BIMElementWorkItemPricing pricing, Quantity quantity)
        : this(bimElement.Information.Taxonomy.DIN276, pricing, quantity)
    {
        // The internal constructor leaves BIMElement unset. Only this constructor links a work
        // item to a drawing element, which the GAEB mapping relies on.
        BIMElement = bimElement;
    }

    /// <summary>
    /// The total price.
    /// </summary>
    public Pricing ElementPrice => Quantity.Value * UnitPrice;

    /// <summary>
    /// The time value for the work item.
    /// </summary>
    public decimal ElementTime => Quantity.Value * Pricing.TimeValue;

    /// <summary>
    /// Optional: the <see cref="WorkGroup"/> aggregating the items of this kind.
    /// </summary>
    public WorkGroup Group { get; internal set; }

    /// <summary>
    /// The classification according to DIN276.
    /// </summary>
    public string DIN276 { get; }

    /// <summary>
    /// The description of the <see cref="BIMElementWorkItem"/>.
    /// </summary>
    public string ShortDescription => Pricing.CaptionShort;

    /// <summary>
    /// The work category taken from the taxonomies of the pricing.
    /// </summary>
    public string WorkCategory => new Taxonomy(Pricing.Taxonomies).WorkCategory;

    /// <summary>
    /// The pricing of the work item.
    /// </summary>
    public BIMElementWorkItemPricing Pricing { get; }

    /// <summary>
    /// The quantity of the work item.
    /// </summary>
    public Quantity Quantity { get; }

    /// <summary>
    /// The unit price.
    /// </summary>
    public Pricing UnitPrice => new Pricing(Pricing.PriceParts);

    /// <summary>
    /// Multiples the given scalar and the quantity of the given <see cref="BIMElementWorkItem"/>.
    /// </summary>
    /// <param name="scalar">The scalar.</param>
    /// <param name="bimElementWorkItem">The <see cref="BIMElementWorkItem"/>.</param>
    /// <returns>A clone of the given <see cref="BIMElementWorkItem"/>, the quantity multiplied by the scalar.</returns>
    public static BIMElementWorkItem operator *(decimal scalar, BIMElementWorkItem bimElementWorkItem) => bimElementWorkItem.BIMElement is null
        ? new BIMElementWorkItem(bimElementWorkItem.DIN276, bimElementWorkItem.Pricing, scalar * bimElementWorkItem.Quantity)
        {
            Group = bimElementWorkItem.Group
        }
        : new BIMElementWorkItem(bimElementWorkItem.BIMElement, bimElementWorkItem.Pricing, scalar * bimElementWorkItem.Quantity)
        {
            Group = bimElementWorkItem.Group
        };

    /// <summary>
    /// Used for display only. It shows the total price at the current quantity, not the unit price.
    /// </summary>
    public override string ToString()
    {
        return $"{ShortDescription} ({ElementPrice})";
    }
}
