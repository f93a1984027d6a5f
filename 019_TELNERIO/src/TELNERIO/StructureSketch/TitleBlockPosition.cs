/*
 * Two title block positions, each described by the resource of the same name; RechtsUnten is the
 * default.
 */
using JalveTo.WPF.Utilities;

namespace TELNERIO.StructureSketch
{
    public enum TitleBlockPosition
    {
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.RechtsUnten))]
        RechtsUnten,
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.LinksUnten))]
        LinksUnten,
    }
}
