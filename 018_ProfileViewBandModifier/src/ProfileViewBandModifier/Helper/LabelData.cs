/*
 * Holds a label's drawing location and the profile view station found at that point.
 * FindStationAndElevationAtXY converts the point's X and Y into a station and an elevation; the
 * elevation is discarded and Z is ignored.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace ProfileViewBandModifier.Helper
{
    public class LabelData
    {
        public Point3d ActualLocation { get; set; }

        public double Station { get; set; }

        public LabelData(Point3d labelLocation, ProfileView pv)
        {
            ActualLocation = labelLocation;
            GetTheStations(pv, labelLocation);
        }

        /// <summary>
        /// Get The Station location is sll Label Grid
        /// </summary>
        private void GetTheStations(ProfileView pv, Point3d locationInPV)
        {
            double stn = 0;
            double ele = 0;
            pv.FindStationAndElevationAtXY(locationInPV.X, locationInPV.Y, ref stn, ref ele);
            Station = stn;
        }
    }
}
