using System;
using Autodesk.AutoCAD.Geometry;

namespace RoadSign
{
    public class MathFunctions
    {
        /// <summary>Direction from start to end in the XY plane, 0..2π counter-clockwise from the X axis.</summary>
        public static double GetAngle(Point3d sStart, Point3d sEnd)
        {
            return NormAngle(Math.Atan2(sEnd.Y - sStart.Y, sEnd.X - sStart.X));
        }

        /// <summary>The angle brought into 0..2π.</summary>
        public static double NormAngle(double dAngle)
        {
            double full = 2 * Math.PI;
            dAngle %= full;
            return dAngle < 0 ? dAngle + full : dAngle;
        }

        public static double Distance2D(Point3d p1, Point3d p2)
        {
            return Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
        }
    }
}
