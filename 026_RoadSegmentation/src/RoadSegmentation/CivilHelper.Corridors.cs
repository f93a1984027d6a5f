/*
 * Reads corridor, profile, alignment and layer data from the working drawing, most lookups inside
 * a transaction that is disposed without a commit. Corridor geometry is measured through a
 * baseline's applied assembly: the depth of a subassembly shape at a station, and the cross slope
 * of the pave links at the nearest computed station. Extracted 3D solids become CorridorSolid
 * objects by copying property set values into fields matched by property name, while solids whose
 * corridor name holds a segmentation marker are gathered separately under the part of the name
 * before the marker. Name lookups scan every object of a type and return the first match.
 */
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.Aec.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using RoadSegmentation.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DatabaseServices = AutoCAD.Extensions.DatabaseServices;

namespace RoadSegmentation
{
    public static partial class CivilHelper
    {
        /// <summary>
        /// Lists the regions of every baseline, baseline by baseline, each starting with IsSelected
        /// set to false.
        /// </summary>
        public static IEnumerable<RegionName> GetRegionNames(ObjectId<Corridor> corridorId)
        {
            using (var ta = DatabaseHelper.TransactionManager.StartReadTransaction())
            {
                // The query is enumerated into a list before the transaction is disposed, so the
                // corridor object is reached only inside the transaction's scope.
                return corridorId.GetObject(OpenMode.ForRead).Baselines
                    .SelectMany(bl => bl.BaselineRegions)
                    .Select(blr => new RegionName { Name = blr.Name, IsSelected = false })
                    .ToList();
            }
        }

        public static String GetName(this ObjectId<LayerTableRecord> layerId)
        {
            using (var ta = DatabaseHelper.TransactionManager.StartReadTransaction())
            {
                return layerId.GetObject(OpenMode.ForRead).Name;
            }
        }

        /// <summary>
        /// Finds the profile by a scan that opens every profile in the drawing, then rounds the
        /// elevation to two decimals, so 412.3456 becomes 412.35. When no profile has the name, the
        /// default id from FirstOrDefault is tested with IsNull and NaN is returned.
        /// </summary>
        public static double GetProfileElevation(String profileName, double station)
        {
            using (var ta = DatabaseHelper.TransactionManager.StartReadTransaction())
            {
                ObjectId<Profile> profileId = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Profile>().FirstOrDefault(id => (id.GetObject(OpenMode.ForRead)).Name == profileName);
                if (profileId.IsNull)
                {
                    return double.NaN;
                }
                return Math.Round(profileId.GetObject(OpenMode.ForRead).ElevationAt(station), 2);
            }
        }

        public static int FallBackCorridorAmount { get; set; } = 0;

        /// <summary>
        /// Looks the name up in the active Civil document's corridor collection instead of scanning
        /// corridors inside a transaction.
        /// </summary>
        public static bool CheckCorridorName(string name)
        {
            CivilDocument civildoc = CivilApplication.ActiveDocument;
            if (civildoc.CorridorCollection.Contains(name))
                return true;
            return false;
        }

        /// <summary>
        /// Measures one shape at EndStation. The baseline is found by name and its applied assembly
        /// at that station is read. The first applied subassembly whose name matches supplies its
        /// first shape carrying the solid's code. Depth is the spread of baseline-relative
        /// elevations over every point of that shape's links, so points between -0.45 and 0.05 give
        /// 0.5. If no subassembly matches, the result stays 0.0.
        /// </summary>
        public static double GetCorridorDepth(CorridorSolid Solid, double EndStation)
        {
            double depth = 0.0;

            using (Transaction ta = DatabaseHelper.TransactionManager.StartOpenCloseTransaction())
            {
                Database acCurDb = HostApplicationServices.WorkingDatabase;
                BlockTable acBlkTbl = ta.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                ta.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                // Any failure, such as a missing baseline, applied assembly or shape, gives NaN,
                // as a missing profile does for an elevation, instead of throwing.
                try
                {
                    Corridor corridor = ta.GetObject(Solid.CorridorId, OpenMode.ForRead) as Corridor;
                    // FirstOrDefault gives null for an unknown baseline name, and the call on it
                    // then throws into the catch below.
                    var appliedAssembly = corridor.Baselines.Where(b => b.Name == Solid.BaselineName).FirstOrDefault().GetAppliedAssemblyAtStation(EndStation);
                    foreach (var appliedSubassembly in appliedAssembly.GetAppliedSubassemblies())
                    {
                        var subassembly = (Subassembly)ta.GetObject(appliedSubassembly.SubassemblyId, OpenMode.ForRead);

                        if (Solid.SubassemblyName == subassembly.Name)
                        {
                            // First throws when no shape carries the code, and the catch turns
                            // that into NaN.
                            var shape = appliedSubassembly.Shapes.First(s => s.CorridorCodes.Any(cs => cs == Solid.CodeName));
                            var maxElevation = shape.CalculatedLinks.Max(l => l.CalculatedPoints.Max(p => p.StationOffsetElevationToBaseline.Z));
                            var minElevation = shape.CalculatedLinks.Min(l => l.CalculatedPoints.Min(p => p.StationOffsetElevationToBaseline.Z));
                            depth = Math.Abs(maxElevation - minElevation);
                            break;
                        }
                    }
                }
                catch
                {
                    depth = double.NaN;
                }
            }

            return depth;
        }

        /// <summary>
        /// Returns the cross slope in percent of the first pave link segment that lies off the
        /// baseline's center. The slope goes in the first element when the segment is on the
        /// negative offset side and in the second when it is on the positive side; the other
        /// element is 0.0.
        /// </summary>
        public static (double, double) GetSlopeAfterShape(CorridorSolid solid, double station)
        {
            using (Transaction ta = DatabaseHelper.TransactionManager.StartOpenCloseTransaction())
            {
                Corridor corridor = (Corridor)ta.GetObject(solid.CorridorId, OpenMode.ForRead);

                var baseline = corridor.Baselines.Where(b => b.Name == solid.BaselineName).FirstOrDefault();
                var sorted = (baseline as BaseBaseline).SortedStations();
                Alignment alignement = ((ObjectId<Alignment>)baseline.AlignmentId).GetObject(OpenMode.ForRead);
                // The requested station is snapped to the nearest of the baseline's sorted
                // stations before the applied assembly is read; with stations 0, 20 and 40,
                // station 30 resolves to 20.
                double stationn = FindNearestValue(sorted, station);
                var appliedAssembly = baseline.GetAppliedAssemblyAtStation(stationn);
                // Codes are tried in PaveLinkCodes order, and null means none of them matched.
                var calculatedLinks = CivilHelper.GetLinksByCode(appliedAssembly, PaveLinkCodes);
                if (calculatedLinks is null)
                {
                    return (double.NaN, double.NaN);
                }
                foreach (CalculatedLink link in calculatedLinks)
                {
                    CalculatedPointCollection points = link.CalculatedPoints;
                    for (int i = 0; i < points.Count - 1; i++)
                    {
                        var point = points[i].StationOffsetElevationToBaseline;
                        var otherPoint = points[i + 1].StationOffsetElevationToBaseline;
                        // Y is the offset from the baseline, so the sign of the two offsets' sum
                        // tells which side the segment's midpoint lies on. A segment centered
                        // exactly on the baseline, with sum zero, is skipped and the next one is
                        // tried. For example, offsets 0 and 3.5 with elevations 100.00 and 99.93
                        // give (0.0, -2.0).
                        if (otherPoint.Y + point.Y > 0)
                        {
                            return (0.0, GetSlope(point, otherPoint));
                        }
                        else if (otherPoint.Y + point.Y < 0)
                        {
                            return (GetSlope(point, otherPoint), 0.0);
                        }
                    }
                }
            }
            // Reached when every segment sums to zero offset, including links with fewer than two
            // points.
            return (double.NaN, double.NaN);
        }

        /// <summary>
        /// Any exception from the erase is swallowed and reported as false.
        /// </summary>
        public static Boolean TryDeleteLayer(ObjectId<LayerTableRecord> layerId)
        {
            try
            {
                layerId.TryEraseObject();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static String GetCorridorName(ObjectId<Corridor> corridorId)
        {
            using (var ta = DatabaseHelper.TransactionManager.StartReadTransaction())
            {
                return corridorId.GetObject(OpenMode.ForRead).Name;
            }
        }

        public static String GetProfileName(ObjectId<Profile> profileId)
        {
            using (var ta = DatabaseHelper.TransactionManager.StartReadTransaction())
            {
                return profileId.GetObject(OpenMode.ForRead).Name;
            }
        }

        public static String GetAlinementName(ObjectId<Alignment> alinmentId)
        {
            using (var ta = DatabaseHelper.TransactionManager.StartReadTransaction())
            {
                return alinmentId.GetObject(OpenMode.ForRead).Name;
            }
        }

        /// <summary>
        /// Builds a CorridorSolid for every 3D solid in the drawing. Each property value whose name
        /// maps to a field through CorridorSolid.GetMatchingField is copied into that field by
        /// reflection. Only solids whose corridor name is set and does not contain
        /// strSegmentedSolid are kept, which leaves out solids without property sets. A null or
        /// empty marker returns null, not an empty list.
        /// </summary>
        public static IEnumerable<CorridorSolid> GetAllExtractedCorridorSolids(String strSegmentedSolid)
        {
            if (string.IsNullOrEmpty(strSegmentedSolid))
            {
                return null;
            }

            IEnumerable<ObjectId<Solid3d>> solidIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Solid3d>();
            List<CorridorSolid> listCorridorSolids = new List<CorridorSolid>();

            using (var ta = DatabaseHelper.TransactionManager.StartOpenCloseTransaction())
            {
                foreach (var id in solidIds)
                {
                    CorridorSolid corSol = new CorridorSolid();
                    corSol.ObjectId = id;
                    corSol.Layer = id.GetObject().Layer;
                    foreach (var psId in PropertyDataServices.GetPropertySets(ta.GetObject(id, OpenMode.ForRead)).Cast<ObjectId>())
                    {
                        PropertySet ps = (PropertySet)psId.GetObject(OpenMode.ForRead);
                        ObjectId psDefId = ps.PropertySetDefinition;
                        foreach (PropertyDefinition propdef in ((PropertySetDefinition)psDefId.GetObject(OpenMode.ForWrite)).Definitions)
                        {
                            int propertyID = ps.PropertyNameToId(propdef.Name);
                            FieldInfo fInfo = CorridorSolid.GetMatchingField(propdef.Name);
                            if (fInfo != null)
                            {
                                object fieldValue = ps.GetAt(propertyID);
                                // When two property sets carry the same property name, the later
                                // SetValue overwrites the earlier one.
                                fInfo.SetValue(corSol, fieldValue);
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(corSol.CorridorName) && !corSol.CorridorName.Contains(strSegmentedSolid))
                    {
                        // SetStationNames runs after all properties are copied, and only for
                        // solids that are kept.
                        corSol.SetStationNames();
                        listCorridorSolids.Add(corSol);
                    }
                }
            }

            return listCorridorSolids;
        }

        /// <summary>
        /// Finds all corridor solids in the database that have the specified property set
        /// </summary>
        /// <param name="propertyName">The name of the corridor solid property set.
        /// (This is not actually the PropertySerDefinitionName, but a strange identifier: Try clicking "Edit Existing Properties" in the ribbon)</param>
        /// <returns>Dictionary of all ObjectIds that have the specified properties </returns>
        /// <remarks>You can find the property by initially going to the "Edit Existing properties" Menu,
        /// but it will not be visible in the overview. It can only be accessed by a
        /// search mode.</remarks>
        public static Dictionary<ObjectId, String> GetSegmentedSolidsByProperty(string propertyName, String strSegmentedSolid)
        {
            // Maps each solid whose named property set holds a corridor name containing
            // strSegmentedSolid to the text before the marker. With the marker " -Segmented- ",
            // "Road A -Segmented- 3" maps to "Road A".
            var segmentedSolids = new Dictionary<ObjectId, String>();
            using (Transaction ta = DatabaseHelper.TransactionManager.StartOpenCloseTransaction())
            {
                foreach (ObjectId id in HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Solid3d>())
                {
                    foreach (ObjectId psid in PropertyDataServices.GetPropertySets(ta.GetObject(id, OpenMode.ForRead)).Cast<ObjectId>())
                    {
                        PropertySet ps = (PropertySet)psid.GetObject(OpenMode.ForWrite);
                        PropertySetDefinition psDef = (PropertySetDefinition)ps.PropertySetDefinition.GetObject(OpenMode.ForWrite);
                        if (psDef.Name == propertyName)
                        {
                            foreach (PropertyDefinition definition in psDef.Definitions)
                            {
                                // Only the first property recognized as a corridor name is read;
                                // the loop stops after it whether or not that name holds the
                                // marker.
                                if (CorridorSolid.IsCorridorName(definition.Name))
                                {
                                    int propertyID = ps.PropertyNameToId(definition.Name);
                                    string corridorName = (string)ps.GetAt(propertyID);
                                    if (!corridorName.Contains(strSegmentedSolid))
                                    {
                                        break;
                                    }

                                    // IndexOf finds the first occurrence, so a marker that appears
                                    // twice cuts the name at the earlier one.
                                    segmentedSolids.Add(id, corridorName.Substring(0, corridorName.IndexOf(strSegmentedSolid)));
                                    break;
                                }
                            }

                            // Once the set with the requested name has been handled, the solid's
                            // remaining property sets are skipped, whatever the outcome above.
                            if (psDef.Name == propertyName)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return segmentedSolids;
        }

        /// <summary>
        /// Returns the first corridor with the name, or the default id when none has it, and opens
        /// every corridor during the scan. The alignment and profile lookups below work the same
        /// way.
        /// </summary>
        public static ObjectId<Corridor> GetCorridorIdByName(String name)
        {
            using (var ta = DatabaseHelper.TransactionManager.StartOpenCloseTransaction())
            {
                return HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Corridor>().FirstOrDefault(x => (x.GetObject(OpenMode.ForRead)).Name == name);
            }
        }

        public static ObjectId<Alignment> GetAlignmentIdByName(String name)
        {
            using (var ta = DatabaseHelper.TransactionManager.StartOpenCloseTransaction())
            {
                return HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Alignment>().FirstOrDefault(x => (x.GetObject(OpenMode.ForRead)).Name == name);
            }
        }

        public static ObjectId<Profile> GetProfileIdByName(String name)
        {
            using (var ta = DatabaseHelper.TransactionManager.StartOpenCloseTransaction())
            {
                return HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Profile>().FirstOrDefault(x => (x.GetObject(OpenMode.ForRead)).Name == name);
            }
        }

        /// <summary>
        /// Expects a layer with the name to exist, because Id is read from the FirstOrDefault
        /// result without a check.
        /// </summary>
        public static ObjectId GetLayerIdByName(String name)
        {
            using (var ta = DatabaseHelper.TransactionManager.StartReadTransaction())
            {
                return AutoCAD.Extensions.DatabaseServices.LayerExtensions.GetAllLayers(
                    HostApplicationServices.WorkingDatabase).FirstOrDefault(x => x.Name == name).Id;
            }
        }

        /// <summary>
        /// Collects the distinct ids picked by FilterOnLayerName for the layer name. The selection
        /// does not use the loop variable and is made once per solid in the drawing, so a drawing
        /// with no solids gives an empty list.
        /// </summary>
        public static IEnumerable<ObjectId> GetCorridorSolidIdsOnLayer(String layerName, string segmentedSolidName)
        {
            IEnumerable<ObjectId<Solid3d>> solidIds = DatabaseHelper.GetAllObjectIdsOfType<Solid3d>(HostApplicationServices.WorkingDatabase);
            List<ObjectId> corridorSolidIds = new List<ObjectId>();
            using (var ta = DatabaseHelper.TransactionManager.StartReadTransaction())
            {
                foreach (ObjectId objectId in solidIds)
                {
                    PromptSelectionResult selectionResult = FilterOnLayerName(layerName);

                    if (selectionResult.Status == PromptStatus.OK)
                    {
                        foreach (var id in selectionResult.Value.GetObjectIds())
                        {
                            // Contains keeps the list free of duplicates across the repeated
                            // selections, at a linear cost per check.
                            if (!corridorSolidIds.Contains(id))
                            {
                                corridorSolidIds.Add(id);
                            }
                        }
                    }
                }
            }
            return corridorSolidIds;
        }
    }
}
