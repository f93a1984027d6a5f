/*
 * Values run from 1 to 5 in the same order as AlignmentTypeGerman, and each OKSTRA name is held in
 * its Description.
 */
using System.ComponentModel;

namespace OKSTRA.Model.Export
{
    public enum AlignmentTypeMapper
    {
        [Description("Mittellinienachsen")]
        Centerline = 1,

        [Description("Achsparallelen")]
        Offset,

        [Description("Randachsen")]
        CurbReturn,

		[Description("Utility")]
		Utility,

		[Description("Gleisachsen")]
		Rail
	}
}
