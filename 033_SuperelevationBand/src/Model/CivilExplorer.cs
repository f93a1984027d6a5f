/*
 * Reads Civil 3D alignments, profiles and sample lines for the dialog and the command. The first
 * three helpers work inside a caller's transaction and return null or an empty name when handed a
 * null id. The two helpers that take no transaction open their own on the active document, read,
 * and let it close uncommitted, since they change nothing. Sample line groups are matched by name,
 * so the group names listed by one helper are the keys the other expects.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using NLog;
using System.Collections.Generic;
using System.Linq;
using Alignment = Autodesk.Civil.DatabaseServices.Alignment;
using CivilApp = Autodesk.Civil.ApplicationServices;
using CivilDB = Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace SuperelevationBand.Model
{
    public class CivilExplorer
    {

        /// <summary>
        /// Returns an empty string for a null id without opening anything, so a caller can show a
        /// blank label before an alignment is chosen.
        /// </summary>
        public static string GetAlignmentName(Transaction ta, ObjectId<Alignment> alignment)
        {
            string name = "";
            if (!alignment.IsNull)
            {
                Alignment Alignment = ta.GetObject(alignment, OpenMode.ForRead) as Alignment;
                name = Alignment.Name;
            }
            return name;
        }

        public static Alignment GetAlignment(Transaction ta, ObjectId<Alignment> alignment)
        {
            Alignment align = null;
            if (!alignment.IsNull)
            {
                align = ta.GetObject(alignment, OpenMode.ForRead) as Alignment;
            }
            return align;
        }

        public static CivilDB.Profile GetProfile(Transaction ta, ObjectId<CivilDB.Profile> profile)
        {
            CivilDB.Profile prof = null;
            if (!profile.IsNull)
            {
                prof = ta.GetObject(profile, OpenMode.ForRead) as CivilDB.Profile;
            }
            return prof;
        }

        /// <summary>
        /// The list keeps the order of the id collection, so callers that need ascending stations
        /// must sort it themselves.
        /// </summary>
        public static List<double> GetSortedSampleLinesStations(Transaction ta, ObjectIdCollection SampleLinesIds)
        {
            List<double> SortedSampleLines = new List<double>();

            foreach (ObjectId sampleId in SampleLinesIds)
            {
                SampleLine SampleLine = ta.GetObject(sampleId, OpenMode.ForRead) as SampleLine;
                double station = SampleLine.Station;
                SortedSampleLines.Add(station);
            }

            return SortedSampleLines;
        }

        /// <summary>
        /// Looks for the first sample line group on the alignment whose name exactly equals
        /// SelectedGroup, collects its stations and sorts them ascending. For example, 40, 0, 20
        /// become 0, 20, 40. The loop then stops, so later groups with the same name are ignored.
        /// If no group matches, the empty list is returned.
        /// </summary>
        public static List<double> GetSortedSampleLinesStations(ObjectId<Alignment> Alignment, string SelectedGroup)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            using (Transaction ta = db.TransactionManager.StartTransaction())
            {

                var align = ta.GetObject(Alignment, OpenMode.ForRead) as Alignment;
                ObjectIdCollection gids = align.GetSampleLineGroupIds();

                List<double> SortedSampleLines = new List<double>();
                foreach (ObjectId gid in gids)
                {
                    var group = ta.GetObject(gid, OpenMode.ForRead) as CivilDB.SampleLineGroup;
                    if (group.Name == SelectedGroup)
                    {
                        ObjectIdCollection sids = group.GetSampleLineIds();


                        foreach (ObjectId sid in sids)
                        {
                            var SampleLine = ta.GetObject(sid, OpenMode.ForRead) as CivilDB.SampleLine;
                            double station = SampleLine.Station;
                            SortedSampleLines.Add(station);
                        }

                        SortedSampleLines = SortedSampleLines.OrderBy(s => s).ToList();

                        break;
                    }
                }

                return SortedSampleLines;
            }
        }

        /// <summary>
        /// Lists the names of every sample line group on the alignment, in the order the alignment
        /// reports their ids. These strings become the choices for SelectedGroup and so feed the
        /// lookup above.
        /// </summary>
        public static IEnumerable<string> GetSampleLineNames(ObjectId<Alignment> alignment)
        {
            List<string> GroupNames = new List<string>();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            using (Transaction ta = db.TransactionManager.StartTransaction())
            {

                var align = ta.GetObject(alignment, OpenMode.ForRead) as Alignment;

                ObjectIdCollection gids = align.GetSampleLineGroupIds();

                foreach (ObjectId gid in gids)
                {
                    var group = ta.GetObject(gid, OpenMode.ForRead) as CivilDB.SampleLineGroup;
                    GroupNames.Add(group.Name);
                }
            }

            return GroupNames;
        }
    }

}
