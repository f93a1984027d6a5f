using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;

namespace EmbankmentHatches.Core
{
    /// <summary>
    /// The intersection with a curve that the orthogonal slope lines of a hatch need (joined from 009's copy of the class).
    /// </summary>
    public partial class LineChain
    {
        /// <summary>
        /// Extends both curves when intersecting and returns the crossing nearest <paramref name="referencePoint"/>,
        /// or null if there is none.
        /// </summary>
        public Point3d? IntersectWith(Curve other, Point3d referencePoint)
        {
            var intersections = new Point3dCollection();
            foreach (var id in this)
            {
                id.Object.IntersectWith(other, Intersect.ExtendArgument, intersections, IntPtr.Zero, IntPtr.Zero);
            }

            Point3d? pt = default;
            double dist = double.PositiveInfinity;
            foreach (Point3d p in intersections)
            {
                if (referencePoint.DistanceTo(p) < dist)
                {
                    dist = referencePoint.DistanceTo(p);
                    pt = p;
                }
            }
            return pt;
        }
    }
}
