using Autodesk.AutoCAD.Geometry;

namespace AutoCAD.Extensions.Geometry
{
    public static class Vector3dExtensions
    {
        /// <summary>
        /// Gets the angle of the vector related to the x-axis in radians.
        /// </summary>
        /// <param name="vector">The vector.</param>
        public static double GetAngle2d
            (
            this Vector3d vector
            )
        {
            // Z is dropped, so the angle is measured in the XY plane from the positive X axis.
            var v2 = new Vector2d (vector.X, vector.Y);
            return v2.Angle;
        }
    }
}
