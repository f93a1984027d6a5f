/*
 * Finds the Civil 3D corridor baselines built on a given alignment and caches what they yield: the
 * matching corridors and baselines, the last matched region with its profile, the union of link
 * codes and the stations where assemblies are applied. SearchDataAlignment is the entry point. It
 * clears state through SetNull, scans every corridor of the active document inside one
 * transaction, and then builds the code and station lists from what it collected. Static helpers
 * work on that data: they find the region covering a station, add a named station to a region,
 * find where a segment meets the alignment, and test whether a point lies on a segment or an arc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using AutoCAD.Extensions.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

using Autodesk.AutoCAD.Colors;


using Alignment = Autodesk.Civil.DatabaseServices.Alignment;
using Surface = Autodesk.Civil.DatabaseServices.Surface;

namespace TELNERIO.Wedge
{
    public partial class CorridorHelper
    {
        public string _baselinecreate;
        public  Baseline Baseline { set; get; }
        public Profile Profile { set; get; }
        public Alignment Alignment { set; get; }
        public Corridor Corridor { set; get; }
        /// <summary>
        /// Each corridor that has at least one region on the searched alignment, held once even if
        /// several of its baselines match.
        /// </summary>
        public List<Corridor> AllCorridor { set; get; }
        public BaselineRegion BaselineRegion { set; get; }

        /// <summary>
        /// list baseline thu thập được từ các baseline liền kề với point search của alig
        /// </summary>
        public List<Baseline> ListBaseline { set; get; }
        /// <summary>
        /// Link codes gathered from every corridor in AllCorridor, without duplicates, in
        /// first-seen order; emptied on each search.
        /// </summary>
        public List<string> ListAssemblyCodes { set; get; }

        /// <summary>
        /// Distinct applied-assembly stations in the order they are met, region by region; the list
        /// is not sorted.
        /// </summary>
        public List<double> ListStations { set; get; }
        /// <summary>
        /// Starting from a cleared state guarantees AllCorridor and ListAssemblyCodes are non-null
        /// lists before any search runs.
        /// </summary>
        public CorridorHelper()
        {
            _pickpoint2D = Point2d.Origin;
            SetNull();
        }
        /// <summary>
        /// Clears every cached result. Only AllCorridor and ListAssemblyCodes come back as empty
        /// lists; every other member stays null until a search fills it, so callers must check for
        /// null.
        /// </summary>
        private void SetNull()
        {
            _baselinecreate = string.Empty;
            Baseline = null;
            Alignment = null;
            Corridor = null;
            Profile = null;
            Profile = null;
            BaselineRegion = null;
            ListAssemblyCodes = null;
            ListStations = null;
            ListBaseline = null;

            AllCorridor = new List<Corridor>();
            ListAssemblyCodes = new List<string>();
        }
        /// <summary>
        /// Search value center name, left, right at ponit picking 
        /// </summary>
        /// <param name="oAlignment"></param>
        /// <param name="rPickPoint"></param>
        public void SearchDataAlignment(Alignment oAlignment, Point3d rPickPoint)
        {
            // A pick at the 3D origin maps to the 2D origin; any other pick keeps X and Y and
            // drops Z.
            if (rPickPoint.Equals(Point3d.Origin))
            {
                _pickpoint2D = Point2d.Origin;
            }
            else
            {
                _pickpoint2D = new Point2d(rPickPoint.X, rPickPoint.Y);
            }
            SearchDataAlignment(oAlignment, _pickpoint2D);
        }
        /// <summary>
        /// Search value center name, left, right at ponit picking 
        /// </summary>
        /// <param name="oAlignment"></param>
        /// <param name="rPickPoint"></param>

        public void SearchDataAlignment(Alignment oAlignment, Point2d rPickPoint)
        {
            if (rPickPoint.Equals(Point3d.Origin))
            {
                _pickpoint2D = Point2d.Origin;
            }
            else
            {
                _pickpoint2D = new Point2d(rPickPoint.X, rPickPoint.Y);
            }
            // Reset before scanning so that corridors, codes or regions from an earlier call
            // cannot carry into this result.
            SetNull();

            ListStations = new List<double>();
            if (ListBaseline != null)
            {
                ListBaseline.Clear();
            }
            else
            {
                ListBaseline = new List<Baseline>();
            }
            ListAssemblyCodes.Clear();

            // Becomes true once the first matching region has been stored, which switches later
            // matches to the add-if-absent branch.
            bool flag = false;

            using (Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                if (Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.CorridorCollection != null)
                {
                    foreach (ObjectId objectId in Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.CorridorCollection)
                    {
                        Corridor corridor;
                        // If opening the corridor for write throws, it is opened read-only
                        // instead, so a locked corridor is still scanned.
                        try
                        {
                            corridor = trans.GetObject(objectId, OpenMode.ForWrite) as Corridor;
                        }
                        catch
                        {
                            corridor = trans.GetObject(objectId, OpenMode.ForRead) as Corridor;
                        }
                        {
                            foreach (Baseline baseline in corridor.Baselines)
                            {
                                Alignment oalignment;
                                Profile oprofile;
                                // A baseline whose alignment or profile cannot be opened for write
                                // is skipped, and none of its regions are collected.
                                try
                                {
                                    oalignment = trans.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment;
                                    oprofile = trans.GetObject(baseline.ProfileId, OpenMode.ForWrite) as Profile;
                                }
                                catch
                                {
                                    continue;
                                }
                                // nếu alignment trên db trùng nhau.
                                if (oalignment != null && oprofile != null && oalignment.Name.Equals(oAlignment.Name))
                                {
                                    // Alignments are compared by name, not by ObjectId. Each
                                    // non-null region of a matching baseline goes through the
                                    // branch below, so a baseline with three regions is visited
                                    // three times.
                                    IEnumerator enumerator2 = baseline.BaselineRegions.GetEnumerator();
                                    while (enumerator2.MoveNext())
                                    {
                                        BaselineRegion baselineRegion;
                                        if ((baselineRegion = (BaselineRegion)enumerator2.Current) != null)
                                        {
                                            // The first match sets every single-valued property.
                                            // Later matches overwrite Baseline, Profile, Corridor,
                                            // BaselineRegion and Alignment, so after the scan
                                            // these describe the last matching region visited,
                                            // while the lists collect every match.
                                            if (!flag)
                                            {
                                                Profile = oprofile;
                                                Baseline = baseline;
                                                Corridor = corridor;
                                                AllCorridor.Add(corridor);
                                                BaselineRegion = baselineRegion;
                                                ListBaseline.Add(baseline);
                                                Alignment = oalignment;
                                                flag = true;
                                            }
                                            else
                                            {
                                                // Any exception raised while recording a later match
                                                // is swallowed, and the scan goes on with the next
                                                // region.
                                                try
                                                {
                                                    if (!ListBaseline.Contains(baseline))
                                                    {
                                                        ListBaseline.Add(baseline);
                                                    }
                                                    Baseline = baseline;
                                                    Profile = oprofile;
                                                    Corridor = corridor;
                                                    BaselineRegion = baselineRegion;
                                                    flag = true;
                                                    Alignment = oalignment;

                                                    if (!AllCorridor.Contains(corridor))
                                                    {
                                                        AllCorridor.Add(corridor);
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
                }


                // Merges the link codes of all matched corridors into one list; a code seen in two
                // corridors is kept once.
                if (Corridor != null && AllCorridor.Count > 0)
                {

                    foreach (Corridor corridor in AllCorridor)
                    {
                        string[] codes = corridor.GetLinkCodes();
                        if (codes != null && codes.Length > 0)
                        {
                            foreach (string item in codes)
                            {
                                if (!ListAssemblyCodes.Contains(item))
                                {
                                    ListAssemblyCodes.Add(item);
                                }
                            }
                        }
                    }
                }
                // Gathers the stations of every region on every matched baseline. Duplicates are
                // removed by exact double equality, so 10.0 and 10.0000001 both stay.
                if (ListBaseline.Count > 0)
                {
                    foreach (Baseline bltemp in ListBaseline)
                    {
                        foreach (BaselineRegion bregiontemp in bltemp.BaselineRegions)
                        {
                            var vall = bregiontemp.AppliedAssemblies.Stations();
                            foreach (double sta in vall)
                            {
                                if (!ListStations.Contains(sta))
                                {
                                    ListStations.Add(sta);
                                }
                            }
                        }
                    }
                }

                // Fallback when no baseline matched: the input alignment is used with its first
                // profile opened read-only. Baseline, Corridor and BaselineRegion stay null, and
                // the code and station lists stay empty.
                if (Alignment == null)
                {
                    Alignment = oAlignment;
                    var allprofile = oAlignment.GetProfileIds();
                    if (allprofile != null && allprofile.Count > 0)
                    {
                        ObjectId _profileId = oAlignment.GetProfileIds()[0];
                        if (!_profileId.IsNull)
                        {
                            Profile = trans.GetObject(_profileId, OpenMode.ForRead) as Profile;
                        }

                    }


                }


                trans.Commit();
            }

        }

        /// <summary>
        /// Add station into baselineregion and kiem tra station da ton tai chua
        /// </summary>
        /// <param name="dStation"></param>
        /// <param name="oBaselineRegion"></param>
        public static void AddStation(double dStation, BaselineRegion oBaselineRegion)
        {
            // The station is rounded to three decimals before naming. For example 125.45678
            // becomes 125.457 and the name "Station_125.457". Convert.ToString follows the current
            // culture, so the decimal separator in the name can differ between systems.
            var dbStation = System.Math.Round(dStation, 3);
            string name = "Station_" + System.Convert.ToString(dbStation);
            try
            {
                // Any exception from adding the station is ignored, so the caller gets no sign
                // that the station was not added.
                oBaselineRegion.AddStation(dbStation, name);
            }
            catch
            {
            }

        }




        /// <summary>
        /// Search baselineregion on baseline from station  with list baselineRegion
        /// </summary>
        /// <param name="listbaseline"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public static BaselineRegion SearchBaselineRegion(List<Baseline> listbaseline, double station)
        {
            // Returns the first region, in list order and then region order, whose start and end
            // stations enclose the station, bounds included. A station exactly on the boundary of
            // two adjacent regions therefore goes to the earlier region. An empty list or an
            // uncovered station gives null.
            foreach (Baseline bline in listbaseline)
            {
                foreach (BaselineRegion oregion in bline.BaselineRegions)
                {
                    if (station >= oregion.StartStation && station <= oregion.EndStation)
                    {
                        return oregion;
                    }
                }
            }
            return null;
        }

        /// <summary>
        ///  Search baselineregion on baseline from station 
        /// </summary>
        /// <param name="bline"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public static BaselineRegion SearchBaselineRegion(Baseline bline, double station)
        {
            // Same inclusive range test over a single baseline's regions: the first enclosing
            // region wins, and null is returned if none encloses the station.
            foreach (BaselineRegion oregion in bline.BaselineRegions)
            {
                if (station >= oregion.StartStation && station <= oregion.EndStation)
                {
                    return oregion;
                }
            }



            return null;
        }


        /// <summary>
        /// Intersects segment p1–p2 with each alignment entity and keeps the hit nearest, in plan,
        /// to point. If no entity gives a hit, Point3d.Origin is returned.
        /// </summary>
        public static Point3d GetAlignmentIntersectionPoint(Alignment alignment, Point3d p1, Point3d p2, Point3d point)
        {
            Point3d tangent = Point3d.Origin;
            Point3d p = Point3d.Origin;
            // The large starting distance lets any real hit replace it.
            double mindist = 1e+32;
            foreach (AlignmentEntity alignmentEntity in alignment.Entities)
            {
                p = GetIntersection(alignmentEntity, p1, p2);
                // A result equal to Point3d.Origin counts as no intersection for that entity.
                // Distances ignore Z.
                if (p != Point3d.Origin && p.Distance2dTo(point) < mindist)
                {
                    mindist = p.Distance2dTo(point);
                    tangent = p;
                }
            }

            return tangent;
        }


        /// <summary>
        /// Return true if point is on two point first
        /// </summary>
        /// <param name="pArcC"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static bool IsOnLineLine(Point3d pArcC, Point3d start, Point3d end)
        {


            // Triangle test in plan: the point lies on the segment when |start,end| −
            // |start,point| − |point,end| is within 0.001. For start (0,0), end (10,0) and point
            // (4,0): 10 − 4 − 6 = 0, so true. For point (4,3): 10 − 5 − 6.708 = −1.708, so false.
            // Z is ignored, and the same test also accepts the endpoints.
            double distance1point3dtoend = Math.Sqrt(Math.Pow(start.X - end.X, 2) + Math.Pow(start.Y - end.Y, 2) + Math.Pow(0, 2));

            double distancepoint3dtostart = Math.Sqrt(Math.Pow(start.X - pArcC.X, 2) + Math.Pow(start.Y - pArcC.Y, 2) + Math.Pow(0, 2));

            double distancepoint3dtoend = Math.Sqrt(Math.Pow(pArcC.X - end.X, 2) + Math.Pow(pArcC.Y - end.Y, 2) + Math.Pow(0, 2));
            if (Math.Abs(distance1point3dtoend - distancepoint3dtostart - distancepoint3dtoend) < 0.001)
            {

                return true;
            }
            return false;
        }

        /// <summary>
        /// Tests whether point lies on the arc from start to end about center: first the radius
        /// must match, then the point's angle must fall inside the arc's angular sweep.
        /// </summary>
        public static bool IsOnLineArc(Point3d point, Point3d start, Point3d end, Point3d center, bool clockwise)
        {
            bool flagreturn = false;
            double anglestart = center.GetVectorTo(start).GetAngle2d();
            double angleend = center.GetVectorTo(end).GetAngle2d();

            // The radius comes from center to end only; the point must lie within 0.001 of it.
            double distanceradiuscenterend = center.Distance2dTo(end);

            // For a clockwise arc the two angles are swapped, so the sweep can always be read
            // counterclockwise from anglestart to angleend.
            if (clockwise)
            {
                // swap
                var _temp = anglestart;
                anglestart = angleend;
                angleend = _temp;
            }

            // If the sweep crosses the zero angle, 2π is added to angleend so the range
            // [anglestart, angleend] increases. For example, start 6.109 and end 0.175 (about 350°
            // to 10°) become the range 6.109 to 6.458.
            if (anglestart > angleend)
            {
                angleend = angleend + 2 * Math.PI;
            }

            double anglepointcenter = center.GetVectorTo(point).GetAngle2d();
            double distancepointcenter = center.Distance2dTo(point);

            if (Math.Abs(distanceradiuscenterend - distancepointcenter) > 0.001)
            {
                return false;
            }

            // Points at either end of the arc are accepted within an angle tolerance of 0.001
            // radians, including the end angle once it has been shifted by 2π.
            if (Math.Abs(anglestart - anglepointcenter) < 0.001) { return true; }
            if (Math.Abs(angleend - anglepointcenter) < 0.001) { return true; }
            if (Math.Abs(angleend - (anglepointcenter + (2 * Math.PI))) < 0.001) { return true; }

            if (anglepointcenter >= anglestart && anglepointcenter <= angleend) { return true; }

            // Covers a point whose angle sits past the zero angle in an unwrapped sweep. In the
            // 350°–10° example, a point at 0.087 (5°) fails the plain test, but 0.087 + 2π = 6.370
            // lies within 6.109 to 6.458.
            if (anglepointcenter + (2 * Math.PI) >= anglestart && anglepointcenter + (2 * Math.PI) <= angleend) { return true; }


            // If no test passes, the method returns false.
            return flagreturn;
        }

    }



}
