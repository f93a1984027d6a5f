/*
 * Splits one corridor solid into station segments. A clone of the solid is cut, one sample-line
 * plane after another, from the start station forward. Each piece that comes off is added to model
 * space. It gets a property set whose values are built from the station range, plan coordinates,
 * profile elevations, volume and the matching volume-file row. The piece left after the last cut
 * becomes the final segment, and the source solid is not changed.
 */
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using RoadSegmentation.Model;
using System;
using System.Globalization;
using System.Linq;

namespace RoadSegmentation
{
    public partial class Slicer
    {
        /// <summary>
        /// Cuts the solid at the vertical planes of the sample lines lying between its start and end
        /// stations. Each piece becomes a new solid on the solid's layer, with a property set of the
        /// given definition holding the segment's data; the solid itself stays.
        /// </summary>
        private void SegmentSolidAtSampleLines(CorridorSolid corridorSolid, ObjectId psetDefinitionId, string type)
        {
            TransactionHelper.ExecuteTransaction(ta =>
            {
                // Only sample lines strictly inside the solid's range, by more than Tolerance at
                // each end, are used, so no cut falls on the solid's own ends. The loop needs them
                // in ascending station order, because each segment starts at the previous line's
                // station.
                var sampleLines = _setting.SampleLines
                    .Select(id => id.GetObject(OpenMode.ForRead))
                    .Where(sl => sl.Station > corridorSolid.StartStation + CivilHelper.Tolerance && sl.Station < corridorSolid.EndStation - CivilHelper.Tolerance)
                    .ToList();
                // The clone carries the remaining, uncut part, and the source solid is only read.
                var rest = (Solid3d)corridorSolid.ObjectId.GetObject(OpenMode.ForRead).Clone();
                var start = corridorSolid.StartStation;

                foreach (var sampleLine in sampleLines)
                {
                    // The plane is turned to face increasing stations, so the part cut off behind it
                    // is the segment that ends at this sample line.
                    var plane = CivilHelper.GetPlaneFromSampleLine(sampleLine);
                    // The normal is checked against the plan direction from the previous cut to
                    // this sample line. For example, with start at (0,0), the line at (20,0) and
                    // normal (-1,0,0), the dot product is -20, so the normal is flipped to
                    // (1,0,0).
                    if (plane.Normal.DotProduct(PointAt(sampleLine.Station) - PointAt(start)) < 0)
                    {
                        plane = new Plane(plane.PointOnPlane, plane.Normal.Negate());
                    }

                    // With true, Slice returns the half behind the plane, and rest keeps the half
                    // ahead of it for the next cut.
                    var segment = rest.Slice(plane, true);
                    // If nothing lies behind the plane, no segment is added. The start still moves
                    // on to this station.
                    if (segment != null)
                    {
                        AddSegment(ta, corridorSolid, segment, start, sampleLine.Station, psetDefinitionId, type);
                    }
                    start = sampleLine.Station;
                }

                // The last piece runs from the final sample line, or from the solid's start if
                // there were no lines, to the solid's end station.
                AddSegment(ta, corridorSolid, rest, start, corridorSolid.EndStation, psetDefinitionId, type);
            });
        }

        /// <summary>
        /// A plan point on the alignment at zero offset, with Z set to 0. It is used for the cut
        /// orientation and for the X and Y coordinates.
        /// </summary>
        private Point3d PointAt(double station)
        {
            double x = 0, y = 0;
            _setting.AlignmentId.GetObject(OpenMode.ForRead).PointLocation(station, 0, ref x, ref y);
            return new Point3d(x, y, 0);
        }

        private void AddSegment(Transaction ta, CorridorSolid corridorSolid, Solid3d segment, double start, double end, ObjectId psetDefinitionId, string type)
        {
            // Segments go into the model space of the working database. They are appended and
            // registered with the transaction before the property set is assigned.
            var modelSpace = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(HostApplicationServices.WorkingDatabase), OpenMode.ForWrite);
            var segmentId = modelSpace.AppendEntity(segment);
            ta.AddNewlyCreatedDBObject(segment, true);
            PSetDefinitionHelper.AssignProSetToObject(ta, segmentId, psetDefinitionId);

            // The volume file row of the segment's start station and of the solid's code, or of the
            // cut/fill layer, as the property set update matches it.
            var volumeFileElement = _setting.VolumeFileData.FirstOrDefault(d => Math.Round(d.Station, 3).Equals(Math.Round(start, 3)) &&
                                                                                (d.Position == corridorSolid.CodeName || d.Position == type));
            // Z is not taken from these points. It comes from the saved profile's elevation at
            // each station.
            var startPoint = PointAt(start);
            var endPoint = PointAt(end);
            // Between two sample lines the length is always more than Tolerance, given the station
            // filter. Area is the mean cross-section: for example, 50 cubic units over a length of
            // 20 gives 2.5.
            var length = end - start;
            var volume = segment.MassProperties.Volume;
            // Stations are stored as invariant-culture strings, so the decimal point stays a dot.
            // Thickness is the corridor depth at the end station.
            var properties = new SegmentedSolidProperties(volumeFileElement, corridorSolid)
            {
                AlignmentName = _setting.SavedAlignmentName,
                StartStation = Math.Round(start, SegmentedSolidProperties.RInt).ToString(CultureInfo.InvariantCulture),
                EndStation = Math.Round(end, SegmentedSolidProperties.RInt).ToString(CultureInfo.InvariantCulture),
                StartCoordinateX = Math.Round(startPoint.X, SegmentedSolidProperties.RInt),
                StartCoordinateY = Math.Round(startPoint.Y, SegmentedSolidProperties.RInt),
                StartCoordinateZ = CivilHelper.GetProfileElevation(_setting.SavedProfileName, start),
                EndCoordinateX = Math.Round(endPoint.X, SegmentedSolidProperties.RInt),
                EndCoordinateY = Math.Round(endPoint.Y, SegmentedSolidProperties.RInt),
                EndCoordinateZ = CivilHelper.GetProfileElevation(_setting.SavedProfileName, end),
                Length = Math.Round(length, SegmentedSolidProperties.RInt),
                Thickness = Math.Round(CivilHelper.GetCorridorDepth(corridorSolid, end), SegmentedSolidProperties.RInt),
                Area = Math.Round(volume / length, SegmentedSolidProperties.RInt),
                Volume = Math.Round(volume, SegmentedSolidProperties.RInt),
            };

            // Every property set on the segment is filled, including the one just assigned, by
            // matching each property definition's name to a computed value.
            foreach (ObjectId pSetId in PropertyDataServices.GetPropertySets(segment))
            {
                var pSet = (PropertySet)ta.GetObject(pSetId, OpenMode.ForWrite);
                var pSetDef = (PropertySetDefinition)ta.GetObject(pSet.PropertySetDefinition, OpenMode.ForRead);
                foreach (PropertyDefinition pDef in pSetDef.Definitions)
                {
                    var value = properties.GetValue(pDef.Name);
                    // Names with no computed value leave that property untouched.
                    if (value != null)
                    {
                        pSet.SetAt(pSet.PropertyNameToId(pDef.Name), value);
                    }
                }
            }
        }
    }
}
