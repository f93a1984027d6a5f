/*
 * Runs cross-section rule checks over every baseline of a Civil 3D corridor and reports each rule
 * as a Test holding Result rows. CheckAllRules looks up six rules by fixed key in a Category. For
 * each rule that is switched on, and only when a corridor is set, it calls the matching check and
 * appends the returned Test to the caller's collection. Each check opens the corridor in its own
 * read-only transaction and parses the rule's limit with the invariant culture. It adds one header
 * row per baseline, then a row for each side (left or right) that breaks the limit at a critical
 * station, a baseline station or a pair of neighbouring stations. Deviation rows carry IDs
 * starting with "ID", and a Test with no such row is switched to the green no-deviation heading.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RuleCheck.Model.Checker
{
    #region Cross section checks

    public partial class CrossSectionChecker
    {
        /// <summary>
        /// Initialize the cross-section checker with the given alignment, corridor and profile.
        /// </summary>
        public CrossSectionChecker(ObjectId<Alignment> alignment, ObjectId<Corridor> corridor, ObjectId<Profile> profile)
        {
            // A null corridor id is accepted here; CheckAllRules and every check test
            // SelectedCorridor.IsNull, and then skip the rule or return null.
            SelectedCorridor = corridor;
            MainAlignment = alignment;
            Profile = profile;
        }

        /// <summary>
        /// Check all cross-section rules in the given category that are to be performed and add the test results to the given collection.
        /// </summary>
        public void CheckAllRules(Category category, ICollection<Test> Results)
        {
            // Rules are fetched by fixed key strings that must match the rule names in the
            // Category character for character. The order of these blocks is the order in which
            // the Tests are appended to Results.
            Rule rule = category.GetRule("MinimumSuperElevation");
            // A rule whose IsPerformTest is false contributes nothing to Results, not even an
            // empty Test.
            if (rule.IsPerformTest())
            {
                // This corridor test repeats the one inside each check. Because of it, a null
                // corridor adds nothing here instead of the null that the check would return.
                if (!SelectedCorridor.IsNull)
                {
                    Results.Add(CheckMinimumSuperElevation(rule));
                }
            }

            rule = category.GetRule("MaximumSuperElevation");
            if (rule.IsPerformTest())
            {
                if (!SelectedCorridor.IsNull)
                {
                    Results.Add(CheckMaximumSuperElevation(rule));
                }
            }

            rule = category.GetRule("MaximumInclination");
            if (rule.IsPerformTest())
            {
                if (!SelectedCorridor.IsNull)
                {
                    Results.Add(CheckMaximumInclination(rule));
                }
            }

            rule = category.GetRule("MinimumRampSlope");
            if (rule.IsPerformTest())
            {
                if (!SelectedCorridor.IsNull)
                {
                    Results.Add(CheckMinimumRampSlope(rule));
                }
            }

            rule = category.GetRule("MaximumRampSlope");
            if (rule.IsPerformTest())
            {
                if (!SelectedCorridor.IsNull)
                {
                    Results.Add(CheckMaximumRampSlope(rule));
                }
            }

            // The last block follows the same fetch, enable and corridor pattern for the drain
            // rule, whose key is written exactly as the Category must name it.
            rule = category.GetRule("MinimumDrainTedency");
            if (rule.IsPerformTest())
            {
                if (!SelectedCorridor.IsNull)
                {
                    Results.Add(CheckMinimumDrainTedency(rule));
                }
            }

            Results = Results.Where(t => t != null).ToList();
        }

        /// <summary>
        ///     Check the minimum super elevation of the corridor and return a Test with the results if any.
        /// </summary>
        public Test CheckMinimumSuperElevation(Rule rule)
        {
            // The Test is created before the corridor test, but with a null corridor it is dropped
            // and null is returned.
            var test = new Test();

            if (SelectedCorridor.IsNull)
            {
                return null;
            }

            // One transaction spans the whole check. Every database object below is opened ForRead
            // through it.
            using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                // This outer try catches failures that the per-side tries do not, such as an
                // unparsable rule value, or a corridor id that is not a corridor (the as cast then
                // gives null and Baselines throws). After such a failure Heading2 stays at
                // DetectedDeviation in black, test.Results is never assigned, and the Test is
                // still returned.
                try
                {
                    test.ElementCategory = ElementCategory.SubAssembly;
                    test.TestName = rule.Name;
                    test.TestDescription = "- " + rule.Description;
                    // Heading1 prints the rule as entered. For example, Value 2.5 and Unit % give
                    // Elementart followed by "q > q-min; q-min = 2.5%", so Value and Unit appear
                    // exactly as stored in the rule.
                    test.Heading1 = Properties.Resources.TestParameter + rule.Elementart + " q > q-min; q-min = " + rule.Value + rule.Unit;
                    // Heading2 starts as the deviation heading and is replaced only after the loop
                    // finds no deviation row.
                    test.Heading2 = Properties.Resources.DetectedDeviation;
                    test.Heading2Colour = "Black";

                    // Get the corridor
                    Autodesk.Civil.DatabaseServices.Corridor corr = tr.GetObject(SelectedCorridor, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Corridor;

                    // The limit is parsed with the invariant culture, so Value must use a period
                    // as the decimal separator. A non-numeric Value throws here, and the check
                    // ends through the outer catch before any baseline is read. The limit is
                    // compared with slopes in percent.
                    double minSuperElevation = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);

                    var results = new List<Result>();

                    // count numbers the baseline header rows from 1, giving IDs such as "1) name"
                    // and "2) name". These never start with "ID", which keeps header rows apart
                    // from deviation rows in the final count.
                    int count = 1;

                    // Loop through all baselines
                    foreach (Baseline bl in corr.Baselines)
                    {
                        // count1 is the position of the critical station within the current
                        // alignment. It restarts at 0 for every baseline, so deviation IDs repeat
                        // across baselines.
                        int count1 = 0;

                        // Each baseline is checked against its own alignment. If the id is not an
                        // alignment, the cast gives null and the next member access throws into
                        // the outer catch, which also stops all later baselines.
                        var alignment = tr.GetObject(bl.AlignmentId, OpenMode.ForRead) as Alignment;

                        // A header row is added for every baseline, even one without deviations.
                        // It spans the alignment from its start to its end station so the viewer
                        // can zoom to the whole alignment.
                        var resultAlignment = new Result();
                        resultAlignment.WidthID = "900";
                        resultAlignment.ID = count.ToString() + ") " + bl.Name;
                        resultAlignment.SetMinAndMaxPointForCorridor(alignment, alignment.StartingStation, alignment.EndingStation);
                        resultAlignment.highlightData = new HighlightData(alignment, alignment.StartingStation, alignment.EndingStation, HighlightCategory.Alignment);
                        results.Add(resultAlignment);
                        count++;

                        // Loop through all super elevation critical stations of alignment
                        foreach (SuperelevationCriticalStation station in alignment.SuperelevationCriticalStations) 
                        {
                            // The NaN start values are overwritten before any use. They remain
                            // only when GetSlope throws, and then that side is skipped.
                            double slopeLeft = double.NaN;
                            double slopeRight = double.NaN;

                            // Get the super elevation of the left side of the station
                            try
                            {
                                // The code treats GetSlope's value as a ratio. Math.Abs drops the
                                // direction of fall and the factor 100 turns it into percent, so
                                // -0.02 becomes 2.
                                slopeLeft = Math.Abs(station.GetSlope(SuperelevationCrossSegmentType.MainLeft)) * 100;
                                
                                // With q-min 2.5, a slope of 2.0 gives a row, while a slope of
                                // exactly 2.5 does not, because the test is strict. A q-min of 0
                                // never fires, since an absolute value cannot be below 0. A NaN
                                // slope fails the comparison and adds no row.
                                if (slopeLeft < minSuperElevation)
                                {
                                    // If the super elevation of the left side is less than the minimum super elevation specified by the rule, then create a result with the station, slope and error.
                                    var result = new Result();
                                    
                                    // The deviation is the shortfall as a percent of the limit,
                                    // rounded to two decimals: (2.5 - 2.0) / 2.5 * 100 = 20.
                                    double qDifference = Math.Round(100 * ((minSuperElevation - slopeLeft) / minSuperElevation), 2);
                                    // The left and right rows of one station get the same ID, so a
                                    // station that fails on both sides yields two rows with equal
                                    // IDs.
                                    result.ID = "ID " + count1.ToString();
                                    // The double is cast to the extension Station type only to
                                    // produce the station text. StationValue keeps the raw number
                                    // for sorting or zooming.
                                    var station1 = (AutoCAD.Extensions.Civil.DatabaseServices.Station) station.Station;
                                    result.Station = station1.ToString();
                                    result.StationValue = station.Station;
                                    // Value2 records the side as the enum name, MainLeft here and
                                    // MainRight below.
                                    result.Value2 = SuperelevationCrossSegmentType.MainLeft.ToString();
                                    result.Value = "q=" + Math.Round(slopeLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) +'%';
                                    result.Difference = Properties.Resources.Deviation + qDifference.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                    // The bounding points are taken around this single station of
                                    // the alignment, and the highlight uses these points rather
                                    // than an alignment range.
                                    result.SetMinAndMaxPointForCorridor(alignment, station.Station);
                                    result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);
                                    result.GraphicalZoomValue = result.Value;
                                    // GraphicalZoomValue1 shows the required condition, for
                                    // example "q > 2.5%", next to the measured value held in
                                    // GraphicalZoomValue.
                                    result.GraphicalZoomValue1 = "q > " + rule.Value + rule.Unit;
                                    results.Add(result);
                                }
                            }
                            catch
                            {

                            }

                            // Repeat the process for the right side of the station
                            try
                            {
                                // The right side has its own try, so a failed read of the left
                                // side does not stop it. A station lacking one segment still
                                // reports the other.
                                slopeRight = Math.Abs(station.GetSlope(SuperelevationCrossSegmentType.MainRight)) * 100;
                                
                                // Same strict test as on the left. A right-side slope equal to
                                // q-min passes.
                                if (slopeRight < minSuperElevation)
                                {
                                    var result = new Result();
                                    
                                    // Same shortfall formula. For example, q-min 2.5 and a right
                                    // slope of 1.5 give (2.5 - 1.5) / 2.5 * 100 = 40.
                                    double qDifference = Math.Round(100 * ((minSuperElevation - slopeRight) / minSuperElevation), 2);
                                    result.ID = "ID " + count1.ToString();
                                    var station1 = (AutoCAD.Extensions.Civil.DatabaseServices.Station)station.Station;
                                    result.Station = station1.ToString();
                                    result.StationValue = station.Station;
                                    result.Value2 = SuperelevationCrossSegmentType.MainRight.ToString();
                                    result.Value = "q=" + Math.Round(slopeRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + '%';
                                    result.Difference = Properties.Resources.Deviation + qDifference.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                    result.SetMinAndMaxPointForCorridor(alignment, station.Station);
                                    result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);
                                    result.GraphicalZoomValue = result.Value;
                                    result.GraphicalZoomValue1 = "q > " + rule.Value + rule.Unit;
                                    results.Add(result);
                                }
                            }
                            catch
                            {

                            }

                            // count1 advances once per critical station whether or not a row was
                            // added or a side failed. IDs therefore reflect the station's
                            // position, not the number of deviations.
                            count1++;
                        }
                    }
                    // Check if there are any results
                    if (results.Where(r => r.ID.StartsWith("ID")).ToList().Count() == 0)
                    {
                        // Only rows whose ID starts with "ID" count as deviations, so a list
                        // holding only header rows still turns the heading green. A corridor with
                        // no baselines leaves the list empty, with the same result.
                        test.Heading2 = Properties.Resources.NoDeviation;
                        test.Heading2Colour = "Green";
                    }
                    // Results are assigned only when the loop has finished. The list holds the
                    // header rows followed, per baseline, by its deviation rows.
                    test.Results = results;
                }
                catch
                {

                }

                // Commit ends the transaction after success or after a caught failure. Objects
                // were only opened ForRead, so nothing is changed in the drawing.
                tr.Commit();
            }
            return test;
        }

        /// <summary>
        ///     Check the maximum super elevation of the corridor and return a Test with the results if any.
        /// </summary>
        public Test CheckMaximumSuperElevation(Rule rule)
        {
            // This check mirrors CheckMinimumSuperElevation with the comparison reversed. A side
            // is reported when its absolute slope in percent exceeds q-max.
            var test = new Test();

            if (SelectedCorridor.IsNull)
            {
                return null;
            }

            using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                // As in the minimum check, a failure caught by this try leaves Heading2 at
                // DetectedDeviation and test.Results unassigned.
                try
                {
                    test.ElementCategory = ElementCategory.SubAssembly;
                    test.TestName = rule.Name;
                    test.TestDescription = "- " + rule.Description;
                    test.Heading1 = Properties.Resources.TestParameter + rule.Elementart + " q < q-max; q-max = " + rule.Value + rule.Unit;
                    test.Heading2 = Properties.Resources.DetectedDeviation;
                    test.Heading2Colour = "Black";

                    // Get the corridor
                    Autodesk.Civil.DatabaseServices.Corridor corr = tr.GetObject(SelectedCorridor, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Corridor;

                    // Parsed once before the baseline loop with the invariant culture, so an
                    // unparsable Value ends the check before any row is added.
                    double maxSuperElevation = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);

                    var results = new List<Result>();

                    int count = 1;

                    // Loop through all baselines
                    foreach (Baseline bl in corr.Baselines)
                    {
                        // The station index restarts per baseline, exactly as in the minimum
                        // check.
                        int count1 = 0;

                        // A baseline whose id does not open as an alignment throws at the next
                        // member access and ends the loop through the outer catch.
                        var alignment = tr.GetObject(bl.AlignmentId, OpenMode.ForRead) as Alignment;

                        var resultAlignment = new Result();
                        resultAlignment.WidthID = "600"; 
                        resultAlignment.ID = count.ToString() + ") " + bl.Name;
                        resultAlignment.SetMinAndMaxPointForCorridor(alignment, alignment.StartingStation, alignment.EndingStation);
                        resultAlignment.highlightData = new HighlightData(alignment, alignment.StartingStation, alignment.EndingStation, HighlightCategory.Alignment);
                        results.Add(resultAlignment);
                        count++;

                        // Loop through all super elevation critical stations of alignment
                        foreach (SuperelevationCriticalStation station in alignment.SuperelevationCriticalStations)
                        {
                            double slopeLeft = double.NaN;
                            double slopeRight = double.NaN;

                            // Get the super elevation of the left side of the station
                            try
                            {
                                // A value of -0.07 becomes 7 percent. The sign is dropped, so a
                                // steep fall in either direction counts.
                                slopeLeft = Math.Abs(station.GetSlope(SuperelevationCrossSegmentType.MainLeft)) * 100;

                                // The test is strict, so a slope equal to q-max passes. A NaN
                                // slope adds no row.
                                if (slopeLeft > maxSuperElevation)
                                {
                                    // If the super elevation of the left side is greater than the maximum super elevation specified by the rule, then create a result with the station, slope and error.
                                    var result = new Result();

                                    // The excess is a percent of the limit: q-max 6 and slope 7
                                    // give (7 - 6) / 6 * 100 = 16.67. With q-max 0, any nonzero
                                    // slope is reported and this division by zero yields an
                                    // infinite double rather than an exception.
                                    double qDifference = Math.Round(100 * ((slopeLeft - maxSuperElevation) / maxSuperElevation), 2);
                                    result.ID = "ID " + count1.ToString();
                                    var station1 = (AutoCAD.Extensions.Civil.DatabaseServices.Station)station.Station;
                                    result.Station = station1.ToString();
                                    result.StationValue = station.Station;
                                    result.Value2 = SuperelevationCrossSegmentType.MainLeft.ToString();
                                    result.Value = "q=" + Math.Round(slopeLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + '%';
                                    result.Difference = Properties.Resources.Deviation + qDifference.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                    result.SetMinAndMaxPointForCorridor(alignment, station.Station);
                                    result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);
                                    result.GraphicalZoomValue = result.Value;
                                    // The required condition is written as "q <" followed by the
                                    // limit as entered, for example "q < 6%".
                                    result.GraphicalZoomValue1 = "q < " + rule.Value + rule.Unit;
                                    results.Add(result);
                                }
                            }
                            catch
                            {

                            }

                            // Repeat the process for the right side of the station
                            try
                            {
                                // The right side is read in its own try, so a missing MainRight
                                // segment skips only this side.
                                slopeRight = Math.Abs(station.GetSlope(SuperelevationCrossSegmentType.MainRight)) * 100;

                                if (slopeRight > maxSuperElevation)
                                {
                                    var result = new Result();

                                    // Same excess formula for the right side. For example, q-max 6
                                    // and slope 9 give (9 - 6) / 6 * 100 = 50.
                                    double qDifference = Math.Round(100 * ((slopeRight - maxSuperElevation) / maxSuperElevation), 2);
                                    result.ID = "ID " + count1.ToString();
                                    var station1 = (AutoCAD.Extensions.Civil.DatabaseServices.Station) station.Station;
                                    result.Station = station1.ToString();
                                    result.StationValue = station.Station;
                                    result.Value2 = SuperelevationCrossSegmentType.MainRight.ToString();
                                    result.Value = "q=" + Math.Round(slopeRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + '%';
                                    result.Difference = Properties.Resources.Deviation + qDifference.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                    result.SetMinAndMaxPointForCorridor(alignment, station.Station);
                                    result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);
                                    result.GraphicalZoomValue = result.Value;
                                    result.GraphicalZoomValue1 = "q < " + rule.Value + rule.Unit;
                                    results.Add(result);
                                }
                            }
                            catch
                            {

                            }

                            // The index advances for every critical station, reported or not.
                            count1++;
                        }
                    }
                    // Check if there are any results
                    if (results.Where(r => r.ID.StartsWith("ID")).ToList().Count() == 0)
                    {
                        // Same header-versus-deviation rule as in the minimum check: header rows
                        // alone still mean no deviation.
                        test.Heading2 = Properties.Resources.NoDeviation;
                        test.Heading2Colour = "Green";
                    }
                    test.Results = results;
                }
                catch
                {

                }

                tr.Commit();
            }

            return test;
        }

        /// <summary>
        ///     Check the maximum inclination resulting from the profile grade and the cross slope of the corridor.
        ///     Every station whose inclination is greater than the maximum inclination specified in the rule is added
        ///     as a result to the returned test.
        /// </summary>
        public Test CheckMaximumInclination(Rule rule)
        {
            // results and checkFailed live outside the transaction, so rows collected before a
            // failure can still be returned and the heading decided afterwards.
            var test = new Test();
            var results = new List<Result>();
            bool checkFailed = false;

            if (SelectedCorridor.IsNull)
            {
                return null;
            }

            using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                    test.ElementCategory = ElementCategory.SubAssembly;
                    test.TestName = rule.Name;
                    test.TestDescription = "- " + rule.Description;
                    // The heading shows the resultant slope limit as entered, for example "p <
                    // p-max; p-max = 4.5%".
                    test.Heading1 = Properties.Resources.TestParameter + rule.Elementart + " p < p-max; p-max = " + rule.Value + rule.Unit;
                    test.Heading2 = Properties.Resources.DetectedDeviation;
                    test.Heading2Colour = "Black";

                    // The parse happens before the baseline loop. A bad Value therefore sets
                    // checkFailed with no rows at all, and the heading stays at DetectedDeviation.
                    double maxInclination = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);

                    Autodesk.Civil.DatabaseServices.Corridor corr =
                        tr.GetObject(SelectedCorridor, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Corridor;
                    // count numbers the baseline header rows from 1.
                    int count = 1;

                    // Loop through all baselines

                    foreach (Baseline bl in corr.Baselines)
                    {
                        // count1 is the position of the station in the baseline's station list. It
                        // restarts per baseline.
                        int count1 = 0;

                        var alignment = tr.GetObject(bl.AlignmentId, OpenMode.ForRead) as Alignment;
                        // The profile comes from the baseline, so each baseline's grade is read
                        // along its own profile.
                        var profile = tr.GetObject(bl.ProfileId, OpenMode.ForRead) as Profile;

                        var resultAlignment = new Result();
                        resultAlignment.WidthID = "600";
                        resultAlignment.ID = count.ToString() + ") " + bl.Name;
                        resultAlignment.SetMinAndMaxPointForCorridor(alignment, alignment.StartingStation, alignment.EndingStation);
                        resultAlignment.highlightData = new HighlightData(alignment, alignment.StartingStation, alignment.EndingStation, HighlightCategory.Alignment);
                        // A header row is added for every baseline before its stations are
                        // checked.
                        results.Add(resultAlignment);
                        count++;

                        // Loop through all stations of the baseline

                        foreach (double bEl in bl.SortedStations())
                        {
                            // Per-station try: if the slope lookup or GradeAt fails at one
                            // station, only that station is skipped. count1 still advances,
                            // because it is incremented after the try.
                            try
                            {

                                // GetSlopeAtStation supplies the left and right cross slopes at
                                // this station. The formula below combines them directly with s,
                                // so they are used in the same percent units.
                                var slope = CivilExplorer.GetSlopeAtStation(bl, bEl);
                                // The grade is turned into percent and rounded to two decimals
                                // before p is computed, so p uses the rounded grade. A grade of
                                // 0.04 gives s = 4.
                                double s = Math.Round(profile.GradeAt(bEl) * 100, 2);

                                // Resultant slope p = sqrt(s² + q²), in which the signs of both
                                // slopes vanish. With s = 4 and q = 3 this gives p = 5.
                                double pLeft = Math.Sqrt(Math.Pow(s, 2) + Math.Pow(slope.SlopeLeft, 2));
                                double pRight = Math.Sqrt(Math.Pow(s, 2) + Math.Pow(slope.SlopeRight, 2));

                                // The cast is used only to format the station text.
                                var sta = (AutoCAD.Extensions.Civil.DatabaseServices.Station)bEl;

                                // With p-max 4.5, p = 5 is reported. A p of exactly 4.5 is not,
                                // and a NaN p fails the comparison.
                                if (pLeft > maxInclination)
                                {
                                    // If the inclination is greater than the maximum inclination specified in the rule, add a result.
                                    var result = new Result();
                                    // The excess as a percent of the limit: (5 - 4.5) / 4.5 * 100
                                    // = 11.11.
                                    double diff = Math.Round(100 * ((pLeft - maxInclination) / maxInclination), 2);
                                    result.ID = "ID " + count1.ToString();
                                    result.Station = sta.ToString();
                                    result.StationValue = bEl;
                                    result.Value2 = SuperelevationCrossSegmentType.MainLeft.ToString();
                                    // Value, Value3 and Value4 carry p, s and q for display. No
                                    // percent sign is appended here, unlike the superelevation
                                    // rows.
                                    result.Value = "p= " + Math.Round(pLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    result.Value3 = "s= " + Math.Round(s, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    result.Value4 = "q= " + Math.Round(slope.SlopeLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    result.Difference = Properties.Resources.Deviation + diff.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                    // The bounds and highlight are built around this single
                                    // station.
                                    result.SetMinAndMaxPointForCorridor(alignment, bEl);
                                    result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);
                                    result.GraphicalZoomValue = result.Value;
                                    result.GraphicalZoomValue1 = "p < " + rule.Value + rule.Unit;
                                    results.Add(result);
                                }
                                    
                                // If the inclination is greater than the maximum inclination specified in the rule, add a result.
                                if (pRight > maxInclination)
                                {
                                   
                                    // Left and right are tested separately, so one station can
                                    // give two rows with the same ID.
                                    var result = new Result();
                                    // Same excess formula for the right side. For example, p-max
                                    // 4.5 and p 6 give (6 - 4.5) / 4.5 * 100 = 33.33.
                                    double diff = Math.Round(100 * ((pRight - maxInclination) / maxInclination), 2);
                                    result.ID = "ID " + count1.ToString();
                                    result.Station = sta.ToString();
                                    result.StationValue = bEl;
                                    result.Value2 = SuperelevationCrossSegmentType.MainRight.ToString();
                                    result.Value = "p= " + Math.Round(pRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    result.Value3 = "s= " + Math.Round(s, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    result.Value4 = "q= " + Math.Round(slope.SlopeRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    result.Difference = Properties.Resources.Deviation + diff.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                    result.SetMinAndMaxPointForCorridor(alignment, bEl);
                                    result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);
                                    result.GraphicalZoomValue = result.Value;
                                    result.GraphicalZoomValue1 = "p < " + rule.Value + rule.Unit;
                                    results.Add(result);
                                }
                            }
                            catch
                            {

                            }

                            // The index advances once per station after both sides, whether or not
                            // the station failed.
                            count1++;
                        }
                    }
                }
                catch
                {
                    // Failures outside the per-station try land here, such as a non-corridor id or
                    // a baseline whose alignment or profile does not open. Later baselines are not
                    // checked.
                    checkFailed = true;
                }

                // Commit ends the read-only transaction after success or after a caught failure.
                tr.Commit();
            }

            // Return the test with the results.
            test.Results = results;
            // This is decided outside the transaction, from whatever rows were collected. A
            // caught failure of the whole check never reports no deviation.
            if (!checkFailed && results.Where(r => r.ID.StartsWith("ID")).ToList().Count() == 0)
            {
                test.Heading2 = Properties.Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            return test;
        }

        /// <summary>
        ///     Check the ramp slope of the corridor between the profile and the roadway surface.
        ///     If any of the stations do not meet the minimum ramp slope requirement, the test will return a list of results
        ///     showing the stations that do not meet the requirement.
        /// </summary>
        public Test CheckMinimumRampSlope(Rule rule)
        {
            var test = new Test();
            // Rows are gathered outside the transaction so the heading can be decided after it
            // ends.
            var results = new List<Result>();
            // Set only by the outer catch. It blocks the green no-deviation heading when the check
            // did not finish.
            bool checkFailed = false;

            if (SelectedCorridor.IsNull)
            {
                return null;
            }
            using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                    test.ElementCategory = ElementCategory.SubAssembly;
                    test.TestName = rule.Name;
                    test.TestDescription = "- " + rule.Description;
                    // The heading shows Δs-min as entered, which may be an absolute number or a
                    // factor such as 0.1*a.
                    test.Heading1 = Properties.Resources.TestParameter + rule.Elementart + " Δs > Δs-min; Δs-min = " + rule.Value + rule.Unit;
                    test.Heading2 = Properties.Resources.DetectedDeviation;
                    test.Heading2Colour = "Black";

                    Autodesk.Civil.DatabaseServices.Corridor corr =
                        tr.GetObject(SelectedCorridor, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Corridor;
                    // The limit starts as NaN and is set per baseline from the rule before any
                    // comparison uses it.
                    double minRampSlope = double.NaN;

                    int count = 1;

                    // Loop through each baseline in the corridor
                    foreach (Baseline bl in corr.Baselines)
                    {
                        var profile = tr.GetObject(bl.ProfileId, OpenMode.ForRead) as Profile;
                        var alignment = tr.GetObject(bl.AlignmentId, OpenMode.ForRead) as Alignment;

                        var resultAlignment = new Result();
                        resultAlignment.WidthID = "600";
                        resultAlignment.ID = count.ToString() + ") " + bl.Name;
                        resultAlignment.SetMinAndMaxPointForCorridor(alignment, alignment.StartingStation, alignment.EndingStation);
                        resultAlignment.highlightData = new HighlightData(alignment, alignment.StartingStation, alignment.EndingStation, HighlightCategory.Alignment);
                        // The header row for the baseline is added before the rule value is
                        // parsed. A parse failure therefore leaves that header in the returned
                        // rows.
                        results.Add(resultAlignment);
                        count++;

                        // Get the minimum ramp slope from the rule
                        if (rule.Value.Contains("a"))
                        {
                            // A value containing "a" is a factor of the offset a. The text "*a" is
                            // removed and the rest parsed, so "0.1*a" gives 0.1. A value
                            // containing "a" without the exact "*a" text stays unparsable and
                            // throws into the outer catch. The parse runs per baseline, so with no
                            // baselines a bad value goes unnoticed.
                            minRampSlope = Convert.ToDouble(rule.Value.Replace("*a", ""), System.Globalization.CultureInfo.InvariantCulture);

                            // The stations are copied into a list so pairs can be addressed by
                            // index. Fewer than two stations give no pairs and no rows for this
                            // baseline.
                            List<double> stations = bl.SortedStations().ToList();

                            // Loop through each pair of stations in the list
                            for (int i = 0; i < stations.Count - 1; i++)
                            {
                                // Per-pair try: a failed slope lookup at either end skips only
                                // this pair.
                                try
                                {
                                    // The pair is labelled with its first station.
                                    var staE = (AutoCAD.Extensions.Civil.DatabaseServices.Station) stations[i];

                                    double x1 = stations[i];
                                    // If two neighbouring stations are equal, the distance is 0. A
                                    // slope change then gives an infinite Δs and no change gives
                                    // NaN. Neither is below the limit, so no row is added and no
                                    // exception is raised.
                                    double x2 = stations[i + 1];

                                    // Get the slope at each station

                                    var slope1 = CivilExplorer.GetSlopeAtStation(bl, x1);
                                    // Both ends of the pair are sampled. The offset a used below
                                    // always comes from the first station of the pair.
                                    var slope2 = CivilExplorer.GetSlopeAtStation(bl, x2);


                                    // Calculate the horizontal distance between the two stations
                                    double horizontalDistance = x2 - x1;

                                    // Calculate the slope change between the two stations
                                    double slopeLeft = Math.Abs((slope2.SlopeLeft - slope1.SlopeLeft) * slope1.DistanceToLeft / horizontalDistance);

                                    // Ramp slope Δs = (q2 - q1) * a / L. For example, q1 2.5, q2
                                    // 4.5, a 3.5 and L 20 give 2 * 3.5 / 20 = 0.35. The size of
                                    // the slope change is used, so a falling slope gives a
                                    // positive Δs.
                                    double slopeRight =
                                        Math.Abs((slope2.SlopeRight - slope1.SlopeRight) * slope1.DistanceToRight / horizontalDistance);

                                    // In the factor form the limit grows with the offset: factor
                                    // 0.1 and a = 3.5 give 0.35. The 0.35 Δs from the example
                                    // above is not strictly below it, so that pair passes. An
                                    // offset of 0 makes both Δs and the limit 0, and no row is
                                    // added.
                                    double minRampSlopeLeft = (minRampSlope * slope1.DistanceToLeft);
                                    double minRampSlopeRight = (minRampSlope * slope1.DistanceToRight);
                                    // Check if the ramp slope falls below the minimum allowed slope

                                    if (slopeLeft < minRampSlopeLeft)
                                    {
                                        // add to result
                                        var result = new Result();
                                        // The shortfall as a percent of the limit: a Δs of 0.2
                                        // against 0.35 gives (0.35 - 0.2) / 0.35 * 100 = 42.86.
                                        double qDifference = Math.Round(100 * ((minRampSlopeLeft - slopeLeft) / minRampSlopeLeft), 2);
                                        // The ID is the index of the pair's first station and is
                                        // shared by the left and right rows of the same pair.
                                        result.ID = "ID " + (i).ToString();
                                        result.Station = staE.ToString();
                                        result.StationValue = stations[i];
                                        result.Value2 = SuperelevationCrossSegmentType.MainLeft.ToString();
                                        // Value shows Δs, Value3 the station gap Lv, Value4 and
                                        // Value5 the end and start slopes qe and qa, and Value6
                                        // the offset a.
                                        result.Value = "Δs= " + Math.Round(slopeLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value3 = "Lv= " + Math.Round(horizontalDistance, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value4 = "qe= " + Math.Round(slope2.SlopeLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value5 = "qa= " + Math.Round(slope1.SlopeLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value6 = "a= " + Math.Round(slope1.DistanceToLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Difference = Properties.Resources.Deviation + qDifference.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                        // The bounds and highlight cover the whole stretch from x1
                                        // to x2 along the alignment, not a single station point.
                                        result.SetMinAndMaxPointForCorridor(alignment,x1, x2);
                                        result.highlightData = new HighlightData(alignment, x1, x2, HighlightCategory.Alignment);
                                        result.GraphicalZoomValue = result.Value;
                                        // The required condition repeats rule.Value as entered, so
                                        // a factor rule shows "Δs >" followed by "0.1*a" and the
                                        // unit.
                                        result.GraphicalZoomValue1 = "Δs > " + rule.Value + rule.Unit;
                                        results.Add(result);
                                    }

                                    // The right side is tested against its own offset-scaled
                                    // limit, so the sides can differ even for equal slope changes.
                                    if (slopeRight < minRampSlopeRight)
                                    {
                                        // add to result
                                        var result = new Result();
                                        // Same shortfall formula on the right. For example, a
                                        // limit of 0.4 and a Δs of 0.1 give 75.
                                        double qDifference = Math.Round(100 * ((minRampSlopeRight - slopeRight) / minRampSlopeRight), 2);
                                        result.ID = "ID " + (i).ToString();
                                        result.Station = staE.ToString();
                                        result.StationValue = stations[i];
                                        result.Value2 = SuperelevationCrossSegmentType.MainRight.ToString();
                                        result.Value = "Δs= " + Math.Round(slopeRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value3 = "Lv= " + Math.Round(horizontalDistance, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value4 = "qe= " + Math.Round(slope2.SlopeRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value5 = "qa= " + Math.Round(slope1.SlopeRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value6 = "a= " + Math.Round(slope1.DistanceToRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Difference = Properties.Resources.Deviation + qDifference.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                        result.SetMinAndMaxPointForCorridor(alignment,x1, x2);
                                        result.highlightData = new HighlightData(alignment,x1, x2, HighlightCategory.Alignment);
                                        result.GraphicalZoomValue = result.Value;
                                        result.GraphicalZoomValue1 = "Δs > " + rule.Value + rule.Unit;
                                        results.Add(result);
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                        else
                        {
                            // Without "a", the value is an absolute limit used unchanged for both
                            // sides whatever the offset. For example, 0.3 applies at a = 2 and at
                            // a = 5 alike.
                            minRampSlope = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);

                            // Same pair walk as the factor branch. Fewer than two stations give no
                            // rows.
                            List<double> stations = bl.SortedStations().ToList();

                            // Loop through each pair of stations in the list
                            for (int i = 0; i < stations.Count - 1; i++)
                            {
                                try
                                {
                                    var staE = (AutoCAD.Extensions.Civil.DatabaseServices.Station) stations[i];

                                    double x1 = stations[i];
                                    // With equal neighbouring stations, Δs becomes infinite or
                                    // NaN, and neither is below the limit, so the pair adds no
                                    // row.
                                    double x2 = stations[i + 1];

                                    // Get the slope at each station   
                                    var slope1 = CivilExplorer.GetSlopeAtStation(bl, x1);
                                    // Again, the offset used for Δs is taken from the first
                                    // station of the pair.
                                    var slope2 = CivilExplorer.GetSlopeAtStation(bl, x2);

                                    // Calculate the horizontal distance between the two stations
                                    double horizontalDistance = x2 - x1;
                                    // Calculate the slope left change between the two stations
                                    double slopeLeft = Math.Abs((slope2.SlopeLeft - slope1.SlopeLeft) * slope1.DistanceToLeft / horizontalDistance);

                                    // Calculate the slope right change between the two stations
                                    double slopeRight =
                                        Math.Abs((slope2.SlopeRight - slope1.SlopeRight) * slope1.DistanceToRight / horizontalDistance);

                                    // Both sides share the one limit here; only the measured Δs
                                    // differs by side.
                                    double minRampSlopeLeft = minRampSlope;
                                    double minRampSlopeRight = minRampSlope;

                                    // Check if the ramp slope falls below the minimum rule
                                    if (slopeLeft < minRampSlopeLeft)
                                    {
                                        // add to result
                                        var result = new Result();
                                        // A limit of 0.3 and a Δs of 0.12 give (0.3 - 0.12) / 0.3
                                        // * 100 = 60. A limit of 0 never reports, because an
                                        // absolute value is never below 0.
                                        double qDifference = Math.Round(100 * ((minRampSlopeLeft - slopeLeft) / minRampSlopeLeft), 2);
                                        // The ID is the index of the pair's first station.
                                        result.ID = "ID " + i.ToString();
                                        result.Station = staE.ToString();
                                        result.StationValue = stations[i];
                                        result.Value2 = SuperelevationCrossSegmentType.MainLeft.ToString();
                                        result.Value = "Δs= " + Math.Round(slopeLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value3 = "Lv= " + Math.Round(horizontalDistance, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value4 = "qe= " + Math.Round(slope2.SlopeLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value5 = "qa= " + Math.Round(slope1.SlopeLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value6 = "a= " + Math.Round(slope1.DistanceToLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Difference = Properties.Resources.Deviation + qDifference.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                        result.SetMinAndMaxPointForCorridor(alignment, x1, x2);
                                        result.highlightData = new HighlightData(alignment, x1, x2, HighlightCategory.Alignment);
                                        result.GraphicalZoomValue = result.Value;
                                        result.GraphicalZoomValue1 = "Δs > " + rule.Value + rule.Unit;
                                        results.Add(result);
                                    }

                                    // The right side is compared with the same absolute limit.
                                    if (slopeRight < minRampSlopeRight)
                                    {
                                        // add to result
                                        var result = new Result();
                                        double qDifference = Math.Round(100 * ((minRampSlopeRight - slopeRight) / minRampSlopeRight), 2);
                                        result.ID = "ID " + i.ToString();
                                        result.Station = staE.ToString();
                                        result.StationValue = stations[i];
                                        result.Value2 = SuperelevationCrossSegmentType.MainRight.ToString();
                                        result.Value = "Δs= " + Math.Round(slopeRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value3 = "Lv= " + Math.Round(horizontalDistance, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value4 = "qe= " + Math.Round(slope2.SlopeRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value5 = "qa= " + Math.Round(slope1.SlopeRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value6 = "a= " + Math.Round(slope1.DistanceToRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Difference = Properties.Resources.Deviation + qDifference.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                        result.SetMinAndMaxPointForCorridor(alignment,x1, x2);
                                        result.highlightData = new HighlightData(alignment,x1, x2, HighlightCategory.Alignment);
                                        result.GraphicalZoomValue = result.Value;
                                        result.GraphicalZoomValue1 = "Δs > " + rule.Value + rule.Unit;
                                        results.Add(result);
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Failures outside the per-pair try end here, such as an unparsable rule value
                    // or a baseline whose alignment does not open. Baselines after it are not
                    // checked.
                    checkFailed = true;
                }

                // Commit ends the read-only transaction after success or after a caught failure.
                tr.Commit();
            }
            // The rows are returned even after a caught failure, including any header rows already
            // added.
            test.Results = results;
            // Check if there are any results
            if (!checkFailed && results.Where(r => r.ID.StartsWith("ID")).ToList().Count() == 0)
            {
                // Reached only when the check completed and produced no row whose ID starts with
                // "ID".
                test.Heading2 = Properties.Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }

            return test;
        }

        /// <summary>
        ///     Check the maximum ramp slope of the corridor and return a Test with the results if any.
        ///     If any of the ramp slopes is greater than the maximum slope, it will add a result to the test.
        /// </summary>
        public Test CheckMaximumRampSlope(Rule rule)
        {
            // This check uses the same pair walk as CheckMinimumRampSlope with the comparison
            // reversed. A side is reported when its Δs exceeds the limit.
            var test = new Test();
            var results = new List<Result>();
            bool checkFailed = false;

            if (SelectedCorridor.IsNull)
            {
                return null;
            }
            using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                    test.ElementCategory = ElementCategory.SubAssembly;
                    test.TestName = rule.Name;
                    test.TestDescription = "- " + rule.Description;
                    test.Heading1 = Properties.Resources.TestParameter + rule.Elementart + " Δs < Δs-max; Δs-max = " + rule.Value + rule.Unit;
                    test.Heading2 = Properties.Resources.DetectedDeviation;
                    test.Heading2Colour = "Black";

                    // The limit starts as NaN and is assigned per baseline before any comparison.
                    double maxRampSlope = double.NaN;

                    Autodesk.Civil.DatabaseServices.Corridor corr =
                        tr.GetObject(SelectedCorridor, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Corridor;

                    int count = 1;

                    // Loop through each baseline in the corridor
                    foreach (Baseline bl in corr.Baselines)
                    {
                        var profile = tr.GetObject(bl.ProfileId, OpenMode.ForRead) as Profile;

                        var alignment = tr.GetObject(bl.AlignmentId, OpenMode.ForRead) as Alignment;

                        var resultAlignment = new Result();
                        resultAlignment.WidthID = "600";
                        resultAlignment.ID = count.ToString() + ") " + bl.Name;
                        resultAlignment.SetMinAndMaxPointForCorridor(alignment, alignment.StartingStation, alignment.EndingStation);
                        resultAlignment.highlightData = new HighlightData(alignment, alignment.StartingStation, alignment.EndingStation, HighlightCategory.Alignment);
                        // The baseline header row is added before the rule value is parsed.
                        results.Add(resultAlignment);
                        count++;

                        // Get the maximum ramp slope from the rule
                        if (rule.Value.Contains("a"))
                        {
                            // The factor form strips "*a" and parses the rest. "0.08*a" gives
                            // 0.08, which is later multiplied by the offset a at the first station
                            // of each pair.
                            maxRampSlope = Convert.ToDouble(rule.Value.Replace("*a", ""), System.Globalization.CultureInfo.InvariantCulture);

                            // Fewer than two stations give no pairs and no rows for this baseline.
                            List<double> stations = bl.SortedStations().ToList();

                            // Loop through each pair of stations in the list
                            for (int i = 0; i < stations.Count - 1; i++)
                            {
                                // Per-pair try: a failed slope lookup skips only this pair.
                                try
                                {

                                    var staE = (AutoCAD.Extensions.Civil.DatabaseServices.Station) stations[i];

                                    double x1 = stations[i];
                                    // If two neighbouring stations are equal, a slope change
                                    // yields an infinite Δs that exceeds any finite limit and is
                                    // reported. No change yields NaN, which is not.
                                    double x2 = stations[i + 1];
                                    // Get the slope at each station
                                    var slope1 = CivilExplorer.GetSlopeAtStation(bl, x1);
                                    var slope2 = CivilExplorer.GetSlopeAtStation(bl, x2);

                                    // Calculate the horizontal distance between the two stations
                                    double horizontalDistance = x2 - x1;

                                    // Calculate the slope change between the two stations
                                    double slopeLeft = Math.Abs((slope2.SlopeLeft - slope1.SlopeLeft) * slope1.DistanceToLeft / horizontalDistance);
                                    // As in the minimum check, Δs is the absolute slope change
                                    // times the offset a at the first station, divided by the
                                    // station gap.
                                    double slopeRight = Math.Abs((slope2.SlopeRight - slope1.SlopeRight) * slope1.DistanceToRight / horizontalDistance);

                                    // Example: q1 2.5, q2 4.5, a 3.5 and L 20 give Δs 0.35. With
                                    // factor 0.08, the limit is 0.08 * 3.5 = 0.28, so the left
                                    // side is reported. An offset of 0 makes both Δs and the limit
                                    // 0, and nothing is reported.
                                    double maxRampSlopeLeft = (maxRampSlope * slope1.DistanceToLeft);
                                    double maxRampSlopeRight = (maxRampSlope * slope1.DistanceToRight);
                                    // If the ramp slope is greater than the maximum slope, add a result to the test
                                    if (slopeLeft > maxRampSlopeLeft)
                                    {
                                        var result = new Result();
                                        // The excess as a percent of the limit: (0.35 - 0.28) /
                                        // 0.28 * 100 = 25.
                                        double qDifference = Math.Round(100 * ((slopeLeft - maxRampSlopeLeft) / maxRampSlopeLeft), 2);
                                        // The ID is the index of the pair's first station and is
                                        // shared by both sides.
                                        result.ID = "ID " + i.ToString();
                                        result.Station = staE.ToString();
                                        result.StationValue = stations[i];
                                        result.Value2 = SuperelevationCrossSegmentType.MainLeft.ToString();
                                        result.Value = "Δs= " + Math.Round(slopeLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value3 = "Lv= " + Math.Round(horizontalDistance, 3).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value4 = "qe= " + Math.Round(slope2.SlopeLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value5 = "qa= " + Math.Round(slope1.SlopeLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value6 = "a= " + Math.Round(slope1.DistanceToLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Difference = Properties.Resources.Deviation + qDifference.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                        // The bounds and highlight span the stretch from x1 to x2.
                                        result.SetMinAndMaxPointForCorridor(alignment, x1, x2);
                                        result.highlightData = new HighlightData(alignment, x1, x2, HighlightCategory.Alignment);
                                        result.GraphicalZoomValue = result.Value;
                                        // The required condition repeats rule.Value as entered,
                                        // for example "Δs <" followed by "0.08*a" and the unit.
                                        result.GraphicalZoomValue1 = "Δs < " + rule.Value + rule.Unit;
                                        results.Add(result);
                                    }

                                    // The right side uses its own offset-scaled limit.
                                    if (slopeRight > maxRampSlopeRight)
                                    {
                                        var result = new Result();
                                        // Same excess formula on the right. For example, a limit
                                        // of 0.2 and a Δs of 0.3 give 50.
                                        double qDifference = Math.Round(100 * ((slopeRight - maxRampSlopeRight) / maxRampSlopeRight), 2);
                                        result.ID = "ID " + i.ToString();
                                        result.Station = staE.ToString();
                                        result.StationValue = stations[i];
                                        result.Value2 = SuperelevationCrossSegmentType.MainRight.ToString();
                                        result.Value = "Δs= " + Math.Round(slopeRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value3 = "Lv= " + Math.Round(horizontalDistance, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value4 = "qe= " + Math.Round(slope2.SlopeRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value5 = "qa= " + Math.Round(slope1.SlopeRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value6 = "a= " + Math.Round(slope1.DistanceToRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Difference = Properties.Resources.Deviation + qDifference.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                        result.SetMinAndMaxPointForCorridor(alignment, x1, x2);
                                        result.highlightData = new HighlightData(alignment, x1, x2, HighlightCategory.Alignment);
                                        result.GraphicalZoomValue = result.Value;
                                        result.GraphicalZoomValue1 = "Δs < " + rule.Value + rule.Unit;
                                        results.Add(result);
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                        else
                        {
                            // Without "a", the value is an absolute limit shared by both sides.
                            maxRampSlope = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);

                            // The stations are copied into an indexable list for the pair walk.
                            List<double> stations = bl.SortedStations().ToList();

                            // Loop through each pair of stations in the list
                            for (int i = 0; i < stations.Count - 1; i++)
                            {
                                // Per-pair try, as in the factor branch.
                                try
                                {
                                    // Get the station values
                                    var staE = (AutoCAD.Extensions.Civil.DatabaseServices.Station) stations[i];

                                    double x1 = stations[i];
                                    double x2 = stations[i + 1];

                                    var slope1 = CivilExplorer.GetSlopeAtStation(bl, x1);
                                    var slope2 = CivilExplorer.GetSlopeAtStation(bl, x2);

                                    // The gap is the difference of the two station values; equal
                                    // stations make it 0.
                                    double horizontalDistance = x2 - x1;

                                    double slopeLeft = Math.Abs((slope2.SlopeLeft - slope1.SlopeLeft) * slope1.DistanceToLeft / horizontalDistance);
                                    double slopeRight = Math.Abs((slope2.SlopeRight - slope1.SlopeRight) * slope1.DistanceToRight / horizontalDistance);

                                    // Define the maximum ramp slopes
                                    double maxRampSlopeLeft = maxRampSlope;
                                    // Both sides share the one absolute limit.
                                    double maxRampSlopeRight = maxRampSlope;

                                    // The test is strict, so a Δs equal to the limit passes. A NaN
                                    // Δs is never reported.
                                    if (slopeLeft > maxRampSlopeLeft)
                                    {
                                        var result = new Result();
                                        // A limit of 0.3 and a Δs of 0.35 give (0.35 - 0.3) / 0.3
                                        // * 100 = 16.67. With a limit of 0, any nonzero Δs is
                                        // reported and this division yields an infinite double.
                                        double qDifference = Math.Round(100 * ((slopeLeft - maxRampSlopeLeft) / maxRampSlopeLeft), 2);
                                        result.ID = "ID " + i.ToString();
                                        result.Station = staE.ToString();
                                        result.StationValue = stations[i];
                                        result.Value2 = SuperelevationCrossSegmentType.MainLeft.ToString();
                                        result.Value = "Δs= " + Math.Round(slopeLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value3 = "Lv= " + Math.Round(horizontalDistance, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value4 = "qe= " + Math.Round(slope2.SlopeLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value5 = "qa= " + Math.Round(slope1.SlopeLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value6 = "a= " + Math.Round(slope1.DistanceToLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Difference = Properties.Resources.Deviation + qDifference.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                        result.SetMinAndMaxPointForCorridor(alignment, x1, x2);
                                        result.highlightData = new HighlightData(alignment, x1, x2, HighlightCategory.Alignment);
                                        result.GraphicalZoomValue = result.Value;
                                        result.GraphicalZoomValue1 = "Δs < " + rule.Value + rule.Unit;
                                        results.Add(result);
                                    }

                                    // The right side uses the same absolute limit.
                                    if (slopeRight > maxRampSlopeRight)
                                    {
                                        // add to result
                                        var result = new Result();
                                        // Same excess formula on the right side.
                                        double qDifference = Math.Round(100 * ((slopeRight - maxRampSlopeRight) / maxRampSlopeRight), 2);
                                        result.ID = "ID " + i.ToString();
                                        result.Station = staE.ToString();
                                        result.StationValue = stations[i];
                                        result.Value2 = SuperelevationCrossSegmentType.MainRight.ToString();
                                        result.Value = "Δs= " + Math.Round(slopeRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value3 = "Lv= " + Math.Round(horizontalDistance, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value4 = "qe= " + Math.Round(slope2.SlopeRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value5 = "qa= " + Math.Round(slope1.SlopeRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Value6 = "a= " + Math.Round(slope1.DistanceToRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        result.Difference = Properties.Resources.Deviation + qDifference.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                        result.SetMinAndMaxPointForCorridor(alignment, x1, x2);
                                        result.highlightData = new HighlightData(alignment, x1, x2, HighlightCategory.Alignment);
                                        result.GraphicalZoomValue = result.Value;
                                        result.GraphicalZoomValue1 = "Δs < " + rule.Value + rule.Unit;
                                        results.Add(result);
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Failures outside the per-pair try end the check here, and later baselines
                    // are skipped.
                    checkFailed = true;
                }

                // Commit ends the read-only transaction after success or after a caught failure.
                tr.Commit();
            }
            // The rows gathered so far are returned in either case.
            test.Results = results;
            // Check if there are any results
            if (!checkFailed && results.Where(r => r.ID.StartsWith("ID")).ToList().Count() == 0)
            {
                // Set only when the check finished and no deviation row was found.
                test.Heading2 = Properties.Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }

            return test;
        }

        /// <summary>
        ///     Check the minimum drain tendency of the corridor and return a Test with the results if any.
        ///     The method first checks if the corridor is selected, and then iterates through each baseline and its
        ///     corresponding alignment and profile.
        ///     For each pair of stations in the baseline, it calculates the cross slope minus the ramp slope, and checks if it
        ///     falls below the minimum drain tendency.
        ///     If it does, it adds a result to the test. If no results are found, it sets the test heading2 and
        ///     heading2colour to indicate no deviation.
        /// </summary>
        public Test CheckMinimumDrainTedency(Rule rule)
        {
            var test = new Test();
            // Rows are kept outside the transaction so the heading can be decided after it ends.
            var results = new List<Result>();
            bool checkFailed = false;

            // Check if there is a selected corridor
            if (SelectedCorridor.IsNull)
            {
                return null;
            }

            using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                    test.ElementCategory = ElementCategory.SubAssembly;
                    test.TestName = rule.Name;
                    test.TestDescription = "- " + rule.Description;
                    // The heading shows the drain limit as entered, for example "s-Δs > 0.5%".
                    test.Heading1 = Properties.Resources.TestParameter + rule.Elementart + " s-Δs > " + rule.Value + rule.Unit;
                    test.Heading2 = Properties.Resources.DetectedDeviation;
                    test.Heading2Colour = "Black";

                    Autodesk.Civil.DatabaseServices.Corridor corr =
                        tr.GetObject(SelectedCorridor, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Corridor;
                    // Declared without a value and assigned per baseline before any use.
                    double drainTedency;

                    int count = 1;

                    foreach (Baseline bl in corr.Baselines)
                    {
                        // Get the profile and alignment of the baseline
                        var profile = tr.GetObject(bl.ProfileId, OpenMode.ForRead) as Profile;

                        var alignment = tr.GetObject(bl.AlignmentId, OpenMode.ForRead) as Alignment;

                        var resultAlignment = new Result();
                        resultAlignment.WidthID = "600";
                        resultAlignment.ID = count.ToString() + ") " + bl.Name;
                        resultAlignment.SetMinAndMaxPointForCorridor(alignment, alignment.StartingStation, alignment.EndingStation);
                        resultAlignment.highlightData = new HighlightData(alignment, alignment.StartingStation, alignment.EndingStation, HighlightCategory.Alignment);
                        // The baseline header row is added before the rule value is parsed.
                        results.Add(resultAlignment);
                        count++;

                        // The value is parsed as an absolute number only. A factor form such as
                        // "0.1*a" throws into the outer catch. The parse runs per baseline, so
                        // with no baselines a bad value goes unnoticed and the Test shows no
                        // deviation.
                        drainTedency = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);
                        // Fewer than two stations give no pairs and no rows for this baseline.
                        List<double> stations = bl.SortedStations().ToList();

                        // Loop through each pair of stations in the list
                        for (int i = 0; i < stations.Count - 1; i++)
                        {
                            // Per-pair try: a failed slope lookup skips only this pair.
                            try
                            {
                                // The pair is labelled with its first station.
                                var staE = (AutoCAD.Extensions.Civil.DatabaseServices.Station) stations[i];

                                double x1 = stations[i];
                                // If neighbouring stations are equal, the distance is 0. A rising
                                // slope with a positive offset gives Δs = +∞ and s-Δs = -∞, which
                                // is reported. A falling one gives s-Δs = +∞ and is not reported.
                                // No change gives NaN and no row.
                                double x2 = stations[i + 1];

                                // The offset a and the slope s used below come from the first
                                // station; the second station supplies only its slope.
                                var slope1 = CivilExplorer.GetSlopeAtStation(bl, x1);
                                var slope2 = CivilExplorer.GetSlopeAtStation(bl, x2);

                                // The gap between the two station values is the length over which
                                // the slope changes.
                                double horizontalDistance = x2 - x1;

                                // Unlike the ramp checks, Δs keeps its sign here. With a positive
                                // offset, a slope rising from q1 to q2 gives a positive Δs that
                                // lowers s-Δs, and a falling slope raises it.
                                double slopeLeft = (slope2.SlopeLeft - slope1.SlopeLeft) * slope1.DistanceToLeft / horizontalDistance;
                                double slopeRight = (slope2.SlopeRight - slope1.SlopeRight) * slope1.DistanceToRight / horizontalDistance;

                                // Both sides share the one limit from the rule.
                                double minRampSlopeLeft = drainTedency;
                                double minRampSlopeRight = drainTedency;

                                // The drain value is the start slope minus the signed ramp term.
                                // Example: q1 2.5, q2 4.5, a 3.5 and L 20 give Δs 0.35 and s-Δs
                                // 2.15; q1 0.5, q2 2.5, a 3.5 and L 10 give Δs 0.7 and s-Δs -0.2.
                                double sumLeft = slope1.SlopeLeft - slopeLeft;
                                double sumRight = slope1.SlopeRight - slopeRight;

                                // With a limit of 0.5, a value of 2.15 passes and -0.2 is
                                // reported. A value equal to the limit passes, and a NaN value is
                                // never reported.
                                if (sumLeft < minRampSlopeLeft)
                                {
                                    // add to result
                                    var result = new Result();
                                    // The shortfall relative to the limit: (0.5 - (-0.2)) / 0.5 *
                                    // 100 = 140, so a negative s-Δs can exceed 100 percent. With a
                                    // limit of 0, any negative s-Δs divides by zero and the
                                    // deviation becomes an infinite double.
                                    double qDifference = Math.Round(100 * ((minRampSlopeLeft - sumLeft) / minRampSlopeLeft), 2);
                                    result.ID = "ID " + i.ToString();
                                    result.Station = staE.ToString();
                                    result.StationValue = stations[i];
                                    result.Value2 = SuperelevationCrossSegmentType.MainLeft.ToString();
                                    // These rows use the fields differently from the ramp rows:
                                    // Value holds s-Δs, Value3 the start slope s and Value4 the
                                    // signed Δs. No qe, qa or a is shown.
                                    result.Value4 = "Δs= " + Math.Round(slopeLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    result.Value3 = "s= " + Math.Round(slope1.SlopeLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    result.Value = "s-Δs= " + Math.Round(sumLeft, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    result.Difference = Properties.Resources.Deviation + qDifference.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                    // The bounds and highlight span the stretch from x1 to x2
                                    // along the alignment.
                                    result.SetMinAndMaxPointForCorridor(alignment, x1, x2);
                                    result.highlightData = new HighlightData(alignment, x1, x2, HighlightCategory.Alignment);
                                    result.GraphicalZoomValue = result.Value;
                                    result.GraphicalZoomValue1 = "s-Δs > " + rule.Value + rule.Unit;
                                    results.Add(result);
                                }

                                // The right side is judged by its own signed Δs and start slope
                                // against the same limit.
                                if (sumRight < minRampSlopeRight)
                                {
                                    // add to result
                                    var result = new Result();
                                    // Same shortfall formula on the right. For example, a limit of
                                    // 0.5 and s-Δs of 0.3 give 40.
                                    double qDifference = Math.Round(100 * ((minRampSlopeRight - sumRight) / minRampSlopeRight), 2);
                                    result.ID = "ID " + i.ToString();
                                    result.Station = staE.ToString();
                                    result.StationValue = stations[i];
                                    result.Value2 = SuperelevationCrossSegmentType.MainRight.ToString();
                                    result.Value4 = "Δs= " + Math.Round(slopeRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    result.Value3 = "s= " + Math.Round(slope1.SlopeRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    result.Value = "s-Δs= " + Math.Round(sumRight, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    result.Difference = Properties.Resources.Deviation + qDifference.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                    result.SetMinAndMaxPointForCorridor(alignment, x1, x2);
                                    result.highlightData = new HighlightData(alignment, x1, x2, HighlightCategory.Alignment);
                                    result.GraphicalZoomValue = result.Value;
                                    result.GraphicalZoomValue1 = "s-Δs > " + rule.Value + rule.Unit;
                                    results.Add(result);
                                }
                            }
                            catch
                            {
                            }

                        }
                    }
                }
                catch
                {
                    // Failures outside the per-pair try end the check here, for example an
                    // unparsable rule value or a non-corridor id. Later baselines are skipped.
                    checkFailed = true;
                }

                // Commit ends the read-only transaction after success or after a caught failure.
                tr.Commit();
            }
            // The rows gathered so far are returned even after a caught failure.
            test.Results = results;
            
            // Check if there are any results
            if (!checkFailed && results.Where(r => r.ID.StartsWith("ID")).ToList().Count() == 0)
            {
                // Set only when the check completed and produced no row whose ID starts with "ID".
                test.Heading2 = Properties.Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }

            return test;
        }
    }

    #endregion
}
