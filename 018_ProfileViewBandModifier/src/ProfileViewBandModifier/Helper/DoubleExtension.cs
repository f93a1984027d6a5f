/*
 * Compares two doubles within an absolute tolerance: 1.0000005 and 1.0 differ by 5e-7, which is
 * under 1e-6, so they count as equal.
 */
using System;

namespace ProfileViewBandModifier.Helper
{
    public static class DoubleExtension
    {
        public static bool IsEqualTo(this double  value1, double value2)
        {
            return Math.Abs(value1 - value2) < 0.000001;
        }
    }
}
