/*
 * Declares two sheet-size enums whose members each carry a DescriptionFromResource attribute
 * naming an entry in Properties.Resources, so their display text comes from the resources.
 * DefiniertesFormat repeats the first five SheetFormat members in the same order, so shared names
 * have equal underlying values, A4hoch 0 through A0 4.
 */
using JalveTo.WPF.Utilities;
using System.Resources;

namespace TELNERIO.StructureSketch
{
    public enum SheetFormat
    {
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.A4hoch))]
        A4hoch,

        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.A3))]
        A3,

        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.A2))]
        A2,

        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.A1))]
        A1,

        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.A0))]
        A0,

        /// <summary>
        /// FreieEinstellung, value 5, is the only member without a counterpart in
        /// DefiniertesFormat; casting it there yields an unnamed value.
        /// </summary>
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.FreieEinstellung))]
        FreieEinstellung,
    }

    /// <summary>
    /// Keep this member order matching SheetFormat; reordering either enum changes which members
    /// share a value.
    /// </summary>
    public enum DefiniertesFormat
    {
        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.A4hoch))]
        A4hoch,

        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.A3))]
        A3,

        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.A2))]
        A2,

        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.A1))]
        A1,

        [DescriptionFromResource(typeof(Properties.Resources), nameof(Properties.Resources.A0))]
        A0,
    }
}
