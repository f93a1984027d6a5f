using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Alignment = Autodesk.Civil.DatabaseServices.Alignment;
using Profile = Autodesk.Civil.DatabaseServices.Profile;

namespace SuperelevationBand.Model
{
    /// <summary>
    /// Cross slopes between the main alignment/profile and the left and right edge alignments/profiles.
    /// </summary>
    public class SuperElevation
    {
        /// <summary>
        /// Station spacing in drawing units when no sample lines are used.
        /// </summary>
        private const double Interval = 10.0;

        /// <summary>
        /// Writes one row per station (the sample-line stations, or every full interval from start to end of
        /// the main alignment when isWithInterval is set) to "main alignment name".csv beside the drawing.
        /// A slope is (edge elevation - main elevation) / horizontal distance in percent, so a road falling
        /// to the outside has a negative slope; a side without alignment or profile, or whose alignment or
        /// profile does not reach the station, stays empty.
        /// </summary>
        public static void CreateCSV(Transaction ta, ObjectId<Alignment> mainAlignment, ObjectId<Alignment> alignmentLeft, ObjectId<Alignment> alignmentRight,
            ObjectId<Profile> profileMain, ObjectId<Profile> profileLeft, ObjectId<Profile> profileRight, bool isWithInterval, List<double> sampleLineStations)
        {
            Alignment main = CivilExplorer.GetAlignment(ta, mainAlignment);
            Profile mainProfile = CivilExplorer.GetProfile(ta, profileMain);
            Alignment left = CivilExplorer.GetAlignment(ta, alignmentLeft);
            Profile leftProfile = CivilExplorer.GetProfile(ta, profileLeft);
            Alignment right = CivilExplorer.GetAlignment(ta, alignmentRight);
            Profile rightProfile = CivilExplorer.GetProfile(ta, profileRight);

            IEnumerable<double> stations = isWithInterval ? IntervalStations(main.StartingStation, main.EndingStation) : sampleLineStations;

            var csv = new StringBuilder();
            csv.AppendLine("Station;Cross slope left [%];Cross slope right [%]");
            foreach (double station in stations)
            {
                double x = 0, y = 0;
                main.PointLocation(station, 0, ref x, ref y);
                double z = mainProfile.ElevationAt(station);
                csv.AppendLine(Format(station) + ";" + Slope(x, y, z, left, leftProfile) + ";" + Slope(x, y, z, right, rightProfile));
            }

            string path = Path.Combine(Path.GetDirectoryName(main.Database.Filename), CivilExplorer.GetAlignmentName(ta, mainAlignment) + ".csv");
            File.WriteAllText(path, csv.ToString());
            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n" + path);
        }

        private static IEnumerable<double> IntervalStations(double start, double end)
        {
            var stations = new List<double> { start };
            for (double station = Math.Floor(start / Interval + 1) * Interval; station < end; station += Interval)
            {
                stations.Add(station);
            }
            stations.Add(end);
            return stations.Distinct();
        }

        private static string Slope(double x, double y, double z, Alignment edge, Profile edgeProfile)
        {
            if (edge == null || edgeProfile == null)
            {
                return "";
            }
            try
            {
                // The edge point is the foot of the perpendicular from the main alignment's point.
                double station = 0, offset = 0;
                edge.StationOffset(x, y, ref station, ref offset);
                return Format((edgeProfile.ElevationAt(station) - z) / Math.Abs(offset) * 100);
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static string Format(double value) => Math.Round(value, 3).ToString(CultureInfo.InvariantCulture);
    }
}
