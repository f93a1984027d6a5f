using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;
using Intersections.Model.ExtendedData;
using Intersections.Settings;
using Alignment = Autodesk.Civil.DatabaseServices.Alignment;

namespace Intersections.Model.Common
{
    public partial class DropHelper
    {
        /// <summary>Erases every drop and triangle of the drawing (the objects that carry drop data).</summary>
        public static void DeleteAllDrops()
        {
            AcadHelper.Database.Wrap(ta =>
            {
                var space = (BlockTableRecord)ta.GetObject(AcadHelper.Database.CurrentSpaceId, OpenMode.ForRead);
                foreach (ObjectId id in space.Cast<ObjectId>().Where(id => !id.IsErased).ToList())
                    if (DropData.Kind(ta, id) != null)
                        ta.GetObject(id, OpenMode.ForWrite).Erase();
            });
        }

        /// <summary>
        /// Where the island's axis starts and ends: the secondary road is turned by the drop helper about the point
        /// <paramref name="length"/> from the main road's edge (the edge on the side of the curb return), the tip
        /// circle's centre lies two tip radii in from the edge, the head circle's centre at the turning point; both
        /// moved <paramref name="shift"/> to the right of the axis. The turned road is erased again.
        /// </summary>
        public static void GetDropAxis(Transaction ta, BlockTableRecord record, Alignment main, Alignment left, Alignment right, Alignment secondary,
            Point3d location, Point3d pointInTheRegion, double length, double tipRadius, double shift, out Point3d tip, out Point3d head)
        {
            var edge = (Alignment)ta.GetObject(GetMainOffsetAlignmet(left, right, pointInTheRegion), OpenMode.ForRead);
            var atEdge = GetIntersectionPoint(secondary, edge, location, true);
            var pivot = GetPointAtDistanceFAR(secondary, atEdge, length, location);
            var axis = CreateDropAlignment(ta, record, secondary, pivot, location, pointInTheRegion);
            try
            {
                var axisAtEdge = GetIntersectionPoint(axis, edge, location, true);
                tip = GetPointAtDistanceFAR(axis, axisAtEdge, 2 * tipRadius, location);
                head = pivot;
                var along = tip.GetVectorTo(head).GetNormal();
                var toRight = new Vector3d(along.Y, -along.X, 0) * shift;
                tip += toRight;
                head += toRight;
            }
            finally
            {
                axis.Erase();
            }
        }

        /// <summary>
        /// The outline of a drop from its tip circle to its head circle (diameter = width): on each side a concave
        /// arc (the path of the turning vehicles) that touches both circles from outside, radius
        /// <paramref name="rightRadius"/> on the right of the axis tip → head, <paramref name="leftRadius"/> on the
        /// left. Returns the tip arc, the right flank, the head arc and the left flank (not in the drawing).
        /// </summary>
        public static List<Curve> CreateDropOutline(Point3d tip, double tipRadius, Point3d head, double headRadius, double rightRadius, double leftRadius)
        {
            var along = tip.GetVectorTo(head);
            double d = along.Length;
            var u = along.GetNormal();
            var n = new Vector3d(u.Y, -u.X, 0);
            Arc Flank(double R, int side, out Point3d atTip, out Point3d atHead)
            {
                double rTip = R + tipRadius, rHead = R + headRadius;
                double a = (rTip * rTip - rHead * rHead + d * d) / (2 * d);
                double h2 = rTip * rTip - a * a;
                if (h2 <= 0) throw new ArgumentException("Der Radius passt nicht zwischen Kopf und Spitze des Tropfens.");
                var center = tip + u * a + n * (side * Math.Sqrt(h2));
                atTip = tip + tip.GetVectorTo(center).GetNormal() * tipRadius;
                atHead = head + head.GetVectorTo(center).GetNormal() * headRadius;
                return CreateArc(center, Vector3d.ZAxis, R, Angle(center, atTip), Angle(center, atHead), tip + along / 2);
            }
            var rightFlank = Flank(rightRadius, 1, out var rightTip, out var rightHead);
            var leftFlank = Flank(leftRadius, -1, out var leftTip, out var leftHead);
            var tipArc = CreateArc(tip, Vector3d.ZAxis, tipRadius, Angle(tip, rightTip), Angle(tip, leftTip), tip - u * (2 * tipRadius));
            var headArc = CreateArc(head, Vector3d.ZAxis, headRadius, Angle(head, rightHead), Angle(head, leftHead), head + u * (2 * headRadius));
            return new List<Curve> { tipArc, rightFlank, headArc, leftFlank };
        }

        private static double Angle(Point3d center, Point3d p) => new Point2d(center.X, center.Y).GetVectorTo(new Point2d(p.X, p.Y)).Angle;
    }
}
