using System;

namespace RoadMarkings
{
    public static class AngleExtensions
    {
        /// <summary>The angle (radians) brought into [0, 2π).</summary>
        public static double NormAngle(this double angle)
        {
            angle %= 2 * Math.PI;
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }
    }
}
