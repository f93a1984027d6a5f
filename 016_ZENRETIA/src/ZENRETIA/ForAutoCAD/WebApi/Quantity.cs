using System;
using System.Globalization;

namespace ZENRETIA.ForAutoCAD.WebApi;

/// <summary>
/// An amount in a unit (m, m2, m3, St).
/// </summary>
public class Quantity
{
    public Quantity(decimal value, string unit)
    {
        Value = value;
        Unit = unit;
    }

    public decimal Value { get; }
    public string Unit { get; }

    /// <summary>
    /// Only amounts of the same unit add up.
    /// </summary>
    public static Quantity operator +(Quantity q1, Quantity q2)
    {
        if (q1.Unit != q2.Unit)
            throw new InvalidOperationException($"{q1} und {q2} haben verschiedene Einheiten.");
        return new Quantity(q1.Value + q2.Value, q1.Unit);
    }

    public static Quantity operator *(decimal scalar, Quantity quantity) => new(scalar * quantity.Value, quantity.Unit);

    public override string ToString() => $"{Value.ToString("0.###", CultureInfo.CurrentCulture)} {Unit}";
}
