/*
 * Runs rule-based geometry checks on one Civil 3D alignment and turns every element that breaks a
 * rule into a Result inside a Test for a report. The constructor loads the alignment once and
 * builds the two shared views that every check reads: a station-ordered list of the alignment's
 * curve entities, and a lookup from each sub-entity to its owning entity and position.
 * CheckAllRules looks up each rule by key in a Category and calls the matching Check method only
 * when the rule asks for a test and the alignment was found. Each Check method parses the rule
 * value, scans entities and/or sub-entities for the element types it cares about, and records a
 * deviation percentage, station, location extent and highlight range for each violation. A Test
 * with no results is marked with the no-deviation heading in green; otherwise its results are
 * sorted by start station.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using RuleCheck.Model.Properties;
using Station = AutoCAD.Extensions.Civil.DatabaseServices.Station;

namespace RuleCheck.Model.Checker
{
    /// <summary>
    /// Holds one alignment and the views built from it; checks only read this state, so the same
    /// instance can run any number of checks in any order after construction.
    /// </summary>
    public class AlignmentChecker
    {
        /// <summary>
        /// Keys are the sub-entities of every alignment entity; the value is the owning entity and
        /// the sub-entity's zero-based position within that entity's GetSubEntities sequence, which
        /// the sub-entity passes turn into IDs such as "ID 12.1". It stays null when the alignment
        /// could not be loaded.
        /// </summary>
        private readonly Dictionary<AlignmentSubEntity, (AlignmentEntity entity, int index)> EntityDictionary;

        /// <summary>
        /// Null when GetAlignment returned null; every check tests for that first and returns null
        /// instead of a Test.
        /// </summary>
        public Alignment _Alignment { get; }
        /// <summary>
        /// Only the AlignmentCurve entities of the alignment, sorted by StartStation, so every
        /// neighbour search and every pairwise comparison below works in station order.
        /// </summary>
        public List<AlignmentCurve> Entities { get; }

        /// <summary>
        /// Builds both lookups at once so the checks never query the alignment structure per rule;
        /// with no alignment both stay empty or null and the checks short-circuit.
        /// </summary>
        public AlignmentChecker(ObjectId<Alignment> alignmentToCheck)
        {
            // The returned object is used throughout the checker's lifetime, so the checks read
            // its state as it is when each check runs.
            _Alignment = alignmentToCheck.GetAlignment();
            Entities = new List<AlignmentCurve>();
            if (_Alignment != null)
            {
                // Each entity's sub-entities are paired with their index i through the indexed
                // Select overload, then flattened across all entities; Enumerable.ToDictionary
                // throws ArgumentException if two sub-entities compare equal, so construction
                // fails rather than silently merging duplicates.
                EntityDictionary = _Alignment.Entities.SelectMany(entity => entity.GetSubEntities().Select((subEntity, i) => (subEntity, (entity, i))))
                                   .ToDictionary(a => a.subEntity, a => a.Item2);
                // OfType drops any entity that is not an AlignmentCurve, and the ordering by
                // StartStation is what lets the pairwise checks treat index i+1 as the next
                // element along the alignment.
                Entities = _Alignment.Entities
                    .OfType<AlignmentCurve>()
                    .OrderBy(entity => entity.StartStation)
                    .ToList();
            }
        }

        #region Global checks

        /// <summary>
        /// Adds one Test per enabled rule to Results, in the fixed order of the blocks below, so
        /// the report order follows this method rather than rule order in the category. The
        /// Wendeklothoide checks further down are not among the rules read here.
        /// </summary>
        public void CheckAllRules(Category category, ICollection<Test> Results)
        {
            //AlignmentLineLength
            var l = category.GetRule("MinimumAlignmentLineLength");
            // Both conditions must hold: a rule that is not marked for testing is skipped, and
            // with no alignment nothing is added, so the null return of the Check methods is not
            // reached through this path.
            if (l.IsPerformTest() && _Alignment != null)
            {
                //Lmin; L > Lmin
                Results.Add(CheckMinimumAlignmentLineLength(l));
            }

            // Minimum and maximum line length are separate rules, so either, both or neither may
            // contribute a Test.
            var h = category.GetRule("MaximumAlignmentLineLength");
            if (h.IsPerformTest() && _Alignment != null)
            {
                //Lmax; L< Lmax
                Results.Add(CheckMaximumAlignmentLineLength(h));
            }

            //ArcRadius
            var arcmin = category.GetRule("MinimumArcRadius");
            if (arcmin.IsPerformTest() && _Alignment != null)
            {
                //Rmin; R > Rmin
                Results.Add(CheckMinimumArcRadius(arcmin));
            }

            var arcmax = category.GetRule("MaximumArcRadius");
            if (arcmax.IsPerformTest() && _Alignment != null)
            {
                //Rmax; R < Rmax
                Results.Add(CheckMaximumArcRadius(arcmax));
            }

            // Arc length uses its own rule key; an arc can therefore be reported once for radius
            // and again for length.
            var arcMinLen = category.GetRule("MinimumArcLength");
            if (arcMinLen.IsPerformTest() && _Alignment != null)
            {
                //Lmind; L > Lmind
                Results.Add(CheckMinimumArcLength(arcMinLen));
            }

            // This rule only considers arcs whose preceding entity resolves as a line; see the
            // cast inside CheckMinimumArcRaiusAfterLine.
            var arcMinRadAfterLine = category.GetRule("MinimumArcRadiusAfterLine");
            if (arcMinRadAfterLine.IsPerformTest() && _Alignment != null)
            {
                //Rmind; R > Rmind
                Results.Add(CheckMinimumArcRaiusAfterLine(arcMinRadAfterLine));
            }

            //ClothoidParameter
            var AMin = category.GetRule("MinimumClothoidParameter");
            // A rule value containing R is read as a factor of the spiral's smaller adjacent
            // radius instead of a fixed parameter.
            if (AMin.IsPerformTest() && _Alignment != null)
            {
                //Amin; A > Amin || A > R*R; R Radiusübergang
                Results.Add(CheckMinimumClothoidParameter(AMin));
            }

            var AMax = category.GetRule("MaximumClothoidParameter");
            if (AMax.IsPerformTest() && _Alignment != null)
            {
                ////Amax; A < Amax || A < R*R; R Radiusübergang
                Results.Add(CheckMaximumClothoidParameter(AMax));
            }

           

            // Looks at curve-line-curve entities only, where the tangent between two
            // opposite-turning arcs is measured.
            var ms = category.GetRule("MinimumLengthBetweenCurves");
            if (ms.IsPerformTest() && _Alignment != null)
            {
                //Lmind; L > Lmind
                Results.Add(CheckMinimumLengthBetweenCurves(ms));
            }

            // The three checks that follow only look at spiral-curve-spiral entities.
            var ccr = category.GetRule("CompositeCurveRatio");
            if (ccr.IsPerformTest() && _Alignment != null)
            {
                //A1/A2 < 1.5; nur beim SCS
                Results.Add(CheckCompositeCurveRatio(ccr));
            }

            var atle = category.GetRule("TurningLineEquality");
            if (atle.IsPerformTest() && _Alignment != null)
            {
                //A2 = A3; nur beim SCS
                Results.Add(CheckTurningLineEquality(atle));
            }

            var atlr = category.GetRule("TurningLineRatio");
            if (atlr.IsPerformTest() && _Alignment != null)
            {
                //A2/A3; nur beim SCS
                Results.Add(CheckTurningLineRatio(atlr));
            }

            #region Kleeblatt

            // The two checks in this region read spiral-curve-spiral-curve-spiral entities.
            var scsscsangle = category.GetRule("CheckSCSCSAngle");
            if (scsscsangle.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckSCSCSAngle(scsscsangle));
            }

            var scsscsraium = category.GetRule("CheckSCSCSRatio");
            if (scsscsraium.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckSCSCSRatio(scsscsraium));
            }

            #endregion Kleeblatt

            #region Flachbogen

            // The two checks in this region read single arcs together with the line entities
            // directly before and after them.
            var flachbogenDirectionalAngle = category.GetRule("FlachbogenDirectionalAngle");
            if (flachbogenDirectionalAngle.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckFlachbogenDirectionalAngle(flachbogenDirectionalAngle));
            }

            var flachbogenLength = category.GetRule("FlachbogenLenth");
            if (flachbogenLength.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckFlachbogenLength(flachbogenLength));
            }

            #endregion Flachbogen

            #region Scheitelklothoide

            // The three checks in this region read spiral-spiral entities together with the lines
            // on either side.
            var scheitelklothoideDirectionalAngle = category.GetRule("ScheitelklothoideDirectionalAngle");
            if (scheitelklothoideDirectionalAngle.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckScheitelklothoidDeirectionalAngle(scheitelklothoideDirectionalAngle));
            }

            var scheitelklothoideLength = category.GetRule("ScheitelklothoideLength");
            if (scheitelklothoideLength.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckScheitelklothoideLength(scheitelklothoideLength));
            }

            var scheitelklothoideEquality = category.GetRule("ScheitelklothoideEquality");
            if (scheitelklothoideEquality.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckScheitelklothoideEquality(scheitelklothoideEquality));
            }

            #endregion Scheitelklothoide

            #region Eiklothoide

            // Reports spiral-spiral entities whose two spirals share a direction and whose lines
            // on both sides form an angle below the rule value.
            var eiklothoideDirectionalAngle = category.GetRule("EiklothoideDirectionalAngle");
            if (eiklothoideDirectionalAngle.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckEiklothoideDirectionalAngle(eiklothoideDirectionalAngle));
            }

            #endregion Eiklothoide

            Results = Results.Where(t => t != null).ToList();
        }

        #region Global checks functions

        /// <summary>
        /// Flags every line shorter than the rule value in two passes, first over top-level line
        /// entities, then over line sub-entities of the whole alignment, and returns one Test
        /// holding all of them.
        /// </summary>
        public Test CheckMinimumAlignmentLineLength(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            // Taken from the whole alignment, so lines nested in composite entities are reached
            // here as well as through the entity pass.
            var Subentities = _Alignment.GetSubEntities().Where(se => se.SubEntityType == AlignmentSubEntityType.Line);
            #region test evaluation

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart + " L > Lmin; Lmin = " + rule.Value + rule.Unit;
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            var lmin = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            List<Result> resultList = new List<Result>();

            #region Entities

            // Entities is already filtered to AlignmentCurve and sorted, but the list order does
            // not matter here because the results are sorted again at the end.
            foreach (var Curve in Entities)
            {
                // The strict comparison lets a line exactly at the minimum pass.
                if (Curve.EntityType == AlignmentEntityType.Line && Curve.Length < lmin)
                {
                    #region AlignmentEntity

                    // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung

                    var r = new Result();
                    // Relative shortfall in percent against the limit, rounded to two places with
                    // Math.Round's default to-even rule: lmin 50 and length 40 give 100 * 10 / 50
                    // = 20, shown as "20 %".
                    var dev = Math.Round(100 * ((lmin - Curve.Length) / (lmin)), 2);
                    r.ID = "ID " + Curve.EntityId;
                    // If any of these steps throws, the result is still kept with the station set
                    // to "NaN"; fields assigned before the failure, such as the location extent,
                    // stay as they were and highlightData may remain unset.
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(Curve.StartPoint, Curve.EndPoint);
                        r.Station = ((Station)Curve.StartStation).ToString();
                        r.StationValue = Curve.StartStation;
                        r.highlightData = new HighlightData(this._Alignment, Curve.StartStation,
                            Curve.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        // A NaN StationValue sorts before every number in the final OrderBy,
                        // because double comparison ranks NaN lowest, so results without a station
                        // head the list.
                        r.Station = "NaN";
                        r.StationValue = Double.NaN;
                    }
                    // Number formatting uses the invariant culture so the report always shows a
                    // dot as decimal separator, independent of the machine settings.
                    r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                    r.Value = "L= " + Math.Round(Curve.Length, 2).ToString(CultureInfo.InvariantCulture) + "m";
                    r.GraphicalZoomValue = r.Value;
                    // Shows the condition the element should meet, built from the raw rule text
                    // and unit rather than the parsed number.
                    r.GraphicalZoomValue1 = "L > " + rule.Value + rule.Unit;
                    resultList.Add(r);

                    #endregion AlignmentEntity
                }
            }

            #endregion Entities

            #region Subentities

            // The foreach casts each item to AlignmentSubEntityLine, which relies on the
            // SubEntityType filter above only letting line sub-entities through; another class
            // would throw InvalidCastException here.
            foreach (AlignmentSubEntityLine sEntity in Subentities)
            {
                if (sEntity.Length < lmin)
                {
                    // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung

                    var r = new Result();
                    var dev = Math.Round(100 * ((lmin - sEntity.Length) / (lmin)), 2);
                    // The indexer throws KeyNotFoundException for a sub-entity that is not among
                    // the keys built in the constructor, and there is no catch around it, so such
                    // a failure ends the whole check.
                    var timo = EntityDictionary[sEntity];
                    // Forms "entityId.index", for example entity 12 with the line as its second
                    // sub-entity gives "12.1", so a nested line can be told apart from its parent.
                    var timo1 = timo.entity.EntityId.ToString() + "." + timo.index.ToString();
                    r.ID = "ID " + timo1;
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(sEntity.StartPoint, sEntity.EndPoint);
                        r.Station = ((Station)sEntity.StartStation).ToString();
                        r.StationValue = sEntity.StartStation;
                        r.highlightData = new HighlightData(this._Alignment, sEntity.StartStation,
                         sEntity.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        r.Station = "NaN";
                        r.StationValue = Double.NaN;
                    }
                    r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                    r.Value = "L= " + Math.Round(sEntity.Length, 2).ToString(CultureInfo.InvariantCulture) + "m";
                    r.GraphicalZoomValue = r.Value;
                    r.GraphicalZoomValue1 = "L > " + rule.Value + rule.Unit;
                    resultList.Add(r);
                }
            }

            #endregion Subentities

            // Heading2 starts as the detected-deviation text in black and switches to the
            // no-deviation text in green only when neither pass found anything.
            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            // OrderBy is deferred, so the sort runs whenever Results is enumerated; it reads
            // resultList, which this method no longer changes after this point.
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// Mirror of the minimum line check with the comparison reversed: lines longer than the
        /// rule value are reported, from top-level line entities and from line sub-entities.
        /// </summary>
        public Test CheckMaximumAlignmentLineLength(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            var Subentities = _Alignment.GetSubEntities().Where(se => se.SubEntityType == AlignmentSubEntityType.Line);
            #region test evaluation

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart
                 + "  L < Lmax; Lmax = " + rule.Value + rule.Unit;
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            // Same parsing rules as the minimum check; with a null rule value the limit is 0 and
            // every line with positive length is reported.
            var lmax = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            List<Result> resultList = new List<Result>();

            #region Entities

            foreach (var Curve in Entities)
            {
                // Only lines strictly longer than the limit are reported; a line exactly at lmax
                // passes.
                if (Curve.EntityType == AlignmentEntityType.Line && Curve.Length > lmax)
                {
                    #region AlignmentEntity

                    // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung

                    var r = new Result();
                    // Excess over the limit in percent: lmax 500 and length 600 give 100 * 100 /
                    // 500 = 20.
                    var dev = Math.Round(100 * ((Curve.Length - lmax) / (lmax)), 2);
                    r.ID = "ID " + Curve.EntityId;
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(Curve.StartPoint, Curve.EndPoint);
                        r.Station = ((Station)Curve.StartStation).ToString();
                        r.StationValue = Curve.StartStation;
                        r.highlightData = new HighlightData(this._Alignment, Curve.StartStation,
                        Curve.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        r.Station = "NaN";
                        r.StationValue = Double.NaN;
                    }
                    r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                    r.Value = "L= " + Math.Round(Curve.Length, 2).ToString(CultureInfo.InvariantCulture) + "m";
                    r.GraphicalZoomValue = r.Value;
                    r.GraphicalZoomValue1 = "L < " + rule.Value + rule.Unit;
                    resultList.Add(r);

                    #endregion AlignmentEntity
                }
            }

            #endregion Entities

            #region Subentities

            // Same cast precondition as in the minimum check: only line sub-entities may reach
            // this loop.
            foreach (AlignmentSubEntityLine sEntity in Subentities)
            {
                if (sEntity.Length > lmax)
                {
                    var r = new Result();
                    var dev = Math.Round(100 * ((sEntity.Length - lmax) / (lmax)), 2);
                    // Same lookup as above; a sub-entity missing from EntityDictionary throws out
                    // of the method.
                    var timo = EntityDictionary[sEntity];
                    var timo1 = timo.entity.EntityId.ToString() + "." + timo.index.ToString();
                    r.ID = "ID " + timo1;
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(sEntity.StartPoint, sEntity.EndPoint);
                        r.Station = ((Station)sEntity.StartStation).ToString();
                        r.StationValue = sEntity.StartStation;
                        r.highlightData = new HighlightData(this._Alignment, sEntity.StartStation,
                         sEntity.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        r.Station = "NaN";
                        r.StationValue = Double.NaN;
                    }

                    r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                    r.Value = "L= " + Math.Round(sEntity.Length, 2).ToString(CultureInfo.InvariantCulture) + "m";
                    r.GraphicalZoomValue = r.Value;
                    r.GraphicalZoomValue1 = "L < " + rule.Value + rule.Unit;
                    resultList.Add(r);
                }
            }

            #endregion Subentities

            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            // Sorted by start station, with NaN stations first.
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// Flags arcs whose radius is below the rule value, once for each top-level arc entity and
        /// once for each arc sub-entity found anywhere in the alignment.
        /// </summary>
        public Test CheckMinimumArcRadius(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            
            // Filtered to arc sub-entities so the foreach cast to AlignmentSubEntityArc below
            // holds.
            var Subentities = _Alignment.GetSubEntities().Where(se => se.SubEntityType == AlignmentSubEntityType.Arc);
            #region test evaluation

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart
                + "  R > Rmin; Rmin = " + rule.Value + rule.Unit;
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            var rmin = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            List<Result> resultList = new List<Result>();

            #region Entities

            foreach (var Curve in Entities)
            {
                // The EntityType test decides the cast, so the cast to AlignmentArc relies on
                // every Arc-typed entity being that class; it is outside any try, so a mismatch
                // would end the check.
                if (Curve.EntityType == AlignmentEntityType.Arc)
                {
                    AlignmentArc Arc = (AlignmentArc)Curve;
                    // An arc exactly at the minimum radius passes.
                    if (Arc.Radius < rmin)
                    {
                        #region AlignmentEntity

                        // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung

                        var r = new Result();
                        // Shortfall in percent: rmin 250 and radius 200 give 100 * 50 / 250 = 20.
                        var dev = Math.Round(100 * ((rmin - Arc.Radius) / (rmin)), 2);
                        r.ID = "ID " + Arc.EntityId;
                        try
                        {
                            // The extent uses the arc's own start and end points, and the
                            // highlight spans its full station range.
                            r.SetMinAndMaxPointForAlignment(Curve.StartPoint, Curve.EndPoint);
                            r.Station = ((Station)Arc.StartStation).ToString();
                            r.StationValue = Arc.StartStation;
                            r.highlightData = new HighlightData(this._Alignment, Curve.StartStation,
                                Curve.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = Double.NaN;
                        }
                        r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                        r.Value = "R= " + Math.Round(Arc.Radius, 2).ToString(CultureInfo.InvariantCulture) + "m";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "R > " + rule.Value + rule.Unit;
                        resultList.Add(r);

                        #endregion AlignmentEntity
                    }
                }
            }

            #endregion Entities

            #region Subentities

            // Each nested arc is checked against the same limit as the top-level arcs.
            foreach (AlignmentSubEntityArc sEntity in Subentities)
            {
                if (sEntity.Radius < rmin)
                {
                    // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung

                    var r = new Result();
                    // Same formula as for entities: rmin 1000 and radius 900 give 10.
                    var dev = Math.Round(100 * ((rmin - sEntity.Radius) / (rmin)), 2);
                    // The ID uses the owning entity and position, so an arc inside a composite
                    // entity shows as "entityId.index".
                    var timo = EntityDictionary[sEntity];
                    var timo1 = timo.entity.EntityId.ToString() + "." + timo.index.ToString();
                    r.ID = "ID " + timo1;
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(sEntity.StartPoint, sEntity.EndPoint);
                        r.Station = ((Station)sEntity.StartStation).ToString();
                        r.StationValue = sEntity.StartStation;
                        r.highlightData = new HighlightData(this._Alignment, sEntity.StartStation,
                         sEntity.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        r.Station = "NaN";
                        r.StationValue = Double.NaN;
                    }
                    r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                    r.Value = "R= " + Math.Round(sEntity.Radius, 2).ToString(CultureInfo.InvariantCulture) + "m";
                    r.GraphicalZoomValue = r.Value;
                    r.GraphicalZoomValue1 = "R > " + rule.Value + rule.Unit;
                    resultList.Add(r);
                }
            }

            #endregion Subentities

            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// Flags arcs whose radius is above the rule value, with the same two passes over arc
        /// entities and arc sub-entities as the minimum radius check.
        /// </summary>
        public Test CheckMaximumArcRadius(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            var Subentities = _Alignment.GetSubEntities().Where(se => se.SubEntityType == AlignmentSubEntityType.Arc);
            #region test evaluation

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart
                 + "  R < Rmax; Rmax = " + rule.Value + rule.Unit;
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            // A rule value of "2,000" parses as 2000 under the invariant culture because the comma
            // is treated as a group separator.
            var rmax = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            List<Result> resultList = new List<Result>();

            #region Entities

            foreach (var Curve in Entities)
            {
                if (Curve.EntityType == AlignmentEntityType.Arc)
                {
                    AlignmentArc Arc = (AlignmentArc)Curve;
                    // Strictly greater, so an arc with radius equal to rmax is not reported.
                    if (Arc.Radius > rmax)
                    {
                        #region AlignmentEntity

                        // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung

                        var r = new Result();
                        // Excess in percent: rmax 2000 and radius 2500 give 100 * 500 / 2000 = 25.
                        var dev = Math.Round(100 * ((Arc.Radius - rmax) / (rmax)), 2);
                        r.ID = "ID " + Arc.EntityId;
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(Curve.StartPoint, Curve.EndPoint);
                            r.Station = ((Station)Arc.StartStation).ToString();
                            r.StationValue = Arc.StartStation;
                            r.highlightData = new HighlightData(this._Alignment, Curve.StartStation,
                                Curve.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = Double.NaN;
                        }
                        r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                        r.Value = "R= " + Math.Round(Arc.Radius, 2).ToString(CultureInfo.InvariantCulture) + "m";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "R < " + rule.Value + rule.Unit;
                        resultList.Add(r);

                        #endregion AlignmentEntity
                    }
                }
            }

            #endregion Entities

            #region Subentities

            // Same cast precondition: only arc sub-entities pass the filter above.
            foreach (AlignmentSubEntityArc sEntity in Subentities)
            {
                if (sEntity.Radius > rmax)
                {
                    // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung

                    var r = new Result();
                    // Same percentage formula for nested arcs.
                    var dev = Math.Round(100 * ((sEntity.Radius - rmax) / (rmax)), 2);
                    var timo = EntityDictionary[sEntity];
                    var timo1 = timo.entity.EntityId.ToString() + "." + timo.index.ToString();
                    r.ID = "ID " + timo1;
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(sEntity.StartPoint, sEntity.EndPoint);
                        r.Station = ((Station)sEntity.StartStation).ToString();
                        r.StationValue = sEntity.StartStation;
                        r.highlightData = new HighlightData(this._Alignment, sEntity.StartStation,
                         sEntity.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        r.Station = "NaN";
                        r.StationValue = Double.NaN;
                    }
                    r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                    r.Value = "R= " + Math.Round(sEntity.Radius, 2).ToString(CultureInfo.InvariantCulture) + "m";
                    r.GraphicalZoomValue = r.Value;
                    r.GraphicalZoomValue1 = "R < " + rule.Value + rule.Unit;
                    resultList.Add(r);
                }
            }

            #endregion Subentities

            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// Flags arcs shorter than the rule value, both as top-level arc entities and as arc
        /// sub-entities.
        /// </summary>
        public Test CheckMinimumArcLength(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            var Subentities = _Alignment.GetSubEntities().Where(se => se.SubEntityType == AlignmentSubEntityType.Arc);
            #region test evaluation

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart + "  L > Lmin; Lmin = " + rule.Value + rule.Unit;
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            // Parsed once per call and shared by both passes.
            var lmin = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            List<Result> resultList = new List<Result>();

            #region Entities

            foreach (var Curve in Entities)
            {
                // Only the entity type is checked here; a radius rule and this length rule are
                // independent, so one arc can appear in both Tests.
                if (Curve.EntityType == AlignmentEntityType.Arc)
                {
                    AlignmentArc Arc = (AlignmentArc)Curve;
                    // Length is compared strictly, so an arc exactly at lmin passes.
                    if (Arc.Length < lmin)
                    {
                        #region AlignmentEntity

                        // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung

                        var r = new Result();
                        // lmin 60 and arc length 45 give 100 * 15 / 60 = 25.
                        var dev = Math.Round(100 * ((lmin - Arc.Length) / (lmin)), 2);
                        r.ID = "ID " + Arc.EntityId;
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(Curve.StartPoint, Curve.EndPoint);
                            r.Station = ((Station)Arc.StartStation).ToString();
                            r.StationValue = Arc.StartStation;
                            r.highlightData = new HighlightData(this._Alignment, Curve.StartStation,
                                Curve.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = Double.NaN;
                        }
                        r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                        r.Value = "L= " + Math.Round(Arc.Length, 2).ToString(CultureInfo.InvariantCulture) + "m";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "L > " + rule.Value + rule.Unit;
                        resultList.Add(r);

                        #endregion AlignmentEntity
                    }
                }
            }

            #endregion Entities

            #region Subentities

            // Nested arcs get the "entityId.index" form of ID through EntityDictionary.
            foreach (AlignmentSubEntityArc sEntity in Subentities)
            {
                // Same strict comparison for nested arcs.
                if (sEntity.Length < lmin)
                {
                    // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung

                    var r = new Result();
                    var dev = Math.Round(100 * ((lmin - sEntity.Length) / (lmin)), 2);
                    var timo = EntityDictionary[sEntity];
                    var timo1 = timo.entity.EntityId.ToString() + "." + timo.index.ToString();
                    r.ID = "ID " + timo1;
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(sEntity.StartPoint, sEntity.EndPoint);
                        r.Station = ((Station)sEntity.StartStation).ToString();
                        r.StationValue = sEntity.StartStation;
                        r.highlightData = new HighlightData(this._Alignment, sEntity.StartStation,
                         sEntity.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        r.Station = "NaN";
                        r.StationValue = Double.NaN;
                    }
                    r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                    r.Value = "L= " + Math.Round(sEntity.Length, 2).ToString(CultureInfo.InvariantCulture) + "m";
                    r.GraphicalZoomValue = r.Value;
                    r.GraphicalZoomValue1 = "L > " + rule.Value + rule.Unit;
                    resultList.Add(r);
                }
            }

            #endregion Subentities

            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// Flags arcs below the rule radius, only over top-level arc entities; arc sub-entities are
        /// not read in this check.
        /// </summary>
        public Test CheckMinimumArcRaiusAfterLine(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }

            var Subentities = _Alignment.GetSubEntities().Where(se => se.SubEntityType == AlignmentSubEntityType.Arc);
            #region test evaluation

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart + " R > Rmind; Rmind = " + rule.Value + rule.Unit;
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            // The limit is read once; the comparison below is the same as for the plain minimum
            // radius check.
            var rminAfterLine = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            List<Result> resultList = new List<Result>();

            #region Entities

            // Each iteration is wrapped in its own try, so a failure on one arc drops only that
            // arc and the loop continues with the next one.
            foreach (var Curve in this.Entities)
            {
                try
                {
                    if (Curve.EntityType == AlignmentEntityType.Arc)
                    {
                        // The cast acts as the filter: when the entity found through EntityBefore
                        // is not an AlignmentLine, the cast throws and the empty catch skips the
                        // arc; when no entity in Entities matches, FirstOrDefault returns null,
                        // casting null succeeds, and the arc is still tested.
                        var line =
                            (AlignmentLine)
                            this.Entities.Where(e => e.EntityId == Curve.EntityBefore).FirstOrDefault();

                        AlignmentArc Arc = (AlignmentArc)Curve;
                        // Strict comparison, so an arc exactly at rminAfterLine passes.
                        if (Arc.Radius < rminAfterLine)
                        {
                            #region AlignmentEntity

                            // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung

                            var r = new Result();
                            // rminAfterLine 400 and radius 300 give 100 * 100 / 400 = 25.
                            var dev = Math.Round(100 * ((rminAfterLine - Arc.Radius) / (rminAfterLine)), 2);
                            r.ID = "ID " + Arc.EntityId;
                            try
                            {
                                r.SetMinAndMaxPointForAlignment(Curve.StartPoint, Curve.EndPoint);
                                r.Station = ((Station)Arc.StartStation).ToString();
                                r.StationValue = Arc.StartStation;
                                r.highlightData = new HighlightData(this._Alignment, Curve.StartStation,
                                    Curve.EndStation, HighlightCategory.Alignment);
                            }
                            catch
                            {
                                r.Station = "NaN";
                                r.StationValue = Double.NaN;
                            }
                            r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                            r.Value = "R= " + Math.Round(Arc.Radius, 2).ToString(CultureInfo.InvariantCulture) + "m";
                            r.GraphicalZoomValue = r.Value;
                            r.GraphicalZoomValue1 = "R > " + rule.Value + rule.Unit;
                            resultList.Add(r);

                            #endregion AlignmentEntity
                        }
                    }
                }
                catch
                {
                }
            }

            #endregion Entities

            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// Checks the clothoid parameter A of every spiral against a lower bound, either fixed or
        /// as a factor of the spiral's smaller radius, over spiral sub-entities first and then
        /// top-level spiral entities.
        /// </summary>
        public Test CheckMinimumClothoidParameter(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            #region test evaluation

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            // The heading prints the raw rule value, so a relative rule appears as, for example,
            // "Amin = 0.5*R".
            test.Heading1 = Resources.TestParameter + rule.Elementart + " A > Amin; Amin = " + rule.Value + " " + rule.Unit;
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";
            // Filtered to spiral sub-entities so the foreach cast to AlignmentSubEntitySpiral
            // below holds.
            var spirals = _Alignment.GetSubEntities().Where(se => se.SubEntityType == AlignmentSubEntityType.Spiral);
            #region test

            List<Result> resultList = new List<Result>();

            // Unlike the entity pass further down, this loop has no try, so a parse failure or a
            // missing dictionary key ends the check.
            foreach (AlignmentSubEntitySpiral spiral in spirals)
            {
                // Any rule value containing a capital R takes the relative branch; Contains is
                // case sensitive, so "0.5*r" goes to the fixed branch and fails to parse there. A
                // null rule value throws NullReferenceException here.
                if (rule.Value.Contains("R"))
                {
                    // The smaller of the two end radii drives the bound, so the spiral is measured
                    // against its tighter end.
                    var r = Math.Min(spiral.RadiusIn, spiral.RadiusOut);
                    var aMin = Convert.ToDouble(rule.Value.Replace("*R", ""), CultureInfo.InvariantCulture)*r;

                    // Continuing the example, A = 120 is below 150 and is reported, while A = 150
                    // passes because the comparison is strict.
                    if (spiral.A < aMin)
                    {
                        #region AlignmentSubEntity

                        // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung
                        var rr = new Result();
                        // With aMin 150 and A 120 the shortfall is 100 * 30 / 150 = 20.
                        var dev = Math.Round(100 * ((aMin - spiral.A) / (aMin)), 2);
                        // Spirals are keyed like every other sub-entity, so the ID reads
                        // "entityId.index".
                        var timo = EntityDictionary[spiral];
                        var timo1 = timo.entity.EntityId.ToString() + "." + timo.index.ToString();
                        rr.ID = "ID " + timo1;
                        try
                        {
                            rr.SetMinAndMaxPointForAlignment(spiral.StartPoint, spiral.EndPoint);
                            rr.Station = ((Station)spiral.StartStation).ToString();
                            rr.StationValue = spiral.StartStation;
                            rr.highlightData = new HighlightData(this._Alignment, spiral.StartStation,
                             spiral.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            rr.Station = "NaN";
                            rr.StationValue = Double.NaN;
                        }
                        rr.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                        rr.Value = "A= " + Math.Round(spiral.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                        // Value3 keeps the radius that produced the bound, so the zoom text shows
                        // both A and R; this radius is concatenated without a culture argument and
                        // therefore prints with the current culture's decimal separator.
                        rr.Value3 = "R= " + Math.Round(r, 2) + " m";
                        rr.GraphicalZoomValue = rr.Value + " " + rr.Value3; ;
                        rr.GraphicalZoomValue1 = "A > " + rule.Value + " " + rule.Unit; ;
                        resultList.Add(rr);

                        #endregion AlignmentSubEntity
                    }
                }
                else
                {
                    // Fixed bound: the whole rule value must be a plain number.
                    var aMin = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

                    if (spiral.A < aMin)
                    {
                        #region AlignmentSubEntity

                        // Wenn Elementeigenschaft  überschritten, kommt es zur Fehlermeldung
                        var r = new Result();
                        // With a fixed aMin of 100 and A 80 the shortfall is 20.
                        var dev = Math.Round(100 * ((aMin - spiral.A) / (aMin)), 2);
                        var timo = EntityDictionary[spiral];
                        var timo1 = timo.entity.EntityId.ToString() + "." + timo.index.ToString();
                        r.ID = "ID " + timo1;
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(spiral.StartPoint, spiral.EndPoint);
                            r.Station = ((Station)spiral.StartStation).ToString();
                            r.StationValue = spiral.StartStation;
                            r.highlightData = new HighlightData(this._Alignment, spiral.StartStation,
                             spiral.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = Double.NaN;
                        }
                        r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                        r.Value = "A= " + Math.Round(spiral.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "A > " + rule.Value + " " + rule.Unit; ;
                        resultList.Add(r);

                        #endregion AlignmentSubEntity
                    }
                }
            }
            // Second pass over top-level spiral entities; both passes can report results for
            // spirals found in each of them.
            var Clothoiden = Entities.Where(e => e.EntityType == AlignmentEntityType.Spiral);
            if (Clothoiden != null)
            {
                foreach (AlignmentCurve clothoid in Clothoiden)
                {
                    // Every spiral entity is guarded separately: a failed cast or a
                    // FormatException from the rule value is swallowed and that spiral is simply
                    // not reported.
                    try
                    {
                        // Relies on Spiral-typed entities being AlignmentSpiral; other classes
                        // throw and are skipped by the catch.
                        AlignmentSpiral spiral = (AlignmentSpiral)clothoid;
                        if (rule.Value.Contains("R"))
                        {
                            // Same choice as in the sub-entity pass: the smaller end radius scales
                            // the factor.
                            var r = Math.Min(spiral.RadiusIn, spiral.RadiusOut);
                            // Same parsing rule: only "<number>*R" parses; anything else throws
                            // and, inside this try, only skips this spiral.
                            var aMin = Convert.ToDouble(rule.Value.Replace("*R", ""), CultureInfo.InvariantCulture) * r;

                            if (spiral.A < aMin)
                            {
                                #region AlignmentSubEntity

                                // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung
                                var rr = new Result();
                                var dev = Math.Round(100 * ((aMin - spiral.A) / (aMin)), 2);
                                // Top-level spirals use the plain entity ID without an index
                                // suffix.
                                rr.ID = "ID " + spiral.EntityId;
                                try
                                {
                                    rr.SetMinAndMaxPointForAlignment(spiral.StartPoint, spiral.EndPoint);
                                    rr.Station = ((Station)spiral.StartStation).ToString();
                                    rr.StationValue = spiral.StartStation;
                                    rr.highlightData = new HighlightData(this._Alignment, spiral.StartStation,
                                        spiral.EndStation, HighlightCategory.Alignment);
                                }
                                catch
                                {
                                    rr.Station = "NaN";
                                    rr.StationValue = Double.NaN;
                                }
                                rr.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                                rr.Value = "A= " + Math.Round(spiral.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                                rr.Value3 = "R= " + Math.Round(r, 2) + " m";
                                rr.GraphicalZoomValue = rr.Value + " " + rr.Value3; ;
                                rr.GraphicalZoomValue1 = "A > " + rule.Value + " " + rule.Unit; ;
                                resultList.Add(rr);

                                #endregion AlignmentSubEntity
                            }
                        }
                        else
                        {
                            // Plain numeric bound for top-level spirals.
                            var aMin = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

                            if (spiral.A < aMin)
                            {
                                #region AlignmentSubEntity

                                // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung
                                var r = new Result();
                                var dev = Math.Round(100 * ((aMin - spiral.A) / (aMin)), 2);
                                r.ID = "ID " + spiral.EntityId;
                                try
                                {
                                    r.SetMinAndMaxPointForAlignment(spiral.StartPoint, spiral.EndPoint);
                                    r.Station = ((Station)spiral.StartStation).ToString();
                                    r.StationValue = spiral.StartStation;
                                    r.highlightData = new HighlightData(this._Alignment, spiral.StartStation,
                                        spiral.EndStation, HighlightCategory.Alignment);
                                }
                                catch
                                {
                                    r.Station = "NaN";
                                    r.StationValue = Double.NaN;
                                }
                                r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                                r.Value = "A= " + Math.Round(spiral.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                                r.GraphicalZoomValue = r.Value;
                                r.GraphicalZoomValue1 = "A > " + rule.Value + " " + rule.Unit; ;
                                resultList.Add(r);

                                #endregion AlignmentSubEntity
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // Results from both passes are merged and then sorted by start station.
            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test

            #endregion test evaluation
            return test;
        }

        /// <summary>
        /// Upper-bound counterpart of the minimum clothoid check: spirals whose A exceeds the fixed
        /// or radius-relative limit are reported, over spiral sub-entities and then top-level
        /// spiral entities.
        /// </summary>
        public Test CheckMaximumClothoidParameter(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            #region test evaluation

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart + " A < Amax; Amax = " + rule.Value + " " + rule.Unit;
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";
            // Same filter as in the minimum check, so the foreach cast to AlignmentSubEntitySpiral
            // holds.
            var spirals = _Alignment.GetSubEntities().Where(se => se.SubEntityType == AlignmentSubEntityType.Spiral);

            #region test

            List<Result> resultList = new List<Result>();

            // No try surrounds this loop, so a parse failure or a missing dictionary key ends the
            // method.
            foreach (AlignmentSubEntitySpiral spiral in spirals)
            {
                // The capital R selects the relative form; the same parsing limits as in the
                // minimum check apply.
                if (rule.Value.Contains("R"))
                {
                    var r = Math.Min(spiral.RadiusIn, spiral.RadiusOut);
                    // Example: "2*R" with radii 250 and 400 gives aMax = 2 * 250 = 500.
                    var aMax = Convert.ToDouble(rule.Value.Replace("*R", ""), CultureInfo.InvariantCulture) * r;

                    // Strict comparison: with aMax 500, A 520 is reported and A 500 passes.
                    if (spiral.A > aMax)
                    {
                        #region AlignmentSubEntity

                        // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung
                        var rr = new Result();
                        var dev = Math.Round(100 * ((aMax - spiral.A) / (aMax)), 2);
                        var timo = EntityDictionary[spiral];
                        var timo1 = timo.entity.EntityId.ToString() + "." + timo.index.ToString();
                        rr.ID = "ID " + timo1;
                        try
                        {
                            rr.SetMinAndMaxPointForAlignment(spiral.StartPoint, spiral.EndPoint);
                            rr.Station = ((Station)spiral.StartStation).ToString();
                            rr.StationValue = spiral.StartStation;
                            rr.highlightData = new HighlightData(this._Alignment, spiral.StartStation,
                             spiral.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            rr.Station = "NaN";
                            rr.StationValue = Double.NaN;
                        }
                        rr.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                        rr.Value = "A= " + Math.Round(spiral.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                        // The radius used for the bound is kept for the zoom text, printed with
                        // the current culture.
                        rr.Value3 = "R= " + Math.Round(r, 2) + " m";
                        rr.GraphicalZoomValue = rr.Value + " " + rr.Value3;
                        rr.GraphicalZoomValue1 = "A < " + rule.Value + " " + rule.Unit; ;
                        resultList.Add(rr);

                        #endregion AlignmentSubEntity
                    }
                }
                else
                {
                    // Plain numeric upper bound.
                    var aMax = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

                    if (spiral.A > aMax)
                    {
                        #region AlignmentSubEntity

                        // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung
                        var r = new Result();
                        var dev = Math.Round(100 * ((aMax - spiral.A) / (aMax)), 2);
                        var timo = EntityDictionary[spiral];
                        var timo1 = timo.entity.EntityId.ToString() + "." + timo.index.ToString();
                        r.ID = "ID " + timo1;
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(spiral.StartPoint, spiral.EndPoint);
                            r.Station = ((Station)spiral.StartStation).ToString();
                            r.StationValue = spiral.StartStation;
                            r.highlightData = new HighlightData(this._Alignment, spiral.StartStation,
                                spiral.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = Double.NaN;
                        }
                        r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                        r.Value = "A= " + Math.Round(spiral.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "A < " + rule.Value + " " + rule.Unit; ;
                        resultList.Add(r);

                        #endregion AlignmentSubEntity
                    }
                }
            }
            // Top-level spiral entities are checked after the sub-entities, with the same rule
            // interpretation.
            var Clothoiden = Entities.Where(e => e.EntityType == AlignmentEntityType.Spiral);
            if (Clothoiden != null)
            {
                foreach (AlignmentCurve clothoid in Clothoiden)
                {
                    // Per-spiral try: a failure drops only the current spiral.
                    try
                    {
                        AlignmentSpiral spiral = (AlignmentSpiral)clothoid;
                        if (rule.Value.Contains("R"))
                        {
                            var r = Math.Min(spiral.RadiusIn, spiral.RadiusOut);
                            // Same "<number>*R" parsing as in the sub-entity pass.
                            var aMax = Convert.ToDouble(rule.Value.Replace("*R", ""), CultureInfo.InvariantCulture) * r;

                            if (spiral.A > aMax)
                            {
                                #region AlignmentSubEntity

                                // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung
                                var rr = new Result();
                                var dev = Math.Round(100 * ((aMax - spiral.A) / (aMax)), 2);
                                // Top-level spirals are identified by entity ID alone.
                                rr.ID = "ID " + spiral.EntityId;
                                try
                                {
                                    rr.SetMinAndMaxPointForAlignment(spiral.StartPoint, spiral.EndPoint);
                                    rr.Station = ((Station)spiral.StartStation).ToString();
                                    rr.StationValue = spiral.StartStation;
                                    rr.highlightData = new HighlightData(this._Alignment, spiral.StartStation,
                                        spiral.EndStation, HighlightCategory.Alignment);
                                }
                                catch
                                {
                                    rr.Station = "NaN";
                                    rr.StationValue = Double.NaN;
                                }
                                rr.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                                rr.Value = "A= " + Math.Round(spiral.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                                rr.Value3 = "R= " + Math.Round(r, 2) + " m";
                                rr.GraphicalZoomValue = rr.Value + " " + rr.Value3;
                                rr.GraphicalZoomValue1 = "A < " + rule.Value + " " + rule.Unit; ;
                                resultList.Add(rr);

                                #endregion AlignmentSubEntity
                            }
                        }
                        else
                        {
                            // Fixed upper bound for top-level spirals.
                            var aMax = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

                            if (spiral.A > aMax)
                            {
                                #region AlignmentSubEntity

                                // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung
                                var r = new Result();
                                var dev = Math.Round(100 * ((aMax - spiral.A) / (aMax)), 2);
                                r.ID = "ID " + spiral.EntityId;
                                try
                                {
                                    r.SetMinAndMaxPointForAlignment(spiral.StartPoint, spiral.EndPoint);
                                    r.Station = ((Station)spiral.StartStation).ToString();
                                    r.StationValue = spiral.StartStation;
                                    r.highlightData = new HighlightData(this._Alignment, spiral.StartStation,
                                        spiral.EndStation, HighlightCategory.Alignment);
                                }
                                catch
                                {
                                    r.Station = "NaN";
                                    r.StationValue = Double.NaN;
                                }
                                r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                                r.Value = "A= " + Math.Round(spiral.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                                r.GraphicalZoomValue = r.Value;
                                r.GraphicalZoomValue1 = "A < " + rule.Value + " " + rule.Unit; ;
                                resultList.Add(r);

                                #endregion AlignmentSubEntity
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test

            #endregion test evaluation
            return test;
        }

        /// <summary>
        /// For each spiral-curve-spiral entity, compares the incoming spiral parameter to the
        /// outgoing one and reports those whose ratio exceeds the rule value.
        /// </summary>
        public Test CheckCompositeCurveRatio(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            #region test evaluation

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            // The heading shows the condition A1/A2 < value with the raw rule text.
            test.Heading1 = Resources.TestParameter + rule.Elementart + "; A1/A2 < " + rule.Value;
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            // Named rmin but used as the ratio limit, for example 1.5.
            var rmin = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            List<Result> resultList = new List<Result>();

            // ToList fixes the filtered set before iterating.
            foreach (AlignmentCurve curve in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralCurveSpiral).ToList())
            {
                // Each entity is guarded; a failed cast or a missing spiral drops only this
                // entity.
                try
                {
                    AlignmentSCS scs = (AlignmentSCS)curve;
                    var A1 = scs.SpiralIn.A;
                    var A2 = scs.SpiralOut.A;
                    // Only the in/out ratio is tested, not its inverse, so a short incoming spiral
                    // never fails. With A2 = 0 the ratio is positive infinity and is reported;
                    // with both zero it is NaN, the comparison is false and nothing is reported.
                    // Example: A1 300, A2 150 gives 2, above a limit of 1.5.
                    if (A1 / A2 > rmin)
                    {
                        #region AlignmentEtntity

                        // Wenn Elementeigenschaft nicht überschritten, kommt es zur Fehlermeldung

                        var r = new Result();

                        // Excess of the ratio in percent: ratio 2 against 1.5 gives 100 * 0.5 /
                        // 1.5 = 33.33.
                        var dev = Math.Round(100 * ((A1 / A2 - rmin) / (rmin)), 2);
                        r.ID = "ID " + scs.EntityId;
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(scs.StartPoint, scs.EndPoint);
                            r.Station = ((Station)scs.StartStation).ToString();
                            r.StationValue = scs.StartStation;
                            r.highlightData = new HighlightData(this._Alignment, scs.StartStation,
                            scs.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = Double.NaN;
                        }
                        // Both parameters are shown so the reader sees which side dominates.
                        r.Value = "A1= " + Math.Round(A1, 2).ToString(CultureInfo.InvariantCulture) + " m";
                        r.Value3 = "A2= " + Math.Round(A2, 2).ToString(CultureInfo.InvariantCulture) + " m";
                        r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                        r.GraphicalZoomValue = r.Value + " " + r.Value3; ;
                        r.GraphicalZoomValue1 = "A1 / A2 < " + rule.Value;
                        resultList.Add(r);

                        #endregion AlignmentEtntity
                    }
                }
                catch
                {
                }
            }
            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// Walks consecutive spiral-curve-spiral entities and reports a pair when they touch at the
        /// same station but the outgoing spiral of the first differs from the incoming spiral of
        /// the second.
        /// </summary>
        public Test CheckTurningLineEquality(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            #region test evaluation

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart + "; A2=A3";
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            List<Result> resultList = new List<Result>();

            // Ordered by start station because Entities is, so index i+1 is the next such entity
            // along the alignment, not necessarily the next entity of any kind.
            var _Entities = Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralCurveSpiral).ToList();

            // Count() on a List uses its Count property; the loop visits each adjacent pair once.
            for (int i = 0; i < _Entities.Count(); i++)
            {
                // Skipping the last index keeps i + 1 inside the list; with zero or one such
                // entity no pair is checked.
                if (i != _Entities.Count() - 1)
                {
                    // These casts sit outside the try, so an entity of another class with this
                    // type would end the check.
                    AlignmentSCS firstSCS = (AlignmentSCS)_Entities[i];
                    AlignmentSCS secondSCS = (AlignmentSCS)_Entities[i + 1];
                    try
                    {
                        // Both comparisons use exact double equality: the entities must share an
                        // identical station to count as adjacent, and any difference in A, however
                        // small, is reported.
                        if (firstSCS.EndStation == secondSCS.StartStation &&
                            firstSCS.SpiralOut.A != secondSCS.SpiralIn.A)
                        {
                            #region evaluation

                            var r = new Result();
                            r.ID = "ID " + firstSCS.EntityId;
                            try
                            {
                                // The extent runs from the first entity's start to the second
                                // entity's end, while the highlight covers only the first entity.
                                r.SetMinAndMaxPointForAlignment(firstSCS.StartPoint, secondSCS.EndPoint);
                                r.Station = ((Station)firstSCS.StartStation).ToString();
                                r.StationValue = firstSCS.StartStation;
                                r.highlightData = new HighlightData(this._Alignment, firstSCS.StartStation,
                                firstSCS.EndStation, HighlightCategory.Alignment);
                            }
                            catch
                            {
                                r.Station = "NaN";
                                r.StationValue = Double.NaN;
                            }
                            // No percentage is computed; Difference holds the second parameter so
                            // the zoom text shows both values side by side.
                            r.Value = "A2= " + Math.Round(firstSCS.SpiralOut.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                            r.Difference = "A3= " + Math.Round(secondSCS.SpiralIn.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                            r.GraphicalZoomValue = r.Value + " " + r.Difference;
                            r.GraphicalZoomValue1 = "A2 = A3";
                            resultList.Add(r);

                            #endregion evaluation
                        }
                    }
                    catch
                    { }
                }
            }

            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// Same pairing of touching spiral-curve-spiral entities as the equality check, but reports
        /// the pair when the ratio of the first outgoing A to the second incoming A exceeds the
        /// rule value.
        /// </summary>
        public Test CheckTurningLineRatio(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            #region test evaluation

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart + "; A2/A3 < " + rule.Value;
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            // Parsed once and used as the ratio limit.
            var amin = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            List<Result> resultList = new List<Result>();

            var _Entities = Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralCurveSpiral).ToList();

            for (int i = 0; i < _Entities.Count(); i++)
            {
                // Same guard as in the equality check, keeping i + 1 in range.
                if (i != _Entities.Count() - 1)
                {
                    AlignmentSCS firstSCS = (AlignmentSCS)_Entities[i];
                    AlignmentSCS secondSCS = (AlignmentSCS)_Entities[i + 1];
                    try
                    {
                        // Requires exact station contact; then, for example, A2 200 and A3 100
                        // give ratio 2, reported against a limit of 1.5. A zero A3 gives infinity
                        // and is reported.
                        if (firstSCS.EndStation == secondSCS.StartStation &&
                            (firstSCS.SpiralOut.A / secondSCS.SpiralIn.A) > amin)
                        {
                            #region evaluation

                            var r = new Result();
                            r.ID = "ID " + firstSCS.EntityId;
                            try
                            {
                                // The extent spans both entities so the zoom frames the whole
                                // pair.
                                r.SetMinAndMaxPointForAlignment(firstSCS.StartPoint, secondSCS.EndPoint);
                                r.Station = ((Station)firstSCS.StartStation).ToString();
                                r.StationValue = firstSCS.StartStation;
                                r.highlightData = new HighlightData(this._Alignment, firstSCS.StartStation,
                                firstSCS.EndStation, HighlightCategory.Alignment);
                            }
                            catch
                            {
                                r.Station = "NaN";
                                r.StationValue = Double.NaN;
                            }
                            // The report shows the two parameters; no percentage deviation is
                            // given.
                            r.Value = "A2= " + Math.Round(firstSCS.SpiralOut.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                            r.Difference = "A3= " + Math.Round(secondSCS.SpiralIn.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                            r.GraphicalZoomValue = r.Value + " " + r.Difference;
                            r.GraphicalZoomValue1 = "A2 / A3 < " + rule.Value;
                            resultList.Add(r);

                            #endregion evaluation
                        }
                    }
                    catch
                    { }
                }
            }

            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// Reports curve-line-curve entities whose connecting tangent is shorter than the rule
        /// value while the two arcs turn in opposite directions.
        /// </summary>
        public Test CheckMinimumLengthBetweenCurves(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            #region test evaluation

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart + "; Lmind = " + rule.Value + " " + rule.Unit;
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            List<Result> resultList = new List<Result>();

            // Minimum tangent length parsed from the rule value.
            var ccrMin = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            // The foreach casts each CurveLineCurve entity to AlignmentCTC outside any try, so a
            // different class would end the method.
            foreach (AlignmentCTC ctc in
                Entities.Where(e => e.EntityType == AlignmentEntityType.CurveLineCurve).ToList())
            {
                AlignmentSubEntityLine Tangent = ctc.Tangent;
                AlignmentSubEntityArc Arc1 = ctc.Arc1;
                AlignmentSubEntityArc Arc2 = ctc.Arc2;
                // Only opposite-turning arcs count, detected by differing Clockwise flags; two
                // arcs turning the same way are never reported here, however short the tangent.
                if (Tangent.Length < ccrMin && Arc1.Clockwise != Arc2.Clockwise)
                {
                    var r = new Result();
                    r.ID = "ID " + ctc.EntityId;
                    // With a minimum of 50 and a tangent of 30 the shortfall is 100 * 20 / 50 =
                    // 40.
                    var dev = Math.Round(100 * ((ccrMin - Tangent.Length) / (ccrMin)), 2);
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(ctc.StartPoint, ctc.EndPoint);
                        // The station points to the tangent itself, while the extent and highlight
                        // cover the whole curve-line-curve entity.
                        r.Station = ((Station)Tangent.StartStation).ToString();
                        r.StationValue = Tangent.StartStation;
                        r.highlightData = new HighlightData(this._Alignment, ctc.StartStation,
                            ctc.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        r.Station = "NaN";
                        r.StationValue = Double.NaN;
                    }
                    r.Value = "L= " + Math.Round(Tangent.Length, 2).ToString(CultureInfo.InvariantCulture) + " m";
                    r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                    r.GraphicalZoomValue = r.Value;
                    r.GraphicalZoomValue1 = "L > " + rule.Value + " " + rule.Unit;
                    resultList.Add(r);
                }
            }

            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// For each spiral-curve-spiral-curve-spiral entity, compares the angle of its second
        /// spiral against the rule value and reports those that reach or exceed it.
        /// </summary>
        public Test CheckSCSCSAngle(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            #region test evaluation

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart + " γ(A2) < " + rule.Value + " " + rule.Unit;
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            // The rule value read as the angle limit, in the unit the rule carries.
            var gamma = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            List<Result> resultList = new List<Result>();

            // Each entity is cast to AlignmentSCSCS outside any try, so an unexpected class ends
            // the check.
            foreach (var rawSCSCS in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralCurveSpiralCurveSpiral).ToList())
            {
                AlignmentSCSCS scscs = (AlignmentSCSCS)rawSCSCS;
                AlignmentSubEntitySpiral spiral = scscs.Spiral2;
                // Uses greater-or-equal, so an angle exactly equal to the limit is reported,
                // unlike the strict comparisons of most other checks.
                if (spiral.SPIAngle >= gamma)
                {
                    var r = new Result();
                    r.ID = "ID " + scscs.EntityId;
                    // Angle 25 against a limit of 20 gives 100 * 5 / 20 = 25.
                    var dev = Math.Round(100 * ((spiral.SPIAngle - gamma) / (gamma)), 2);
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(scscs.StartPoint, scscs.EndPoint);
                        r.Station = ((Station)scscs.StartStation).ToString();
                        r.StationValue = scscs.StartStation;
                        r.highlightData = new HighlightData(this._Alignment, scscs.StartStation,
                           scscs.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        r.Station = "NaN";
                        r.StationValue = Double.NaN;
                    }
                    // The value is labelled gon, and SPIAngle is printed as read without
                    // conversion.
                    r.Value = "γ(A2)= " + Math.Round(spiral.SPIAngle, 2).ToString(CultureInfo.InvariantCulture) + " gon";
                    r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                    r.GraphicalZoomValue = r.Value;
                    r.GraphicalZoomValue1 = "γ(A2)" + " <  " + rule.Value;
                    resultList.Add(r);
                }
            }

            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// Reports spiral-curve-spiral-curve-spiral entities whose two arcs have different radii.
        /// </summary>
        public Test CheckSCSCSRatio(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            #region test evaluation

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart + " R1≠R2";
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            // No rule value is parsed; the rule only enables the test.
            List<Result> resultList = new List<Result>();

            foreach (var rawSCSCS in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralCurveSpiralCurveSpiral).ToList())
            {
                AlignmentSCSCS scscs = (AlignmentSCSCS)rawSCSCS;
                AlignmentSubEntityArc a1 = scscs.Arc1;
                AlignmentSubEntityArc a2 = scscs.Arc2;
                // Exact double comparison: radii that differ only by rounding noise are still
                // reported.
                if (a1.Radius != a2.Radius)
                {
                    var r = new Result();
                    r.ID = "ID " + scscs.EntityId;
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(scscs.StartPoint, scscs.EndPoint);
                        r.Station = ((Station)scscs.StartStation).ToString();
                        r.StationValue = scscs.StartStation;
                        r.highlightData = new HighlightData(this._Alignment, scscs.StartStation,
                           scscs.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        r.Station = "NaN";
                        r.StationValue = Double.NaN;
                    }
                    // Both radii are shown; no percentage is computed.
                    r.Value = "R1= " + Math.Round(a1.Radius, 2).ToString(CultureInfo.InvariantCulture) + " m";
                    r.Difference = "R2= " + Math.Round(a2.Radius, 2).ToString(CultureInfo.InvariantCulture) + " m";
                    r.GraphicalZoomValue = r.Value + " " + r.Difference;
                    r.GraphicalZoomValue1 = "R1≠R2";
                    resultList.Add(r);
                }
            }

            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// For each single arc with lines on both sides, measures the angle between the two line
        /// directions in gon and reports arcs where it exceeds the rule value.
        /// </summary>
        public Test CheckFlachbogenDirectionalAngle(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            #region test evaluation

            // Parsed before the headings because the number, not the raw text, is printed below.
            double amin = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            // amin is concatenated as a double, so it prints with the current culture's decimal
            // separator.
            test.Heading1 = Resources.TestParameter + rule.Elementart + " γ < " + amin + " " + rule.Unit;
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            List<Result> resultList = new List<Result>();

            // The foreach cast to AlignmentArc sits outside the try, while the neighbour lookups
            // and angle computation sit inside it.
            foreach (AlignmentArc Arc in Entities.Where(e => e.EntityType == AlignmentEntityType.Arc).ToList())
            {
                try
                {
                    // Neighbours are found by EntityBefore and EntityAfter among the curve
                    // entities; a neighbour that is not a line throws on the cast, and a missing
                    // one leaves null so the StartPoint access below throws, and either way the
                    // catch skips the arc. Only arcs with a line on both sides are measured.
                    AlignmentLine Line1 =
                           (AlignmentLine)
                           this.Entities.Where(e => e.EntityId == Arc.EntityBefore).FirstOrDefault();
                    AlignmentLine Line2 =
                           (AlignmentLine)
                           this.Entities.Where(e => e.EntityId == Arc.EntityAfter).FirstOrDefault();

                    // Each line's direction vector runs from its start to its end, so the angle is
                    // between the incoming and outgoing directions.
                    Autodesk.AutoCAD.Geometry.Vector2d p1 = Line1.StartPoint.GetVectorTo(Line1.EndPoint);
                    Autodesk.AutoCAD.Geometry.Vector2d p2 = Line2.StartPoint.GetVectorTo(Line2.EndPoint);
                    // GetAngleTo returns radians between 0 and π, and the factor 200/π scales it
                    // to gon. π/4 becomes 50.
                    double angle = (200.0 / System.Math.PI) * p1.GetAngleTo(p2);

                    // Strict comparison: with a limit of 10 gon, 10 passes and 12 is reported.
                    if (angle > amin)
                    {
                        var r = new Result();
                        // Angle 12 against a limit of 10 gives 100 * 2 / 10 = 20.
                        var dev = Math.Round(100 * ((angle - amin) / (amin)), 2);
                        r.ID = "ID " + Arc.EntityId;
                        try
                        {
                            // The extent and highlight run from the start of the preceding line to
                            // the end of the following one, so the zoom frames the whole
                            // line-arc-line group.
                            r.SetMinAndMaxPointForAlignment(Line1.StartPoint, Line2.EndPoint);
                            r.Station = ((Station)Arc.StartStation).ToString();
                            r.StationValue = Arc.StartStation;
                            r.highlightData = new HighlightData(this._Alignment, Line1.StartStation,
                                Line2.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = Double.NaN;
                        }
                        r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                        r.Value = "γ= " + Math.Round(angle, 2).ToString(CultureInfo.InvariantCulture) + " gon";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "γ < " + amin + " " + rule.Unit;
                        resultList.Add(r);
                    }
                }
                catch
                { }
            }
            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test

            return test;
        }

        /// <summary>
        /// Reports single arcs shorter than the rule value, framing each one by its neighbouring
        /// lines.
        /// </summary>
        public Test CheckFlachbogenLength(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            #region test evaluation

            // Named amin but used as the minimum arc length.
            double amin = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart + " L > Lmind; Lmind = " + amin + " " + rule.Unit;
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            List<Result> resultList = new List<Result>();

            foreach (AlignmentArc Arc in Entities.Where(e => e.EntityType == AlignmentEntityType.Arc).ToList())
            {
                try
                {
                    // The neighbour lookups affect the outcome even though the condition only uses
                    // Arc.Length: a neighbour that is not a line throws on the cast and the arc is
                    // skipped, while a missing neighbour gives null and the arc is still tested.
                    AlignmentLine Line1 =
                   (AlignmentLine)
                   this.Entities.Where(e => e.EntityId == Arc.EntityBefore).FirstOrDefault();
                    AlignmentLine Line2 =
                           (AlignmentLine)
                           this.Entities.Where(e => e.EntityId == Arc.EntityAfter).FirstOrDefault();
                    // Strict comparison, so an arc exactly at the minimum passes.
                    if (Arc.Length < amin)
                    {
                        var r = new Result();
                        // Minimum 40 and arc length 30 give 100 * 10 / 40 = 25.
                        var dev = Math.Round(100 * ((amin - Arc.Length) / (amin)), 2);
                        r.ID = "ID " + Arc.EntityId;
                        try
                        {
                            // With a missing neighbour, Line1 or Line2 is null and this throws
                            // into the inner catch, so the result is still added with the station
                            // "NaN".
                            r.SetMinAndMaxPointForAlignment(Line1.StartPoint, Line2.EndPoint);
                            r.Station = ((Station)Arc.StartStation).ToString();
                            r.StationValue = Arc.StartStation;
                            r.highlightData = new HighlightData(this._Alignment, Line1.StartStation,
                                Line2.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = Double.NaN;
                        }
                        r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                        r.Value = "L= " + Math.Round(Arc.Length, 2).ToString(CultureInfo.InvariantCulture) + " m";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "L > " + amin + " " + rule.Unit;
                        resultList.Add(r);
                    }
                }
                catch
                { }
            }
            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// For each spiral-spiral entity with lines on both sides, measures the angle between the
        /// line directions in gon and reports those above the rule value.
        /// </summary>
        public Test CheckScheitelklothoidDeirectionalAngle(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            #region test evaluation

            double amin = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart + " γ < " + amin + " " + rule.Unit;
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            List<Result> resultList = new List<Result>();

            // Spiral-spiral entities are cast to AlignmentSTS by the foreach, outside the try, so
            // a cast failure ends the check instead of skipping one entity.
            foreach (AlignmentSTS Scheitelklothoid in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralSpiral).ToList())
            {
                try
                {
                    // As for arcs: a non-line neighbour throws on the cast, a missing one throws
                    // on the StartPoint access, and the catch skips the entity.
                    AlignmentLine Line1 =
                           (AlignmentLine)
                           this.Entities.Where(e => e.EntityId == Scheitelklothoid.EntityBefore).FirstOrDefault();
                    AlignmentLine Line2 =
                           (AlignmentLine)
                           this.Entities.Where(e => e.EntityId == Scheitelklothoid.EntityAfter).FirstOrDefault();

                    Autodesk.AutoCAD.Geometry.Vector2d p1 = Line1.StartPoint.GetVectorTo(Line1.EndPoint);
                    Autodesk.AutoCAD.Geometry.Vector2d p2 = Line2.StartPoint.GetVectorTo(Line2.EndPoint);
                    // Same conversion to gon as in the arc check.
                    double angle = (200.0 / System.Math.PI) * p1.GetAngleTo(p2);

                    // Strictly above the limit is reported.
                    if (angle > amin)
                    {
                        var r = new Result();
                        // Angle 30 against a limit of 25 gives 100 * 5 / 25 = 20.
                        var dev = Math.Round(100 * ((angle - amin) / (amin)), 2);
                        r.ID = "ID " + Scheitelklothoid.EntityId;
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(Line1.StartPoint, Line2.EndPoint);
                            r.Station = ((Station)Scheitelklothoid.StartStation).ToString();
                            r.StationValue = Scheitelklothoid.StartStation;
                            r.highlightData = new HighlightData(this._Alignment, Line1.StartStation,
                                Line2.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = Double.NaN;
                        }
                        r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                        r.Value = "γ= " + Math.Round(angle, 2).ToString(CultureInfo.InvariantCulture) + " gon";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "γ < " + amin + " " + rule.Unit;
                        resultList.Add(r);
                    }
                }
                catch
                { }
            }
            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// Reports spiral-spiral entities whose total length is below the rule value.
        /// </summary>
        public Test CheckScheitelklothoideLength(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            #region test evaluation

            // Minimum length parsed from the rule value.
            double amin = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart + " L > Lmind; Lmind = " + amin + " " + rule.Unit;
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            List<Result> resultList = new List<Result>();

            // Same AlignmentSTS cast as in the angle check, outside the try.
            foreach (AlignmentSTS SS in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralSpiral).ToList())
            {
                try
                {
                    // A neighbour that is not a line skips the entity; a missing one leaves null
                    // and only the extent and highlight fall back to "NaN".
                    AlignmentLine Line1 =
                           (AlignmentLine)
                           this.Entities.Where(e => e.EntityId == SS.EntityBefore).FirstOrDefault();
                    AlignmentLine Line2 =
                           (AlignmentLine)
                           this.Entities.Where(e => e.EntityId == SS.EntityAfter).FirstOrDefault(); ;

                    // Compares the length of the whole entity, covering both spirals, against the
                    // minimum.
                    if (SS.Length < amin)
                    {
                        var r = new Result();
                        // Minimum 100 and length 80 give 100 * 20 / 100 = 20.
                        var dev = Math.Round(100 * ((amin - SS.Length) / (amin)), 2);
                        r.ID = "ID " + SS.EntityId;
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(Line1.StartPoint, Line2.EndPoint);
                            r.Station = ((Station)SS.StartStation).ToString();
                            r.StationValue = SS.StartStation;
                            r.highlightData = new HighlightData(this._Alignment, Line1.StartStation,
                                Line2.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = Double.NaN;
                        }
                        r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                        r.Value = "L= " + Math.Round(SS.Length, 2).ToString(CultureInfo.InvariantCulture) + " m";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "L > " + amin + " " + rule.Unit;
                        resultList.Add(r);
                    }
                }
                catch
                { }
            }
            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// Reports spiral-spiral entities whose incoming and outgoing spirals have different
        /// parameters A.
        /// </summary>
        public Test CheckScheitelklothoideEquality(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            #region test evaluation

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart + "; A1 = A2 ";
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            List<Result> resultList = new List<Result>();

            // Cast to AlignmentSTS by the foreach outside the try.
            foreach (AlignmentSTS SS in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralSpiral).ToList())
            {
                try
                {
                    // The lines only frame the report; a non-line neighbour still makes the cast
                    // throw and skips the entity.
                    AlignmentLine Line1 =
                           (AlignmentLine)
                           this.Entities.Where(e => e.EntityId == SS.EntityBefore).FirstOrDefault();
                    AlignmentLine Line2 =
                           (AlignmentLine)
                           this.Entities.Where(e => e.EntityId == SS.EntityAfter).FirstOrDefault(); ;
                    AlignmentSubEntitySpiral spiral1 = SS.SpiralIn;
                    AlignmentSubEntitySpiral spiral2 = SS.SpiralOut;

                    // Exact double comparison, so any difference in A is reported.
                    if (spiral1.A != spiral2.A)
                    {
                        #region evaluation

                        var r = new Result();
                        r.ID = "ID " + SS.EntityId;
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(Line1.StartPoint, Line2.EndPoint);
                            r.Station = ((Station)SS.StartStation).ToString();
                            r.StationValue = SS.StartStation;
                            r.highlightData = new HighlightData(this._Alignment, Line1.StartStation,
                                Line2.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = Double.NaN;
                        }
                        // Both parameters are reported; no percentage is computed.
                        r.Value = "A1= " + Math.Round(spiral1.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                        r.Difference = "A2= " + Math.Round(spiral2.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                        r.GraphicalZoomValue = r.Value + " " + r.Difference;
                        r.GraphicalZoomValue1 = "A1 = A2";
                        resultList.Add(r);

                        #endregion evaluation
                    }
                }
                catch
                { }
            }

            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// Like the equality check, but reports only spiral-spiral entities whose two spirals
        /// differ both in A and in CurveType.
        /// </summary>
        public Test CheckWendeklothoideOppositeCurveEquality(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            #region test evaluation

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart + " A1 = A2 ";
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            List<Result> resultList = new List<Result>();

            // Cast to AlignmentSTS by the foreach, outside the try.
            foreach (AlignmentSTS SS in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralSpiral).ToList())
            {
                try
                {
                    // Neighbour resolution follows the same cast-or-skip pattern as the other
                    // spiral-spiral checks.
                    AlignmentLine Line1 =
                           (AlignmentLine)
                           this.Entities.Where(e => e.EntityId == SS.EntityBefore).FirstOrDefault();
                    AlignmentLine Line2 =
                           (AlignmentLine)
                           this.Entities.Where(e => e.EntityId == SS.EntityAfter).FirstOrDefault(); ;
                    AlignmentSubEntitySpiral spiral1 = SS.SpiralIn;
                    AlignmentSubEntitySpiral spiral2 = SS.SpiralOut;

                    // Both conditions must hold; equal parameters or equal curve types mean
                    // nothing is reported.
                    if (spiral1.A != spiral2.A && spiral1.CurveType != spiral2.CurveType)
                    {
                        #region evaluation

                        var r = new Result();
                        r.ID = "ID " + SS.EntityId;
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(Line1.StartPoint, Line2.EndPoint);
                            r.Station = ((Station)SS.StartStation).ToString();
                            r.StationValue = SS.StartStation;
                            r.highlightData = new HighlightData(this._Alignment, Line1.StartStation,
                                Line2.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = Double.NaN;
                        }
                        r.Value = "A1= " + Math.Round(spiral1.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                        r.Difference = "A2= " + Math.Round(spiral2.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                        r.GraphicalZoomValue = r.Value + " " + r.Difference;
                        r.GraphicalZoomValue1 = "A1 = A2";
                        resultList.Add(r);

                        #endregion evaluation
                    }
                }
                catch
                { }
            }

            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// Extends the Wendeklothoide equality check with a ratio limit: entities are reported only
        /// when the two A values differ, their curve types differ and A1/A2 exceeds the rule value.
        /// </summary>
        public Test CheckWendeklothoideOppositeCurveRatio(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            #region test evaluation

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart + " A1 = A2 ";
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test
            // The ratio limit taken from the rule value.
            var amin = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            List<Result> resultList = new List<Result>();

            // Cast to AlignmentSTS by the foreach, outside the try.
            foreach (AlignmentSTS SS in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralSpiral).ToList())
            {
                try
                {
                    AlignmentLine Line1 =
                           (AlignmentLine)
                           this.Entities.Where(e => e.EntityId == SS.EntityBefore).FirstOrDefault();
                    AlignmentLine Line2 =
                           (AlignmentLine)
                           this.Entities.Where(e => e.EntityId == SS.EntityAfter).FirstOrDefault(); ;
                    AlignmentSubEntitySpiral spiral1 = SS.SpiralIn;
                    AlignmentSubEntitySpiral spiral2 = SS.SpiralOut;

                    // The ratio is incoming over outgoing only: A1 300 and A2 200 give 1.5,
                    // reported against a limit of 1.2, while the reverse order gives 0.67 and
                    // passes.
                    if (spiral1.A != spiral2.A && spiral1.CurveType != spiral2.CurveType && spiral1.A / spiral2.A > amin)
                    {
                        #region evaluation

                        var r = new Result();
                        r.ID = "ID " + SS.EntityId;
                        // Ratio 1.5 against 1.2 gives 100 * 0.3 / 1.2 = 25.
                        var dev = Math.Round(100 * ((spiral1.A / spiral2.A - amin) / (amin)), 2);
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(Line1.StartPoint, Line2.EndPoint);
                            r.Station = ((Station)SS.StartStation).ToString();
                            r.StationValue = SS.StartStation;
                            r.highlightData = new HighlightData(this._Alignment, Line1.StartStation,
                                Line2.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = Double.NaN;
                        }
                        // A2 goes into Value3, and the zoom text combines A1 with the percentage
                        // held in Difference.
                        r.Value = "A1= " + Math.Round(spiral1.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                        r.Value3 = "A2= " + Math.Round(spiral2.A, 2).ToString(CultureInfo.InvariantCulture) + " m";
                        r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                        r.GraphicalZoomValue = r.Value + " " + r.Difference;
                        r.GraphicalZoomValue1 = "A1 = A2";
                        resultList.Add(r);

                        #endregion evaluation
                    }
                }
                catch
                { }
            }

            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test
            return test;
        }

        /// <summary>
        /// For each spiral-spiral entity with lines on both sides, reports those whose two spirals
        /// have the same direction and whose line directions form an angle below the rule value in
        /// gon.
        /// </summary>
        public Test CheckEiklothoideDirectionalAngle(Rule rule)
        {
            var test = new Test();
            if (_Alignment == null)
            {
                return null;
            }
            #region test evaluation

            // The rule value is the angle threshold; the heading shows it as the required lower
            // bound.
            double amin = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            test.ElementCategory = ElementCategory.Alignment;
            test.TestName = rule.Name;

            test.TestDescription = "- " + rule.Description;
            test.Heading1 = Resources.TestParameter + rule.Elementart + " γ > " + amin + " " + rule.Unit;
            test.Heading2 = Resources.DetectedDeviation;
            test.Heading2Colour = "Black";

            #endregion test evaluation

            #region test

            List<Result> resultList = new List<Result>();

            // Cast to AlignmentSTS by the foreach, outside the try.
            foreach (AlignmentSTS SS in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralSpiral).ToList())
            {
                try
                {
                    // A non-line or missing neighbour throws before the angle is computed, so such
                    // entities are skipped by the catch.
                    AlignmentLine Line1 =
                           (AlignmentLine)
                           this.Entities.Where(e => e.EntityId == SS.EntityBefore).FirstOrDefault();
                    AlignmentLine Line2 =
                           (AlignmentLine)
                           this.Entities.Where(e => e.EntityId == SS.EntityAfter).FirstOrDefault(); ;
                    AlignmentSubEntitySpiral spiral1 = SS.SpiralIn;
                    AlignmentSubEntitySpiral spiral2 = SS.SpiralOut;

                    Autodesk.AutoCAD.Geometry.Vector2d p1 = Line1.StartPoint.GetVectorTo(Line1.EndPoint);
                    Autodesk.AutoCAD.Geometry.Vector2d p2 = Line2.StartPoint.GetVectorTo(Line2.EndPoint);
                    // Converted to gon as in the other angle checks; parallel line directions give
                    // 0.
                    double angle = (200.0 / System.Math.PI) * p1.GetAngleTo(p2);

                    // Both conditions must hold: spirals of opposite direction are never reported
                    // here, whatever the angle, and for same-direction spirals the comparison is
                    // strict, so exactly amin passes.
                    if (spiral1.Direction == spiral2.Direction && angle < amin)
                    {
                        var r = new Result();
                        var dev = Math.Round(100 * ((angle - amin) / (amin)), 2);
                        r.ID = "ID " + SS.EntityId;
                        try
                        {
                            // The extent and highlight span from the start of the preceding line
                            // to the end of the following one.
                            r.SetMinAndMaxPointForAlignment(Line1.StartPoint, Line2.EndPoint);
                            r.Station = ((Station)SS.StartStation).ToString();
                            r.StationValue = SS.StartStation;
                            r.highlightData = new HighlightData(this._Alignment, Line1.StartStation,
                                Line2.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = Double.NaN;
                        }
                        r.Difference = Resources.Deviation + dev.ToString(CultureInfo.InvariantCulture) + " %";
                        r.Value = "γ= " + Math.Round(angle, 2).ToString(CultureInfo.InvariantCulture) + " gon";
                        r.GraphicalZoomValue = r.Value;
                        // The zoom text states the required condition, angle above the limit.
                        r.GraphicalZoomValue1 = "γ > " + amin + " " + rule.Unit;
                        resultList.Add(r);
                    }
                }
                catch
                { }
            }
            if (resultList.Count == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            // Sorted by start station like every other check, with NaN stations first.
            test.Results = resultList.OrderBy(r => r.StationValue);

            #endregion test

            return test;
        }

        #endregion Global checks functions

        #endregion Global checks
    }
}
