/*
 * Builds or edits a Civil 3D corridor for a turning system placed on an alignment. Create either
 * replaces a corridor that has the chosen new name or adopts an existing one, then runs DoCreate
 * and shows any exception in a message box instead of throwing it. On an existing corridor,
 * regions covering the turning system's station range are cut out and kept in TempStations.
 * Temporary baselines, whose names go into TempBaselines, carry the turning-system assemblies.
 * RestoreRegions later removes those baselines, re-adds the saved regions and merges touching
 * ones, while stored names let RestoreId look the corridor ids up again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using TurningSystems.Extensions;
using TurningSystems.Model;
using TurningSystems.UI;
using TurningSystems.Extensions.GeometryObjects;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

namespace TurningSystems.TSTypes;

[Serializable]
public partial class CreateCorridor
{
    /// <summary>
    /// Marker in the names of regions made by RegionSplit, which appends "_TurningSystem_" plus the
    /// station. When MergeBLRs joins regions, it cuts the name back to the text before this marker.
    /// </summary>
    public const string NamePrefix = "_TurningSystem";

    public const string BLPrefix = "Baseline";

    /// <summary>
    /// Regions get the name BaselineRegion_{side} on new baselines, and BaselineRegion_{alignment
    /// name}_{start station} when RestoreRegions restores them.
    /// </summary>
    public const string BLRPrefix = "BaselineRegion";

    private TurningSystem _turningSystem;

    private TurningSystemModel _model;

    /// <summary>
    /// Regions cut from the existing corridor, as start station, end station and assembly name, so
    /// that RestoreRegions can add them back.
    /// </summary>
    public List<(double start, double end, string assembly)> TempStations;

    /// <summary>
    /// Names of baselines added by CreateBaselines, which RestoreRegions removes again by name.
    /// </summary>
    public List<string> TempBaselines;

    /// <summary>
    /// Name of the newly added corridor, which RestoreId uses to look its id up again.
    /// </summary>
    public string TempCorridor;

    /// <summary>
    /// Name of the adopted existing corridor, which RestoreId uses to refresh the stored id.
    /// </summary>
    public string OldCorridorName;

    public CreateCorridor()
    {
        // Create returns this value when it exits early, so callers get ObjectId.Null unless a
        // corridor was made.
        TempObject = ObjectId.Null;
    }

    /// <summary>
    /// Returns the current TempObject when corridor creation is switched off or no alignment or
    /// profile is chosen. For an existing corridor TempObject is not changed here, and the id is
    /// still returned after DoCreate fails.
    /// </summary>
    public ObjectId Create(TurningSystemModel model)
    {
        _model = model;
        _turningSystem = _model.TurningSystem;
        // Both lists start empty on every call.
        TempBaselines = new List<string>();
        TempStations = new List<(double, double, string)>();
        if (!_model.IsCreateCorridor)
        {
            return TempObject;
        }

        if (_model.IdAlignment.IsNull)
        {
            return TempObject;
        }

        if (_model.IdProfile.IsNull)
        {
            return TempObject;
        }

        ObjectId<Corridor> value = ObjectId<Corridor>.Null;
        if (_model.IsCreateNewCorridor)
        {
            // Any corridor that already has the requested name is deleted first, so the new one
            // can take that name.
            if (DWGObjects.Corridors.TryGetValue(_model.NameNewCorridor, out var value2))
            {
                value2.DeleteObject();
            }

            value = (ObjectId<Corridor>)CivilApplication.ActiveDocument.CorridorCollection.Add(_model.NameNewCorridor);
            TempObject = value;
            TempCorridor = DWGObjects.GetEntityName(value);
            DWGObjects.ClearCorridors();
        }
        else
        {
            value = _model.OldCorridorId;
            _oldCorridorId = value;
            OldCorridorName = DWGObjects.GetEntityName(_oldCorridorId);
        }

        try
        {
            DoCreate(value);
        }
        catch (Exception e)
        {
            MessageBoxes.ShowCannotCreateCorridor(e);
        }

        return TempObject;
    }

    /// <summary>
    /// Tangents use IntervalAtTangents, while curves, target curves, profile curves, spirals and
    /// both MOD values use IntervalAtArcs. Sections are also applied at geometry points, high and
    /// low points, superelevation critical points and offset target starts and ends.
    /// </summary>
    private void SetAppliedFrequency(BaselineRegion baselineregion)
    {
        AppliedAssemblySetting appliedAssemblySetting = baselineregion.AppliedAssemblySetting;
        appliedAssemblySetting.FrequencyAlongTangents = _model.IntervalAtTangents;
        appliedAssemblySetting.FrequencyAlongTargetCurves = _model.IntervalAtArcs;
        appliedAssemblySetting.FrequencyAlongCurves = _model.IntervalAtArcs;
        appliedAssemblySetting.FrequencyAlongProfileCurves = _model.IntervalAtArcs;
        appliedAssemblySetting.FrequencyAlongSpirals = _model.IntervalAtArcs;
        appliedAssemblySetting.MODAlongCurves = _model.IntervalAtArcs;
        appliedAssemblySetting.MODAlongTargetCurves = _model.IntervalAtArcs;
        appliedAssemblySetting.AppliedAtSuperelevationCriticalPoints = true;
        appliedAssemblySetting.AppliedAtProfileGeometryPoints = true;
        appliedAssemblySetting.AppliedAdjacentToOffsetTargetStartEnd = true;
        appliedAssemblySetting.AppliedAtHorizontalGeometryPoints = true;
        appliedAssemblySetting.AppliedAtOffsetTargetGeometryPoints = true;
        appliedAssemblySetting.AppliedAtProfileHighLowPoints = true;
        appliedAssemblySetting.AppliedAtSuperelevationCriticalPoints = true;
        appliedAssemblySetting.CorridorAlongCurvesOption = CorridorAlongCurveOption.Both;
        appliedAssemblySetting.TargetCurveOption = (CorridorAlongOffsetTargetCurveOption)1;
    }

    private void AddSurfaceTarget(BaselineRegion baselineRegion)
    {
        // The surface is looked up by the model's NameSite, and nothing changes when no entry
        // exists or its id is null. The surface is added to each target whose logical name
        // contains "TargetDTM" (case-sensitive), and the edited collection is then set back on the
        // region.
        if (DWGObjects.Surfaces.TryGetValue(_model.NameSite, out var value) && !value.IsNull)
        {
            SubassemblyTargetInfoCollection targets = baselineRegion.GetTargets();
            foreach (SubassemblyTargetInfo item in targets)
            {
                if (item.LogicalName.IndexOf("TargetDTM") >= 0)
                {
                    ObjectIdCollection targetIds = item.TargetIds;
                    targetIds.Add(value);
                    item.TargetIds = targetIds;
                }
            }

            baselineRegion.SetTargets(targets);
        }
    }

    /// <summary>
    /// Joins regions with the same assembly whose ends touch within Tolerance.Global.EqualPoint,
    /// restarting by recursion after each merge until a pass finds no pair. Example: 0–50 and 50–80
    /// become 0–80, with the end capped at maxStation, and the kept region's name loses its
    /// NamePrefix suffix. When the kept region starts where the other ends, it takes the other's
    /// start, which is not capped.
    /// </summary>
    private void MergeBLRs(Baseline bl, double maxStation)
    {
        for (int i = 0; i < bl.BaselineRegions.Count; i++)
        {
            BaselineRegion bLR = bl.BaselineRegions[i];
            for (int j = i + 1; j < bl.BaselineRegions.Count; j++)
            {
                BaselineRegion bLR2 = bl.BaselineRegions[j];
                if (bLR.AssemblyId != bLR2.AssemblyId)
                {
                    continue;
                }

                if (Math.Abs(bLR.EndStation - bLR2.StartStation) < Tolerance.Global.EqualPoint)
                {
                    if (bLR.Name.Contains(NamePrefix))
                    {
                        bLR.Name = bLR.Name.Substring(0, bLR.Name.IndexOf(NamePrefix));
                    }

                    bLR.EndStation = Math.Min(bLR2.EndStation, maxStation);
                    bl.BaselineRegions.Remove(bLR2);
                    MergeBLRs(bl, maxStation);
                    return;
                }

                if (Math.Abs(bLR.StartStation - bLR2.EndStation) < Tolerance.Global.EqualPoint)
                {
                    if (bLR.Name.Contains(NamePrefix))
                    {
                        bLR.Name = bLR.Name.Substring(0, bLR.Name.IndexOf(NamePrefix));
                    }

                    bLR.StartStation = bLR2.StartStation;
                    bl.BaselineRegions.Remove(bLR2);
                    MergeBLRs(bl, maxStation);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Looks the corridors up again by their saved names. Each id is replaced only when its name is
    /// found.
    /// </summary>
    public void RestoreId()
    {
        if (!string.IsNullOrEmpty(TempCorridor) && DWGObjects.Corridors.TryGetValue(TempCorridor, out var value))
        {
            TempObject = value;
        }

        if (!string.IsNullOrEmpty(OldCorridorName) && DWGObjects.Corridors.TryGetValue(OldCorridorName, out var value2))
        {
            _oldCorridorId = value2;
        }
    }

    /// <summary>
    /// With IsAgainstAxisDirection the range runs forward from Station by LengthAlongAxis;
    /// otherwise it ends at Station. Example: Station 100 and length 11.75 give 88.25–100, or
    /// 100–111.75 against the axis. Both ends pass through GetStationBetweenStartAndEnd before
    /// RemoveRegions, and the method always returns true.
    /// </summary>
    private bool TrimRegions(Transaction ta)
    {
        _oldCorridorId.GetObject(OpenMode.ForWrite);
        _ = _model.IdAlignment.GetObject(OpenMode.ForRead).Name;
        double num = _model.Station.Value;
        double endStation = num + _turningSystem.LengthAlongAxis;
        if (!_model.IsAgainstAxisDirection)
        {
            endStation = num;
            num -= _turningSystem.LengthAlongAxis;
        }

        num = _model.IdAlignment.GetStationBetweenStartAndEnd(num);
        endStation = _model.IdAlignment.GetStationBetweenStartAndEnd(endStation);
        RemoveRegions(num, endStation);
        return true;
    }

    private void RebuildCorridor(Transaction ta)
    {
        // Rebuilds only when the corridor still exists. UpgradeOpen gives the write access that
        // Rebuild needs.
        Corridor corridor = _oldCorridorId.GetObject(OpenMode.ForRead);
        if (!corridor.IsErased)
        {
            corridor.UpgradeOpen();
            corridor.Rebuild();
        }
    }

    /// <summary>
    /// Drops the temporary baselines, then re-adds the saved regions on every baseline of the model
    /// alignment, merges touching regions and rebuilds. Without an alignment or saved regions, it
    /// only rebuilds.
    /// </summary>
    private void RestoreRegions(Transaction ta)
    {
        Corridor corridor = _oldCorridorId.GetObject(OpenMode.ForRead);
        if (corridor.IsErased)
        {
            return;
        }

        corridor.UpgradeOpen();
        if (TempBaselines != null)
        {
            foreach (string tempBaseline in TempBaselines)
            {
                corridor.Baselines.Remove(tempBaseline);
            }

            TempBaselines.Clear();
        }

        if (_model.IdAlignment.IsNull || TempStations == null || !TempStations.Any())
        {
            corridor.Rebuild();
            return;
        }

        foreach (Baseline baseline in corridor.Baselines)
        {
            ObjectId<Alignment> alignmentId = (ObjectId<Alignment>)baseline.AlignmentId;
            if (alignmentId != _model.IdAlignment)
            {
                continue;
            }

            string entityName = DWGObjects.GetEntityName(alignmentId);
            foreach (var tempStation in TempStations)
            {
                (double, double, string) valueTuple = tempStation;
                // The start station is formatted with the invariant culture, so the name uses the
                // same decimal separator on every system.
                baseline.BaselineRegions.Add($"{BLRPrefix}_{entityName}_{valueTuple.Item1.ToString(CultureInfo.InvariantCulture)}", valueTuple.Item3, valueTuple.Item1, valueTuple.Item2);
            }

            // The merge limit sits 0.0001 below the alignment's ending station.
            MergeBLRs(baseline, alignmentId.Object.EndingStation - 0.0001);
        }

        // Clearing the list keeps a second call from adding the same regions again.
        TempStations.Clear();
        corridor.Rebuild();
    }

    private sealed class BaselineCreation
    {
        public CreateCorridor owner;

        public ObjectId<Corridor> corridorId;

        /// <summary>
        /// Trims the existing corridor first. It then adds one baseline per side in
        /// AlignmentsForCorridor, each with its own profile, and skips sides without an assembly;
        /// the profile is made before that check.
        /// </summary>
        internal bool CreateBaselines(Transaction ta)
        {
            Corridor corridor = corridorId.GetObject(OpenMode.ForWrite);
            owner.TrimExistingCorridor();
            foreach (KeyValuePair<TSAlignmentSide, ObjectId<Alignment>> item in owner._model.CreateAlignment.AlignmentsForCorridor)
            {
                ObjectId<Profile> profileId = owner._model.CreateProfile.Create(owner._model, item.Value);
                ObjectId<Assembly> assembly = owner._model.AssemblySet.GetAssembly(item.Key);
                if (assembly.IsNull)
                {
                    continue;
                }

                string value = $"{BLPrefix}_{item.Key}_{owner._model.Station}";
                Baseline baseline = corridor.Baselines.Add(value, item.Value, profileId);
                owner.TempBaselines.Add(value);
                BaselineRegion baselineRegion = baseline.BaselineRegions.Add($"{BLRPrefix}_{item.Key}", assembly);
                owner.SetAppliedFrequency(baselineRegion);
                owner.AddSurfaceTarget(baselineRegion);
                // Only regions on default(TSAlignmentSide) or AlignmentRightSide get the Left,
                // Right and CentralIsland alignments as targets, where those exist; other sides
                // keep only the surface target.
                if (item.Key != default(TSAlignmentSide) && item.Key != TSAlignmentSide.AlignmentRightSide)
                {
                    continue;
                }

                if (owner._model.CreateAlignment.AlignmentsForCorridor.TryGetValue(TSAlignmentSide.Left, out var value2))
                {
                    owner.AttachAlignmentTarget(baselineRegion, value2, profileId);
                }

                if (owner._model.CreateAlignment.AlignmentsForCorridor.TryGetValue(TSAlignmentSide.Right, out var value3))
                {
                    owner.AttachAlignmentTarget(baselineRegion, value3, profileId);
                }

                if (owner._model.CreateAlignment.AlignmentsForCorridor.TryGetValue(TSAlignmentSide.CentralIsland, out var value4))
                {
                    owner.AttachAlignmentTarget(baselineRegion, value4, profileId);
                }
            }

            corridor.Rebuild();
            return true;
        }
    }

    private sealed class RegionRemoval
    {
        public CreateCorridor owner;

        public double startStation;

        public double endStation;

        /// <summary>
        /// For each baseline on the model alignment, removes the first region that matches the
        /// range within tolerance or lies inside it, and saves its stations and assembly name.
        /// Because of the break, at most one region per baseline is removed per call.
        /// </summary>
        internal void RemoveMatchingRegions(Transaction ta)
        {
            foreach (Baseline baseline in owner._oldCorridorId.GetObject(OpenMode.ForWrite).Baselines)
            {
                if ((ObjectId<Alignment>)baseline.AlignmentId != owner._model.IdAlignment)
                {
                    continue;
                }

                foreach (BaselineRegion item in baseline.BaselineRegions)
                {
                    if (Math.Abs(item.StartStation - startStation) < Tolerance.Global.EqualPoint &&
                        Math.Abs(item.EndStation - endStation) < Tolerance.Global.EqualPoint)
                    {
                        owner.TempStations.Add((item.StartStation, item.EndStation, DWGObjects.GetEntityName((ObjectId<Assembly>)item.AssemblyId)));
                        baseline.BaselineRegions.Remove(item);
                        break;
                    }

                    if (item.StartStation > startStation - Tolerance.Global.EqualPoint &&
                        item.EndStation < endStation + Tolerance.Global.EqualPoint)
                    {
                        owner.TempStations.Add((item.StartStation, item.EndStation, DWGObjects.GetEntityName((ObjectId<Assembly>)item.AssemblyId)));
                        baseline.BaselineRegions.Remove(item);
                        break;
                    }
                }
            }
        }
    }

    private sealed class RegionSplit
    {
        public CreateCorridor owner;

        public double atStation;

        /// <summary>
        /// Only the first baseline on the model alignment is examined. A region strictly containing
        /// atStation is split there, the part returned by Split gets the marker name, and
        /// SplitRegions runs again on the changed collection. Example: 0–100 splits at 40, but a
        /// region ending exactly at 40 does not.
        /// </summary>
        internal void SplitAtStation(Transaction ta)
        {
            foreach (Baseline baseline in owner._oldCorridorId.GetObject(OpenMode.ForWrite).Baselines)
            {
                if ((ObjectId<Alignment>)baseline.AlignmentId != owner._model.IdAlignment)
                {
                    continue;
                }

                foreach (BaselineRegion item in baseline.BaselineRegions)
                {
                    if (item.StartStation < atStation && item.EndStation > atStation)
                    {
                        item.Split(atStation).Name = item.Name + "_TurningSystem_" + atStation.ToString(CultureInfo.InvariantCulture);
                        owner.SplitRegions(atStation);
                        return;
                    }
                }

                return;
            }
        }
    }

    private sealed class AlignmentTargetAttachment
    {
        public BaselineRegion baselineRegion;

        public ObjectId<Alignment> alignmentId;

        public ObjectId<Profile> profileId;

        /// <summary>
        /// Targets named TARGETHA or BF (in any case) get the alignment, and TARGETVA or NF get the
        /// profile. Any target that ends up with more than one id is set to BothTracked before the
        /// collection is set back on the region.
        /// </summary>
        internal void AttachTargets(Transaction ta)
        {
            alignmentId.GetObject(OpenMode.ForRead);
            SubassemblyTargetInfoCollection targets = baselineRegion.GetTargets();
            foreach (SubassemblyTargetInfo item in targets)
            {
                ObjectIdCollection targetIds = item.TargetIds;
                if (item.LogicalName.ToUpper().Equals("TARGETHA") || item.LogicalName.ToUpper().Equals("BF"))
                {
                    targetIds.Add(alignmentId);
                    item.TargetIds = targetIds;
                }

                if (item.LogicalName.ToUpper().Equals("TARGETVA") || item.LogicalName.ToUpper().Equals("NF"))
                {
                    targetIds.Add(profileId);
                    item.TargetIds = targetIds;
                }

                if (item.TargetIds.Count > 1)
                {
                    item.TargetToOption = SubassemblyTargetToOption.BothTracked;
                }
            }

            baselineRegion.SetTargets(targets);
        }
    }
}
