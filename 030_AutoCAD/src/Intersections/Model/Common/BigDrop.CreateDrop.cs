using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Intersections.Model.ExtendedData;
using Intersections.Settings;

namespace Intersections.Model.Common
{
    public partial class BigDrop
    {
        /// <summary>Distance of the head of the big drop from the main road's edge.</summary>
        private const double Length = 20;

        /// <summary>
        /// Draws the big drop (tip circle of the fillet radius, head circle of radius DropOffset, flanks R1 right and
        /// R2 left of the axis, the whole moved by RightOffset to the right when asked) and, when the triangle is
        /// asked for, the triangle island between the curb return and the drop's tip. New ones, or in the place of
        /// <paramref name="OldDropID"/> and the settings' old triangle. Item1 the drop, Item2 the triangle (null when
        /// not drawn); null when the drop cannot be built.
        /// </summary>
        public Tuple<ObjectId, ObjectId> CreateDrop(bool IsAddNew, ObjectId OldDropID)
        {
            ObjectId drop, triangle = ObjectId.Null;
            using (var ta = AcadHelper.Database.TransactionManager.StartTransaction())
            {
                var record = (BlockTableRecord)ta.GetObject(AcadHelper.Database.CurrentSpaceId, OpenMode.ForWrite);
                var intersection = (Intersection)ta.GetObject(_Settings.IntersectionID, OpenMode.ForRead);
                var pointInTheRegion = DropHelper.GetPointIntheRegion(ta, _Settings.CurbAlignmentID, intersection);
                var left = (Alignment)ta.GetObject(_Settings.LeftOffsetAlignment, OpenMode.ForRead);
                var right = (Alignment)ta.GetObject(_Settings.RightOffsetAlignment, OpenMode.ForRead);
                DropHelper.GetDropAxis(ta, record, (Alignment)ta.GetObject(_Settings.MainAlignment, OpenMode.ForRead), left, right,
                    (Alignment)ta.GetObject(_Settings.SecondaryAlignment, OpenMode.ForRead),
                    intersection.Location, pointInTheRegion, Length, FilletRadius, _Settings.IsRightOffset ? _Settings.RightOffset : 0, out Point3d tip, out Point3d head);
                var outline = DropHelper.CreateDropOutline(tip, FilletRadius, head, DropOffset, _Settings.R1Big, _Settings.R2Big);
                drop = CivilHelper.CreateFeatureLine(ta, record, outline, Vector3d.ZAxis, _Settings.layerID, _Settings.SurfaceID, OldDropID, IsAddNew);
                if (drop.IsNull)
                    return null;

                if (_Settings.IsAddTriangle)
                {
                    // The triangle lies between the curb return (its arc) and the drop's tip, on the main road's edge.
                    var curb = (Alignment)ta.GetObject(_Settings.CurbAlignmentID, OpenMode.ForRead);
                    var arc = (AlignmentArc)curb.Entities[0];
                    var curbArc = CivilHelper.CreateArc(ta, record, new Point3d(arc.StartPoint.X, arc.StartPoint.Y, 0), new Point3d(arc.EndPoint.X, arc.EndPoint.Y, 0),
                        new Point3d(arc.CenterPoint.X, arc.CenterPoint.Y, 0), arc.Radius, curb.GetPointAtDist(curb.Length / 2));
                    var edge = (Alignment)ta.GetObject(DropHelper.GetMainOffsetAlignmet(left, right, pointInTheRegion), OpenMode.ForRead);
                    var axis = new Line(head, tip);
                    triangle = _Settings.IsWithoutEdge
                        ? Triangle.CreateTriangle(_Settings, edge, intersection, curbArc, axis, pointInTheRegion, ta, record, IsAddNew, _Settings.OldTriangleID)
                        : Triangle.CreateTriangleWithLength(_Settings, edge, intersection, _Settings.TriangleLength, curbArc, axis, pointInTheRegion, ta, record, IsAddNew, _Settings.OldTriangleID);
                    curbArc.Erase();
                }
                ta.Commit();
            }
            DropData.Save(drop, DropData.BigDrop, _Settings, drop, triangle);
            if (!triangle.IsNull)
                DropData.Save(triangle, DropData.Triangle, _Settings, drop, triangle);
            return Tuple.Create(drop, triangle);
        }
    }
}
