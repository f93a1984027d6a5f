using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;

namespace RuleCheck.Model
{
    /// <summary>
    /// One finding of a test: where it is (station, drawing extents), what was measured and how far it is off.
    /// </summary>
    public class Result
    {
        public string ID { get; set; }
        /// <summary>Set on the header rows of a baseline.</summary>
        public string WidthID { get; set; }
        public string Station { get; set; }
        public double StationValue { get; set; }
        public string Value { get; set; }
        public string Value2 { get; set; }
        public string Value3 { get; set; }
        public string Value4 { get; set; }
        public string Value5 { get; set; }
        public string Value6 { get; set; }
        public string Difference { get; set; }
        /// <summary>The two lines of the label shown at the finding: the measured value and the condition.</summary>
        public string GraphicalZoomValue { get; set; }
        public string GraphicalZoomValue1 { get; set; }
        public Point3d MinPoint { get; set; }
        public Point3d MaxPoint { get; set; }
        public HighlightData highlightData { get; set; }

        /// <summary>The rectangle spanned by the element's start and end point.</summary>
        public void SetMinAndMaxPointForAlignment(Point2d startPoint, Point2d endPoint)
        {
            SetExtents(new[] { new Point3d(startPoint.X, startPoint.Y, 0), new Point3d(endPoint.X, endPoint.Y, 0) });
        }

        /// <summary>The point of the alignment at the station.</summary>
        public void SetMinAndMaxPointForCorridor(Alignment alignment, double station)
        {
            SetMinAndMaxPointForCorridor(alignment, station, station);
        }

        /// <summary>The extents of the alignment between the two stations.</summary>
        public void SetMinAndMaxPointForCorridor(Alignment alignment, double startStation, double endStation)
        {
            SetExtents(HighlightData.PointsAlong(alignment, startStation, endStation));
        }

        /// <summary>The extents of the profile element in the profile view.</summary>
        public void SetMinAndMaxPointForProfile(ProfileView profileView, ProfileEntity entity)
        {
            double x1 = 0, y1 = 0, x2 = 0, y2 = 0;
            profileView.FindXYAtStationAndElevation(entity.StartStation, entity.StartElevation, ref x1, ref y1);
            profileView.FindXYAtStationAndElevation(entity.EndStation, entity.EndElevation, ref x2, ref y2);
            SetExtents(new[] { new Point3d(x1, y1, 0), new Point3d(x2, y2, 0) });
        }

        private void SetExtents(IEnumerable<Point3d> points)
        {
            var list = points.ToList();
            MinPoint = new Point3d(list.Min(p => p.X), list.Min(p => p.Y), 0);
            MaxPoint = new Point3d(list.Max(p => p.X), list.Max(p => p.Y), 0);
        }
    }
}
