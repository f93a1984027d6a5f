using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Intersections.Model.ExtendedData;
using Intersections.Settings;

namespace Intersections.Model.Common
{
    public partial class SmallDrop
    {
        /// <summary>Distance of the head of the small drop from the main road's edge.</summary>
        private const double Length = 10;

        /// <summary>
        /// Draws the small drop as a feature line: tip circle of the fillet radius near the main road's edge, head
        /// circle of the drop width, flanks of the left-turn radii (R1 right of the axis, R2 left of it). A new one
        /// when <paramref name="IsAddNew"/>, else it takes the place (and id) of <paramref name="OldDropID"/>. The
        /// settings are stored on it. Null when the geometry cannot be built.
        /// </summary>
        public ObjectId CreateDrop(bool IsAddNew, ObjectId OldDropID)
        {
            ObjectId drop;
            using (var ta = AcadHelper.Database.TransactionManager.StartTransaction())
            {
                var record = (BlockTableRecord)ta.GetObject(AcadHelper.Database.CurrentSpaceId, OpenMode.ForWrite);
                var intersection = (Intersection)ta.GetObject(_Settings.IntersectionID, OpenMode.ForRead);
                var pointInTheRegion = DropHelper.GetPointIntheRegion(ta, _Settings.CurbAlignmentID, intersection);
                DropHelper.GetDropAxis(ta, record,
                    (Alignment)ta.GetObject(_Settings.MainAlignment, OpenMode.ForRead),
                    (Alignment)ta.GetObject(_Settings.LeftOffsetAlignment, OpenMode.ForRead),
                    (Alignment)ta.GetObject(_Settings.RightOffsetAlignment, OpenMode.ForRead),
                    (Alignment)ta.GetObject(_Settings.SecondaryAlignment, OpenMode.ForRead),
                    intersection.Location, pointInTheRegion, Length, FilletRadius, 0, out Point3d tip, out Point3d head);
                var outline = DropHelper.CreateDropOutline(tip, FilletRadius, head, _Settings.DropWidth / 2, _Settings.R1Small, _Settings.R2Small);
                drop = CivilHelper.CreateFeatureLine(ta, record, outline, Vector3d.ZAxis, _Settings.layerID, _Settings.SurfaceID, OldDropID, IsAddNew);
                ta.Commit();
            }
            if (!drop.IsNull)
                DropData.Save(drop, DropData.SmallDrop, _Settings, drop, ObjectId.Null);
            return drop;
        }
    }
}
