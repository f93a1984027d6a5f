/*
 * Reads an alignment's profile views and its child offset alignments. Each read runs in its own
 * short transaction. A null id gives an empty result instead of an error.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;

namespace SuperelevationBand.Helpers
{
    public partial class CivilHelper
    {
        /// <summary>The profile views of the alignment (none for a null id).</summary>
        public static List<ObjectId> GetProfileViewIds(ObjectId<Alignment> alignmentId)
        {
            if (alignmentId.IsNull)
                return new List<ObjectId>();
            // The transaction only reads and is disposed without a commit, which aborts it, so the
            // drawing is left unchanged.
            using (Transaction ta = alignmentId.TheId.Database.TransactionManager.StartTransaction())
            {
                var alignment = (Alignment)ta.GetObject(alignmentId, OpenMode.ForRead);
                // The ids are copied into a list before the transaction ends, so the list outlives
                // it.
                return alignment.GetProfileViewIds().Cast<ObjectId>().ToList();
            }
        }

        /// <summary>The offset alignments of the alignment by name (none for a null id).</summary>
        public static Dictionary<ObjectId, string> GetOffsetAlignments(ObjectId alignmentId)
        {
            var offsets = new Dictionary<ObjectId, string>();
            if (alignmentId.IsNull)
                return offsets;
            using (Transaction ta = alignmentId.Database.TransactionManager.StartTransaction())
            {
                var alignment = (Alignment)ta.GetObject(alignmentId, OpenMode.ForRead);
                // Assigning by index means a repeated id replaces its entry instead of throwing as
                // Add would. Each offset alignment is opened only to read its name.
                foreach (ObjectId id in alignment.GetChildOffsetAlignmentIds(false))
                    offsets[id] = ((Alignment)ta.GetObject(id, OpenMode.ForRead)).Name;
            }
            return offsets;
        }
    }
}
