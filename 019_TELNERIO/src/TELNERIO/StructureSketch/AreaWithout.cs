/*
 * Area choices, each described by a resource; in order, AreaTop, AreaLeft, AreaAll and AreaNone
 * use oberhalbvomSchriftfeld, linksvomSchriftfeld, oberhalbundlinksvomSchriftfeld and
 * alleFlaechen.
 */
using JalveTo.WPF.Utilities;
using TELNERIO.StructureSketch.Properties;

namespace TELNERIO.StructureSketch
{
    public enum AreaWithout
    {
        [DescriptionFromResource(typeof(Resources), nameof(Resources.oberhalbvomSchriftfeld))]
        AreaTop,
        [DescriptionFromResource(typeof(Resources), nameof(Resources.linksvomSchriftfeld))]
        AreaLeft,
        [DescriptionFromResource(typeof(Resources), nameof(Resources.oberhalbundlinksvomSchriftfeld))]
        AreaAll,
        [DescriptionFromResource(typeof(Resources), nameof(Resources.alleFlaechen))]
        AreaNone
    }
}
