/*
 * Angle unit choices, each described by the resource named after it.
 */
using JalveTo.WPF.Utilities;

namespace TELNERIO.StructureSketch
{
    public enum AngleType
    {
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.Gon))]
        Gon,
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.Grad))]
        Grad,
    }
}
