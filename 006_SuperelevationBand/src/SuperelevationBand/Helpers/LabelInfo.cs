/*
 * Builds the data for one superelevation band label. It finds the station under the label's point
 * in the profile view and the pair of critical stations around it. It then reads the slope and
 * lane width at both ends of that pair and derives the slope change dS, shown as text. The
 * constructor runs these steps in a fixed order, because each one reads fields that the step
 * before it set.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using SuperelevationBand.Model;
using SBCommon;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Globalization;
namespace SuperelevationBand.Helpers
{
    public class LabelInfo
    {
        public string Expression { get; set; }
        public Point3d ActualLocation { get; set; }
        public Point3d ActualLocationInPV { get; set; }
        public Side Side { get; set; }
        public double Station { get; set; }
        public double StartStation { get; set; }
        public double EndStation { get; set; }
        public double SlopeStart { get; set; }
        public double SlopeEnd { get; set; }
        public double WidthStartStation { get; set; }
        public double WidthEndStation { get; set; }
        public RoadType RType { get; set; }
        public string DSString { get; set; }
        public double DS { get; set; }
        public double DQ { get; set; }
        public SBModel model { get; set; }
        public LabelInfo(Side side, Point3d labelLocation, string expression, Point3d locationInPV, 
            ProfileView pv, Transaction ta, RoadType rType, SBModel sBModel)
        {
            model = sBModel;
            RType = rType;
            Side = side;
            ActualLocation = labelLocation;
            Expression = expression;
            ActualLocationInPV = locationInPV;
            GetTheStations(pv, locationInPV);
            GetStartAndEndStation(pv, ta);
            CalculateDQ();



        }

        private void GetTheStations(ProfileView pv, Point3d locationInPV)
        {
            double station = 0;
            double elev = 0;
            // Only the station is kept; the elevation found at the point is discarded.
            pv.FindStationAndElevationAtXY(locationInPV.X, locationInPV.Y, ref station,
                ref elev);
            Station = station;
        }

        private void GetStartAndEndStation(ProfileView pv, Transaction ta)
        {

            var roadAlignemnt = ta.GetObject(pv.AlignmentId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Alignment;
            var ids = roadAlignemnt.SuperelevationCurves;
            var rolldownids = roadAlignemnt.SuperelevationCriticalStations;
            // Scans consecutive pairs with the lower bound inclusive and the upper bound
            // exclusive. With critical stations 100, 150 and 200, a label at 150 takes the pair
            // 150–200, and one at 200 matches no pair. The loop does not stop at a match, so a
            // later matching pair would overwrite an earlier one.
            for (int i = 0; i < rolldownids.Count - 1; i++)
            {
                var rolldown = rolldownids[i];
                var nextRolldown = rolldownids[i + 1];

                if (rolldown.Station <= Station && nextRolldown.Station > Station)
                {
                    StartStation = rolldown.Station;
                    EndStation = nextRolldown.Station;
                    // Slopes come back as percentages rounded to 3 decimals. Widths come back as
                    // positive distances, or NaN when the width lookup failed.
                    SlopeStart = RoadBase.GetRoadInfo(RType, pv.ObjectId ).GetSlopeAtStation(rolldown, Side);
                    SlopeEnd = RoadBase.GetRoadInfo(RType,pv.ObjectId).GetSlopeAtStation(nextRolldown, Side);
                    WidthStartStation = RoadBase.GetRoadInfo(RType, pv.ObjectId).GetLaneWidth(model,StartStation, Side, ta);
                    WidthEndStation = RoadBase.GetRoadInfo(RType, pv.ObjectId).GetLaneWidth(model,EndStation, Side, ta);





                }
            }

        }

        private void CalculateDQ()
        {
            // Example: slopes -2 and 4 give DQ 6. Widths 3.5 and 3.5 over L 50 give DS = 3.5·6/50
            // = 0.42, shown as dS=0.42%. If no pair matched, every input is 0 and DS is NaN.
            DQ = SlopeEnd - SlopeStart;
            var L = EndStation - StartStation;
            var Ave = (WidthStartStation + WidthEndStation) / 2;
            DS = Math.Round((Ave * DQ) / L, 2);
            // The invariant culture keeps a dot as the decimal separator on any locale.
            DSString = "dS=" + DS.ToString(CultureInfo.InvariantCulture) + "%";
        }
    }
}
