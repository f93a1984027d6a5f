/*
 * Two helpers that work through the shared m_Act_Trans, which must already be open. One turns the
 * attributes of placed label blocks back into stations of the current alignment and adds them to
 * StationDataList and the corridor regions. The other approximates a baseline with short fixed
 * lines on a temporary alignment and returns its id for the caller to use and erase.
 */
using System;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using TELNERIO.Wedge.Properties;

namespace TELNERIO.Wedge
{
    public partial class CreateWedge
    {
        private Transaction m_Act_Trans;
        private BlockTable bt;
        private BlockTableRecord ms;
        private ObjectId<Alignment> wedgeAlignment;
        private ObjectId _textStyleTableRecordId;

        /// <summary>
        /// Reads the stations of the labels of this alignment from the references of the blocks named
        /// sBlockName (attributes ACHSE, STATION, TYP) back into StationDataList and the corridor regions.
        /// Returns true when a block of that name exists.
        /// </summary>
        private bool Search_BlockReference(string sBlockName)
        {
            bool bfound = false;
            BlockTable blockTable = (BlockTable)m_Act_Trans.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead);
            // The comma separator, together with the dot-to-comma replace below, makes "12.5" and
            // "12,5" both read as 12.5. Because no thousands separator is allowed, a value like
            // "1.234,5" fails and is skipped.
            NumberFormatInfo format = new NumberFormatInfo { NumberDecimalSeparator = "," };
            foreach (ObjectId btrId in blockTable)
            {
                BlockTableRecord btr = (BlockTableRecord)m_Act_Trans.GetObject(btrId, OpenMode.ForRead);
                // The name only has to contain sBlockName, and layout records are skipped. A match
                // sets the result to true even if none of its references yields a station.
                if (btr.IsLayout || !btr.Name.Contains(sBlockName))
                    continue;
                bfound = true;
                foreach (ObjectId refId in btr.GetBlockReferenceIds(true, false))
                {
                    BlockReference br = (BlockReference)m_Act_Trans.GetObject(refId, OpenMode.ForRead);
                    // TYP defaults to "FIX" for a block without that attribute.
                    string achse = null, station = null, typ = "FIX";
                    foreach (ObjectId attId in br.AttributeCollection)
                    {
                        AttributeReference att = (AttributeReference)m_Act_Trans.GetObject(attId, OpenMode.ForRead);
                        if (att.Tag.Equals("ACHSE")) achse = att.TextString;
                        else if (att.Tag.Equals("STATION")) station = att.TextString;
                        else if (att.Tag.Equals("TYP")) typ = att.TextString;
                    }
                    // References of another alignment, without STATION, or with an unreadable
                    // number are skipped.
                    if (achse != _alignment.Name || !double.TryParse(station?.Replace(".", ","), NumberStyles.Float, format, out double dStation))
                        continue;
                    // A station outside every baseline region is dropped.
                    BaselineRegion region = CorridorHelper.SearchBaselineRegion(StationDataList.listBaseline, dStation);
                    if (region == null)
                        continue;
                    StationDataList.AddStation(dStation, region, typ);
                    CorridorHelper.AddStation(dStation, region);
                }
            }
            return bfound;
        }

        /// <summary>
        /// Builds a temporary alignment along a baseline whose alignment cannot be opened (e.g. a
        /// feature-line baseline), so parallel stations can be found on it; the caller erases it again.
        /// </summary>
        private ObjectId GetObjectIdFeatureAlignment(Baseline baseline, Point3d position, int index)
        {
            try
            {
                ObjectId id = Alignment.Create(CivilApplication.ActiveDocument, "Wedge_Temp_" + index, null, Settings.Default.Layer, "Standard", "Standard");
                Alignment al = (Alignment)m_Act_Trans.GetObject(id, OpenMode.ForWrite);
                // The step is a hundredth of the baseline length, but at least 0.1. A baseline
                // from 0 to 250 gets step 2.5; one from 0 to 5 gets 0.1 and so 50 lines.
                double step = Math.Max((baseline.EndStation - baseline.StartStation) / 100.0, 0.1);
                Point3d last = baseline.StationOffsetElevationToXYZ(new Point3d(baseline.StartStation, 0, 0));
                // The bound of EndStation plus half a step lets the last pass reach the end
                // despite rounding, and Math.Min keeps that last station from passing it.
                for (double st = baseline.StartStation + step; st < baseline.EndStation + step / 2; st += step)
                {
                    Point3d next = baseline.StationOffsetElevationToXYZ(new Point3d(Math.Min(st, baseline.EndStation), 0, 0));
                    al.Entities.AddFixedLine(new Point3d(last.X, last.Y, 0), new Point3d(next.X, next.Y, 0));
                    last = next;
                }
                return id;
            }
            catch
            {
                // Any failure while creating or filling the alignment yields ObjectId.Null, which
                // the caller has to check.
                return ObjectId.Null;
            }
        }

        private static Point3d GetIntersection(AlignmentEntity entity, Point3d p1, Point3d p2) => CorridorHelper.GetIntersection(entity, p1, p2);
    }
}
