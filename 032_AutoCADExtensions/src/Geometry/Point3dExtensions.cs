/*
 * Small point helpers: a 2D distance, conversions between AutoCAD points and WPF Point3D, and the
 * centroid of a point array.
 */
using Autodesk.AutoCAD.Geometry;
using System.Windows.Media.Media3D;
using System.Linq;

namespace AutoCAD.Extensions.Geometry
{
	public static class Point3dExtensions
    {
        public static
        double Distance2dTo
        (
            this Point3d point,
            Point3d other
        )
        {
            // Z is ignored: from (0,0,0) to (3,4,9) the result is 5.
            Vector3d dif = other - point;
            Vector2d v = new Vector2d (dif.X, dif.Y);
            return v.Length;
        }
        public static
        Point3d ToAutoCADPoint
        (
            this Point3D p
        )
        {
            return new Point3d (p.X, p.Y, p.Z);
        }
        public static
        Point2d To2d
        (
            this Point3d p
        )
        {
            return new Point2d (p.X, p.Y);
        }
        public static
        Point3d To3d
        (
            this Point2d p
        )
        {
            // Z is set to 0.0.
            return new Point3d (p.X, p.Y, 0.0);
        }
        public static
        Point3D ToWindowsPoint
        (
            this Point3d p
        )
        {
            return new Point3D (p.X, p.Y, p.Z);
        }

        static
        Point3d add
        (
            this Point3d left,
            Point3d right
        )
        {
            return new Point3d (left.X + right.X, left.Y + right.Y, left.Z + right.Z);
        }
        /// <summary>
        /// Sums the points component by component, starting from the origin, and divides by the
        /// count. For example, (0,0,0) and (2,4,6) give (1,2,3), and an empty array gives NaN
        /// coordinates from 0/0.
        /// </summary>
        public static Point3d Centroid (this Point3d[] points)
        {
            Point3d temp
                = points
                .Aggregate
                (
                    new Point3d (),
                    (a, p) => a.add (p)
                );
            return new Point3d (temp.X / points.Count (), temp.Y / points.Count (), temp.Z / points.Count ());
        }
    }
}
