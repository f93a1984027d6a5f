using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace RuleCheck
{
    public static class AlignmentExtensions
    {
        /// <summary>The alignment, or null when the id is null or not in the drawing.</summary>
        public static Alignment GetAlignment(this ObjectId<Alignment> alignment) => CivilExplorer.GetAlignment(alignment);
    }
}
