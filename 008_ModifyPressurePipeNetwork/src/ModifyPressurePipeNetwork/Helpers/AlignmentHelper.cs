using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;

namespace ModifyPressurePipeNetwork.Helpers;

public static class AlignmentHelper
{
    /// <summary>
    /// Returns the station of the point along the alignment.
    /// Uses alignment.StationOffset({point 2d}) with doubles as parameters passed by reference.
    /// </summary>
    /// <param name="alignment">The alignment to query.</param>
    /// <param name="point">The 3D point to project onto the alignment.</param>
    /// <returns>Station (double) of the closest point on the alignment to the specified point.</returns>
    public static double GetStationAtPoint(this Alignment alignment, Point3d point)
    {
        // Temporary variables because StationOffset expects double& pointers.
        double offset = 0.0;
        // Station stays 0.0 if the call throws, so a failed projection cannot be told apart from a
        // point at station zero.
        double station = 0.0;
        try
        {
            // Projection on the alignment: StationOffset(X, Y, ref double station, ref double offset)
            alignment.StationOffset(point.X, point.Y, ref station, ref offset);
        }
        catch
        {
            // If the point is outside the alignment's valid domain or an invalid parameter, returns 0.0.
        }

        // The offset from the alignment is computed but discarded; only the station is returned.
        return station;
    }
}
