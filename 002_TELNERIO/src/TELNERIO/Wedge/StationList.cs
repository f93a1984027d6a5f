/*
 * Keeps the cross-section stations of a corridor, each tagged with the baseline whose region
 * contains it. Static helpers search a baseline list for the baseline or region covering a
 * station, and for the smallest start or largest end station of all regions. StationDataParallel
 * pairs a baseline and region with a station value. AddStation(double) is the only path that
 * inserts entries, and it refuses any station too close to one already held.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using System;
using System.Collections.Generic;
using AUC = Autodesk.Civil.DatabaseServices;

namespace TELNERIO.Wedge
{
    public class StationDataParallel
    {
        public Baseline m_oBaseline { get; set; }

        public BaselineRegion m_oBaselineRegion { get; set; }

        public double m_dStation { get; set; }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public StationDataParallel(Baseline oBaseline, BaselineRegion oBaselineRegion, double station)
        {
            m_oBaseline = oBaseline;
            m_dStation = station;
            m_oBaselineRegion = oBaselineRegion;
        }
    }

    /// <summary>
    /// Stations kept in ascending order, where no two lie closer than the equal distance. The
    /// baseline list given to the constructor is kept as listBaseline (empty when none is given).
    /// </summary>
    public class StationList
    {
        public List<StationData> m_StationList { get; set; }
        public List<Baseline> listBaseline { get; set; }

        /// <summary>
        /// Minimum spacing between stations; a new station closer than this to any existing one is
        /// refused.
        /// </summary>
        private double m_EqualDistance;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public StationList(List<Baseline> oBaseline, double dEqualDistance)
        {
            m_StationList = new List<StationData>();
            m_EqualDistance = dEqualDistance;
            listBaseline = oBaseline ?? new List<Baseline>();
        }

        /// <summary>
        /// Adds a list of stations in ascending order
        /// </summary>
        public void AddStationList(Station[] lList)
        {
            // Stations are added one at a time, and any refused for spacing are dropped without
            // notice.
            foreach (var item in lList)
            {
                AddStation(item);
            }
        }

        /// <summary>
        /// Adds a new Station in ascending order
        /// </summary>
        public void AddStation(Station dNewStation)
        {
            // Uses the raw station value with no region and an empty type, and discards whether
            // the station was added.
            _ = AddStation(dNewStation.RawStation, null);
        }

        /// <summary>
        /// Fügt der Stationsliste eine neue Station aufsteigend hinzu
        /// </summary>
        public bool AddStation(double dNewStation, BaselineRegion baselineregion = null, string sType = "")
        {
            int iCount = m_StationList.Count;
            if (iCount > 0)
            {
                // The spacing check runs against every entry, not only the neighbours. Example:
                // with an equal distance of 0.5 and an existing 10.0, 10.4 is refused (false) and
                // 10.5 is accepted.
                for (int i = 0; i < iCount; i++)
                {
                    if (Math.Abs(m_StationList[i].m_dStation - dNewStation) < m_EqualDistance)
                    {
                        return false;
                    }
                }
            }

            // The baseline is the first one whose region contains the station, or null when none
            // does.
            Baseline baseline = GetBaseline(listBaseline, dNewStation);
            // The station goes to the front, to the end, or between the first pair of neighbours
            // that bracket it; e.g. 15 lands at index 1 in [10, 20, 30].
            if (iCount == 0)
            {
                m_StationList.Add(new StationData(baseline, dNewStation, baselineregion, sType));
            }
            else if (dNewStation < m_StationList[0].m_dStation)
            {
                m_StationList.Insert(0, new StationData(baseline, dNewStation, baselineregion, sType));
            }
            else if (dNewStation > m_StationList[m_StationList.Count - 1].m_dStation)
            {
                m_StationList.Add(new StationData(baseline, dNewStation, baselineregion, sType));
            }
            else
            {
                for (int i = 0; i < iCount - 1; i++)
                {
                    if (dNewStation > m_StationList[i].m_dStation
                        && dNewStation < m_StationList[i + 1].m_dStation)
                    {
                        m_StationList.Insert(i + 1, new StationData(baseline, dNewStation, baselineregion, sType));
                        break;
                    }
                }
            }

            return true;
        }

        public List<StationData> GetStationDataList()
        {
            // Returns the live list, so changes the caller makes also change this StationList.
            return m_StationList;
        }

        /// <summary>
        /// Region bounds are inclusive, and baselines and regions are searched in list order, so a
        /// station on a shared boundary goes to the first baseline listed.
        /// </summary>
        public static Baseline GetBaseline(List<Baseline> listBaseline, double dNewStation)
        {
            foreach (Baseline baseline in listBaseline)
            {
                foreach (BaselineRegion baseRegion in baseline.BaselineRegions)
                {
                    if (dNewStation >= baseRegion.StartStation && dNewStation <= baseRegion.EndStation)
                    {
                        return baseline;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as GetBaseline, but returns the matching region instead of its baseline.
        /// </summary>
        public static BaselineRegion GetBaselineRegion(List<Baseline> listBaseline, double dNewStation)
        {
            foreach (Baseline baseline in listBaseline)
            {
                foreach (BaselineRegion baseRegion in baseline.BaselineRegions)
                {
                    if (dNewStation >= baseRegion.StartStation && dNewStation <= baseRegion.EndStation)
                    {
                        return baseRegion;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Smallest region start over all baselines; returns 1e+32 when there are no regions.
        /// </summary>
        public static double GetStartStation(List<Baseline> listBaseline)
        {
            double sStart = 1e+32;
            foreach (Baseline baseline in listBaseline)
            {
                foreach (BaselineRegion baseRegion in baseline.BaselineRegions)
                {
                    if (baseRegion.StartStation < sStart)
                    {
                        sStart = baseRegion.StartStation;
                    }
                }
            }

            return sStart;
        }

        /// <summary>
        /// Computes the same minimum as GetStartStation.
        /// </summary>
        public static double GetRegionStartStation(List<Baseline> listBaseline)
        {
            double sStart = 1e+32;
            foreach (Baseline baseline in listBaseline)
            {
                foreach (BaselineRegion baseRegion in baseline.BaselineRegions)
                {
                    if (baseRegion.StartStation < sStart)
                    {
                        sStart = baseRegion.StartStation;
                    }
                }
            }

            return sStart;
        }

        /// <summary>
        /// Largest region end over all baselines; returns -1e+32 when there are no regions.
        /// </summary>
        public static double GetEndStation(List<Baseline> listBaseline)
        {
            double sEnd = -1e+32;
            foreach (Baseline baseline in listBaseline)
            {
                foreach (BaselineRegion baseRegion in baseline.BaselineRegions)
                {
                    if (baseRegion.EndStation > sEnd)
                    {
                        sEnd = baseRegion.EndStation;
                    }
                }
            }

            return sEnd;
        }

        /// <summary>
        /// Computes the same maximum as GetEndStation.
        /// </summary>
        public static double GetRegionEndStation(List<Baseline> listBaseline)
        {
            double sEnd = -1e+32;
            foreach (Baseline baseline in listBaseline)
            {
                foreach (BaselineRegion baseRegion in baseline.BaselineRegions)
                {
                    if (baseRegion.EndStation > sEnd)
                    {
                        sEnd = baseRegion.EndStation;
                    }
                }
            }

            return sEnd;
        }
    }
}
