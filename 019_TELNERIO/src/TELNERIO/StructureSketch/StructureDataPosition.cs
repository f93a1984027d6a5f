/*
 * Position choices whose resource keys put the side first; for example, ObenLinks is described by
 * LinksOben. ObenLinks is 0 and so is the default.
 */
using JalveTo.WPF.Utilities;

namespace TELNERIO.StructureSketch
{
    public enum StructureDataPosition
    {
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.LinksOben))]
        ObenLinks,
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.ObenMittig))]
        ObenMittig,
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.RechtsOben))]
        ObenRechts,
    }
}
