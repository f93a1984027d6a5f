/*
 * Wraps the segment details of one piece of geometry, keeping the caller's list itself rather than
 * a copy.
 */
using System.Collections.Generic;

namespace GaebImport.ReportHelper.Model
{
    public class GeometryInformation
    {
        public List<SegmentInformation> SegmentInformation { get; set; }

        public GeometryInformation(List<SegmentInformation> segmentInformation)
        {
            this.SegmentInformation = segmentInformation;
        }
    }
}
