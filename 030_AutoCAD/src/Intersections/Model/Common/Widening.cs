/*
 * Widens the left and right offset alignments of an intersection's main road over a station range
 * and adds transitions at its ends. CreateWidening turns the distances Lt and Ld from the
 * intersection into two main-alignment stations and orders them. It then calls AddWidening and
 * AddTransition on each offset alignment inside one transaction. AddTransition clears any
 * transitions at the two stations and adds one spanning them plus zero-length ones at each end.
 * All ids and widths come from the settings passed to the constructor.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Intersections.Model.Settings;
using Intersections.Settings;
using System;
using System.Linq;

namespace Intersections.Model.Common
{
    /// <summary>
    /// Giivenlik şeridi ve yol genişlemeleri veri taşıyıcı
    /// </summary>
    public partial class Widening
    {
        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        IntersectionSettings _Settings { get; }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="WideningSettings"></param>
        public Widening(IntersectionSettings WideningSettings)
        {
            _Settings = WideningSettings;
        }
        public bool IsPossibleToAddWidening()
        {
            // Returns true for any settings.
            return true;
        }

        /// <summary>
        /// Interval boyunca geçiş oluştur - Okey
        /// </summary>
        public void CreateWidening(double Lt, double Ld)
        {
            // Changes are committed only if every step succeeds; on an exception the transaction
            // is disposed uncommitted, so neither alignment is changed.
            using (var ta = AcadHelper.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var Inter = (Intersection)ta.GetObject(_Settings.IntersectionID, OpenMode.ForRead);
                    var MainAlignment = (Alignment)ta.GetObject(_Settings.MainAlignment, OpenMode.ForRead);
                    // Opened for write because their OffsetAlignmentInfo is modified.
                    var LeftOffsetAlignment = (Alignment)ta.GetObject(_Settings.LeftOffsetAlignment, OpenMode.ForWrite);
                    var RightOffsetAlignment = (Alignment)ta.GetObject(_Settings.RightOffsetAlignment, OpenMode.ForWrite);

                    var PointInTheRegion = DropHelper.GetPointIntheRegion(ta, _Settings.CurbAlignmentID, Inter);

                    // The points lie at distances Lt and Ld along the main alignment from the
                    // intersection, found with the region point taken from the curb alignment.
                    var CurvesPointStart = DropHelper.GetPointAtDistance(MainAlignment, Inter.Location, Lt, PointInTheRegion);
                    var CurvesPointEnd = DropHelper.GetPointAtDistanceFAR(MainAlignment, Inter.Location, Ld, PointInTheRegion);

                    double station11 = double.NaN;
                    double offset11 = double.NaN;
                    double station22 = double.NaN;
                    double offset22 = double.NaN;


                    // Only the stations of the two points are used; offset11 and offset22 are not
                    // read.
                    MainAlignment.StationOffset(CurvesPointStart.X, CurvesPointStart.Y, ref station11, ref offset11);

                    MainAlignment.StationOffset(CurvesPointEnd.X, CurvesPointEnd.Y, ref station22, ref offset22);

                    double station2 = double.NaN;
                    double offset2 = double.NaN;
                    double station21 = double.NaN;
                    double offset21 = double.NaN;
                    // Of each call's outputs only the first ref value (station2, station21) is
                    // read below; offset2 and offset21 are not.
                    MainAlignment.DistanceToAlignment(station11, LeftOffsetAlignment, ref station2, ref offset2);

                    MainAlignment.DistanceToAlignment(station11, RightOffsetAlignment, ref station21, ref offset21);



                    // Both branches apply the same width, half the lane width plus the absolute
                    // value of that output, e.g. LaneWidth 3.5 and station2 -2.0 give 1.75 + 2.0 =
                    // 3.75; they differ only in passing the smaller station as start.
                    if (station11 < station22)
                    {
                        LeftOffsetAlignment.OffsetAlignmentInfo.AddWidening(station11, station22, (_Settings.LaneWidth / 2) + Math.Abs(station2));
                        AddTransition(LeftOffsetAlignment, station11, station22, _Settings.IZ, _Settings.TransitionRadius);

                        RightOffsetAlignment.OffsetAlignmentInfo.AddWidening(station11, station22, (_Settings.LaneWidth / 2) + Math.Abs(station21));
                        AddTransition(RightOffsetAlignment, station11, station22, _Settings.IZ, _Settings.TransitionRadius);
                    }
                    else
                    {
                        LeftOffsetAlignment.OffsetAlignmentInfo.AddWidening(station22, station11, (_Settings.LaneWidth / 2) + Math.Abs(station2));
                        AddTransition(LeftOffsetAlignment, station22, station11, _Settings.IZ, _Settings.TransitionRadius);


                        RightOffsetAlignment.OffsetAlignmentInfo.AddWidening(station22, station11, (_Settings.LaneWidth / 2) + Math.Abs(station21));
                        AddTransition(RightOffsetAlignment, station22, station11, _Settings.IZ, _Settings.TransitionRadius);
                    }

                    ta.Commit();
                }
                catch (Exception ex)
                {
                    // Only the message is carried into the new exception.
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// Add Transition - Okey
        /// </summary>
        /// <param name="alignment"></param>
        /// <param name="StartStation"></param>
        /// <param name="EndStation"></param>
        /// <param name="Direction"></param>
        /// <param name="vMax"></param>
        private void AddTransition(Alignment alignment, double StartStation, double EndStation, double Direction, double vMax)
        {
            try
            {
                var v0 = 0;
                var v1 = vMax;

                // Any transitions already at either station are removed before the new ones are
                // added.
                alignment.OffsetAlignmentInfo.RemoveTransition(StartStation);
                alignment.OffsetAlignmentInfo.RemoveTransition(EndStation);

                // Spans the whole range with grade 1/100, going from U -1, D 0 at the start to U
                // 1, D vMax at the end.
                var tr = new AlignmentTransition();
                tr.AllowClipping = true;
                tr.Grade = 1 / 100d;
                tr.StartPosition.U = -1;
                tr.StartPosition.D = v0;
                tr.TransitionDescription.StartStation = StartStation;
                tr.TransitionDescription.EndStation = EndStation;
                tr.StartPosition.Direction = Direction;
                tr.EndPosition.U = 1;
                tr.EndPosition.D = v1;

                alignment.OffsetAlignmentInfo.AddTransition(tr);


                // Looks for zero-length transitions (start equal to end) at each station by exact
                // double comparison, so only identical stored stations match.
                var tran = alignment.OffsetAlignmentInfo.GetAlignmentTransitions();
                var Var1 = tran.Where(r => r.TransitionDescription.StartStation == StartStation && r.TransitionDescription.EndStation == StartStation).Any();
                var Var2 = tran.Where(r => r.TransitionDescription.StartStation == EndStation && r.TransitionDescription.EndStation == EndStation).Any();

                // Adds the missing start marker at U -1, D 0 and the missing end marker at U 1, D
                // vMax.
                if (!Var1)
                {
                    var tr2 = new AlignmentTransition();
                    tr2.AllowClipping = true;
                    tr2.Grade = 1 / 100d;
                    tr2.StartPosition.U = -1;
                    tr2.StartPosition.D = v0;
                    tr2.TransitionDescription.StartStation = StartStation;
                    tr2.TransitionDescription.EndStation = StartStation;
                    tr2.StartPosition.Direction = Direction;
                    alignment.OffsetAlignmentInfo.AddTransition(tr2);

                }
                if (!Var2)
                {
                    var tr2 = new AlignmentTransition();
                    tr2.AllowClipping = true;
                    tr2.Grade = 1 / 100d;
                    tr2.StartPosition.U = 1;
                    tr2.StartPosition.D = v1;
                    tr2.TransitionDescription.StartStation = EndStation;
                    tr2.TransitionDescription.EndStation = EndStation;
                    tr2.StartPosition.Direction = Direction;
                    alignment.OffsetAlignmentInfo.AddTransition(tr2);
                }
            }
            catch (Exception ex)
            {
                // Only the message is carried into the new exception.
                throw new Exception(ex.Message);

            }
        }

    }
}
