/*
 * Chooses, per road type, how superelevation data is read for band labels. GetRoadInfo maps a
 * RoadType to one of three subclasses. Each subclass decides which cross segment gives the slope
 * on each side, which alignments measure the lane width, and which colors its band borders use.
 * Slopes come back as percentages scaled by 100, and widths as absolute distances, with NaN when a
 * width lookup throws.
 */
using System;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using SuperelevationBand.Model;
using SBCommon;
using Autodesk.AutoCAD.Colors;
using Microsoft.Win32;

namespace SuperelevationBand.Helpers
{
    public abstract partial class RoadBase
    {
        public RoadBase(ObjectId pvId)
        {
            PvId = pvId;
        }

        public ObjectId PvId { get; set; }

        /// <summary>
        /// A new instance is returned on every call. An unknown type yields null, and any call
        /// chained on that result throws a NullReferenceException.
        /// </summary>
        public static RoadBase GetRoadInfo(RoadType type, ObjectId pvId)
        {
            switch (type)
            {
                case RoadType.Single:
                    return new SingleRoad(pvId);

                case RoadType.DoubleI:
                    return new DoubleRoadIn(pvId);

                case RoadType.DoubleO:
                    return new DoubleRoadOut(pvId);

                default:
                    return null;
            }
        }

            

        public abstract double GetSlopeAtStation(SuperelevationCriticalStation station, Side side);

        /// <summary>
        /// Opens the profile view for write and sets its top band items back to the list it just
        /// read.
        /// </summary>
        void RefreshProfileView(Transaction ta)
        {
             var pv =  ta.GetObject(PvId, OpenMode.ForWrite) as ProfileView;
            var items =  pv.Bands.GetTopBandItems();
            pv.Bands.SetTopBandItems(items);
        }
    }
    /// <summary>
    /// A single carriageway: both sides are measured from the main alignment to the Lane0 edge
    /// alignments.
    /// </summary>
    class SingleRoad : RoadBase
    {
        public SingleRoad(ObjectId pvId):base(pvId)
        {

        }
        /// <summary>
        /// Fixed RGB values; each road type returns its own pair.
        /// </summary>
        public override Color BandBorderColor()
        {
            return Color.FromRgb(15, 20, 25);
        }

        public override Color BandTitleBorderColor()
        {
            return Color.FromRgb(5, 10, 15);
        }

        /// <summary>
        /// Returns the perpendicular distance at the station from the main alignment to the
        /// Lane0Left or Lane0Right alignment. Abs removes the sign, which depends on which side the
        /// lane lies. A side other than left or right returns 0, and any exception returns NaN.
        /// </summary>
        public override double GetLaneWidth(SBModel model, double station, Side side, Transaction ta)
        {

            try
            {
                var alignment = ta.GetObject((ObjectId)model.MainAlignment, OpenMode.ForRead) as Alignment;
                var left = ta.GetObject(model.Lane0Left, OpenMode.ForRead) as Alignment;
                var right = ta.GetObject(model.Lane0Right, OpenMode.ForRead) as Alignment;
                double perpDistanceTo=0;
                double distanceAlongAlignment=0;
                if (side==Side.left)
                {
                    alignment.DistanceToAlignment(station, left, ref perpDistanceTo,ref distanceAlongAlignment);
                }
                else if (side==Side.right)
                {
                    alignment.DistanceToAlignment(station, right, ref perpDistanceTo, ref distanceAlongAlignment);

                }


                return Math.Abs(perpDistanceTo);
            }
            catch
            {

                return double.NaN;
            }


        } 

        /// <summary>
        /// Multiplies the slope by 100 and rounds to 3 decimals, so -0.0213456 gives -2.135. Any
        /// side other than left reads the Lane0Right segment.
        /// </summary>
        public override double GetSlopeAtStation(SuperelevationCriticalStation station, Side side)
        {
            double slope = double.NaN;
            if (side == Side.left)
            {
                var l = station.GetSlope(SuperelevationCrossSegmentType.Lane0Left);
                slope = Math.Round(l * 100, 3);
            }
            else
            {
                var r = station.GetSlope(SuperelevationCrossSegmentType.Lane0Right);
                slope = Math.Round(r * 100, 3);
            }
            return slope;
        }
    }

    /// <summary>
    /// Widths here are measured from the Lane0Right alignment instead of the main alignment.
    /// </summary>
    class DoubleRoadIn : RoadBase
    {
        public DoubleRoadIn(ObjectId pvId) : base(pvId)
        {

        }

        public override Color BandBorderColor()
        {
            return Color.FromRgb(35, 45, 55);
        }

        public override Color BandTitleBorderColor()
        {
            return Color.FromRgb(25, 30, 35);
        }
        public override double GetLaneWidth(SBModel model, double station, Side side, Transaction ta)
        {
            try
            {
                // Despite the local names, left holds the Lane0Right alignment, right holds
                // RightInsideLane and l holds RightOutsideLane.
                var alignment = ta.GetObject((ObjectId)model.MainAlignment, OpenMode.ForRead) as Alignment;
                var left = ta.GetObject(model.Lane0Right, OpenMode.ForRead) as Alignment;
                var right = ta.GetObject(model.RightInsideLane, OpenMode.ForRead) as Alignment;
                var l = ta.GetObject(model.RightOutsideLane , OpenMode.ForRead) as Alignment;
                double perpDistanceTo = 0;
                double distanceAlongAlignment = 0;
                // The left side measures from Lane0Right to RightInsideLane, and the right side
                // from Lane0Right to RightOutsideLane. Other sides give 0, and exceptions give
                // NaN.
                if (side == Side.left)
                {
                    left.DistanceToAlignment(station, right, ref perpDistanceTo, ref distanceAlongAlignment);
                }
                else if (side == Side.right)
                {
                    left.DistanceToAlignment(station, l, ref perpDistanceTo, ref distanceAlongAlignment);

                }


                return Math.Abs(perpDistanceTo);
            }
            catch
            {

                return double.NaN;
            }

        }


        /// <summary>
        /// The left side reads the RightInsideLane segment and every other side reads Lane0Right,
        /// both as rounded percentages.
        /// </summary>
        public override double GetSlopeAtStation(SuperelevationCriticalStation station, Side side)
        {
            double slope = double.NaN;
            if (side == Side.left)
            {
                var l = station.GetSlope(SuperelevationCrossSegmentType.RightInsideLane);
                slope = Math.Round(l * 100, 3);
            }
            else
            {
                var r = station.GetSlope(SuperelevationCrossSegmentType.Lane0Right);
                slope = Math.Round(r * 100, 3);
            }
            return slope;
        }
    }

    /// <summary>
    /// The left-lane counterpart of DoubleRoadIn: widths are measured from the Lane0Left alignment.
    /// </summary>
    class DoubleRoadOut : RoadBase
    {
        public DoubleRoadOut(ObjectId pvId) : base(pvId)
        {

        }

        public override Color BandBorderColor()
        {
            return Color.FromRgb(75, 85, 95);
        }
        public override Color BandTitleBorderColor()
        {
            return Color.FromRgb(55, 65, 75);
        }
        public override double GetLaneWidth(SBModel model, double station, Side side, Transaction ta)
        {
            try
            {
                var alignment = ta.GetObject((ObjectId)model.MainAlignment, OpenMode.ForRead) as Alignment;
                // Here left holds Lane0Left, right holds LeftInsideLane and l holds
                // LeftOutsideLane. The left side measures to LeftInsideLane and the right side to
                // LeftOutsideLane. Other sides give 0, and exceptions give NaN.
                var left = ta.GetObject(model.Lane0Left, OpenMode.ForRead) as Alignment;
                var right = ta.GetObject(model.LeftInsideLane, OpenMode.ForRead) as Alignment;
                var l = ta.GetObject(model.LeftOutsideLane, OpenMode.ForRead) as Alignment;
                double perpDistanceTo = 0;
                double distanceAlongAlignment = 0;
                if (side == Side.left)
                {
                    left.DistanceToAlignment(station, right, ref perpDistanceTo, ref distanceAlongAlignment);
                }
                else if (side == Side.right)
                {
                    left.DistanceToAlignment(station, l, ref perpDistanceTo, ref distanceAlongAlignment);

                }


                return Math.Abs(perpDistanceTo);
            }
            catch
            {

                return double.NaN;
            }
        }



        /// <summary>
        /// The left side reads the LeftInsideLane segment and every other side reads Lane0Left,
        /// both as rounded percentages.
        /// </summary>
        public override double GetSlopeAtStation(SuperelevationCriticalStation station, Side side)
        {
            double slope = double.NaN;
            if (side == Side.left)
            {
                var l = station.GetSlope(SuperelevationCrossSegmentType.LeftInsideLane);
                slope = Math.Round(l * 100, 3);
            }
            else
            {
                var r = station.GetSlope(SuperelevationCrossSegmentType.Lane0Left);
                slope = Math.Round(r * 100, 3);
            }
            return slope;
        }
    }
}
