using JalveTo.WPF.Utilities;

namespace TELNERIO.ModifyPipeNetwork
{
    /// <summary>
    /// Unit in which slopes are shown: percent, per mille, or height over length.
    /// </summary>
    public enum SlopeType
    {
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.Prozent))]
        Prozent,
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.Promille))]
        Promille,
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.HoeheLaenge))]
        HoeheLaenge
    }
}
