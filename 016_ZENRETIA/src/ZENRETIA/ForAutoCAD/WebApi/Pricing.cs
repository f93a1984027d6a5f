/*
 * Sums a BIM element's price parts into four cost types and keeps them unchanged after
 * construction. + adds two pricings type by type, scalar * scales every type, and Sum and ToString
 * give the total as German-formatted currency.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;

namespace ZENRETIA.ForAutoCAD.WebApi;

/// <summary>
/// A price split into wages, materials, equipment and other costs.
/// </summary>
public class Pricing
{
    /// <summary>
    /// Prices are in euro, written the German way.
    /// </summary>
    public static NumberFormatInfo CurrencyFormat { get; } = CultureInfo.GetCultureInfo("de-DE").NumberFormat;

    /// <summary>
    /// Each type is totalled in its own pass, so priceParts is enumerated four times. For example,
    /// parts Wage 10, Wage 5 and Material 3 give 15, 3, 0 and 0, because a type with no parts sums
    /// to 0.
    /// </summary>
    public Pricing(IEnumerable<BIMPricePart> priceParts)
        : this(Total(priceParts, BIMPricePartType.Wage), Total(priceParts, BIMPricePartType.Material),
               Total(priceParts, BIMPricePartType.Equipment), Total(priceParts, BIMPricePartType.Other))
    {
    }

    private Pricing(decimal wage, decimal material, decimal equipment, decimal other)
    {
        Wage = wage;
        Material = material;
        Equipment = equipment;
        Other = other;
    }

    public decimal Wage { get; }
    public decimal Material { get; }
    public decimal Equipment { get; }
    public decimal Other { get; }
    public decimal Sum => Wage + Material + Equipment + Other;

    public static Pricing operator +(Pricing p1, Pricing p2)
        => new(p1.Wage + p2.Wage, p1.Material + p2.Material, p1.Equipment + p2.Equipment, p1.Other + p2.Other);

    /// <summary>
    /// Only the scalar-first order is defined: 2 * (15, 3, 0, 0) gives (30, 6, 0, 0).
    /// </summary>
    public static Pricing operator *(decimal scalar, Pricing pricing)
        => new(scalar * pricing.Wage, scalar * pricing.Material, scalar * pricing.Equipment, scalar * pricing.Other);

    public override string ToString() => Sum.ToString("C", CurrencyFormat);

    private static decimal Total(IEnumerable<BIMPricePart> priceParts, BIMPricePartType type)
        => priceParts.Where(part => part.Type == type).Sum(part => part.Value);
}
