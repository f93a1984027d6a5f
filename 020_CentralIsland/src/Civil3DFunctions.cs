/*
 * Finds the corridor baselines, regions, profile, link codes and assembly stations tied to a
 * chosen alignment, and supplies static geometry and drawing helpers for alignment lines and arcs.
 * SearchDataAlignment fills the instance properties in one transaction. SetNoNull must run after
 * it, since it builds a baseline from the Alignment, Profile and Corridor the search left. Most
 * intersection helpers turn alignment entities into temporary AutoCAD lines and arcs through
 * GetLineEntity and GetArcEntity, call IntersectWith, then delete the temporaries. Point3d.Origin
 * or Point2d.Origin is the "no result" value callers test for. Other static methods erase
 * alignments by name, look up assemblies and copy subassembly targets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.AutoCAD.Internal;
using AutoCAD.Extensions.Geometry;

namespace CentralIsland
{
    public class Civil3DFunctions
    {
        /// <summary>
        /// Name of the baseline SetNoNull created. It stays empty when the search found a baseline,
        /// because SetNull resets it at the start of every search.
        /// </summary>
        public string _baselinecreate;

        /// <summary>
        /// After SearchDataAlignment, the last matching baseline in corridor and baseline order, or
        /// the one SetNoNull adds; null when none matched.
        /// </summary>
        public Baseline Baseline { get; set; }

        public Profile Profile { get; set; }

        public Alignment Alignment { get; set; }

        /// <summary>
        /// Corridor that holds Baseline; SetNoNull falls back to its argument when this is null.
        /// </summary>
        public Corridor Corridor { get; set; }

        /// <summary>
        /// Each distinct corridor holding a baseline with a region on the searched alignment; the
        /// search reads link codes from all of them.
        /// </summary>
        public List<Corridor> AllCorridor { get; set; }

        public BaselineRegion BaselineRegion { get; set; }

        /// <summary>
        /// Each distinct matching baseline; its regions supply ListStations.
        /// </summary>
        public List<Baseline> ListBaseline { get; set; }

        /// <summary>
        /// Distinct link codes of all corridors in AllCorridor, in first-seen order.
        /// </summary>
        public List<string> ListAssemblyCodes { get; set; }

        /// <summary>
        /// Distinct applied-assembly stations of every region of the baselines in ListBaseline,
        /// kept in the order found and not sorted.
        /// </summary>
        public List<double> ListStations { get; set; }

        public Civil3DFunctions()
        {
            this.SetNull();
        }

        /// <summary>
        /// Resets all results. AllCorridor and ListAssemblyCodes become new empty lists, while
        /// ListStations and ListBaseline become null, so code that reads them before a search must
        /// check for null.
        /// </summary>
        private void SetNull()
        {
            this._baselinecreate = string.Empty;
            this.Baseline = null;
            this.Alignment = null;
            this.Corridor = null;
            this.Profile = null;
            this.Profile = null;
            this.BaselineRegion = null;
            this.ListAssemblyCodes = null;
            this.ListStations = null;
            this.ListBaseline = null;
            this.AllCorridor = new List<Corridor>();
            this.ListAssemblyCodes = new List<string>();
        }

        public void SearchDataAlignment(Alignment oAlignment, Point2d rPickPoint)
        {
            // Clearing first means each call reports only the alignment passed now, with nothing
            // kept from an earlier search.
            this.SetNull();
            this.ListStations = new List<double>();
            if (this.ListBaseline != null)
            {
                this.ListBaseline.Clear();
            }
            else
            {
                this.ListBaseline = new List<Baseline>();
            }
            this.ListAssemblyCodes.Clear();
            // Both branches below overwrite the single-valued properties, so they end holding the
            // last matching region in corridor, baseline and region order. The flag only decides
            // whether the lists are checked for duplicates before adding.
            bool flag = false;
            using (Transaction transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                if (CivilApplication.ActiveDocument.CorridorCollection != null)
                {
                    foreach (ObjectId objectId in CivilApplication.ActiveDocument.CorridorCollection)
                    {
                        // Corridors are opened for write where they can be, else for read.
                        Corridor corridor;
                        try
                        {
                            corridor = transaction.GetObject(objectId, OpenMode.ForWrite) as Corridor;
                        }
                        catch
                        {
                            corridor = transaction.GetObject(objectId, OpenMode.ForRead) as Corridor;
                        }
                        BaselineCollection baselines = corridor.Baselines;
                        foreach (Baseline baseline in baselines)
                        {
                            Alignment alignment;
                            Profile profile;
                            // A baseline whose alignment or profile cannot be opened for write is
                            // skipped as a whole, so it never reaches the lists.
                            try
                            {
                                alignment = (transaction.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment);
                                profile = (transaction.GetObject(baseline.ProfileId, OpenMode.ForWrite) as Profile);
                            }
                            catch
                            {
                                continue;
                            }
                            // Matching is by alignment name, not ObjectId, and a baseline needs a
                            // profile to match. A matching baseline with no regions is never
                            // recorded, since recording happens only inside the region loop.
                            if (alignment != null && profile != null && alignment.Name.Equals(oAlignment.Name))
                            {
                                IEnumerator enumerator2 = baseline.BaselineRegions.GetEnumerator();
                                while (enumerator2.MoveNext())
                                {
                                    BaselineRegion baselineRegion;
                                    if ((baselineRegion = (BaselineRegion)enumerator2.Current) != null)
                                    {
                                        if (!flag)
                                        {
                                            this.Profile = profile;
                                            this.Baseline = baseline;
                                            this.Corridor = corridor;
                                            this.AllCorridor.Add(corridor);
                                            this.BaselineRegion = baselineRegion;
                                            this.ListBaseline.Add(baseline);
                                            this.Alignment = alignment;
                                            flag = true;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                if (!this.ListBaseline.Contains(baseline))
                                                {
                                                    this.ListBaseline.Add(baseline);
                                                }
                                                this.Baseline = baseline;
                                                this.Profile = profile;
                                                this.Corridor = corridor;
                                                this.BaselineRegion = baselineRegion;
                                                flag = true;
                                                this.Alignment = alignment;
                                                if (!this.AllCorridor.Contains(corridor))
                                                {
                                                    this.AllCorridor.Add(corridor);
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Link codes are merged across all matching corridors with exact, case-sensitive
                // string comparison; a corridor returning null or no codes adds nothing.
                if (this.Corridor != null && this.AllCorridor.Count > 0)
                {
                    foreach (Corridor corridor2 in this.AllCorridor)
                    {
                        string[] linkCodes = corridor2.GetLinkCodes();
                        if (linkCodes != null && linkCodes.Length != 0)
                        {
                            foreach (string text in linkCodes)
                            {
                                if (!this.ListAssemblyCodes.Contains(text))
                                {
                                    this.ListAssemblyCodes.Add(text);
                                }
                            }
                        }
                    }
                }
                // Stations are merged by exact double equality, so 50.0 and 50.0000001 both stay
                // in the list.
                if (this.ListBaseline.Count > 0)
                {
                    foreach (Baseline baseline2 in this.ListBaseline)
                    {
                        foreach (BaselineRegion baselineRegion2 in baseline2.BaselineRegions)
                        {
                            foreach (double num2 in baselineRegion2.AppliedAssemblies.Stations())
                            {
                                if (!this.ListStations.Contains(num2))
                                {
                                    this.ListStations.Add(num2);
                                }
                            }
                        }
                    }
                }
                // When no corridor baseline used the alignment, the passed alignment and the first
                // of its profile ids are taken instead, opened for read. Corridor and Baseline
                // stay null, which is the case SetNoNull handles. An alignment with no profiles
                // leaves Profile null.
                if (this.Alignment == null)
                {
                    this.Alignment = oAlignment;
                    ObjectIdCollection profileIds = oAlignment.GetProfileIds();
                    if (profileIds != null && profileIds.Count > 0)
                    {
                        ObjectId objectId2 = oAlignment.GetProfileIds()[0];
                        if (!objectId2.Equals(ObjectId.Null))
                        {
                            this.Profile = (transaction.GetObject(objectId2, OpenMode.ForRead) as Profile);
                        }
                    }
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Fills only the gaps left by SearchDataAlignment. The given corridor is used when none
        /// was found, and when no baseline was found a new one is added on Alignment and Profile,
        /// named from the alignment and remembered in _baselinecreate. Alignment and Profile must
        /// be set, because reading Name or ObjectId on a null property throws.
        /// </summary>
        public void SetNoNull(Corridor corridor)
        {
            if (this.Corridor == null)
            {
                this.Corridor = corridor;
            }
            if (this.Baseline == null)
            {
                this._baselinecreate = this.Alignment.Name + "_§§§Baseline";
                this.Baseline = this.Corridor.Baselines.Add(this._baselinecreate, this.Alignment.ObjectId, this.Profile.ObjectId);
            }
        }

        /// <summary>
        /// Returns the first entity whose station range holds dStation. Ranges are half-open, so a
        /// shared boundary goes to the later entity, and the alignment's ending station is closed
        /// so it still matches the last entity. With curves over 0–100 and 100–250, station 100 and
        /// station 250 both give the second. Entities the cast does not turn into an AlignmentCurve
        /// become null, throw on StartStation and are skipped by the catch. Null means no entity
        /// matched.
        /// </summary>
        public static AlignmentEntity SearchAlignmentEntity(Alignment oAlignment, double dStation)
        {
            foreach (object obj in oAlignment.Entities)
            {
                try
                {
                    AlignmentCurve alignmentCurve = obj as AlignmentCurve;
                    if ((dStation >= alignmentCurve.StartStation && dStation < alignmentCurve.EndStation) || (dStation.Equals(alignmentCurve.EndStation) && dStation.Equals(oAlignment.EndingStation)))
                    {
                        return alignmentCurve;
                    }
                }
                catch
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Rounds to three decimals and names the station after the rounded value, e.g. 123.45678
        /// becomes 123.457 with the name "Station_123.457". Convert.ToString follows the current
        /// culture, so the separator may be a comma. Any exception from the region is swallowed, so
        /// the caller cannot tell whether the station was added.
        /// </summary>
        public static void AddStation(double dStation, BaselineRegion oBaselineRegion)
        {
            dStation = Math.Round(dStation, 3);
            string itemName = "Station_" + Convert.ToString(dStation);
            try
            {
                oBaselineRegion.AddStation(dStation, itemName);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Projects the point onto every line and arc with GetIntersection, clamping to the nearer
        /// endpoint when the foot falls outside the entity. It keeps the projection nearest in plan
        /// and reads that projection's station with StationOffset. Spirals and other entity types
        /// are skipped. 1E+32 is a starting distance any real distance beats. When no entity gives
        /// a projection, false comes back and both ref values are untouched.
        /// </summary>
        public static bool GetNearestPointOnAligment(Alignment alignment, Point3d point, ref double station, ref Point3d rPoint)
        {
            bool result = false;
            double num = 0.0;
            double num2 = 0.0;
            double num3 = 1E+32;
            for (int i = 0; i < alignment.Entities.Count; i++)
            {
                AlignmentEntity alignmentEntity = alignment.Entities[i];
                AlignmentEntityType entityType = alignmentEntity.EntityType;
                if (entityType.Equals(AlignmentEntityType.Line) || (entityType = alignmentEntity.EntityType).Equals(AlignmentEntityType.Arc))
                {
                    Point3d point3d = Civil3DFunctions.GetIntersection(alignmentEntity, point, true);
                    // A projection equal to Point3d.Origin is GetIntersection's "none" value and
                    // is ignored.
                    if (!point3d.Equals(Point3d.Origin))
                    {
                        double num4 = point3d.Distance2dTo(point);
                        if (num4 < num3)
                        {
                            num3 = num4;
                            rPoint = point3d;
                            try
                            {
                                alignment.StationOffset(point3d.X, point3d.Y, ref num2, ref num);
                            }
                            catch
                            {
                                continue;
                            }
                            station = num2;
                            result = true;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets station and offset from StationOffset for the point and returns true once a call
        /// succeeds with an offset below the starting 1E+32; station then holds that station. If
        /// every call throws, or the alignment has no entities, station is unchanged and false
        /// comes back.
        /// </summary>
        public static bool GetNearestStationOnAligment(Alignment alignment, Point3d point, ref double station)
        {
            bool result = false;
            double num = 0.0;
            double num2 = 0.0;
            double num3 = 1E+32;
            for (int i = 0; i < alignment.Entities.Count; i++)
            {
                try
                {
                    alignment.StationOffset(point.X, point.Y, ref num2, ref num);
                    if (num < num3)
                    {
                        station = num2;
                        num3 = num;
                        result = true;
                    }
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the plan foot of the perpendicular from oPointE onto a line or arc entity, with Z
        /// set to 0. With Endpoint true, a foot beyond the entity is replaced by the nearer
        /// endpoint; with Endpoint false, Point3d.Origin is returned instead. Entity types other
        /// than lines and arcs also give Point3d.Origin.
        /// </summary>
        public static Point3d GetIntersection(AlignmentEntity pAlignmentEntity, Point3d oPointE, bool Endpoint = true)
        {
            double num = 0.0;
            // Coordinates are shifted toward zero before the slope arithmetic and shifted back at
            // the end. The shift is the smaller coordinate rounded down to a multiple of 10000,
            // e.g. (512345, 6123456) gives 510000 and the local point (2345, 5613456). When the
            // smaller coordinate is at most 10000, there is no shift.
            double num2 = Math.Min(oPointE.X, oPointE.Y);
            if (num2 > 10000.0)
            {
                num = Math.Floor(num2 / 10000.0) * 10000.0;
            }
            Point3d point3d = new Point3d(oPointE.X - num, oPointE.Y - num, 0.0);
            Point3d origin = Point3d.Origin;
            if (pAlignmentEntity.EntityType.Equals(AlignmentEntityType.Line))
            {
                Point3d point3d2 = new Point3d(((AlignmentLine)pAlignmentEntity).StartPoint.X - num, ((AlignmentLine)pAlignmentEntity).StartPoint.Y - num, 0.0);
                Point3d point3d3 = new Point3d(((AlignmentLine)pAlignmentEntity).EndPoint.X - num, ((AlignmentLine)pAlignmentEntity).EndPoint.Y - num, 0.0);
                // The normal through the point is built as a 200000-unit segment at the line's
                // angle plus a quarter turn; only its two end points are used, to get its slope.
                double num3 = point3d2.GetVectorTo(point3d3).GetAngle2d() + 1.5707963267948966;
                Point3d point3d4 = new Point3d(point3d.X + Math.Cos(num3) * 100000.0, point3d.Y + Math.Sin(num3) * 100000.0, 0.0);
                Point3d point3d5 = new Point3d(point3d.X - Math.Cos(num3) * 100000.0, point3d.Y - Math.Sin(num3) * 100000.0, 0.0);
                double num4;
                double num7;
                double num12;
                double num13;
                double num15;
                double num16;
                // A vertical normal means a horizontal line, so the foot takes the point's X and
                // the line's Y at that X; for the line (0,0)-(10,0) and the point (3,5), the foot
                // is (3,0). The cosine of a quarter turn is not exactly zero, so the 1E-05
                // tolerance is what catches this case. A line that is vertical as well has no
                // usable slope, and Origin is returned.
                if (Math.Abs(point3d4.X - point3d5.X) <= 1E-05)
                {
                    if (Math.Abs(point3d2.X - point3d3.X) <= 1E-05)
                    {
                        return Point3d.Origin;
                    }
                    num4 = (point3d2.Y - point3d3.Y) / (point3d2.X - point3d3.X);
                    num12 = point3d2.Y - num4 * point3d2.X;
                    num15 = point3d4.X;
                    num16 = num4 * num15 + num12;
                }
                else
                {
                    // With a sloped normal, a vertical line fixes the foot's X at the line's X.
                    // Otherwise the two slope-intercept forms are intersected, x = (b_line −
                    // b_normal) / (m_normal − m_line). Equal slopes cannot meet, so Origin is
                    // returned.
                    num7 = (point3d4.Y - point3d5.Y) / (point3d4.X - point3d5.X);
                    if (Math.Abs(point3d2.X - point3d3.X) < 1E-05)
                    {
                        num13 = point3d4.Y - num7 * point3d4.X;
                        num15 = point3d2.X;
                        num16 = num7 * num15 + num13;
                    }
                    else
                    {
                        num4 = (point3d2.Y - point3d3.Y) / (point3d2.X - point3d3.X);
                        if (Math.Abs(num7 - num4) <= 1E-05)
                        {
                            return Point3d.Origin;
                        }
                        num13 = point3d4.Y - num7 * point3d4.X;
                        num12 = point3d2.Y - num4 * point3d2.X;
                        num15 = (num12 - num13) / (num7 - num4);
                        num16 = num7 * num15 + num13;
                    }
                }
                origin = new Point3d(num15, num16, 0.0);
                // For the point (15,5) and the line (0,0)-(10,0), the foot (15,0) is off the
                // segment. With Endpoint true, the nearer end (10,0) is returned, since 5 < 15.8.
                if (!Civil3DFunctions.IsOnLineLine(origin, point3d2, point3d3))
                {
                    if (!Endpoint)
                    {
                        return Point3d.Origin;
                    }
                    origin = point3d3;
                    if (point3d.Distance2dTo(point3d2) < point3d.Distance2dTo(point3d3))
                    {
                        origin = point3d2;
                    }
                }
            }
            if (pAlignmentEntity.EntityType.Equals(AlignmentEntityType.Arc))
            {
                // The arc foot lies on the ray from the center through the point, at the arc's
                // radius taken as the center-to-start distance. IsOnLineArc then checks that it
                // lies within the arc's sweep.
                Point3d centerPt = new Point3d(((AlignmentArc)pAlignmentEntity).CenterPoint.X - num, ((AlignmentArc)pAlignmentEntity).CenterPoint.Y - num, 0.0);
                Point3d stPt = new Point3d(((AlignmentArc)pAlignmentEntity).StartPoint.X - num, ((AlignmentArc)pAlignmentEntity).StartPoint.Y - num, 0.0);
                Point3d endPt = new Point3d(((AlignmentArc)pAlignmentEntity).EndPoint.X - num, ((AlignmentArc)pAlignmentEntity).EndPoint.Y - num, 0.0);
                bool clockwise = ((AlignmentArc)pAlignmentEntity).Clockwise;
                double num19 = centerPt.Distance2dTo(stPt);
                double angle2d = centerPt.GetVectorTo(point3d).GetAngle2d();
                origin = new Point3d(centerPt.X + Math.Cos(angle2d) * num19, centerPt.Y + Math.Sin(angle2d) * num19, 0.0);
                if (!Civil3DFunctions.IsOnLineArc(origin, stPt, endPt, centerPt, clockwise))
                {
                    if (!Endpoint)
                    {
                        return Point3d.Origin;
                    }
                    origin = endPt;
                    if (point3d.Distance2dTo(stPt) < point3d.Distance2dTo(endPt))
                    {
                        origin = stPt;
                    }
                }
            }
            // The shift is added back only to a real result, so the Origin "none" value passes
            // through unchanged.
            if (!origin.Equals(Point3d.Origin))
            {
                origin = new Point3d(origin.X + num, origin.Y + num, 0.0);
            }
            return origin;
        }

        /// <summary>
        /// Tests whether a point lies on an arc. Its distance from the center must match the radius
        /// within 0.001, and its angle must fall in the sweep or lie within 0.001 radians of either
        /// end. Swapping start and end for clockwise arcs makes the sweep run counterclockwise from
        /// num to num2. Adding a full turn to num2 when num is larger unwraps a sweep that crosses
        /// angle 0.
        /// </summary>
        public static bool IsOnLineArc(Point3d point, Point3d start, Point3d end, Point3d center, bool clockwise)
        {
            bool result = false;
            double num = center.GetVectorTo(start).GetAngle2d();
            double num2 = center.GetVectorTo(end).GetAngle2d();
            double num4 = center.Distance2dTo(end);
            if (clockwise)
            {
                double num5 = num;
                num = num2;
                num2 = num5;
            }
            // Example: angles 6.109 to 0.175 unwrap to 6.109 to 6.458. A point at 0.087 fails the
            // direct range, but 0.087 + 2π = 6.370 falls inside, so it is accepted.
            if (num > num2)
            {
                num2 += 6.283185307179586;
            }
            double num6 = center.GetVectorTo(point).GetAngle2d();
            double num7 = center.Distance2dTo(point);
            if (Math.Abs(num4 - num7) > 0.001)
            {
                return false;
            }
            if (Math.Abs(num - num6) < 0.001)
            {
                return true;
            }
            if (Math.Abs(num2 - num6) < 0.001)
            {
                return true;
            }
            if (Math.Abs(num2 - (num6 + 6.283185307179586)) < 0.001)
            {
                return true;
            }
            if (num6 >= num && num6 <= num2)
            {
                return true;
            }
            if (num6 + 6.283185307179586 >= num && num6 + 6.283185307179586 <= num2)
            {
                return true;
            }
            return result;
        }

        /// <summary>
        /// A point lies on the segment from start to end when its distances to the two ends add up
        /// to the segment length within 0.001; any point off the segment makes the sum longer. For
        /// (0,0)-(10,0) and the point (3, 0.1), the sum is 10.0024, so the point is rejected. Z is
        /// ignored.
        /// </summary>
        public static bool IsOnLineLine(Point3d pArcC, Point3d start, Point3d end)
        {
            double num = Math.Sqrt(Math.Pow(start.X - end.X, 2.0) + Math.Pow(start.Y - end.Y, 2.0) + Math.Pow(0.0, 2.0));
            double num2 = Math.Sqrt(Math.Pow(start.X - pArcC.X, 2.0) + Math.Pow(start.Y - pArcC.Y, 2.0) + Math.Pow(0.0, 2.0));
            double num3 = Math.Sqrt(Math.Pow(pArcC.X - end.X, 2.0) + Math.Pow(pArcC.Y - end.Y, 2.0) + Math.Pow(0.0, 2.0));
            if (Math.Abs(num - num2 - num3) < 0.001)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Intersects two line or arc entities by building temporary AutoCAD entities for them and
        /// returns the first point IntersectWith reports. Point3d.Origin comes back when either
        /// entity is of another type or there is no hit. With the default ExtendBoth, the point can
        /// lie on the extension of either entity.
        /// </summary>
        public static Point3d GetIntersectionPoint(AlignmentEntity Line1, AlignmentEntity Line2, Intersect intersecttyp = Intersect.ExtendBoth)
        {
            Point3d origin = Point3d.Origin;
            Autodesk.AutoCAD.DatabaseServices.Entity entity = null;
            Autodesk.AutoCAD.DatabaseServices.Entity entity2 = null;
            entity = Civil3DFunctions.GetLineEntity(Line1);
            entity2 = Civil3DFunctions.GetLineEntity(Line2);
            if (entity == null)
            {
                entity = Civil3DFunctions.GetArcEntity(Line1);
            }
            if (entity2 == null)
            {
                entity2 = Civil3DFunctions.GetArcEntity(Line2);
            }
            if (entity == null || entity2 == null)
            {
                AutoCADFunctions.Delete_Entity(entity);
                AutoCADFunctions.Delete_Entity(entity2);
                return origin;
            }
            Point3dCollection point3dCollection = new Point3dCollection();
            IntPtr zero = IntPtr.Zero;
            IntPtr zero2 = IntPtr.Zero;
            // Zero markers ask for whole-entity intersection. The resulting points are values held
            // in the collection, so the temporaries can be deleted before it is read.
            entity.IntersectWith(entity2, intersecttyp, point3dCollection, zero, zero2);
            AutoCADFunctions.Delete_Entity(entity);
            AutoCADFunctions.Delete_Entity(entity2);
            if (point3dCollection.Count > 0)
            {
                origin = point3dCollection[0];
                if (point3dCollection.Count > 1)
                {
                    origin = point3dCollection[0];
                }
            }
            return origin;
        }

        /// <summary>
        /// Works like the two-entity version but against a curve the caller owns: only the
        /// temporary built from Line1 is deleted, and line is left as given. The intersect mode is
        /// passed through.
        /// </summary>
        public static Point3d GetIntersectionPointWithLine(AlignmentEntity Line1, Curve line, Intersect intersecttyp = Intersect.ExtendBoth)
        {
            Point3d origin = Point3d.Origin;
            Autodesk.AutoCAD.DatabaseServices.Entity entity = null;
            entity = Civil3DFunctions.GetLineEntity(Line1);
            if (entity == null)
            {
                entity = Civil3DFunctions.GetArcEntity(Line1);
            }
            if (entity == null || line == null)
            {
                AutoCADFunctions.Delete_Entity(entity);
                return origin;
            }
            Point3dCollection point3dCollection = new Point3dCollection();
            IntPtr zero = IntPtr.Zero;
            IntPtr zero2 = IntPtr.Zero;
            entity.IntersectWith(line, intersecttyp, point3dCollection, zero, zero2);
            AutoCADFunctions.Delete_Entity(entity);
            if (point3dCollection.Count > 0)
            {
                origin = point3dCollection[0];
                if (point3dCollection.Count > 1)
                {
                    origin = point3dCollection[0];
                }
            }
            return origin;
        }

        /// <summary>
        /// Always extends both operands. When several points come back, it picks the one nearest
        /// closestpoint in plan, e.g. hits 12 and 3 units away give the second. A tie keeps the
        /// earlier point.
        /// </summary>
        public static Point3d GetIntersectionPointWithCurve(AlignmentEntity Line1, Curve line, Point3d closestpoint)
        {
            Point3d origin = Point3d.Origin;
            Autodesk.AutoCAD.DatabaseServices.Entity entity = null;
            entity = Civil3DFunctions.GetLineEntity(Line1);
            if (entity == null)
            {
                entity = Civil3DFunctions.GetArcEntity(Line1);
            }
            if (entity == null || line == null)
            {
                AutoCADFunctions.Delete_Entity(entity);
                return origin;
            }
            Point3dCollection point3dCollection = new Point3dCollection();
            IntPtr zero = IntPtr.Zero;
            IntPtr zero2 = IntPtr.Zero;
            entity.IntersectWith(line, Intersect.ExtendBoth, point3dCollection, zero, zero2);
            AutoCADFunctions.Delete_Entity(entity);
            if (point3dCollection.Count > 0)
            {
                origin = point3dCollection[0];
                if (point3dCollection.Count > 1)
                {
                    double num = origin.Distance2dTo(closestpoint);
                    for (int i = 1; i < point3dCollection.Count; i++)
                    {
                        double num2 = point3dCollection[i].Distance2dTo(closestpoint);
                        if (num2 < num)
                        {
                            origin = point3dCollection[i];
                            num = origin.Distance2dTo(closestpoint);
                        }
                    }
                }
            }
            return origin;
        }

        /// <summary>
        /// Builds a temporary AutoCAD arc from the alignment arc's center, its center-to-start
        /// radius and its start and end angles, flattened to Z 0. AutoCAD arcs sweep
        /// counterclockwise from start angle to end angle, so a clockwise alignment arc swaps its
        /// angles to cover the same span. Returns null for null input or a non-arc entity.
        /// </summary>
        public static Arc GetArcEntity(AlignmentEntity arc)
        {
            Arc arc2 = null;
            if (arc != null && arc.EntityType.Equals(AlignmentEntityType.Arc))
            {
                Point3d point3d = new Point3d(((AlignmentArc)arc).CenterPoint.X, ((AlignmentArc)arc).CenterPoint.Y, 0.0);
                Point3d point3d2 = new Point3d(((AlignmentArc)arc).StartPoint.X, ((AlignmentArc)arc).StartPoint.Y, 0.0);
                Point3d point3d3 = new Point3d(((AlignmentArc)arc).EndPoint.X, ((AlignmentArc)arc).EndPoint.Y, 0.0);
                double num = point3d.GetVectorTo(point3d2).GetAngle2d();
                double num2 = point3d.GetVectorTo(point3d3).GetAngle2d();
                if (((AlignmentArc)arc).Clockwise)
                {
                    double num3 = num;
                    num = num2;
                    num2 = num3;
                }
                double num4 = point3d.Distance2dTo(point3d2);
                arc2 = AutoCADFunctions.CreateArc(point3d, num4, num, num2, "0", 0, "");
            }
            return arc2;
        }

        /// <summary>
        /// Builds a temporary AutoCAD line between the entity's plan start and end points, or
        /// returns null for null input or a non-line entity. Callers delete it after use.
        /// </summary>
        public static Line GetLineEntity(AlignmentEntity Line)
        {
            Line line = null;
            if (Line != null && Line.EntityType.Equals(AlignmentEntityType.Line))
            {
                Point3d ptStart = new Point3d(((AlignmentLine)Line).StartPoint.X, ((AlignmentLine)Line).StartPoint.Y, 0.0);
                Point3d ptEnd = new Point3d(((AlignmentLine)Line).EndPoint.X, ((AlignmentLine)Line).EndPoint.Y, 0.0);
                line = AutoCADFunctions.CreateLine(ptStart, ptEnd, "0", 0, "", LineWeight.ByLineWeightDefault);
            }
            return line;
        }

        /// <summary>
        /// Runs the same search as the Point2d overload and returns the point with Z 0; Origin
        /// stays Origin.
        /// </summary>
        public static Point3d GetIntersectionPoint3D(Alignment oAlignment1, Alignment oAlignment2, ref AlignmentEntity oAligmentEntity1, ref AlignmentEntity oAligmentEntity2)
        {
            Point2d intersectionPoint = Civil3DFunctions.GetIntersectionPoint(oAlignment1, oAlignment2, ref oAligmentEntity1, ref oAligmentEntity2);
            if (intersectionPoint.Equals(Point2d.Origin))
            {
                return Point3d.Origin;
            }
            return new Point3d(intersectionPoint.X, intersectionPoint.Y, 0.0);
        }

        /// <summary>
        /// Compares every line or arc of the first alignment with every line or arc of the second,
        /// intersecting their temporary entities with both extended. It returns the first accepted
        /// point in entity order and sets the two ref entities to the pair that produced it. A
        /// point is accepted when it lies within 0.01 of any of the four entity ends, or on both
        /// entities by IsOnLine. With no accepted point, Point2d.Origin is returned and the refs
        /// are unchanged.
        /// </summary>
        public static Point2d GetIntersectionPoint(Alignment oAlignment1, Alignment oAlignment2, ref AlignmentEntity oAligmentEntity1, ref AlignmentEntity oAligmentEntity2)
        {
            AlignmentEntity alignmentEntity = null;
            AlignmentEntity alignmentEntity2 = null;
            AlignmentEntity alignmentEntity3 = null;
            AlignmentEntity alignmentEntity4 = null;
            Autodesk.AutoCAD.DatabaseServices.Entity entity = null;
            Autodesk.AutoCAD.DatabaseServices.Entity entity2 = null;
            Point3d origin2 = Point3d.Origin;
            Point3d origin3 = Point3d.Origin;
            Point3d origin4 = Point3d.Origin;
            Point3d origin5 = Point3d.Origin;
            for (int i = 0; i < oAlignment1.Entities.Count; i++)
            {
                try
                {
                    alignmentEntity = oAlignment1.Entities[i];
                    if (alignmentEntity.EntityType.Equals(AlignmentEntityType.Line) || alignmentEntity.EntityType.Equals(AlignmentEntityType.Arc))
                    {
                        alignmentEntity3 = oAlignment1.Entities[i];
                        entity = Civil3DFunctions.GetLineEntity(alignmentEntity);
                        if (entity != null)
                        {
                            origin2 = ((Line)entity).StartPoint;
                            origin3 = ((Line)entity).EndPoint;
                        }
                        else
                        {
                            entity = Civil3DFunctions.GetArcEntity(alignmentEntity);
                            if (entity != null)
                            {
                                origin2 = ((Arc)entity).StartPoint;
                                origin3 = ((Arc)entity).EndPoint;
                            }
                        }
                        for (int j = 0; j < oAlignment2.Entities.Count; j++)
                        {
                            alignmentEntity2 = oAlignment2.Entities[j];
                            if (alignmentEntity2.EntityType.Equals(AlignmentEntityType.Line) || alignmentEntity2.EntityType.Equals(AlignmentEntityType.Arc))
                            {
                                try
                                {
                                    alignmentEntity4 = oAlignment2.Entities[j];
                                    entity2 = Civil3DFunctions.GetLineEntity(alignmentEntity2);
                                    if (entity2 != null)
                                    {
                                        origin4 = ((Line)entity2).StartPoint;
                                        origin5 = ((Line)entity2).EndPoint;
                                    }
                                    else
                                    {
                                        entity2 = Civil3DFunctions.GetArcEntity(alignmentEntity2);
                                        if (entity2 != null)
                                        {
                                            origin4 = ((Arc)entity2).StartPoint;
                                            origin5 = ((Arc)entity2).EndPoint;
                                        }
                                    }
                                    // When either entity is not a line or an arc, the inner
                                    // temporary is deleted; the outer one is kept for the next
                                    // inner entity.
                                    if (entity == null || entity2 == null)
                                    {
                                        AutoCADFunctions.Delete_Entity(entity2);
                                    }
                                    else
                                    {
                                        Point3dCollection point3dCollection = new Point3dCollection();
                                        IntPtr zero = IntPtr.Zero;
                                        IntPtr zero2 = IntPtr.Zero;
                                        // The inner temporary is deleted straight after intersecting,
                                        // the outer one once all inner entities are tested. The cached
                                        // start and end points in origin2 to origin5 are what the
                                        // tests below read.
                                        entity.IntersectWith(entity2, Intersect.ExtendBoth, point3dCollection, zero, zero2);
                                        AutoCADFunctions.Delete_Entity(entity2);
                                        if (point3dCollection.Count > 0)
                                        {
                                            for (int k = 0; k < point3dCollection.Count; k++)
                                            {
                                                Point2d point2d = new Point2d(point3dCollection[k].X, point3dCollection[k].Y);
                                                // The endpoint test accepts a crossing that falls on
                                                // the extension of one entity, as long as the
                                                // crossing is within 0.01 of one of the four ends.
                                                if (point3dCollection[k].Distance2dTo(origin2) < 0.01 || point3dCollection[k].Distance2dTo(origin3) < 0.01 || point3dCollection[k].Distance2dTo(origin4) < 0.01 || point3dCollection[k].Distance2dTo(origin5) < 0.01 || (Civil3DFunctions.IsOnLine(point2d, alignmentEntity3) && Civil3DFunctions.IsOnLine(point2d, alignmentEntity4)))
                                                {
                                                    oAligmentEntity1 = alignmentEntity3;
                                                    oAligmentEntity2 = alignmentEntity4;
                                                    // The outer temporary must be deleted here, because
                                                    // returning skips the cleanup after the inner loop.
                                                    AutoCADFunctions.Delete_Entity(entity);
                                                    return point2d;
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        AutoCADFunctions.Delete_Entity(entity);
                    }
                }
                catch
                {
                }
            }
            return Point2d.Origin;
        }

        /// <summary>
        /// Returns the first crossing, in entity order, between a line or arc of the alignment and
        /// the curve. OnBothOperands means only points on both, without extension, count. The
        /// result is the first in order, not the nearest to anything, and Point3d.Origin when there
        /// is none.
        /// </summary>
        public static Point3d GetIntersectionWithLine(Alignment oAlignment1, Curve line)
        {
            Point3d origin2 = Point3d.Origin;
            Point3d origin3 = Point3d.Origin;
            for (int i = 0; i < oAlignment1.Entities.Count; i++)
            {
                try
                {
                    AlignmentEntity alignmentEntity = oAlignment1.Entities[i];
                    if (alignmentEntity.EntityType.Equals(AlignmentEntityType.Line) || alignmentEntity.EntityType.Equals(AlignmentEntityType.Arc))
                    {
                        if (!Civil3DFunctions.GetStartEndPoint(alignmentEntity, ref origin2, ref origin3))
                        {
                            return Point3d.Origin;
                        }
                        Point3d intersectionPointWithLine = Civil3DFunctions.GetIntersectionPointWithLine(alignmentEntity, line, Intersect.OnBothOperands);
                        if (!intersectionPointWithLine.Equals(Point3d.Origin))
                        {
                            return intersectionPointWithLine;
                        }
                    }
                }
                catch
                {
                }
            }
            return Point3d.Origin;
        }

        /// <summary>
        /// Walks the entities the same way but extends both operands. The first line or arc whose
        /// extension meets the curve wins, even if a later entity crosses the curve itself.
        /// closestpoint only chooses among that one entity's hits.
        /// </summary>
        public static Point3d GetIntersectionWithCurve(Alignment oAlignment1, Curve line, Point3d closestpoint)
        {
            Point3d origin2 = Point3d.Origin;
            Point3d origin3 = Point3d.Origin;
            for (int i = 0; i < oAlignment1.Entities.Count; i++)
            {
                try
                {
                    AlignmentEntity alignmentEntity = oAlignment1.Entities[i];
                    if (alignmentEntity.EntityType.Equals(AlignmentEntityType.Line) || alignmentEntity.EntityType.Equals(AlignmentEntityType.Arc))
                    {
                        if (!Civil3DFunctions.GetStartEndPoint(alignmentEntity, ref origin2, ref origin3))
                        {
                            return Point3d.Origin;
                        }
                        Point3d intersectionPointWithCurve = Civil3DFunctions.GetIntersectionPointWithCurve(alignmentEntity, line, closestpoint);
                        if (!intersectionPointWithCurve.Equals(Point3d.Origin))
                        {
                            return intersectionPointWithCurve;
                        }
                    }
                }
                catch
                {
                }
            }
            return Point3d.Origin;
        }

        /// <summary>
        /// Looser on-entity test for alignment geometry. A line accepts points whose end distances
        /// sum to its length within 0.01. An arc accepts points within 0.1 of the radius and within
        /// 0.1 radians of the sweep, which is about 10 units of arc on a radius of 100. The sweep
        /// is unwrapped as in IsOnLineArc, and other entity types give false.
        /// </summary>
        public static bool IsOnLine(Point2d pIntersect, AlignmentEntity oLine)
        {
            if (oLine.EntityType.Equals(AlignmentEntityType.Line))
            {
                double distanceTo = ((AlignmentLine)oLine).StartPoint.GetDistanceTo(((AlignmentLine)oLine).EndPoint);
                double distanceTo2 = ((AlignmentLine)oLine).StartPoint.GetDistanceTo(pIntersect);
                double distanceTo3 = pIntersect.GetDistanceTo(((AlignmentLine)oLine).EndPoint);
                if (Math.Abs(distanceTo - distanceTo2 - distanceTo3) < 0.01)
                {
                    return true;
                }
            }
            if (oLine.EntityType.Equals(AlignmentEntityType.Arc))
            {
                double angle = ((AlignmentArc)oLine).CenterPoint.GetVectorTo(((AlignmentArc)oLine).StartPoint).Angle;
                double num = ((AlignmentArc)oLine).CenterPoint.GetVectorTo(((AlignmentArc)oLine).EndPoint).Angle;
                double distanceTo4 = ((AlignmentArc)oLine).CenterPoint.GetDistanceTo(((AlignmentArc)oLine).EndPoint);
                if (((AlignmentArc)oLine).Clockwise)
                {
                    double num2 = angle;
                    angle = num;
                    num = num2;
                }
                if (angle > num)
                {
                    num += 6.283185307179586;
                }
                double angle2 = ((AlignmentArc)oLine).CenterPoint.GetVectorTo(pIntersect).Angle;
                double distanceTo5 = ((AlignmentArc)oLine).CenterPoint.GetDistanceTo(pIntersect);
                if (Math.Abs(distanceTo4 - distanceTo5) > 0.1)
                {
                    return false;
                }
                if (Math.Abs(angle - angle2) < 0.1)
                {
                    return true;
                }
                if (Math.Abs(num - angle2) < 0.1)
                {
                    return true;
                }
                if (Math.Abs(num - (angle2 + 6.283185307179586)) < 0.1)
                {
                    return true;
                }
                if (angle2 >= angle && angle2 <= num)
                {
                    return true;
                }
                if (angle2 + 6.283185307179586 >= angle && angle2 + 6.283185307179586 <= num)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the line or arc whose extended form passes nearest the point in plan, but only
        /// if it is closer than 100 units. Lines count as infinite and arcs as full circles, so the
        /// nearest point may be off the entity itself. A tie keeps the earlier entity, and null
        /// means nothing lies within 100.
        /// </summary>
        public static AlignmentEntity GetClosestLine(Alignment oAlignment, Point3d oPoint)
        {
            AlignmentEntity alignmentEntity = null;
            double num = 1E+32;
            for (int i = 0; i < oAlignment.Entities.Count; i++)
            {
                AlignmentEntity alignmentEntity2 = oAlignment.Entities[i];
                if (alignmentEntity2.EntityType.Equals(AlignmentEntityType.Line))
                {
                    Line line = Civil3DFunctions.GetLineEntity(alignmentEntity2);
                    double num2 = ((Curve)line).GetClosestPointTo(oPoint, true).Distance2dTo(oPoint);
                    if (num2 < num && num2 < 100.0)
                    {
                        alignmentEntity = alignmentEntity2;
                        num = num2;
                    }
                    AutoCADFunctions.Delete_Entity(line);
                }
                if (alignmentEntity2.EntityType.Equals(AlignmentEntityType.Arc))
                {
                    Arc arc = Civil3DFunctions.GetArcEntity(alignmentEntity2);
                    double num2 = ((Curve)arc).GetClosestPointTo(oPoint, true).Distance2dTo(oPoint);
                    if (num2 < num && num2 < 100.0)
                    {
                        alignmentEntity = alignmentEntity2;
                        num = num2;
                    }
                    AutoCADFunctions.Delete_Entity(arc);
                }
            }
            return alignmentEntity;
        }

        /// <summary>
        /// Copies the plan end points of a line or arc and returns true; for other types it returns
        /// false with the refs unchanged.
        /// </summary>
        public static bool GetStartEndPoint(AlignmentEntity oAligmentEntity, ref Point2d StartPoint, ref Point2d EndPoint)
        {
            if (oAligmentEntity.EntityType.Equals(AlignmentEntityType.Line))
            {
                StartPoint = ((AlignmentLine)oAligmentEntity).StartPoint;
                EndPoint = ((AlignmentLine)oAligmentEntity).EndPoint;
                return true;
            }
            if (oAligmentEntity.EntityType.Equals(AlignmentEntityType.Arc))
            {
                StartPoint = ((AlignmentArc)oAligmentEntity).StartPoint;
                EndPoint = ((AlignmentArc)oAligmentEntity).EndPoint;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 3D wrapper over the 2D overload that gives Z 0 and leaves the refs unchanged on false.
        /// </summary>
        public static bool GetStartEndPoint(AlignmentEntity oAligmentEntity, ref Point3d StartPoint, ref Point3d EndPoint)
        {
            Point2d origin = Point2d.Origin;
            Point2d origin2 = Point2d.Origin;
            if (!Civil3DFunctions.GetStartEndPoint(oAligmentEntity, ref origin, ref origin2))
            {
                return false;
            }
            EndPoint = new Point3d(origin2.X, origin2.Y, 0.0);
            StartPoint = new Point3d(origin.X, origin.Y, 0.0);
            return true;
        }

        /// <summary>
        /// Picks which of the two tangent directions at the intersection heads toward targetpoint.
        /// For a line these are start-to-end and end-to-start; for an arc, the radius angle plus or
        /// minus a quarter turn. It steps 50 units each way and returns the angle whose probe lands
        /// nearer. For an eastward line at (0,0) and target (100,5), the probes (50,0) and (-50,0)
        /// are about 50 and 150 away, so 0 comes back. Other entity types return 0.
        /// </summary>
        public static double GetDirectionFromPoint(AlignmentEntity alignmentEntity, Point2d intersection, Point3d targetpoint)
        {
            double num = 0.0;
            double num2 = 0.0;
            AlignmentEntityType entityType = alignmentEntity.EntityType;
            if (entityType != AlignmentEntityType.Line)
            {
                if (entityType == AlignmentEntityType.Arc)
                {
                    num = ((AlignmentArc)alignmentEntity).CenterPoint.GetVectorTo(intersection).Angle + 1.5707963267948966;
                    num2 = ((AlignmentArc)alignmentEntity).CenterPoint.GetVectorTo(intersection).Angle - 1.5707963267948966;
                }
            }
            else
            {
                num = ((AlignmentLine)alignmentEntity).StartPoint.GetVectorTo(((AlignmentLine)alignmentEntity).EndPoint).Angle;
                num2 = ((AlignmentLine)alignmentEntity).EndPoint.GetVectorTo(((AlignmentLine)alignmentEntity).StartPoint).Angle;
            }
            Point3d point3d = new Point3d(intersection.X + Math.Cos(num) * 50.0, intersection.Y + Math.Sin(num) * 50.0, 0.0);
            Point3d point3d2 = new Point3d(intersection.X + Math.Cos(num2) * 50.0, intersection.Y + Math.Sin(num2) * 50.0, 0.0);
            if (point3d.Distance2dTo(targetpoint) < point3d2.Distance2dTo(targetpoint))
            {
                return num;
            }
            return num2;
        }

        /// <summary>
        /// Scans every assembly of the active Civil document for an exact, case-sensitive name
        /// match. The transaction is committed before either return and disposed in the finally
        /// block.
        /// </summary>
        public static bool IsExistAssembly(string name)
        {
            Transaction transaction = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            try
            {
                foreach (ObjectId objectId in CivilApplication.ActiveDocument.AssemblyCollection)
                {
                    Assembly assembly = transaction.GetObject(objectId, OpenMode.ForWrite) as Assembly;
                    if (assembly.Name.Equals(name))
                    {
                        transaction.Commit();
                        return true;
                    }
                }
                transaction.Commit();
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Dispose();
                }
            }
            return false;
        }

        /// <summary>
        /// Erases every alignment of the active document whose name is in the list, compared
        /// exactly and case-sensitively, inside a document lock and one transaction. Indices run
        /// from last to first so RemoveAt does not shift entries still to be visited. With no
        /// active Civil document, it returns without doing anything.
        /// </summary>
        public static void DeleteAllAlignments(List<string> listdeletealignments)
        {
            CivilDocument ActiveDocument = CivilApplication.ActiveDocument;
            Document mdiActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (ActiveDocument == null)
            {
                return;
            }
            DocumentLock documentLock = mdiActiveDocument.LockDocument();
            try
            {
                Transaction transaction = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
                try
                {
                    for (int i = ActiveDocument.GetAlignmentIds().Count - 1; i >= 0; i--)
                    {
                        Alignment alignment = transaction.GetObject(ActiveDocument.GetAlignmentIds()[i], OpenMode.ForWrite) as Alignment;
                        if (listdeletealignments.Contains(alignment.Name))
                        {
                            alignment.Erase();
                            ActiveDocument.GetAlignmentIds().RemoveAt(i);
                        }
                    }
                    transaction.Commit();
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
            }
            finally
            {
                if (documentLock != null)
                {
                    documentLock.Dispose();
                }
            }
        }

        /// <summary>
        /// Single-name form of the list overload, with the same lock, reverse walk and exact
        /// comparison.
        /// </summary>
        public static void DeleteAllAlignments(string alignments)
        {
            CivilDocument ActiveDocument = CivilApplication.ActiveDocument;
            Document mdiActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (ActiveDocument == null)
            {
                return;
            }
            DocumentLock documentLock = mdiActiveDocument.LockDocument();
            try
            {
                Transaction transaction = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
                try
                {
                    for (int i = ActiveDocument.GetAlignmentIds().Count - 1; i >= 0; i--)
                    {
                        Alignment alignment = transaction.GetObject(ActiveDocument.GetAlignmentIds()[i], OpenMode.ForWrite) as Alignment;
                        if (alignments.Equals(alignment.Name))
                        {
                            alignment.Erase();
                            ActiveDocument.GetAlignmentIds().RemoveAt(i);
                        }
                    }
                    transaction.Commit();
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
            }
            finally
            {
                if (documentLock != null)
                {
                    documentLock.Dispose();
                }
            }
        }

        /// <summary>
        /// Copies subassembly targets from one baseline region to another. Each source target is
        /// matched to every target in copybaseline with equal logical, subassembly, assembly group
        /// and display names, and its ids are appended to that target's ids. Ids already present
        /// stay, so existing targets are extended, not replaced.
        /// </summary>
        public static void CopyTargets(BaselineRegion baseline, BaselineRegion copybaseline)
        {
            SubassemblyTargetInfoCollection targets = baseline.GetTargets();
            SubassemblyTargetInfoCollection targets2 = copybaseline.GetTargets();
            IEnumerator enumerator = targets.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SubassemblyTargetInfo subassemblyTargetInfo = (SubassemblyTargetInfo)enumerator.Current;
                if (subassemblyTargetInfo != null)
                {
                    IEnumerator enumerator2 = targets2.GetEnumerator();
                    while (enumerator2.MoveNext())
                    {
                        SubassemblyTargetInfo subassemblyTargetInfo2 = (SubassemblyTargetInfo)enumerator2.Current;
                        if (subassemblyTargetInfo2 != null)
                        {
                            ObjectIdCollection targetIds = subassemblyTargetInfo2.TargetIds;
                            if (subassemblyTargetInfo.LogicalName.Equals(subassemblyTargetInfo2.LogicalName) && subassemblyTargetInfo.SubassemblyName.Equals(subassemblyTargetInfo2.SubassemblyName) && subassemblyTargetInfo.AssemblyGroupName.Equals(subassemblyTargetInfo2.AssemblyGroupName) && subassemblyTargetInfo.DisplayName.Equals(subassemblyTargetInfo2.DisplayName))
                            {
                                foreach (ObjectId value in subassemblyTargetInfo.TargetIds)
                                {
                                    targetIds.Add(value);
                                    subassemblyTargetInfo2.TargetIds = targetIds;
                                }
                            }
                        }
                    }
                }
            }
            // The edited collection only reaches copybaseline through this SetTargets call.
            copybaseline.SetTargets(targets2);
        }
    }
}
