/*
 * Turns the calculated links of an applied assembly into a 2D cross-section of segments in
 * (offset, elevation) coordinates, split into a left list for segments lying wholly at offset zero
 * or less and a right list for the rest. The constructor fills both lists through Add.
 * IsInterruppted then reports whether either side fails to reach offset zero. Sort prunes each
 * list of branches, duplicates, vertical pieces and lower overlapping pieces.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using System.Collections.Generic;
using System;

namespace CentralIsland
{
    public partial class LocalAssemblyData
    {
        /// <summary>
        /// None of these values is set by the constructor; apart from m_IsInterruppted they stay at
        /// their defaults (zero, or the origin point) until a caller assigns them.
        /// </summary>
        public double m_dStation;
        public double m_dAngleL { get; set; }
        public double m_dAngleR { get; set; }
        public double m_dWR { get; set; }
        public double m_dWL { get; set; }
        public Point3d m_oNewPositionL { get; set; }
        public Point3d m_oNewPositionR { get; set; }
        public bool m_IsInterruppted { get; set; }

        public LocalAssemblyData(AppliedAssembly oAppliedAssembly)
        {
            m_lPointList_R = new List<Point2d[]>();
            m_lPointList_L = new List<Point2d[]>();
            m_lPointList_R_Save = new List<Point2d[]>();
            m_lPointList_L_Save = new List<Point2d[]>();
            m_IsInterruppted = false;
            Point3d p1 = Point3d.Origin;
            Point3d p2 = Point3d.Origin;
            CalculatedLinkCollection caLinDC = null;
            // If reading Links throws, the constructor returns early and leaves all four lists
            // empty, so later calls see no segments rather than an exception.
            try
            {
                caLinDC = oAppliedAssembly.Links;
            }
            catch
            {
                return;
            }
            foreach (CalculatedLink cLink in caLinDC)
            {
                if (cLink != null)
                {
                    int nrOfPoints = cLink.CalculatedPoints.Count;
                    // Each pair of consecutive calculated points gives one segment, so a link with
                    // n points adds n-1 segments and a link with fewer than two points adds none.
                    for (int i = 0; i < nrOfPoints - 1; i++)
                    {
                        p1 = cLink.CalculatedPoints[i].StationOffsetElevationToBaseline;
                        p2 = cLink.CalculatedPoints[i + 1].StationOffsetElevationToBaseline;
                        Point2d[] singleSegment = new Point2d[4];
                        // The point's Y (offset) becomes the 2D X and its Z (elevation) the 2D Y,
                        // and the station is dropped; for example, station 10, offset -3.5,
                        // elevation 1.2 gives (-3.5, 1.2).
                        singleSegment[0] = new Point2d(p1.Y, p1.Z);
                        singleSegment[1] = new Point2d(p2.Y, p2.Z);
                        // Only indexes 0 and 1 carry the segment; the two extra slots hold the
                        // origin and are not read by any method here.
                        singleSegment[2] = Point2d.Origin; singleSegment[3] = Point2d.Origin;
                        this.Add(singleSegment);
                    }
                }
            }
        }
        /// <summary>
        /// A segment goes left only when both ends have X at or below zero; one that crosses zero,
        /// such as (-1, 0) to (0.5, 0), goes right. The array must have at least two entries.
        /// </summary>
        public void Add(Point2d[] rPoint)
        {
            if (rPoint[0].X <= 0 && rPoint[1].X <= 0)
                this.m_lPointList_L.Add(rPoint);
            else
                this.m_lPointList_R.Add(rPoint);
        }
        /// <summary>
        /// Returns true, and stores it, when both sides have segments but one side never reaches
        /// offset zero: the right side needs some endpoint with X &lt;= 0 and the left side some
        /// endpoint with X &gt;= 0. If either list is empty the result is false. For example, right
        /// segments that all start at offset 0.5 give true.
        /// </summary>
        public bool IsInterruppted()
        {
            if (m_lPointList_R.Count > 0 && m_lPointList_L.Count > 0)
            {
                bool found = false;
                for (int j = 0; j < this.m_lPointList_R.Count; j++)
                {
                    if (m_lPointList_R[j][0].X <= 0)
                    {
                        found = true;
                    }
                    if (m_lPointList_R[j][1].X <= 0)
                    {
                        found = true;
                    }
                }
                if (found == false)
                {
                    m_IsInterruppted = true;
                    return m_IsInterruppted;
                }
                found = false;
                for (int j = 0; j < this.m_lPointList_L.Count; j++)
                {
                    if (m_lPointList_L[j][0].X >= 0)
                    {
                        found = true;
                    }
                    if (m_lPointList_L[j][1].X >= 0)
                    {
                        found = true;
                    }
                }
                if (found == false)
                {
                    m_IsInterruppted = true;
                    return m_IsInterruppted;
                }
            }
            m_IsInterruppted = false;
            return m_IsInterruppted;
        }

        /// <summary>
        /// Walks each list in order and, wherever the next segment starts at the current end point,
        /// keeps only the flatter of the two as measured by AngleToX, which folds a direction into
        /// 0..π/2 (3π/4 becomes π/4); on a tie the earlier segment stays. Each removal is followed
        /// by i-- so the same position is examined again with its new neighbor.
        /// </summary>
        public void Sort()
        {
            Point2d p1;
            if (m_lPointList_L.Count > 1)
            {
                p1 = m_lPointList_L[0][1];
                double initialAngle = (m_lPointList_L[0][1] - m_lPointList_L[0][0]).Angle;
                initialAngle = MathHelper.AngleToX(initialAngle);
                for (int i = 0; i < m_lPointList_L.Count - 1; i++)
                {
                    Point2d p2 = m_lPointList_L[i + 1][1];
                    double nextAngle = (m_lPointList_L[i + 1][1] - m_lPointList_L[i + 1][0]).Angle;
                    // The left side joins points within an absolute distance of 0.01, while the
                    // right side below uses IsZeroLength with the default geometry tolerance.
                    if ((p1 - m_lPointList_L[i + 1][0]).Length < 0.01)
                    {
                        nextAngle = MathHelper.AngleToX(nextAngle);
                        if (nextAngle < initialAngle)
                        {
                            m_lPointList_L.RemoveAt(i);
                            initialAngle = nextAngle;
                        }
                        else
                        {
                            m_lPointList_L.RemoveAt(i + 1);
                            // The kept segment still ends at p1, so the next joint is tested there.
                            p2 = p1;
                        }
                        i--;
                    }
                    else
                    {
                        initialAngle = MathHelper.AngleToX(nextAngle);
                    }
                    p1 = p2;
                }
            }
            if (m_lPointList_R.Count > 1)
            {
                p1 = m_lPointList_R[0][1];
                double initialAngle = (m_lPointList_R[0][1] - m_lPointList_R[0][0]).Angle;
                initialAngle = MathHelper.AngleToX(initialAngle);
                for (int i = 0; i < m_lPointList_R.Count - 1; i++)
                {
                    Point2d p2 = m_lPointList_R[i + 1][1];
                    double nextAngle = (m_lPointList_R[i + 1][1] - m_lPointList_R[i + 1][0]).Angle;
                    if ((p1 - m_lPointList_R[i + 1][0]).IsZeroLength())
                    {
                        nextAngle = MathHelper.AngleToX(nextAngle);
                        if (nextAngle < initialAngle)
                        {
                            m_lPointList_R.RemoveAt(i);
                            initialAngle = nextAngle;
                        }
                        else
                        {
                            m_lPointList_R.RemoveAt(i + 1);
                            // The kept segment still ends at p1, so the next joint is tested there.
                            p2 = p1;
                        }
                        i--;
                    }
                    else
                    {
                        initialAngle = MathHelper.AngleToX(nextAngle);
                    }
                    p1 = p2;
                }
            }
            // Vertical segments are removed before DeleteDownPoints runs, so its X-overlap test
            // never compares against a zero-width segment.
            DeleteEqualPoints(m_lPointList_L);
            DeleteEqualPoints(m_lPointList_R);
            DeleteVerticalPoints(m_lPointList_L);
            DeleteVerticalPoints(m_lPointList_R);
            DeleteDownPoints(m_lPointList_L);
            DeleteDownPoints(m_lPointList_R);
        }
        /// <summary>
        /// Two segments count as equal when their ends match in the same or in reversed order; the
        /// earlier one is removed and the later copy is kept.
        /// </summary>
        void DeleteEqualPoints(List<Point2d[]> list)
        {           
            if (list.Count > 1)
            {               
                for (int i = 0; i < list.Count - 1; i++)
                {
                    Point2d p1 = list[i][0], p2 = list[i][1];
                    for (int j = i + 1; j < list.Count; j++)
                    {
                        Point2d p3 = list[j][0], p4 = list[j][1];
                        if (((p3 - p1).IsZeroLength() && (p4 - p2).IsZeroLength())
                            || ((p4 - p1).IsZeroLength() && (p3 - p2).IsZeroLength()))
                        {
                            list.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For every pair whose X ranges overlap or just touch, the segment with the lower minimum
        /// Y is removed, and equal minima keep both. For example, i spanning X 0..2 with lowest Y
        /// 0.1 and j spanning X 1..3 with lowest Y 0.0 drops j.
        /// </summary>
        void DeleteDownPoints(List<Point2d[]> list)
        {
            if (list.Count > 1)
            {                
                for (int i = 0; i < list.Count - 1; i++)
                {
                    Point2d p1 = list[i][0], p2 = list[i][1];
                    double minXVal = Math.Min(p1.X, p2.X);
                    double maxXVal = Math.Max(p1.X, p2.X);
                    for (int j = list.Count-1; j > i; j--)
                    {
                        Point2d p3 = list[j][0], p4 = list[j][1];
                        double Min2XVal = Math.Min(p3.X, p4.X);
                        double Max2XVal = Math.Max(p3.X, p4.X);                        
                        if (Max2XVal >= minXVal && Min2XVal <= maxXVal)
                        {
                            if (Math.Min(list[j][0].Y,list[j][1].Y) < Math.Min(list[i][0].Y, list[i][1].Y))
                                list.RemoveAt(j);
                            else if (Math.Min(list[j][0].Y, list[j][1].Y) > Math.Min(list[i][0].Y, list[i][1].Y))
                            {
                                list.RemoveAt(i);
                                // After i is removed the scan restarts from the first entry,
                                // because i becomes 0 after the loop increment and the later
                                // indexes have shifted.
                                i = -1;
                                break;

                            }                                
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes segments whose two X values are equal within Double.Epsilon, which makes them
        /// vertical in the offset-elevation plane; the loop walks backward so a removal does not
        /// shift unvisited entries. A list with a single segment is left as it is, even if that
        /// segment is vertical.
        /// </summary>
        void DeleteVerticalPoints(List<Point2d[]> list)
        {
            if (list.Count > 1)
            {                
                for (int i = list.Count - 1; i >= 0;  i--)                
                {
                    if (Math.Abs(list[i][0].X - list[i][1].X) < Double.Epsilon) {  
                        list.RemoveAt(i);
                    }
                 }
            }
        }
    }
}
