/*
 * A number box that accepts either a plain number or a ratio "a : b", stores it as a/b and shows
 * it again as a ratio.
 */
using System;
using JalveTo.WPF.Controls;

namespace TELNERIO.StructureSketch;

public class RatioInput : NumberBox
{
    protected override bool TryParse(string text, out double value)
    {
        if (text.Contains(":"))
        {
            // Colons and spaces both split, so "1 : 50" gives 0.02; any parts after the second are
            // ignored.
            var parts = text.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length >= 2 &&
                double.TryParse(parts[0], out var num) &&
                double.TryParse(parts[1], out var den))
            {
                value = num / den;
                return true;
            }

            value = double.NaN;
            return false;
        }

        return double.TryParse(text, out value);
    }

    protected override void UpdateTextFromValue()
    {
        // For example, 0.5 shows as "1 : 2" and 4 as "4 : 1".
        if (Math.Abs(Value) < 1)
            Text = $"1 : {1 / Value}";
        else
            Text = $"{Value} : 1";
    }
}
