/*
 * Turns the links of an applied corridor assembly at one station into 2D cross-section segments of
 * (offset, elevation), split into a left list and a right list by offset sign. Sort then thins
 * each list: chained segments are reduced, and duplicate, vertical and lower overlapping segments
 * are dropped. CalculatedAssemblyData reads element 0 of each list to derive slope angles,
 * horizontal widths, the closest offsets to the alignment and sideways-shifted positions. Its
 * result therefore depends on whether Sort ran first.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using System;
using System.Collections.Generic;

namespace TELNERIO.Wedge
{
    public partial class LocalAssemblyData
    {
        /// <summary>
        /// Slope angles in radians of the first left and right segment, set by
        /// CalculatedAssemblyData.
        /// </summary>
        public double m_dAngleL { get; set; }

        public double m_dAngleR { get; set; }

        /// <summary>
        /// Horizontal spans of the first right and left segment; CalculatedAssemblyData resets them
        /// to 0 each time it runs.
        /// </summary>
        public double m_dWR { get; set; }

        public double m_dWL { get; set; }

        public Point3d m_oNewPositionL { get; set; }

        public string m_sCodeName { get; set; }

        public Point3d m_oNewPositionR { get; set; }

        /// <summary>
        /// Set by IsInterruppted(): true when both sides have segments that do not meet at the
        /// alignment.
        /// </summary>
        public bool m_IsInterruppted { get; set; }

        /// <summary>
        /// Smallest absolute offsets of each side, filled by CalculatedAssemblyData; a side with no
        /// segments keeps its previous value.
        /// </summary>
        public double m_dOffset_L = 0;
        public double m_dOffset_R = 0;
        public double m_dStation = 0;
        /// <summary>
        /// Direction passed to the constructor; the side positions are shifted perpendicular to it.
        /// </summary>
        private double m_dAngle = 0;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public LocalAssemblyData(AppliedAssembly oAppliedAssembly, string sCode, Point3d rPosition, double dAngle, List<OffsetData> listoffsetdata)
        {
            m_lPointList_R = new List<Point2d[]>();
            m_lPointList_L = new List<Point2d[]>();

            m_lPointList_R_Save = new List<Point2d[]>();
            m_lPointList_L_Save = new List<Point2d[]>();

            m_rPosition = rPosition;
            m_dAngle = dAngle;

            m_IsInterruppted = false;
            m_sCodeName = sCode;

            Point3d pUp = Point3d.Origin;
            Point3d pDown = Point3d.Origin;
            CalculatedLinkCollection calculatedLinkCollection = null;
            // With an empty code, all links of the assembly are used; otherwise only those with
            // that code. If fetching them throws, the constructor returns with both lists empty.
            try
            {
                if (m_sCodeName.Equals(string.Empty))
                {
                    calculatedLinkCollection = oAppliedAssembly.Links;
                }
                else
                {
                    calculatedLinkCollection = oAppliedAssembly.GetLinksByCode(m_sCodeName);
                }
            }
            catch
            {
                return;
            }

            System.Collections.IEnumerator LinkIEnumerator = calculatedLinkCollection.GetEnumerator();
            // Each link with n calculated points gives n-1 segments between neighbouring points,
            // so a link with fewer than two points adds nothing.
            while (LinkIEnumerator.MoveNext())
            {
                CalculatedLink SubassemblyLink;
                if ((SubassemblyLink = (CalculatedLink)LinkIEnumerator.Current) != null)
                {
                    int count = SubassemblyLink.CalculatedPoints.Count;
                    for (int i = 0; i < count - 1; i++)
                    {
                        pUp = SubassemblyLink.CalculatedPoints[i].StationOffsetElevationToBaseline;
                        pDown = SubassemblyLink.CalculatedPoints[i + 1].StationOffsetElevationToBaseline;

                        // StationOffsetElevationToBaseline holds station in X, offset in Y and
                        // elevation in Z, so each 2D point is (offset, elevation).
                        var p1 = new Point2d(pUp.Y, pUp.Z);
                        var p2 = new Point2d(pDown.Y, pDown.Z);

                        // Each segment is stored as four points: its two ends, then either the
                        // matching OffsetData's reference X/Y and (direction, reference Y), or two
                        // origins. The origins are used when no OffsetData has a station within
                        // 0.01 of the segment's first point; only the first match counts.
                        if (listoffsetdata is object && listoffsetdata.Count > 0)
                        {
                            bool added = false;
                            foreach (var ofs in listoffsetdata)
                            {
                                if (Math.Abs(pUp.X - ofs.ReferenceStation) < 0.01)
                                {
                                    var pa = new Point2d[] { p1, p2, new Point2d(ofs.ReferencePoint.X, ofs.ReferencePoint.Y), new Point2d(ofs.ReferenceDirection, ofs.ReferencePoint.Y) };
                                    Add(pa);
                                    added = true;
                                    break;
                                }
                            }

                            if (!added)
                            {
                                var pa = new Point2d[] { p1, p2, Point2d.Origin, Point2d.Origin };
                                Add(pa);
                            }
                        }
                        else
                        {
                            var pa = new Point2d[] { p1, p2, Point2d.Origin, Point2d.Origin };
                            Add(pa);
                        }
                    }
                }
            }
        }

        public void Add(Point2d[] rPoint)
        {
            // A segment goes to the left list only when both ends have offset ≤ 0; one crossing
            // the alignment, e.g. from -2 to 1, goes to the right list.
            if (rPoint[0].X <= 0 && rPoint[1].X <= 0)
            {
                m_lPointList_L.Add(rPoint);
            }
            else
            {
                m_lPointList_R.Add(rPoint);
            }
        }

        /// <summary>
        /// Reports an interruption when both sides have segments but they do not meet at the
        /// alignment. That is the case when no right segment has an end with offset ≤ 0, or no left
        /// segment has an end with offset ≥ 0. Since left ends are all ≤ 0, the left test passes
        /// only for an end exactly at offset 0. With either side empty the result is false.
        /// </summary>
        public bool IsInterruppted()
        {
            if (m_lPointList_R.Count > 0 && m_lPointList_L.Count > 0)
            {
                bool isCorreckt = false;
                for (int i = 0; i < m_lPointList_R.Count; i++)
                {
                    if (m_lPointList_R[i][0].X <= 0)
                    {
                        isCorreckt = true;
                    }

                    if (m_lPointList_R[i][1].X <= 0)
                    {
                        isCorreckt = true;
                    }
                }

                if (!isCorreckt)
                {
                    m_IsInterruppted = true;
                    return m_IsInterruppted;
                }

                isCorreckt = false;
                for (int i = 0; i < m_lPointList_L.Count; i++)
                {
                    if (m_lPointList_L[i][0].X >= 0)
                    {
                        isCorreckt = true;
                    }

                    if (m_lPointList_L[i][1].X >= 0)
                    {
                        isCorreckt = true;
                    }
                }

                if (!isCorreckt)
                {
                    m_IsInterruppted = true;
                    return m_IsInterruppted;
                }
            }

            m_IsInterruppted = false;
            return m_IsInterruppted;
        }

        /// <summary>
        /// Walks each side in list order, keeping startSort2d at the end of the last kept segment.
        /// When the next segment starts there (within 0.01 on the left, within IsZeroLength's
        /// global tolerance on the right), only the one with the smaller CivilHelper.AngleToX value
        /// survives. The same index is then examined again, so a whole chain collapses to one
        /// segment. Example: chained A, B, C with values 3, 2, 4 leave B, since A drops for B and
        /// then C drops for B.
        /// </summary>
        public void Sort()
        {
            Point2d startSort2d;
            if (m_lPointList_L.Count > 1)
            {
                startSort2d = m_lPointList_L[0][1];
                double dAngle = (this.m_lPointList_L[0][1] - this.m_lPointList_L[0][0]).Angle;
                dAngle = CivilHelper.AngleToX(dAngle);

                for (int s = 0; s < m_lPointList_L.Count - 1; s++)
                {
                    Point2d end2d = m_lPointList_L[s + 1][1];
                    double dNewAngle = (this.m_lPointList_L[s + 1][1] - this.m_lPointList_L[s + 1][0]).Angle;
                    if ((startSort2d - m_lPointList_L[s + 1][0]).Length < 0.01)
                    {
                        dNewAngle = CivilHelper.AngleToX(dNewAngle);
                        if (dNewAngle < dAngle)
                        {
                            m_lPointList_L.RemoveAt(s);
                            dAngle = dNewAngle;
                        }
                        else
                        {
                            m_lPointList_L.RemoveAt(s + 1);
                            // The kept segment still ends at startSort2d, so the next joint is
                            // tested there.
                            end2d = startSort2d;
                        }

                        s--;
                    }
                    else
                    {
                        // A segment not joined to the previous one starts a new chain, so its
                        // angle becomes the reference for the next comparison.
                        dAngle = CivilHelper.AngleToX(dNewAngle);
                    }

                    startSort2d = end2d;
                }
            }

            if (m_lPointList_R.Count > 1)
            {
                startSort2d = m_lPointList_R[0][1];
                double dAngle = (this.m_lPointList_R[0][1] - this.m_lPointList_R[0][0]).Angle;
                dAngle = CivilHelper.AngleToX(dAngle);

                for (int s = 0; s < m_lPointList_R.Count - 1; s++)
                {
                    Point2d end2d = m_lPointList_R[s + 1][1];
                    double dNewAngle = (this.m_lPointList_R[s + 1][1] - this.m_lPointList_R[s + 1][0]).Angle;
                    if ((startSort2d - m_lPointList_R[s + 1][0]).IsZeroLength())
                    {
                        dNewAngle = CivilHelper.AngleToX(dNewAngle);
                        if (dNewAngle < dAngle)
                        {
                            m_lPointList_R.RemoveAt(s);
                            dAngle = dNewAngle;
                        }
                        else
                        {
                            m_lPointList_R.RemoveAt(s + 1);
                            // The kept segment still ends at startSort2d, so the next joint is
                            // tested there.
                            end2d = startSort2d;
                        }

                        s--;
                    }
                    else
                    {
                        dAngle = CivilHelper.AngleToX(dNewAngle);
                    }

                    startSort2d = end2d;
                }
            }

            // After chain pruning, each side loses duplicate segments, then vertical ones, then
            // those lying lower than an overlapping segment.
            DeleteEqualPoints(m_lPointList_L);
            DeleteEqualPoints(m_lPointList_R);
            DeleteVerticalPoints(m_lPointList_L);
            DeleteVerticalPoints(m_lPointList_R);
            DeleteDownPoints(m_lPointList_L);
            DeleteDownPoints(m_lPointList_R);
        }

        /// <summary>
        /// Two segments count as equal when their ends match in the same or reversed order; the
        /// earlier of the two is removed.
        /// </summary>
        private void DeleteEqualPoints(List<Point2d[]> list)
        {
            if (list.Count > 1)
            {
                for (int i = 0; i < list.Count - 1; i++)
                {
                    Point2d Up0Pos = list[i][0];
                    Point2d Up1Pos = list[i][1];
                    for (int j = i + 1; j < list.Count; j++)
                    {
                        Point2d Down0Pos = list[j][0];
                        Point2d Down1Pos = list[j][1];
                        if ((((Down0Pos - Up0Pos).IsZeroLength() && ((Down1Pos - Up1Pos).IsZeroLength())) || ((Down1Pos - Up0Pos).IsZeroLength()) && ((Down0Pos - Up1Pos).IsZeroLength())))
                        {
                            list.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each pair of segments whose offset ranges overlap (touching ends count), keeps the
        /// one whose lowest end is higher. Example: i spans offsets 1 to 3 with lowest elevation 5
        /// and j spans 2 to 4 with lowest 4, so j is removed. If j is higher, i is removed and the
        /// scan restarts at index 0, because i = -1 is followed by the loop's i++. Equal lowest
        /// elevations keep both.
        /// </summary>
        private void DeleteDownPoints(List<Point2d[]> list)
        {
            if (list.Count > 1)
            {
                for (int i = 0; i < list.Count - 1; i++)
                {
                    Point2d Up0Pos = list[i][0];
                    Point2d Up1Pos = list[i][1];
                    double dMinUp = Math.Min(Up0Pos.X, Up1Pos.X);
                    double dMaxUp = Math.Max(Up0Pos.X, Up1Pos.X);
                    // j runs backwards, so removing list[j] only shifts entries that were already
                    // compared.
                    for (int j = list.Count - 1; j > i; j--)
                    {
                        Point2d Down0Pos = list[j][0];
                        Point2d Down1Pos = list[j][1];
                        double dMinDown = Math.Min(Down0Pos.X, Down1Pos.X);
                        double dMaxDown = Math.Max(Down0Pos.X, Down1Pos.X);

                        if (dMaxDown < dMinUp || dMinDown > dMaxUp)
                        {
                            continue;
                        }

                        if (Math.Min(list[j][0].Y, list[j][1].Y) < Math.Min(list[i][0].Y, list[i][1].Y))
                        {
                            list.RemoveAt(j);
                        }
                        else if (Math.Min(list[j][0].Y, list[j][1].Y) > Math.Min(list[i][0].Y, list[i][1].Y))
                        {
                            list.RemoveAt(i);
                            i = -1;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes segments whose two ends share the same offset, comparing with double.Epsilon, so
        /// only practically identical offsets match. Walking from the end keeps the indices of
        /// unvisited entries valid. A list holding a single segment is left unchanged.
        /// </summary>
        private void DeleteVerticalPoints(List<Point2d[]> list)
        {
            if (list.Count > 1)
            {
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (Math.Abs(list[i][0].X - list[i][1].X) < double.Epsilon)
                    {
                        list.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Derives the side values from the current lists; passing Point3d.Origin keeps the
        /// position given to the constructor.
        /// </summary>
        public void CalculatedAssemblyData(Point3d newPoint)
        {
            if (!newPoint.Equals(Point3d.Origin))
            {
                m_rPosition = new Point3d(newPoint.X, newPoint.Y, newPoint.Z);
            }

            // The offset of each side is the smallest absolute offset of any segment end; for left
            // ends at -2.5, -1.2 and -4 the left offset is 1.2.
            if (m_lPointList_R.Count > 0)
            {
                m_dOffset_R = double.MaxValue;
                for (int i = 0; i < m_lPointList_R.Count; i++)
                {
                    m_dOffset_R = Math.Min(m_dOffset_R, Math.Abs(m_lPointList_R[i][0].X));
                    m_dOffset_R = Math.Min(m_dOffset_R, Math.Abs(m_lPointList_R[i][1].X));
                }
            }

            if (m_lPointList_L.Count > 0)
            {
                m_dOffset_L = double.MaxValue;
                for (int i = 0; i < m_lPointList_L.Count; i++)
                {
                    m_dOffset_L = Math.Min(m_dOffset_L, Math.Abs(m_lPointList_L[i][0].X));
                    m_dOffset_L = Math.Min(m_dOffset_L, Math.Abs(m_lPointList_L[i][1].X));
                }
            }

            m_dWR = 0;
            m_dWL = 0;
            // Refreshes m_IsInterruppted, which chooses the branch below; the returned value is
            // that same flag.
            _ = IsInterruppted();

            // Continuous section across the alignment: the left position stays at the reference
            // position, and m_oNewPositionR is not set in this branch. Angles come from Math.Atan
            // of each first segment's slope, and widths from its horizontal span.
            if (m_lPointList_L.Count > 0 && m_lPointList_R.Count > 0 && !m_IsInterruppted)
            {
                m_oNewPositionL = new Point3d(m_rPosition.X, m_rPosition.Y, m_rPosition.Z);
                m_dAngleL = Math.Atan((m_lPointList_L[0][0].Y - m_lPointList_L[0][1].Y) / (m_lPointList_L[0][0].X - m_lPointList_L[0][1].X));
                m_dWL = Math.Abs(m_lPointList_L[0][0].X - m_lPointList_L[0][1].X);

                m_dAngleR = Math.Atan((m_lPointList_R[0][0].Y - m_lPointList_R[0][1].Y) / (m_lPointList_R[0][0].X - Math.Abs(m_lPointList_R[0][1].X)));
                m_dWR = Math.Abs(m_lPointList_R[0][0].X - m_lPointList_R[0][1].X);
            }
            else
            {
                // Separate sides: each position is moved from the reference position by its side
                // offset, the left one along m_dAngle + π/2 and the right one along m_dAngle −
                // π/2. Example: m_dAngle 0 and a left offset of 2 move the left position 2 units
                // in +Y.
                if (m_lPointList_L.Count > 0)
                {
                    m_oNewPositionL = new Point3d(m_rPosition.X + Math.Cos(m_dAngle + Math.PI / 2) * m_dOffset_L, m_rPosition.Y + Math.Sin(m_dAngle + Math.PI / 2) * m_dOffset_L, m_rPosition.Z);
                    m_dWL = Math.Abs(m_lPointList_L[0][0].X - m_lPointList_L[0][1].X);
                    Point2d P1 = m_lPointList_L[0][0];
                    Point2d P2 = m_lPointList_L[0][1];
                    // Left offsets are ≤ 0, so P1 becomes the end nearer the alignment, and the
                    // angle is the rise from there outward over the horizontal span.
                    if (P1.X < P2.X)
                    {
                        P1 = m_lPointList_L[0][1];
                        P2 = m_lPointList_L[0][0];
                    }

                    // A zero span makes the ratio infinite, so Atan gives ±π/2, or NaN when both
                    // heights match too.
                    m_dAngleL = Math.Atan((P2.Y - P1.Y) / (Math.Abs(P1.X - P2.X)));
                }

                if (m_lPointList_R.Count > 0)
                {
                    m_oNewPositionR = new Point3d(m_rPosition.X + Math.Cos(m_dAngle - (Math.PI / 2)) * m_dOffset_R, m_rPosition.Y + Math.Sin(m_dAngle - (Math.PI / 2)) * m_dOffset_R, m_rPosition.Z);
                    m_dWR = Math.Abs(m_lPointList_R[0][0].X - m_lPointList_R[0][1].X);
                    Point2d P1 = m_lPointList_R[0][0];
                    Point2d P2 = m_lPointList_R[0][1];
                    // On the right, P1 is the smaller offset, the inner end. Example: ends (1, 0)
                    // and (3, -0.04) give Atan(-0.04 / 2), about -0.02 rad.
                    if (P1.X > P2.X)
                    {
                        P1 = m_lPointList_R[0][1];
                        P2 = m_lPointList_R[0][0];
                    }

                    m_dAngleR = Math.Atan((P2.Y - P1.Y) / (Math.Abs(P1.X - P2.X)));
                }
            }
        }
    }
}
