using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.DatabaseServices;
using Newtonsoft.Json;
using TurningSystems.Model;

namespace TurningSystems.TSTypes;

/// <summary>
/// The steps of the corridor work: each runs in a locked document transaction through the
/// closure classes of the other half.
/// </summary>
public partial class CreateCorridor
{
    /// <summary>
    /// The corridor this creator made new (Null when the turning system went into an existing
    /// corridor).
    /// </summary>
    [JsonIgnore]
    public ObjectId TempObject;

    /// <summary>
    /// The existing corridor whose regions were cut for the turning system.
    /// </summary>
    private ObjectId<Corridor> _oldCorridorId;

    /// <summary>
    /// Adds a baseline per created alignment to the corridor (the existing one is cut first).
    /// </summary>
    private void DoCreate(ObjectId<Corridor> corridorId)
    {
        if (_model.CreateProfile == null)
        {
            _model.CreateProfile = new CreateProfile();
        }

        var creation = new BaselineCreation { owner = this, corridorId = corridorId };
        TS.Document.LockAndExecute(creation.CreateBaselines);
        Extensions.Extensions.Add(_model.TempObjects, _model.CreateProfile.TempObjects);
    }

    /// <summary>
    /// Cuts the regions of the existing corridor on the alignment out where the turning system
    /// lies; what was cut is kept in TempStations.
    /// </summary>
    public void TrimExistingCorridor()
    {
        if (_oldCorridorId.IsNull)
        {
            return;
        }

        TS.Document.LockAndExecute(TrimRegions);
    }

    /// <summary>
    /// Splits the regions at both ends of the range and removes those inside it, one per baseline
    /// and pass, until none is left.
    /// </summary>
    private void RemoveRegions(double startStation, double endStation)
    {
        SplitRegions(startStation);
        SplitRegions(endStation);
        var removal = new RegionRemoval { owner = this, startStation = startStation, endStation = endStation };
        int count;
        do
        {
            count = TempStations.Count;
            TS.Document.LockAndExecute(removal.RemoveMatchingRegions);
        }
        while (TempStations.Count > count);
    }

    private void SplitRegions(double atStation)
    {
        var split = new RegionSplit { owner = this, atStation = atStation };
        TS.Document.LockAndExecute(split.SplitAtStation);
    }

    private void AttachAlignmentTarget(BaselineRegion baselineRegion, ObjectId<Alignment> alignmentId, ObjectId<Profile> profileId)
    {
        var attachment = new AlignmentTargetAttachment { baselineRegion = baselineRegion, alignmentId = alignmentId, profileId = profileId };
        TS.Document.LockAndExecute(attachment.AttachTargets);
    }

    /// <summary>
    /// Gives the existing corridor back the regions cut for the turning system and removes its
    /// baselines.
    /// </summary>
    public void ResetOriginalCorridor(TurningSystemModel model)
    {
        _model = model;
        if (_oldCorridorId.IsNull || _oldCorridorId.OId.IsErased)
        {
            return;
        }

        TS.Document.LockAndExecute(RestoreRegions);
    }

    /// <summary>
    /// Rebuilds the existing corridor (after an undo has put its regions back).
    /// </summary>
    public void RebuildCorridor()
    {
        if (_oldCorridorId.IsNull || _oldCorridorId.OId.IsErased)
        {
            return;
        }

        TS.Document.LockAndExecute(RebuildCorridor);
    }
}
