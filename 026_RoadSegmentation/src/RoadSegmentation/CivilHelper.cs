/*
 * Supplies geometry and parsing helpers for the corridor code. Sample line vertices become points
 * with a missing elevation set to zero, and a plane is built from a sample line's left, right and
 * center vertices. Slopes are percent grades over the offset distance. Pave links are found by
 * trying each code in turn, stations are snapped to the nearest available value, and station text
 * is parsed again with trailing unit marks stripped when the first parse fails.
 */
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.Aec.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using RoadSegmentation.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseServices = AutoCAD.Extensions.DatabaseServices;

namespace RoadSegmentation
{
    public static partial class CivilHelper
    {
        public const int RInt = 2;

        public const double Tolerance = .0_0_001;

        public static ObjectId GetSampleLineGroupID(ObjectId<Alignment> alignment, String groupName)
        {
            if (alignment.IsNull)
            {
                return ObjectId.Null;
            }
            return GetSampleLineGroupNamesIDs(alignment)[groupName];
        }

        public static Point3d ConvertToPoint3d(SampleLineVertex point, double ZIncrement)
        {
            return IncrementZ(CivilHelper.ConvertToPoint3d(point), ZIncrement);
        }

        /// <summary>
        /// A NaN elevation becomes zero, so the point stays finite.
        /// </summary>
        public static Point3d ConvertToPoint3d(SampleLineVertex point)
        {
            if (Double.IsNaN(point.Location.Z))
            {
                return new Point3d(point.Location.X, point.Location.Y, 0);
            }
            return new Point3d(point.Location.X, point.Location.Y, point.Location.Z);
        }

        public static Point3d IncrementZ(this Point3d point, double zIncrement)
        {
            return new Point3d(point.X, point.Y, point.Z + zIncrement);
        }

        /// <summary>
        /// Passing the segmentation marker drops segmented solids, so only unsegmented solids on
        /// the layer are returned.
        /// </summary>
        public static IEnumerable<CorridorSolid> GetSolidsOnLayer(ObjectId<LayerTableRecord> layer)
        {
            IEnumerable<CorridorSolid> solids = GetAllExtractedCorridorSolids(" -Segmented- ");
            String layerName = layer.GetName();
            return solids.Where(s => s.Layer == layerName);
        }

        /// <summary>
        /// Rise over the absolute offset difference in percent, rounded to two places: Z from
        /// 100.00 to 99.93 over offsets 0 to 3.5 gives -2.0. Equal offsets divide by zero and give
        /// an infinity or NaN.
        /// </summary>
        public static double GetSlope(Point3d p1, Point3d p2)
        {
            return Math.Round((p2.Z - p1.Z) / Math.Abs(p2.Y - p1.Y) * 100, 2);
        }

        /// <summary>
        /// Order matters, because GetLinksByCode returns the links of the first code that matches.
        /// </summary>
        public static IEnumerable<String> PaveLinkCodes = new List<string> { "Belag", "Pave" };

        public static CalculatedLinkCollection? GetLinksByCode(AppliedAssembly appliedAssembly, IEnumerable<String> codes)
        {
            foreach (var code in codes)
            {
                CalculatedLinkCollection calculatedLinks = appliedAssembly.GetLinksByCode(code);
                if (calculatedLinks.Count > 0)
                {
                    return calculatedLinks;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the element closest to d, the earliest one on ties. For 0, 20 and 40 with d at
        /// 30, the differences are 30, 10 and 10, so 20 is returned. An empty array makes Min
        /// throw.
        /// </summary>
        public static double FindNearestValue(double[] arr, double d)
        {
            if (arr.Contains(d))
            {
                return d;
            }
            var nearest = arr.Select(v => Math.Abs(v - d)).ToList();
            return arr[nearest.IndexOf(nearest.Min())];
        }

        public static Plane GetPlaneFromSampleLine(SampleLine line)
        {
            var vertices = line.Vertices;
            var p1 = ConvertToPoint3d(vertices.FirstOrDefault(v => v.Side == SampleLineVertexSideType.Left));
            // The right point is raised by 10 so the three points are not collinear when the
            // vertices lie on one straight, evenly graded line.
            var p2 = ConvertToPoint3d(vertices.FirstOrDefault(v => v.Side == SampleLineVertexSideType.Right), 10);
            var p3 = ConvertToPoint3d(vertices.FirstOrDefault(v => v.Side == SampleLineVertexSideType.Center));
            return new Plane(p1, p2, p3);
        }

        public static bool TryGetStation(string str, out Station station)
        {

            try
            {
                station = Station.Parse(str);
                return true;
            }
            catch
            {
                // Trailing m and apostrophe characters are stripped and parsing is retried, so
                // "120.50m" is retried as "120.50". When nothing was stripped, the recursion ends
                // with false and a default Station.
                String newStr = str.TrimEnd(new char[] { 'm', '\'' });
                if (newStr == str)
                {
                    station = new Station();
                    return false;
                }
                return TryGetStation(newStr, out station);
            }
        }
    }
}
