/*
 * Finds a central-island marker block reference and later erases everything tagged with its name,
 * then widens the corridor region the island was cut from. The constructor checks that the drawing
 * has alignments and corridors and asks the user to pick either the block or an alignment. It then
 * reads the block's "Name" and origin values from its AEC property sets into public fields, and
 * sets DeleteObject only when a Name was found. DeleteEntities must run after construction:
 * DeleteObject decides whether it acts, InselName picks what to erase, and the Origin fields steer
 * the corridor repair. The static helpers read and write the Name_Mittelinsel and
 * Name_Mittelinsel_OriginData property sets, and SetAttributes creates the marker blocks that
 * carry them.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using System.Windows;
using System.Windows.Controls;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.Aec.PropertyData;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;

namespace CentralIsland
{
    public partial class DeleteIsland
    {
        /// <summary>
        /// Corridor name read from the OriginCorridor property of the _OriginData set;
        /// DeleteEntities matches corridor names against it exactly.
        /// </summary>
        public string OriginCorridor;
        /// <summary>
        /// Region name read from the _OriginData set; DeleteEntities looks for baseline regions
        /// whose names contain it.
        /// </summary>
        public string OriginRegion;
        /// <summary>
        /// Stay 0 when the block has no _OriginData set; both are station values compared against
        /// BaselineRegion StartStation and EndStation.
        /// </summary>
        public double OriginStartStation = 0;
        public double OriginEndStation = 0;
        /// <summary>
        /// Value of the "Name" property of the Name_Mittelinsel set; every IsInMittelinsel call in
        /// DeleteEntities compares tags against it.
        /// </summary>
        public string InselName = string.Empty;
        /// <summary>
        /// Runs interactively: it prompts in the active editor and resolves the island block in one
        /// transaction. Every early return leaves DeleteObject null, which makes DeleteEntities a
        /// no-op.
        /// </summary>
        public DeleteIsland()
        {
            // Reset before any early return, so a cancelled or failed pick never leaves a stale id
            // for DeleteEntities.
            DeleteObject = ObjectId.Null;
            InselName = string.Empty;
            DeleteObject = ObjectId.Null;
            // Without an active Civil document there is nothing to query, so no prompt is shown.
            if (CivilApplication.ActiveDocument == null)
            {
                return;
            }
            bool hasalignment = true;
            if (CivilApplication.ActiveDocument.GetAlignmentIds() == null || CivilApplication.ActiveDocument.GetAlignmentIds().Count <= 0)
            {
                hasalignment = false;
            }
            if (CivilApplication.ActiveDocument.CorridorCollection == null || CivilApplication.ActiveDocument.CorridorCollection.Count <= 0)
            {
                hasalignment = false;
            }

            if (!hasalignment)
            {
                // The message text comes from the resource file; no selection is attempted
                // afterwards.
                System.Windows.Forms.MessageBox.Show(Properties.Resources.KeineAchsen);

                return;
            }

            Editor editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            PromptEntityOptions entityOptions = new PromptEntityOptions("\n" + Properties.Resources.Auswählen);
            entityOptions.SetRejectMessage("\n," + Properties.Resources.Select);
            // exactMatch: true admits only objects whose type is exactly BlockReference or
            // Alignment, not derived types.
            entityOptions.AddAllowedClass(typeof(BlockReference), exactMatch: true);
            entityOptions.AddAllowedClass(typeof(Alignment), exactMatch: true);
            PromptEntityResult poles = editor.GetEntity(entityOptions);
            // Escape or any other non-OK status leaves DeleteObject null.
            if (poles.Status != PromptStatus.OK)
            {
                return;
            }
            BlockReference centralIslandBlockRef = null;
            ObjectId IslandId = ObjectId.Null;
            using (Transaction ts = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                // When an alignment is picked, its Name tag is used to search model space for the
                // block reference carrying the same tag.
                if (ts.GetObject(poles.ObjectId, OpenMode.ForRead) is Alignment achse)
                {
                    string name = Getname(achse, ts);
                    Database acCurDb = HostApplicationServices.WorkingDatabase;
                    // The block table is opened through the database's transaction manager, which
                    // works inside the top transaction ts.
                    BlockTable bt = (BlockTable)acCurDb.TransactionManager.GetObject(acCurDb.BlockTableId, OpenMode.ForWrite, false);
                    BlockTableRecord lttr = (BlockTableRecord)ts.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    // Scans every model-space entity; the first block reference whose tag matches
                    // wins and ends the loop.
                    foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId blockobj in lttr)
                    {
                        Entity entity = (Entity)ts.GetObject(blockobj, OpenMode.ForRead);
                        // Comparing the runtime type name matches only exact BlockReference
                        // objects; derived types such as tables or dimensions are skipped.
                        string typestring = entity.GetType().ToString();
                        if (typestring.Equals("BlockReference") ||
                            typestring.Equals("Autodesk.AutoCAD.DatabaseServices.BlockReference"))
                        {

                            // Holds each block reference tested, not only the match, which is why
                            // the island is reopened by id after the search.
                            centralIslandBlockRef = (BlockReference)entity;
                            if (IsInMittelinsel(centralIslandBlockRef, ts, name))
                            {
                                IslandId = centralIslandBlockRef.ObjectId;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A directly picked block is taken as the island without checking its tags
                    // here; the property-set loop below decides whether DeleteObject is set.
                    centralIslandBlockRef = ts.GetObject(poles.ObjectId, OpenMode.ForRead) as BlockReference;
                    if (centralIslandBlockRef != null)
                    {
                        IslandId = poles.ObjectId;
                    }
                }

                // No matching block: return without commit, and disposing the uncommitted
                // transaction aborts it.
                if (IslandId.IsNull)
                {
                    return;
                }
                // Reopened by IslandId because centralIslandBlockRef may still point at the last
                // non-matching reference from the search loop.
                centralIslandBlockRef = ts.GetObject(IslandId, OpenMode.ForRead) as BlockReference;

                ObjectIdCollection collection = PropertyDataServices.GetPropertySets(centralIslandBlockRef);
                // From here the flag records whether a "Name" property was found in a
                // Name_Mittelinsel set.
                hasalignment = false;
                foreach (ObjectId propsetId in collection)
                {
                    // Each attached property set is opened together with its definition so the
                    // definition's property names can be mapped to ids in this set.
                    PropertySet propertySet = ts.GetObject(propsetId, OpenMode.ForWrite, false, false) as PropertySet;
                    PropertySetDefinition def = ts.GetObject(propertySet.PropertySetDefinition, OpenMode.ForWrite) as PropertySetDefinition;
                    // Only the set named by the resource Name_Mittelinsel supplies InselName;
                    // other sets are ignored.
                    if (def.Name.Equals(Properties.Resources.Name_Mittelinsel))
                    {
                        foreach (PropertyDefinition propertyDef in def.Definitions)
                        {
                            int id = propertySet.PropertyNameToId(propertyDef.Name);
                            object value = propertySet.GetAt(id);
                            if (propertyDef.Name.Equals("Name"))
                            {
                                InselName = value as string;
                                hasalignment = true;
                            }
                        }
                    }

                    // The companion set, named with the "_OriginData" suffix, holds where the
                    // island came from in its corridor.
                    if (def.Name.Equals(Properties.Resources.Name_Mittelinsel + "_OriginData"))
                    {
                        foreach (PropertyDefinition propertyDef in def.Definitions)
                        {
                            int id = propertySet.PropertyNameToId(propertyDef.Name);
                            object value = propertySet.GetAt(id);
                            if (propertyDef.Name.Equals("OriginCorridor"))
                            {
                                OriginCorridor = value as string;
                            }
                            if (propertyDef.Name.Equals("OriginRegion"))
                            {
                                OriginRegion = value as string;
                            }
                            if (propertyDef.Name.Equals("OriginStartStation"))
                            {
                                // An unboxing cast, so a stored value that is not a boxed double
                                // throws InvalidCastException; Create_Extenteddata defines both
                                // station properties as RealNumber.
                                OriginStartStation = (double)value;
                            }
                            if (propertyDef.Name.Equals("OriginEndStation"))
                            {
                                OriginEndStation = (double)value;
                            }
                        }
                    }
                }

                // DeleteObject is set only when the Name property exists, so a block without the
                // tag is never deleted.
                if (hasalignment)
                {
                    DeleteObject = centralIslandBlockRef.ObjectId;
                }
                // Commit keeps the open-for-write calls made on the property sets and definitions.
                ts.Commit();
            }
        }
        /// <summary>
        /// Id of the island block reference resolved by the constructor; ObjectId.Null means
        /// DeleteEntities does nothing.
        /// </summary>
        public ObjectId DeleteObject;
        /// <summary>
        /// Works in four phases in one transaction. It strips tagged alignments, profiles and
        /// regions from corridor baselines, erases remaining tagged alignments and profiles, erases
        /// tagged block references and their definitions while re-reading origin data, then widens
        /// the origin corridor region. An exception that no try block catches aborts all four
        /// phases together.
        /// </summary>
        public void DeleteEntities()
        {
            // Nothing was resolved or the block lacked a Name tag, so no transaction is started.
            if (DeleteObject.IsNull)
            {
                return;
            }
            using (Transaction ts = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {

                Alignment align;
                foreach (ObjectId id in CivilApplication.ActiveDocument.CorridorCollection)
                {
                    // Each corridor is opened for write because baselines and regions may be
                    // removed from it.
                    Corridor corridor = ts.GetObject(id, OpenMode.ForWrite, false) as Corridor;
                    string corridorName = corridor.Name;
                    // Annahme: foreach Durchlauf in Basis Reihenfolge eigentlich von oben nacvh unten... 
                    // Aber ggf kann eine machine Basisnummer in der Mitte fehlen
                    // Daher nicht foreach
                    for (int b = corridor.Baselines.Count - 1; b >= 0; b--)
                    {
                        // Walking from the last index down keeps the indices still to be visited
                        // valid after Baselines.RemoveAt(b).
                        Baseline baseline = corridor.Baselines[b];
                        // Set when anything tied to this baseline was erased; that decides whether
                        // the whole baseline is removed.
                        bool hasdeleteObjects = false;

                        BaselineRegionCollection regions = baseline.BaselineRegions;
                        // Regions are also walked backwards so RemoveAt(r) does not shift the
                        // regions not yet visited.
                        for (int r = regions.Count - 1; r >= 0; r--)
                        {
                            BaselineRegion baselineRegion = regions[r];
                            foreach (SubassemblyTargetInfo info in baselineRegion.GetTargets())
                            {
                                if (info != null)
                                {
                                    SubassemblyLogicalNameType tt = info.TargetType;
                                    // Only alignment targets are checked; other target types such
                                    // as surfaces or profiles are left alone.
                                    if (tt.Equals(SubassemblyLogicalNameType.Alignment))
                                    {
                                        // also die BaselineRegion-Achse
                                        for (int i = info.TargetIds.Count - 1; i >= 0; i--)
                                        {
                                            ObjectId targetId = info.TargetIds[i];
                                            // Any target that is not an Alignment or cannot be
                                            // opened makes the cast or GetObject throw; the empty
                                            // catch skips it.
                                            try
                                            {
                                                align = (Alignment)ts.GetObject(targetId, OpenMode.ForWrite);
                                                if (IsInMittelinsel(align, ts, InselName))
                                                {
                                                    // Erase marks the object erased in the transaction;
                                                    // Dispose releases the managed wrapper, and the
                                                    // object is not used afterwards.
                                                    align.Erase();
                                                    align.Dispose();
                                                    hasdeleteObjects = true;
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                            }
                            // The region goes when its name starts with InselName; for example,
                            // with InselName "MI1", a region "MI1_left" is removed but "Main MI1"
                            // is kept.
                            if (baselineRegion.Name.IndexOf(InselName) == 0)
                            {
                                baseline.BaselineRegions.RemoveAt(r);
                            }
                        }

                        // The baseline's own alignment and profile are checked after its regions,
                        // with the same tag test.
                        align = ts.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment;
                        Profile profl = ts.GetObject(baseline.ProfileId, OpenMode.ForWrite) as Profile;
                        if (IsInMittelinsel(align, ts, InselName))
                        {
                            align.Erase();
                            align.Dispose();
                            hasdeleteObjects = true;
                        }
                        if (IsInMittelinsel(profl, ts, InselName))
                        {
                            profl.Erase();
                            profl.Dispose();
                            hasdeleteObjects = true;
                        }

                        // A baseline is removed if even one target alignment, its alignment or its
                        // profile was tagged.
                        if (hasdeleteObjects)
                        {
                            corridor.Baselines.RemoveAt(b);
                        }
                    }
                }
                // Passing null settings runs only the erase part of that method: tagged alignments
                // and profiles that were not baseline parts are erased too.
                DeleteAllAlignmentProfile(InselName, ts, null);

                // Jetzt ggf die überlebenden Objekte löschen
                Database acCurDb = HostApplicationServices.WorkingDatabase;
                // Sweep of model space for block references tagged with InselName, which covers
                // the island block itself.
                BlockTable bt = (BlockTable)acCurDb.TransactionManager.GetObject(acCurDb.BlockTableId, OpenMode.ForWrite, false);
                BlockTableRecord lttr = (BlockTableRecord)ts.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId blockobj in lttr)
                {
                    string type = "";
                    Entity entity = null;
                    try
                    {
                        // Opening for write can fail, for example for entities on locked layers;
                        // such entities are skipped.
                        entity = (Entity)ts.GetObject(blockobj, OpenMode.ForWrite);
                        type = entity.GetType().ToString();
                    }
                    catch
                    {
                        continue;
                    }
                    if (type.Equals("BlockReference") ||
                        type.Equals("Autodesk.AutoCAD.DatabaseServices.BlockReference"))
                    {
                        try
                        {
                            BlockReference entity2 = (BlockReference)entity;
                            // Before a tagged block is erased, its origin data is read again into
                            // the fields. When several blocks match, the values from the last one
                            // in model-space order are used for the repair below.
                            if (IsInMittelinsel(entity2, ts, InselName))
                            {
                                // The block definition is opened before the reference is erased so
                                // that the definition can be erased after it.
                                BlockTableRecord bttr = (BlockTableRecord)ts.GetObject(entity2.BlockTableRecord, OpenMode.ForWrite);
                                ObjectIdCollection collection = PropertyDataServices.GetPropertySets(entity2);
                                foreach (ObjectId propsetId in collection)
                                {
                                    PropertySet propertySet = ts.GetObject(propsetId, OpenMode.ForWrite, false, false) as PropertySet;
                                    PropertySetDefinition def = ts.GetObject(propertySet.PropertySetDefinition, OpenMode.ForWrite) as PropertySetDefinition;
                                    if (def.Name.Equals(Properties.Resources.Name_Mittelinsel + "_OriginData"))
                                    {
                                        foreach (PropertyDefinition propertyDef in def.Definitions)
                                        {
                                            int id = propertySet.PropertyNameToId(propertyDef.Name);
                                            object value = propertySet.GetAt(id);
                                            if (propertyDef.Name.Equals("OriginCorridor"))
                                            {
                                                OriginCorridor = value as string;
                                            }
                                            if (propertyDef.Name.Equals("OriginRegion"))
                                            {
                                                OriginRegion = value as string;
                                            }
                                            if (propertyDef.Name.Equals("OriginStartStation"))
                                            {
                                                OriginStartStation = (double)value;
                                            }
                                            if (propertyDef.Name.Equals("OriginEndStation"))
                                            {
                                                OriginEndStation = (double)value;
                                            }
                                        }
                                    }
                                }
                                entity2.Erase();
                                entity2.Dispose();
                                try
                                {
                                    // Any exception from erasing the definition is swallowed, so
                                    // the reference stays erased even when its definition remains
                                    // in the block table.
                                    if (bttr.IsWriteEnabled)
                                    {
                                        bttr.Erase();
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch
                        {
                        }

                    }
                }
                // Korridor bereinigen
                bool hascorridor = false;
                // Repair: only the corridor named OriginCorridor is changed, and only its first
                // matching region.
                foreach (ObjectId id in CivilApplication.ActiveDocument.CorridorCollection)
                {
                    Corridor corridor = ts.GetObject(id, OpenMode.ForWrite, false) as Corridor;
                    if (corridor.Name.Equals(OriginCorridor))
                    {
                        // The corridor's own _OriginData values are cleared to empty strings and
                        // 0.0, so stale origin data no longer points at the deleted island.
                        ObjectIdCollection collection = PropertyDataServices.GetPropertySets(corridor);
                        for (int j = 0; j < collection.Count; j++)
                        {
                            ObjectId propsetId = collection[j];
                            PropertySet propertySet = ts.GetObject(propsetId, OpenMode.ForWrite, false, false) as PropertySet;
                            PropertySetDefinition def = ts.GetObject(propertySet.PropertySetDefinition, OpenMode.ForWrite) as PropertySetDefinition;
                            if (def.Name.Equals(Properties.Resources.Name_Mittelinsel + "_OriginData"))
                            {
                                foreach (PropertyDefinition propertyDef in def.Definitions)
                                {
                                    int id2 = propertySet.PropertyNameToId(propertyDef.Name);
                                    if (propertyDef.Name.Equals("OriginCorridor"))
                                    {
                                        propertySet.SetAt(id2, string.Empty);
                                    }
                                    if (propertyDef.Name.Equals("OriginRegion"))
                                    {
                                        propertySet.SetAt(id2, string.Empty);
                                    }
                                    if (propertyDef.Name.Equals("OriginStartStation"))
                                    {
                                        propertySet.SetAt(id2, 0.0);
                                    }
                                    if (propertyDef.Name.Equals("OriginEndStation"))
                                    {
                                        propertySet.SetAt(id2, 0.0);
                                    }
                                }
                            }
                        }
                        foreach (Baseline line in corridor.Baselines)
                        {
                            for (int i = 0; i < line.BaselineRegions.Count; i++)
                            {
                                BaselineRegion obj = line.BaselineRegions[i];
                                // A region qualifies when its name contains OriginRegion and it
                                // starts at or before OriginStartStation.
                                if (obj.Name.Contains(OriginRegion) && OriginStartStation >= obj.StartStation)
                                {
                                    double ende = obj.EndStation;
                                    // The candidate end is the next region's end when there is a
                                    // next region, otherwise the region's own end.
                                    if (i < line.BaselineRegions.Count - 1)
                                    {
                                        ende = line.BaselineRegions[i + 1].EndStation;
                                    }
                                    // Example: region A 0–100, next region 100–150, origin
                                    // 100–150. Then ende = 150 ≥ 150, so the next region is
                                    // removed and A becomes 0–150. If ende falls short of
                                    // OriginEndStation, the loop tries the next region.
                                    if (ende >= OriginEndStation)
                                    {
                                        if (i < line.BaselineRegions.Count - 1)
                                        {
                                            line.BaselineRegions.RemoveAt(i + 1);
                                        }
                                        obj.EndStation = ende;
                                        hascorridor = true;
                                        // Rebuild applies the new region range; the hascorridor
                                        // flag then breaks out of the region, baseline and
                                        // corridor loops.
                                        corridor.Rebuild();
                                        break;
                                    }
                                }
                            }
                            if (hascorridor)
                            {
                                break;
                            }
                        }
                        if (hascorridor)
                        {
                            break;
                        }
                    }
                    if (hascorridor)
                    {
                        break;
                    }
                }

                // One commit makes all erasures, removals and the region change permanent
                // together.
                ts.Commit();
            };
        }

        #region "statics"
        /// <summary>
        /// Erases, across all alignments in the document, every profile and alignment whose Name
        /// tag equals InselName. When settings is not null, it also widens the named region of the
        /// settings corridor to cover the settings stations.
        /// </summary>
        public static void DeleteAllAlignmentProfile(string InselName, Transaction trans, CentralIsland settings)
        {
            foreach (ObjectId id in CivilApplication.ActiveDocument.GetAlignmentIds())
            {
                Alignment align = trans.GetObject(id, OpenMode.ForWrite, false) as Alignment;
                // An alignment's profiles are checked before the alignment itself, because their
                // ids are read from the alignment.
                foreach (ObjectId profid in align.GetProfileIds())
                {
                    Profile profile = trans.GetObject(profid, OpenMode.ForWrite, false) as Profile;
                    if (IsInMittelinsel(profile, trans, InselName))
                    {
                        profile.Erase();
                        profile.Dispose();
                    }
                }
                if (IsInMittelinsel(align, trans, InselName))
                {
                    align.Erase();
                    align.Dispose();
                }
            }

            // DeleteEntities passes null, so this branch runs only for callers that supply a
            // CentralIsland.
            if (settings != null)
            {
                bool hascorridor = false;
                foreach (ObjectId id in CivilApplication.ActiveDocument.CorridorCollection)
                {
                    Corridor corridor = trans.GetObject(id, OpenMode.ForWrite, false) as Corridor;
                    // The corridor and region are matched by exact name against the Name of the
                    // settings' OriginCorridor and OriginRegion.
                    if (corridor.Name.Equals(settings.OriginCorridor.Name))
                    {
                        foreach (Baseline line in corridor.Baselines)
                        {
                            for (int i = 0; i < line.BaselineRegions.Count; i++)
                            {
                                BaselineRegion obj = line.BaselineRegions[i];
                                if (obj.Name.Equals(settings.OriginRegion.Name))
                                {
                                    // The start moves earlier only when settings.StartStation is
                                    // before the region's start; a later value leaves it
                                    // unchanged.
                                    if (settings.StartStation < obj.StartStation)
                                    {
                                        obj.StartStation = settings.StartStation;
                                    }
                                    // Example: region 0–100, next region 100–150, settings 20–120.
                                    // The start stays 0, 120 > 100, so the end becomes 150 and the
                                    // next region is removed. With no next region, the end would
                                    // become 120.
                                    if (settings.EndStation > obj.EndStation)
                                    {
                                        double ende = settings.EndStation;
                                        if (i < line.BaselineRegions.Count - 1)
                                        {
                                            ende = line.BaselineRegions[i + 1].EndStation;
                                            line.BaselineRegions.RemoveAt(i + 1);
                                        }
                                        obj.EndStation = ende;
                                    }
                                    // The first region with the matching name triggers Rebuild
                                    // even when neither station changed, and the method returns
                                    // after that.
                                    hascorridor = true;
                                    corridor.Rebuild();
                                    break;
                                }
                            }
                        }
                        if (hascorridor)
                        {
                            return;
                        }
                    }
                    if (hascorridor)
                    {
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the Name tag of the baseline's alignment. Failing that, it returns the tag of
        /// the first tagged target alignment, scanning regions and target ids from last to first,
        /// and otherwise an empty string.
        /// </summary>
        public string GetWendeanlage(Baseline baseline, Transaction trans)
        {
            string name = "";
            // A non-alignment id here makes the cast throw out of the method; only target lookups
            // below are guarded.
            Alignment align = (Alignment)trans.GetObject(baseline.AlignmentId, OpenMode.ForRead);
            name = Getname(align, trans);
            if (name.Length > 0)
            {
                return name;
            }
            BaselineRegionCollection regions = baseline.BaselineRegions;
            for (int i = regions.Count - 1; i >= 0; i--)
            {
                BaselineRegion baselineRegion = regions[i];
                foreach (SubassemblyTargetInfo info in baselineRegion.GetTargets())
                {
                    if (info != null)
                    {
                        if (info.TargetType.Equals(SubassemblyLogicalNameType.Alignment))
                        {
                            // also die BaselineRegion-Achse
                            for (int j = info.TargetIds.Count - 1; j >= 0; j--)
                            {
                                ObjectId alignmentID = info.TargetIds[j];
                                try
                                {
                                    align = (Alignment)trans.GetObject(alignmentID, OpenMode.ForRead);
                                    name = Getname(align, trans);
                                    if (name.Length > 0)
                                    {
                                        return name;
                                    }
                                }
                                catch
                                {
                                    // Targets that cannot be opened as alignments are skipped and
                                    // the scan continues.
                                    continue;
                                }
                            }
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// True when the object carries a Name_Mittelinsel set whose "Name" property equals
        /// comparename. string.Equals(string) is ordinal and case-sensitive, so "mi1" does not
        /// match "MI1". An object with no property sets returns false.
        /// </summary>
        public static bool IsInMittelinsel(DBObject poly, Transaction trans, string comparename)
        {
            ObjectIdCollection collection = PropertyDataServices.GetPropertySets(poly);
            bool property = false;
            foreach (ObjectId propsetId in collection)
            {
                // Open the property set
                PropertySet propertySet = trans.GetObject(propsetId, OpenMode.ForWrite, false, false) as PropertySet;
                // Sets and definitions are opened for write here even though they are only read.
                PropertySetDefinition def = trans.GetObject(propertySet.PropertySetDefinition, OpenMode.ForWrite) as PropertySetDefinition;
                if (def.Name.Equals(Properties.Resources.Name_Mittelinsel))
                {
                    foreach (PropertyDefinition propertyDef in def.Definitions)
                    {
                        int id = propertySet.PropertyNameToId(propertyDef.Name);
                        string value = propertySet.GetAt(id) as string;
                        if (propertyDef.Name.Equals("Name") && value.Equals(comparename))
                        {
                            property = true;
                            // break leaves only the inner loop; the remaining sets are still
                            // scanned, but the result stays true.
                            break;
                        }
                    }
                }
            }

            return property;
        }

        /// <summary>
        /// Returns the "Name" value of the first Name_Mittelinsel set found, or "" when the object
        /// has no such set.
        /// </summary>
        public static string Getname(DBObject poly, Transaction trans)
        {
            string name = "";
            ObjectIdCollection propSetIds = PropertyDataServices.GetPropertySets(poly);
            // Use the propset and the ObjectIds
            foreach (ObjectId propsetId in propSetIds)
            {
                // Open the property set
                PropertySet propertySet = trans.GetObject(propsetId, OpenMode.ForWrite, false, false) as PropertySet;
                PropertySetDefinition def = trans.GetObject(propertySet.PropertySetDefinition, OpenMode.ForWrite) as PropertySetDefinition;
                if (def.Name == Properties.Resources.Name_Mittelinsel)
                {
                    foreach (PropertyDefinition propertyDef in def.Definitions)
                    {
                        int id = propertySet.PropertyNameToId(propertyDef.Name);
                        object value = propertySet.GetAt(id);
                        if (propertyDef.Name.Equals("Name"))
                        {
                            name = value as string;
                            // Returns at the first Name property, so later sets of the same
                            // definition are not looked at.
                            return name;
                        }
                    }
                }
            } return name;
        }

        /// <summary>
        /// Builds an invisible attribute with the given tag, value, text style id and layer, and
        /// appends it to the block reference's attribute collection. The reference must already be
        /// open for write.
        /// </summary>
        public static void SetNetAttributs(BlockReference blockRef, Point3d pos, string sValue, string sTag, ObjectId txtid, string slayer)
        {

            AttributeReference attRef = new AttributeReference(pos, sValue, sTag, txtid);

            attRef.TextString = sValue;
            attRef.Tag = sTag;
            // Visible = false hides the attribute in the drawing while its value stays readable.
            attRef.Visible = false;
            attRef.Layer = slayer;
            blockRef.AttributeCollection.AppendAttribute(attRef);
        }

        /// <summary>
        /// Ensures the Name_Mittelinsel and _OriginData property-set definitions exist, attaches
        /// them to objid and writes their values. createDataCorridor controls the Name set.
        /// createOrigin controls the origin set, which is created, attached and filled only when
        /// the origin corridor name is non-empty and the stations differ by more than 0.1. For
        /// example, stations 100 and 100.05 store no origin data.
        /// </summary>
        public static void Create_Extenteddata(ObjectId objid, string name, CentralIsland data, bool createDataCorridor = true, bool createOrigin = false)
        {
            string dictName = Properties.Resources.Name_Mittelinsel;
            string dictName2 = Properties.Resources.Name_Mittelinsel + "_OriginData";
            // Using a transaction
            using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                Database MyDatabase = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                // Errors while creating or attaching definitions are swallowed; the value-writing
                // loop below still runs on whatever sets are attached.
                try
                {
                    DictionaryPropertySetDefinitions dict = new DictionaryPropertySetDefinitions(MyDatabase);
                    ObjectId dictID = ObjectId.Null;
                    var recordId = dict.Records;

                    // Prüfe ob die Property schon erstell ist
                    if (!dict.Has(dictName, tr))
                    {
                        if (createDataCorridor)
                        {
                            PropertySetDefinition pSetDef = new PropertySetDefinition();
                            pSetDef.SetToStandard(MyDatabase);
                            pSetDef.SubSetDatabaseDefaults(MyDatabase);
                            pSetDef.Description = "ExportData";
                            // Add the instance to the Dictionary
                            dict.AddNewRecord(dictName, pSetDef);
                            // The new definition must be a transaction-resident object before
                            // properties are added to it.
                            tr.AddNewlyCreatedDBObject(pSetDef, true);

                            // Define the properties
                            PropertyDefinition propDef = NewPropDef(MyDatabase, "Name", DataType.Text);
                            pSetDef.Definitions.Add(propDef);
                        }
                    }
                    // Attaching runs whether the definition was just created or already existed.
                    if (createDataCorridor)
                    {
                        // Attach the Property Set to a specified Corridor
                        ExtendedDataPropertiesHelper.ApplyPropertySetDefination(objid, dictName);
                    }

                    if (createOrigin)
                    {
                        // The origin definition is created only when it is missing and the same
                        // data guard holds.
                        if (!dict.Has(dictName2, tr) && data.OriginCorridor.Name.Length > 0 && Math.Abs(data.StartStation - data.EndStation) > 0.1)
                        {
                            PropertySetDefinition pSetDef = new PropertySetDefinition();
                            pSetDef.SetToStandard(MyDatabase);
                            pSetDef.SubSetDatabaseDefaults(MyDatabase);
                            pSetDef.Description = "ExportData";
                            // Add the instance to the Dictionary
                            dict.AddNewRecord(dictName2, pSetDef);
                            tr.AddNewlyCreatedDBObject(pSetDef, true);

                            // Define the properties
                            PropertyDefinition propDef = NewPropDef(MyDatabase, "OriginCorridor", DataType.Text);
                            pSetDef.Definitions.Add(propDef);
                            propDef = NewPropDef(MyDatabase, "OriginRegion", DataType.Text);
                            pSetDef.Definitions.Add(propDef);
                            propDef = NewPropDef(MyDatabase, "OriginStartStation", DataType.RealNumber);
                            pSetDef.Definitions.Add(propDef);
                            propDef = NewPropDef(MyDatabase, "OriginEndStation", DataType.RealNumber);
                            pSetDef.Definitions.Add(propDef);
                        }
                        if (data.OriginCorridor.Name.Length > 0 && Math.Abs(data.StartStation - data.EndStation) > 0.1)
                        {
                            ExtendedDataPropertiesHelper.ApplyPropertySetDefination(objid, dictName2);
                        }
                    }                   
                }
                catch
                {
                }

                //  Loop over the property sets for the alignment
                ObjectIdCollection collection = PropertyDataServices.GetPropertySets(tr.GetObject(objid, OpenMode.ForWrite));
                // Use the propset and the ObjectIds
                foreach (ObjectId propsetId in collection)
                {
                    // Open the property set
                    PropertySet propertySet = tr.GetObject(propsetId, OpenMode.ForWrite, false, false) as PropertySet;
                    // objid is reopened for write; each attached set is matched by definition name
                    // to decide which values to write.
                    PropertySetDefinition def = tr.GetObject(propertySet.PropertySetDefinition, OpenMode.ForWrite) as PropertySetDefinition;
                    if (def.Name == dictName)
                    {
                        if (createDataCorridor)
                        {
                            foreach (PropertyDefinition propertyDef in def.Definitions)
                            {
                                int id = propertySet.PropertyNameToId(propertyDef.Name);
                                object value = propertySet.GetAt(id);
                                if (propertyDef.Name.Equals("Name"))
                                {
                                    // Overwrites the Name property with the name argument.
                                    propertySet.SetAt(id, name);
                                }
                            }
                        }
                    }

                    // The same guard as the attach step, so sets attached earlier under a
                    // different guard are not rewritten with empty data.
                    if (def.Name == dictName2 && data.OriginCorridor.Name.Length > 0 && Math.Abs(data.StartStation - data.EndStation) > 0.1)
                    {
                        foreach (PropertyDefinition propertyDef in def.Definitions)
                        {
                            int id = propertySet.PropertyNameToId(propertyDef.Name);
                            if (propertyDef.Name.Equals("OriginCorridor"))
                            {
                                propertySet.SetAt(id, data.OriginCorridor.Name);
                            }
                            if (propertyDef.Name.Equals("OriginRegion"))
                            {
                                propertySet.SetAt(id, data.OriginRegion.Name);
                            }
                            if (propertyDef.Name.Equals("OriginStartStation"))
                            {
                                // Station doubles are stored in the RealNumber properties defined
                                // above.
                                propertySet.SetAt(id, data.StartStation);
                            }
                            if (propertyDef.Name.Equals("OriginEndStation"))
                            {
                                propertySet.SetAt(id, data.EndStation);
                            }
                        }
                    }
                }

                // When called from SetAttributes, this transaction is nested in the caller's, so
                // its changes become permanent only when the outer one commits.
                tr.Commit();
            }
        }

        // Verwendet in Create_Extenteddata
        public static PropertyDefinition NewPropDef(Database db, string name, DataType type)
        {
            // Starts from the database's standard definition settings, then overrides the name and
            // data type.
            PropertyDefinition propDef = new PropertyDefinition();
            propDef.SetToStandard(db);
            // Another way of initializing the definition
            propDef.SubSetDatabaseDefaults(db);
            // Specify all the parameters of the property definition
            propDef.Name = name;
            propDef.DataType = type;
            // An empty DefaultData is used for both Text and RealNumber properties.
            propDef.DefaultData = "";
            return propDef;
        }

        /// <summary>
        /// Creates, if missing, a block definition called name that draws a one-unit X on the
        /// Layer_Kenner layer. It inserts a reference at position into model space, tags it through
        /// Create_Extenteddata with name2 and the origin data, and lets SettingsData add its
        /// attributes. ts must be the top transaction, because ObjectId.GetObject opens objects in
        /// the top transaction.
        /// </summary>
        public static void SetAttributes(Transaction ts, string name, Point3d position, CentralIsland data, string name2)
        {
            string sValue = name2;

            // The block table is opened through ObjectId.GetObject, which uses the top transaction
            // rather than ts directly.
            BlockTable? acBlkTbl = HostApplicationServices.WorkingDatabase.BlockTableId.GetObject(OpenMode.ForWrite) as BlockTable;
            BlockTableRecord? lttr =
                    acBlkTbl[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite) as BlockTableRecord;

            // Neue Bloecke erstellen?
            string sBlockName = name;
            // The definition is built only once per name; later calls reuse it.
            if (!acBlkTbl.Has(sBlockName))
            {
                BlockTableRecord acBlkTblRec = new BlockTableRecord();
                acBlkTblRec.Name = sBlockName;
                // Add the new block to the block table
                acBlkTbl.Add(acBlkTblRec);
                ts.AddNewlyCreatedDBObject(acBlkTblRec, true);

                // curve
                Line curve = new Line(new Point3d(-0.5, -0.5, 0), new Point3d(0.5, 0.5, 0));
                // This line runs from (-0.5,-0.5) to (0.5,0.5), and the second from (-0.5,0.5) to
                // (0.5,-0.5), so together they form an X one unit wide centred on the insertion
                // point.
                curve.Layer = data.SettingsData.Layer_Kenner;

                try
                { 
                    // If setting the line weight throws, the empty catch leaves the line with its
                    // default weight.
                    curve.LineWeight = LineWeight.LineWeight030;
                }
                catch
                { }

                acBlkTblRec.AppendEntity(curve);
                ts.AddNewlyCreatedDBObject(curve, true);

                // curve2
                Line curve2 = new Line(new Point3d(-0.5, 0.5, 0), new Point3d(0.5, -0.5, 0));
                curve2.Layer = data.SettingsData.Layer_Kenner;

                try
                {
                    curve2.LineWeight = LineWeight.LineWeight030;
                }
                catch
                { }

                acBlkTblRec.AppendEntity(curve2);
                ts.AddNewlyCreatedDBObject(curve2, true);

                // Anonymous blocks derived from this definition are updated to its new contents.
                acBlkTblRec.UpdateAnonymousBlocks();
                // end downgrade
                acBlkTbl.DowngradeOpen();
                // The table and the new record go back to read mode once the definition is
                // complete.
                acBlkTblRec.DowngradeOpen();
            }

            // Works for a newly made or an existing definition, since both are looked up by name.
            BlockTableRecord? acBlkTblRec2 = acBlkTbl[sBlockName].GetObject(OpenMode.ForRead) as BlockTableRecord;

            using (Autodesk.AutoCAD.DatabaseServices.BlockReference acBlkRef = new BlockReference(position, acBlkTblRec2.ObjectId))
            {
                // First definition, com Namen übereinstimmend

                acBlkRef.SetDatabaseDefaults();
                acBlkRef.Visible = true;
                acBlkRef.Position = position;
                // The reference is placed on the same layer as the X lines of its definition.
                acBlkRef.Layer = data.SettingsData.Layer_Kenner;

                Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                // When the reference is not annotative, every scale in the ACDB_ANNOTATIONSCALES
                // collection is added to it as an object context.
                if (acBlkRef.Annotative == AnnotativeStates.False)
                {
                    ObjectContextCollection contextCollection = acCurDb.ObjectContextManager.GetContextCollection("ACDB_ANNOTATIONSCALES");
                    foreach (ObjectContext acObjectContext in contextCollection)
                    {
                        ObjectContexts.AddContext(acBlkRef, acObjectContext);
                    }
                }

                lttr.AppendEntity(acBlkRef);
                // The reference must be in model space and the transaction before
                // Create_Extenteddata opens it by ObjectId and attaches property sets.
                ts.AddNewlyCreatedDBObject(acBlkRef, true);

                // Daten für Extended Property anlegen
                Create_Extenteddata(acBlkRef.ObjectId, name2, data, true, true);

                // Attribut auf visible mit Namen des Korridors
                data.SettingsData.SetAttributes(ts, acBlkRef, position);
            }
        }
        #endregion
    }
}
