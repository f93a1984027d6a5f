/*
 * Builds transformation matrices between a viewport's model (WCS), display (DCS) and paper-space
 * display (PSDCS) coordinates as Viewport extension methods. Each reverse matrix is the inverse of
 * its forward one, so a point mapped there and back returns to where it started.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ViewPortLabeling.Helpers
{
    /// <summary>
    /// Coordinate systems of a viewport: WCS (model), DCS (the viewport's display) and PSDCS
    /// (paper space display).
    /// </summary>
    public static class ViewportMatrices
    {
        public static Matrix3d DCS2WCS(this Viewport vp)
        {
            // Read right to left: from view-plane axes to world axes, moved by the view target,
            // then turned by minus the twist about the view direction through the target.
            return Matrix3d.Rotation(-vp.TwistAngle, vp.ViewDirection, vp.ViewTarget) *
                   Matrix3d.Displacement(vp.ViewTarget - Point3d.Origin) *
                   Matrix3d.PlaneToWorld(vp.ViewDirection);
        }

        public static Matrix3d WCS2DCS(this Viewport vp)
        {
            return vp.DCS2WCS().Inverse();
        }

        public static Matrix3d DCS2PSDCS(this Viewport vp)
        {
            // ViewCenter is first moved onto CenterPoint, then scaled about it; with CustomScale
            // 0.01, a DCS point 100 units right of ViewCenter lands 1 unit right of CenterPoint.
            return Matrix3d.Scaling(vp.CustomScale, vp.CenterPoint) *
                   Matrix3d.Displacement(new Vector3d(vp.CenterPoint.X - vp.ViewCenter.X, vp.CenterPoint.Y - vp.ViewCenter.Y, 0.0));
        }

        public static Matrix3d PSDCS2DCS(this Viewport vp)
        {
            return vp.DCS2PSDCS().Inverse();
        }
    }
}
