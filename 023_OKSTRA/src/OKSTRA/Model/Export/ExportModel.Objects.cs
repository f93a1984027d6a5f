/*
 * Keeps one list per kind of exportable object. Each starts empty, so export code can enumerate or
 * add without null checks. The list types match what the CivilHelper entry points return, such as
 * PointsHelper.GetPointIds.
 */
using System.Collections.Generic;

namespace OKSTRA.Model.Export
{
    /// <summary>The drawing objects found for export, by kind (filled when the model is made).</summary>
    public partial class ExportModel
    {
        /// <summary>
        /// The setters allow a whole list to be replaced, for example by the list an entry point
        /// returns.
        /// </summary>
        public List<ExportablePoint> PointsToExport { get; set; } = new List<ExportablePoint>();
        public List<ExportableLine> LinesToExport { get; set; } = new List<ExportableLine>();
        public List<ExportableHatch> HatchesToExport { get; set; } = new List<ExportableHatch>();
        public List<ExportableText> TextsToExport { get; set; } = new List<ExportableText>();
        public List<ExportableDGM> DGMToExport { get; set; } = new List<ExportableDGM>();
        public List<ExportableAlignment> AlignmentToExport { get; set; } = new List<ExportableAlignment>();
        public List<ExportableCorridor> CorridorToExport { get; set; } = new List<ExportableCorridor>();
        public List<ExportableSuperelevation> SEToExport { get; set; } = new List<ExportableSuperelevation>();
        public List<ExportableEmbankment> EmbankmentToExport { get; set; } = new List<ExportableEmbankment>();
    }
}
