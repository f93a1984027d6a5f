/*
 * Tracks a station picked along an alignment. The constructor starts at the station of the
 * alignment's start point. DoMove lets the user pick a new station interactively and stores its
 * value, plus the matching point on the baseline when one is set.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AUC = Autodesk.Civil.DatabaseServices;

namespace TELNERIO.Wedge
{
    public class DynamicPickStation
    {
        public AUC.Alignment Alignment { get; set; }

        public AUC.Baseline Baseline { get; set; }

        public double PickStation { get; set; }

        public string DisplayText { get; set; }

        public Point3d PickPoint { get; set; }

        public DynamicPickStation(AUC.Alignment alignment, AUC.Baseline baseline = null)
        {
            DisplayText = Properties.Resources.Stationauswaehlen;
            double northing = 0;
            double easting = 0;
            PickStation = 0;
            Baseline = baseline;
            Alignment = alignment;
            PickPoint = Alignment.GetClosestPointTo(Alignment.StartPoint, false);
            try
            {
                // StationOffset returns the station through its first ref argument, named northing
                // here; if the call throws, PickStation stays 0.
                Alignment.StationOffset(PickPoint.X, PickPoint.Y, ref northing, ref easting);
            }
            catch
            {
            }

            PickStation = northing;
        }

        public bool DoMove()
        {
            if (CivilApplication.ActiveDocument == null)
            {
                return false;
            }

            string text = $"\n{Properties.Resources.neuenReferenzpunktPicken}";
            var statoffres = Alignment.PickStation(text);
            bool retvalue = false;
            if (statoffres.Status == PromptStatus.OK)
            {
                try
                {
                    var station = statoffres.Station;
                    PickStation = station.Value;
                    // PickPoint moves only when a baseline was given; without one it keeps the
                    // constructor's point.
                    if (Baseline != null)
                    {
                        PickPoint = Baseline.StationOffsetElevationToXYZ(new Point3d(PickStation, 0, 0));
                    }

                    retvalue = true;
                }
                catch
                {
                    // Any exception while reading the pick result is shown in a message box, and
                    // DoMove then returns false.
                    System.Windows.MessageBox.Show(Properties.Resources.Eingabewertfalsch);
                }
            }

            return retvalue;
        }
    }
}
