using Autodesk.AutoCAD.Geometry;
using System;
namespace CentralIsland
{
    public class MathHelper
    {
        /// <summary>
        /// Get the angle between the line from the intersection point to point 1 and the line from the intersection point to point 2
        /// </summary>
        /// <param name="rInt">point2d intersection</param>
        /// <param name="pIn1">point2d on one line</param>
        /// <param name="pIn2">point2d on the other line</param>
        public static double GetOpenAngle(Point2d rInt, Point2d pIn1, Point2d pIn2)
        {
            // Any fixed unit length works here; the law of cosines on two equal legs gives the
            // angle at rInt.
            double BaseLength = 0.1;
            double angle1 = rInt.GetVectorTo(pIn1).Angle; // Winkel von Schnittpunkt nach 1
            double angle2 = rInt.GetVectorTo(pIn2).Angle; // Winkel von Schnittpunkt nach 2
            Point2d pe1 = new Point2d(rInt.X + Math.Cos(angle1) * BaseLength, rInt.Y + Math.Sin(angle1) * BaseLength);
            Point2d pe2 = new Point2d(rInt.X + Math.Cos(angle2) * BaseLength, rInt.Y + Math.Sin(angle2) * BaseLength);
            double InLength = pe1.GetDistanceTo(pe2);
            // With legs b and chord c, cos θ = (c² - 2b²)/(-2b²). For example, c = b·√2 gives cos
            // θ = 0, so θ = π/2.
            double AnglTemp = Math.Acos((InLength * InLength - 2 * BaseLength * BaseLength) / (-2 * BaseLength * BaseLength));
            double Angle3 = NormAngle(AnglTemp);
            if (Angle3 > Math.PI)
                Angle3 = Math.PI - Angle3;
            return Angle3;
        }

        /// <summary>
        /// Drops Z and measures the angle in the XY plane only.
        /// </summary>
        public static double GetOpenAngle(Point3d rInt, Point3d pIn1, Point3d pIn2)
        {
            Point2d rInter = new Point2d(rInt.X, rInt.Y);
            Point2d p1 = new Point2d(pIn1.X, pIn1.Y);
            Point2d p2 = new Point2d(pIn2.X, pIn2.Y);
            return GetOpenAngle(rInter, p1, p2);
        }

        /// <summary>
        /// Set Angle in range 0..2PI
        /// </summary>
        public static double NormAngle(double dAngle)
        {
            // Only one turn is added or removed, so the input should lie within -2π..4π.
            if (dAngle > 2 * Math.PI)
                dAngle = dAngle - 2 * Math.PI;
            if (dAngle < 0)
                dAngle = dAngle + 2 * Math.PI;
            return dAngle;
        }
        /// <summary>
        /// Calculate angle between x axis and connecting line
        /// </summary>
        public static double AngleToX(double dAngle)
        {
            // Flips the lower half-plane into the upper one. With 3π/2 this gives π/2.
            if (dAngle >= Math.PI || dAngle.Equals(Math.PI))
                dAngle = 2 * Math.PI - dAngle;
            if (dAngle >= Math.PI / 2 || dAngle.Equals(Math.PI / 2))
                dAngle = Math.PI - dAngle;
            return dAngle;
        }

        /// <summary>
        /// Swap values of two variables
        /// </summary>
        public static void Swap<T> (ref T item1, ref T item2)
        {
            T temp = item1;
            item1 = item2;
            item2 = temp;
        }
    }
}
