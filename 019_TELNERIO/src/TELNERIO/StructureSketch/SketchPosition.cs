/*
 * Two sketch position choices, each described by the resource of the same name.
 */
using JalveTo.WPF.Utilities;

namespace TELNERIO.StructureSketch
{
    public enum SketchPosition
    {
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.NachZeilen))]
        NachZeilen,
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.NachSpalten))]
        NachSpalten
    }
}
