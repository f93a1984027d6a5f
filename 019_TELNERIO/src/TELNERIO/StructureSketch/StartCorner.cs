/*
 * Four start corner choices, each described by the resource of the same name; UntenLinks is 0 and
 * so is the default value.
 */
using JalveTo.WPF.Utilities;

namespace TELNERIO.StructureSketch
{
    public enum StartCorner
    {
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.UntenLinks))]
        UntenLinks,
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.ObenLinks))]
        ObenLinks,
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.UntenRechts))]
        UntenRechts,
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.ObenRechts))]
        ObenRechts,
    }
}
