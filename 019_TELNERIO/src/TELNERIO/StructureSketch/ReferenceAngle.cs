/*
 * Two reference choices described by resources; the member HöchsterAuslauf uses the key spelled
 * HoechsterAuslauf.
 */
using JalveTo.WPF.Utilities;

namespace TELNERIO.StructureSketch
{
    public enum ReferenceAngle
    {
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.TiefsterAuslauf))]
        TiefsterAuslauf,
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.HoechsterAuslauf))]
        HöchsterAuslauf
    }
}
