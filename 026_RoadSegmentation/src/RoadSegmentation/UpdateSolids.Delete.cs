/*
 * Finds every segment solid that belongs to one corridor, by looking in the corridor-segment and
 * cut/fill-segment property lookups. It keeps the entries whose value equals the corridor's name
 * and erases them all in a single transaction.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using RoadSegmentation.Model;
using System.Linq;

namespace RoadSegmentation
{
    public partial class UpdateSolids
    {
        /// <summary>
        /// Erases the segments made from the corridor's solids, corridor and cut/fill ones alike.
        /// </summary>
        public void DeleteSegmentedSolids(ObjectId<Corridor> corridorId)
        {
            var corridorName = CivilHelper.GetCorridorName(corridorId);
            // Each entry's key is the solid id and its value is the stored corridor name. Matching
            // is by name, so segments of a corridor with the same name are caught as well.
            var segments = CivilHelper.GetSegmentedSolidsByProperty(SegmentedSolidProperties.CorridorSegmentPropertyName, SegmentedSolidProperties.SegmentSolidStr)
                .Concat(CivilHelper.GetSegmentedSolidsByProperty(SegmentedSolidProperties.CutAndFillSegmentPropertyName, SegmentedSolidProperties.SegmentSolidStr))
                .Where(segment => segment.Value == corridorName)
                .Select(segment => segment.Key)
                .ToList();

            // The ids are gathered with ToList before the transaction opens, so the erase loop
            // works on a fixed list.
            TransactionHelper.ExecuteTransaction(ta => segments.ForEach(id => ta.GetObject(id, OpenMode.ForWrite).Erase()));
        }
    }
}
