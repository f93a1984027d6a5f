using JalveTo.WPF.Utilities;

namespace TELNERIO.Wedge
{
    /// <summary>
    /// Decimal separator of the numbers written into the wedge attributes.
    /// </summary>
    public enum Delimiter
    {
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.Dot))]
        Point,
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.Comma))]
        Comma
    }
}
