/*
 * Collects ObjectIds of drawing entities from the working AutoCAD/Civil 3D database. It can return
 * the segments of a parcel, copy an ObjectIdCollection into a list, return all solids, or gather
 * every supported entity kind. The gathered ids either go into a caller's list or are grouped
 * under a single layer's id. It can also fill a caller's dictionary with solids that carry
 * corridor properties. The database-wide gatherers run inside a TopTransaction callback and query
 * one entity type at a time with GetAllObjectIdsOfType, appending in a fixed order: COGO points,
 * lines, 3D, 2D and lightweight polylines, feature lines, arcs, circles, hatches, parcels, pipes,
 * structures, pressure pipes, pressure fittings, then solids. Typed extension ids are turned back
 * into plain ObjectIds through OId.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Line = Autodesk.AutoCAD.DatabaseServices.Line;
using Arc = Autodesk.AutoCAD.DatabaseServices.Arc;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Aec.PropertyData.DatabaseServices;
using CadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Corridor = Autodesk.Civil.DatabaseServices.Corridor;

namespace GaebImport.Model.Common
{
    public partial class CivilHelper
    {
        #region SlamParcelTools 

        // Get the list of all OIDS of Parcel Entities inside
        // the parcel
        public static List<ObjectId> GetParcelSegmentIDS(Parcel parcel, Transaction ta)
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            CivilDocument doc = CivilApplication.ActiveDocument;
            // The parcel is read through its COM object with dynamic binding, so member names such
            // as ParcelLoops and ParcelSegment are resolved only at run time and a wrong name
            // fails as a runtime binder exception, not at compile time.
            dynamic ic = parcel.AcadObject;

            // 1.- Get the loops
            dynamic loops = ic.ParcelLoops[0];
            // Only the first loop is read, so segments that belong solely to any further loop of
            // the parcel are not in the result.
            List<ObjectId> ids = new List<ObjectId>();

            // Walks each element of the loop in index order, so the result keeps the order of the
            // segments in that loop.
            for (int i = 0; i < loops.Count; i++)
            {
                // FromAcadObject maps the segment's COM object back to its database ObjectId, and
                // the cast unboxes that value.
                ObjectId parcelId = (ObjectId)Autodesk.AutoCAD.DatabaseServices.DBObject.FromAcadObject(loops[i].ParcelSegment);
                // A segment reached twice is kept once, at its first position; for example
                // segments A, B, A give [A, B]. List.Contains is a linear scan, so this check
                // grows quadratically with the segment count.
                if (!ids.Contains(parcelId))
                {
                    ids.Add(parcelId);
                }
            }

            return ids;
        }

        #endregion

        /// <summary>
        /// Copies the collection into a new list in enumeration order; an empty collection gives an
        /// empty list.
        /// </summary>
        public static List<ObjectId> GetListOfIDS(ObjectIdCollection IDS)
        {
            List<ObjectId> list = new List<ObjectId>();

            foreach (ObjectId id in IDS)
            {
                list.Add(id);
            }

            return list;
        }
        /// <summary>
        /// Returns the typed ids of every Solid3d in the working database, with duplicates removed
        /// by the HashSet. No transaction is opened here.
        /// </summary>
        public static HashSet<AutoCAD.Extensions.DatabaseServices.ObjectId<Solid3d>> GetAllSolids()
        {
            return HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Solid3d>().ToHashSet();
        }

        /// <summary>
        /// Appends to the list the caller passes, keeping whatever it already holds; the list must
        /// not be null because AddRange is called on it. Nothing checks for duplicates, so calling
        /// this twice with the same list adds every id twice.
        /// </summary>
        public static void GetIDSFromDatabase(ref List<ObjectId> IDS)
        {
            // A lambda cannot capture a ref parameter, so this local holds the same list object
            // and the callback appends to it.
            List<ObjectId> idList = IDS;

            // All queries run inside this callback, which receives the transaction ta; the parcel
            // step further down opens objects with GetObject and relies on that transaction being
            // active.
            HostApplicationServices.WorkingDatabase.TransactionManager.TopTransaction(
                ta =>
                {
                    // 1.- get all IDS from the database
                    CivilDocument doc = CivilApplication.ActiveDocument;

                    #region Points

                    // 1.- Get the civil Points
                    IEnumerable<ObjectId> civilPoints = doc.CogoPoints;
                    // Count() enumerates the sequence, and the lazy Select queries below are
                    // enumerated again by AddRange, so each entity type is scanned twice.
                    if (civilPoints.Count() > 0)
                    {
                        idList.AddRange(civilPoints);
                    }

                    #endregion

                    #region Linear Entities

                    // 2.- Get the lines
                    var autocadLines = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Line>().Select(id => id.OId);
                    if (autocadLines.Count() > 0)
                    {
                        idList.AddRange(autocadLines);
                    }

                    // 3.- GEt the 3D polylines
                    var autocad3DPolylines = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Polyline3d>().Select(id => id.OId);
                    if (autocad3DPolylines.Count() > 0)
                    {
                        idList.AddRange(autocad3DPolylines);
                    }

                    // 4.- Get the Polylines 2D
                    var autocad2DPolylines = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Polyline2d>().Select(id => id.OId);
                    if (autocad2DPolylines.Count() > 0)
                    {
                        idList.AddRange(autocad2DPolylines);
                    }

                    // 5.- lightweight polyline
                    var autocadLWPolylines = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Autodesk.AutoCAD.DatabaseServices.Polyline>().Select(id => id.OId);
                    if (autocadLWPolylines.Count() > 0)
                    {
                        idList.AddRange(autocadLWPolylines);
                    }

                    // 6. - Get the Featurelines 
                    var civilFeaturelines = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<FeatureLine>().Select(id => id.OId);
                    if (civilFeaturelines.Count() > 0)
                    {
                        idList.AddRange(civilFeaturelines);
                    }

                    // 7.- Arcs
                    var autocadArcs = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Arc>().Select(id => id.OId);
                    if (autocadArcs.Count() > 0)
                    {
                        idList.AddRange(autocadArcs);
                    }

                    // 8.- Circles
                    var autocadCircles = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Circle>().Select(id => id.OId);
                    if (autocadCircles.Count() > 0)
                    {
                        idList.AddRange(autocadCircles);
                    }

                    // 8.- get Hatches 
                    var hatches = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Hatch>().Select(id => id.OId);
                    if (hatches.Count() > 0)
                    {
                        idList.AddRange(hatches);
                    }
                    #endregion

                    #region Parcels

                    // 6.- Search for parcels
                    var parcelIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType(Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(Parcel)));
                    if (parcelIds.Count() > 0)
                    {
                        // iterate the parcels and check if they are correct
                        foreach (ObjectId id in parcelIds)
                        {
                            // Each parcel id is opened for read in the active transaction, and
                            // only ids whose object really is a Parcel are added.
                            if (id.GetObject(OpenMode.ForRead) is Parcel p)
                            {
                                idList.Add(id);
                            }
                        }
                    }
                    #endregion

                    #region Pipes Networks

                    // Pipes
                    var pipeIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Pipe>().Select(id => id.OId);
                    // Gravity network pipes and structures are separate classes and are queried
                    // one after the other.
                    if (pipeIds.Count() > 0) idList.AddRange(pipeIds);

                    // Structures
                    var structureIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Structure>().Select(id => id.OId);
                    if (structureIds.Count() > 0) idList.AddRange(structureIds);

                    #endregion

                    #region Pressure networks

                    // Pressure pipes and fittings are separate classes from the gravity network
                    // types above, so both kinds are queried.
                    var pressurePipesids = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<PressurePipe>().Select(id => id.OId);
                    if (pressurePipesids.Count() > 0) idList.AddRange(pressurePipesids);

                    var pressureFittingIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<PressureFitting>().Select(id => id.OId);
                    if (pressureFittingIds.Count() > 0) idList.AddRange(pressureFittingIds);

                    #endregion

                    #region 3D Entities Solid3D

                    // All solids are added whether or not they come from a corridor;
                    // GetCorridorsAndSolids is the method that filters by corridor name.
                    var solidIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Solid3d>().Select(id => id.OId);
                    if (solidIds.Count() > 0) idList.AddRange(solidIds);

                    #endregion

                });
        }

        /// <summary>
        /// Gathers the same entity kinds as GetIDSFromDatabase, but keeps only those whose layer
        /// name equals layer.Name, using case-sensitive string equality. The result always holds
        /// exactly one entry, keyed by layer.Id.
        /// </summary>
        public static Dictionary<ObjectId, List<ObjectId>> GetIDSFromDatabaseWithLayerSeparated(Layer layer)
        {
            // Created outside the callback so that the single entry added inside it is still there
            // when the method returns.
            Dictionary<ObjectId, List<ObjectId>> objectIds = new();

            HostApplicationServices.WorkingDatabase.TransactionManager.TopTransaction(
                ta =>
                {
                    // 1.- get all IDS from the database
                    CivilDocument doc = CivilApplication.ActiveDocument;
                    // Starts empty, so a layer with no matching entities still produces an entry
                    // whose value is an empty list.
                    List<ObjectId> ids = new();

                    #region Points

                    // 1.- Get the civil Points
                    var civilPoints = doc.CogoPoints.Where(id => id.GetLayerName() == layer.Name);
                    if (civilPoints.Count() > 0)
                    {
                        // Replaces the empty list with the matching points; this works only
                        // because points are the first step, and anything added earlier would be
                        // lost.
                        ids = civilPoints.ToList();
                    }

                    #endregion

                    #region Linear Entities

                    // 2.- Get the lines
                    var autocadLines = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Line>().Select(id => id.OId)
                        .Where(id => id.GetLayerName() == layer.Name);
                    if (autocadLines.Count() > 0)
                    {
                        ids.AddRange(autocadLines);
                    }

                    // 3.- GEt the 3D polylines
                    var autocad3DPolylines = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Polyline3d>().Select(id => id.OId)
                        .Where(id => id.GetLayerName() == layer.Name);
                    if (autocad3DPolylines.Count() > 0)
                    {
                        ids.AddRange(autocad3DPolylines);
                    }

                    // 4.- Get the Polylines 2D
                    var autocad2DPolylines = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Polyline2d>().Select(id => id.OId)
                        .Where(id => id.GetLayerName() == layer.Name);
                    if (autocad2DPolylines.Count() > 0)
                    {
                        ids.AddRange(autocad2DPolylines);
                    }

                    // 5.- lightweight polyline
                    var autocadLWPolylines = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Autodesk.AutoCAD.DatabaseServices.Polyline>().Select(id => id.OId)
                        .Where(id => id.GetLayerName() == layer.Name);
                    if (autocadLWPolylines.Count() > 0)
                    {
                        ids.AddRange(autocadLWPolylines);
                    }

                    // 6. - Get the Featurelines 
                    var civilFeaturelines = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<FeatureLine>().Select(id => id.OId)
                        .Where(id => id.GetLayerName() == layer.Name);
                    if (civilFeaturelines.Count() > 0)
                    {
                        ids.AddRange(civilFeaturelines);
                    }

                    // 7.- Arcs
                    var autocadArcs = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Arc>().Select(id => id.OId)
                        .Where(id => id.GetLayerName() == layer.Name);
                    if (autocadArcs.Count() > 0)
                    {
                        ids.AddRange(autocadArcs);
                    }

                    // 8.- Circles
                    var autocadCircles = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Circle>().Select(id => id.OId)
                        .Where(id => id.GetLayerName() == layer.Name);
                    if (autocadCircles.Count() > 0)
                    {
                        ids.AddRange(autocadCircles);
                    }

                    // 8.- get Hatches 
                    var hatches = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Hatch>().Select(id => id.OId)
                        .Where(id => id.GetLayerName() == layer.Name);
                    if (hatches.Count() > 0)
                    {
                        ids.AddRange(hatches);
                    }
                    #endregion

                    #region Parcels

                    // 6.- Search for parcels
                    var parcelIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType(Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(Parcel)))
                        .Where(id => id.GetLayerName() == layer.Name);
                    if (parcelIds.Count() > 0)
                    {
                        // iterate the parcels and check if they are correct
                        foreach (ObjectId id in parcelIds)
                        {
                            // As in the other gatherer, an id is kept only if its object opens as
                            // a Parcel in the current transaction.
                            if (id.GetObject(OpenMode.ForRead) is Parcel p)
                            {
                                ids.Add(id);
                            }
                        }
                    }
                    #endregion

                    #region Pipes Networks

                    // Pipes
                    var pipeIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Pipe>().Select(id => id.OId)
                        .Where(id => id.GetLayerName() == layer.Name);
                    if (pipeIds.Count() > 0) ids.AddRange(pipeIds);

                    // Structures
                    var structureIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Structure>().Select(id => id.OId)
                        .Where(id => id.GetLayerName() == layer.Name);
                    if (structureIds.Count() > 0) ids.AddRange(structureIds);
                    #endregion

                    #region Pressure networks

                    var pressurePipesids = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<PressurePipe>().Select(id => id.OId)
                        .Where(id => id.GetLayerName() == layer.Name);
                    if (pressurePipesids.Count() > 0) ids.AddRange(pressurePipesids);

                    var pressureFittingIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<PressureFitting>().Select(id => id.OId)
                        .Where(id => id.GetLayerName() == layer.Name);
                    if (pressureFittingIds.Count() > 0) ids.AddRange(pressureFittingIds);

                    #endregion

                    #region 3D Entities Solid3D

                    // Corridor and other solids are treated alike here; only their layer decides
                    // whether they are kept.
                    var solidIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Solid3d>().Select(id => id.OId)
                        .Where(id => id.GetLayerName() == layer.Name);
                    if (solidIds.Count() > 0) ids.AddRange(solidIds);
                    #endregion

                    // Dictionary.Add throws on a repeated key, but the dictionary is new on each
                    // call and receives only this one entry.
                    objectIds.Add(layer.Id, ids);

                });

            return objectIds;
        }

        /// <summary>
        /// Adds to the caller's dictionary an entry for each Solid3d whose CorridorSolidProperties
        /// has a non-empty CorridorName, keyed by the solid's id. Because Dictionary.Add is used, a
        /// solid that is already a key makes the call throw ArgumentException, for example when the
        /// same dictionary is passed twice.
        /// </summary>
        public static void GetCorridorsAndSolids(ref Dictionary<ObjectId, CorridorSolidProperties> ids)
        {
            // The local is needed because a lambda cannot capture the ref parameter; it refers to
            // the same dictionary the caller passed in.
            Dictionary<ObjectId, CorridorSolidProperties> corridorSolids = ids;

            HostApplicationServices.WorkingDatabase.TransactionManager.TopTransaction(
                ta =>
                {
                    #region Corridors Properties

                    // Every solid in the working database is examined, and the HashSet ensures
                    // each id is seen once.
                    HashSet<AutoCAD.Extensions.DatabaseServices.ObjectId<Solid3d>> solidIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Solid3d>().ToHashSet();

                    foreach (var item in solidIds)
                    {
                        PropertyDataServices.GetPropertySets(ta.GetObject(item, OpenMode.ForRead) as Solid3d);
                        // The properties are built from the solid's id alone, and their
                        // CorridorName decides below whether the solid is kept.
                        CorridorSolidProperties solidProperties = CorridorSolidProperties.Initialise(item);

                        // Solids whose corridor name is null or empty are skipped, so plain solids
                        // that do not come from a corridor are left out of the result.
                        if (!string.IsNullOrEmpty(solidProperties.CorridorName))
                        {
                            corridorSolids.Add(item, solidProperties);
                        }
                    }

                    #endregion
                });
        }

    }
}
