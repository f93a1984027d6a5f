/*
 * Produces a list of distances from Start to End in fixed steps, then trims a count of values from
 * each end and thins the list by two patterns. GetIntervals applies the steps in a fixed order:
 * start trim, end trim, SkipIntervals, then AddIntervals, so each later step counts positions in
 * the already reduced list.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using ConstructionSite.ExtendedData;
using System;
using System.Collections.Generic;
using System.Linq;
namespace ConstructionSite.Helpers
{
    public class IntervalHelper
    {

        double Start { get; set; }
        double End { get; set; }
        double Interval { get; set; }
        public int SkipInterval { get; set; }
        public int AddInterval { get; set; }
        public int SkipInStart { get; set; }
        public int SkipInEnd { get; set; }
        public IntervalHelper(double start, double end, double interval, int skipInterval, int addInterval, int skipInStart, int skipInEnd)
        {
            Start = start;
            End = end;
            Interval = interval;
            SkipInterval = skipInterval;
            AddInterval = addInterval;
            SkipInStart = skipInStart;
            SkipInEnd = skipInEnd;

        }


        public List<double> GetIntervals()
        {

            List<double> result = new List<double>();

            // End is included only when the running sum reaches it; e.g. 0 to 10 in steps of 2.5
            // gives 0, 2.5, 5, 7.5, 10.
            for (double i = Start; i <= End; i += Interval)
            {

                result.Add(i);

            }

            // A trim is applied only when the count fits the list; asking to trim more values than
            // the list holds leaves it unchanged.
            if (SkipInStart > 0 && SkipInStart <= result.Count())
            {
                result.RemoveRange(0, SkipInStart);
            }
            if (SkipInEnd > 0 && SkipInEnd <= result.Count())
            {
                result.RemoveRange(result.Count() - SkipInEnd, SkipInEnd);
            }
            if (SkipInterval > 0)
            {
                result = SkipIntervals(result, SkipInterval);
            }
            if (AddInterval > 0)
            {
                result = AddIntervals(result, AddInterval);
            }
            return result;
        }



        /// <summary>
        /// Keeps interval values, drops the next one, and repeats; with interval 2, [0,1,2,3,4,5]
        /// becomes [0,1,3,4].
        /// </summary>
        private List<double> SkipIntervals(List<double> result, int interval)
        {

            List<double> tempresult = new List<double>();

            int tempinterval = 0;
            foreach (double value in result)
            {
                if (interval > 0 && tempinterval == interval)
                {
                    tempinterval = 0;
                }
                else
                {
                    tempresult.Add(value);
                    tempinterval++;
                }
            }


            return tempresult;

        }


        /// <summary>
        /// Keeps the first value and then every (interval+1)th one; with interval 2,
        /// [0,1,2,3,4,5,6] becomes [0,3,6]. An empty list returns empty.
        /// </summary>
        private List<double> AddIntervals(List<double> result, int interval)
        {

            List<double> tempresult = new List<double>();

            int tempinterval = interval;
            for (int i = 0; i <= (result.Count() - 1); i++)
            {
                if (i == 0)
                {
                    tempresult.Add(result[0]);
                    continue;
                }
                if (tempinterval <= 0)
                {
                    tempresult.Add(result[i]);
                    tempinterval = interval;
                    continue;
                }
                tempinterval--;

            }


            return tempresult;

        }
    }
}
