/*
 * Builds a Civil 3D corridor for one pressure pipe run of a selected network and exports its
 * solids, all from the constructor. Execute opens one outer transaction, builds a PipeRunProfile
 * for the run and adds a corridor named after the run. AddBaseLineAndRegions then splits the
 * sorted pipes into regions of equal pipe size. AddRegionToBaseLine gives each region its own
 * modified assembly, frequencies and surface targets. After the rebuild, ExportSolidFromCorridor
 * tags each exported solid with corridor, region, code name, network and volume data. Every step
 * reads its settings from the shared _model, which must be assigned before Execute runs.
 */
using System;
using System.Linq;

namespace ModifyPressurePipeNetwork.Solid
{
    public class NetworkCorridor
    {
        /// <summary>
        /// Constructing the object does all the work: the model is stored first because Execute
        /// reads it at once.
        /// </summary>
        public NetworkCorridor(Model.SolidPressureNetworkModel model)
        {
            _model = model;
            Execute();
        }

        public Model.SolidPressureNetworkModel _model { get; }

        /// <summary>
        /// For each target whose DisplayName matches one of the two configured names for the
        /// existing surface, or one of the two for the planning surface, this appends that
        /// surface's id when the id is not null. The edited id list is assigned back to the target,
        /// and the whole collection is passed to SetTargets.
        /// </summary>
        private void AddTargets(Autodesk.Civil.DatabaseServices.BaselineRegion baselineregion)
        {
            Autodesk.Civil.DatabaseServices.SubassemblyTargetInfoCollection subassemblyTargetInfoCollection = baselineregion.GetTargets();
            foreach (Autodesk.Civil.DatabaseServices.SubassemblyTargetInfo target in subassemblyTargetInfoCollection)
            {
                if (target != null)
                {
                    if ((target.DisplayName == Properties.SettingsCorridor.Default.Bestandsgelaende_DE || target.DisplayName == Properties.SettingsCorridor.Default.Bestandsgelaende_DE_1) && !_model.ExistingSurface.IsNull)
                    {
                        Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection targets = target.TargetIds;
                        targets.Add(_model.ExistingSurface);
                        target.TargetIds = targets;
                        // When the target now holds more than one surface id, the target option is
                        // switched to FirstTwo.
                        if (target.TargetIds.Count > 1)
                            target.TargetToOption = Autodesk.Civil.DatabaseServices.SubassemblyTargetToOption.FirstTwo;
                        baselineregion.SetTargets(subassemblyTargetInfoCollection);
                    }

                    if ((target.DisplayName == Properties.SettingsCorridor.Default.Planungsgelaende_DE || target.DisplayName == Properties.SettingsCorridor.Default.Planungsgelaende_DE_1) && !_model.PlanningSurface.IsNull)
                    {
                        Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection targets = target.TargetIds;
                        targets.Add(_model.PlanningSurface);
                        target.TargetIds = targets;
                        if (target.TargetIds.Count > 1)
                            target.TargetToOption = Autodesk.Civil.DatabaseServices.SubassemblyTargetToOption.FirstTwo;
                        baselineregion.SetTargets(subassemblyTargetInfoCollection);
                    }
                }
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for any null argument. It then walks the pipes in station
        /// order and closes a region each time a pipe's outer diameter, inner diameter or wall
        /// thickness differs from those of the pipe that opened the current region.
        /// </summary>
        private void AddBaseLineAndRegions(Autodesk.Civil.DatabaseServices.Corridor piperunCorridor, Autodesk.Civil.DatabaseServices.PressurePipeRun pipeRun, PipeRunProfile newprofile, Autodesk.Civil.DatabaseServices.Assembly assembly)
        {
            if (piperunCorridor == null)
            {
                throw new System.ArgumentNullException(nameof(piperunCorridor), "Corridor cannot be null.");
            }

            if (pipeRun == null)
            {
                throw new System.ArgumentNullException(nameof(pipeRun), "Pressure Pipe Run cannot be null.");
            }

            if (newprofile == null)
            {
                throw new System.ArgumentNullException(nameof(newprofile), "Pipe run profile cannot be null.");
            }

            if (assembly == null)
            {
                throw new System.ArgumentNullException(nameof(assembly), "Assembly cannot be null.");
            }

            var pipes = newprofile.Pipes;
            // With no pipes, only a message is written; the corridor keeps no baseline.
            if (pipes == null || pipes.Count == 0)
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nNo pipes found in profile.");
                return;
            }

            // The profile lists pipes in the run's part order, so sorting by StartStation is
            // needed for the runs of equal size to be contiguous.
            pipes = pipes.OrderBy(p => p.StartStation).ToList();

            // The baseline follows the run's alignment and the lowered solid profile rather than
            // the run's own profile.
            var baseline = piperunCorridor.Baselines.Add(pipeRun.Name + "-BaseLine", pipeRun.AlignmentId, newprofile.ProfileIdSolid);

            var region = pipes[0];
            double lastStart = pipes[0].StartStation;

            for (int i = 1; i < pipes.Count; i++)
            {
                var pipe = pipes[i];

                // Example: A 0–10 and B 10–20 of one size, then C 20–30 of a larger size. B
                // matches A and is skipped; at C the region A 0–20 is added and a new region opens
                // at 20.
                if (pipe.IsDifferentFrom(region))
                {
                    // A region ends at the end station of the last pipe before the size change,
                    // not at the next pipe's start.
                    double lastEnd = pipes[i - 1].EndStation;

                    AddRegionToBaseLine(baseline, region.InnerDiameter, region.Thickness, assembly.Name, assembly.ObjectId, lastStart, lastEnd);

                    lastStart = pipe.StartStation;
                    region = pipe;

                }
            }

            // The region still open after the loop is closed at the last pipe's end; in the
            // example this adds C 20–30.
            double lastEndFinal = pipes.Last().EndStation;
            AddRegionToBaseLine(baseline, region.InnerDiameter, region.Thickness, assembly.Name, assembly.ObjectId, lastStart, lastEndFinal);
        }

        /// <summary>
        /// Creates an assembly modified for this size and adds a region with it between the
        /// stations. Frequencies and targets are applied to the new region afterwards.
        /// </summary>
        private void AddRegionToBaseLine(Autodesk.Civil.DatabaseServices.Baseline runBaseLine, double innerDiameter, double thickness, String assemblyName,
            Autodesk.AutoCAD.DatabaseServices.ObjectId assemblyId, double startStation, double endStation)
        {
            var assembly = new AssemblyModifer(innerDiameter, thickness, assemblyName, assemblyId);
            // Stations are rounded to whole units before F2 formatting, so 12.6 to 48.2 gives
            // "Region_13.00_48.00".
            string regionname = $"Region_{System.Math.Round(startStation, 0):F2}_{System.Math.Round(endStation, 0):F2}";
            var region = runBaseLine.BaselineRegions.Add(regionname, assembly.ModifiedAssembly, startStation, endStation);
            SetAppliedFrequencies(region);
            AddTargets(region);
        }

        /// <summary>
        /// Sets the tangent frequency from TangentInterval and every curve, spiral and
        /// profile-curve frequency, as well as both MOD values, from CurveInterval. It also turns
        /// on insertion at geometry, superelevation, high/low and offset-target points.
        /// </summary>
        private void SetAppliedFrequencies(Autodesk.Civil.DatabaseServices.BaselineRegion baselineregion)
        {
            Autodesk.Civil.DatabaseServices.AppliedAssemblySetting appliedAssemblySetting = baselineregion.AppliedAssemblySetting;
            appliedAssemblySetting.FrequencyAlongTangents = _model.TangentInterval;
            appliedAssemblySetting.FrequencyAlongTargetCurves = _model.CurveInterval;
            appliedAssemblySetting.FrequencyAlongCurves = _model.CurveInterval;
            appliedAssemblySetting.FrequencyAlongProfileCurves = _model.CurveInterval;
            appliedAssemblySetting.FrequencyAlongSpirals = _model.CurveInterval;
            appliedAssemblySetting.MODAlongCurves = _model.CurveInterval;
            appliedAssemblySetting.MODAlongTargetCurves = _model.CurveInterval;

            appliedAssemblySetting.AppliedAtSuperelevationCriticalPoints = true;
            appliedAssemblySetting.AppliedAtProfileGeometryPoints = true;
            appliedAssemblySetting.AppliedAdjacentToOffsetTargetStartEnd = true;
            appliedAssemblySetting.AppliedAtHorizontalGeometryPoints = true;
            appliedAssemblySetting.AppliedAtOffsetTargetGeometryPoints = true;
            appliedAssemblySetting.AppliedAtProfileHighLowPoints = true;
            appliedAssemblySetting.AppliedAtSuperelevationCriticalPoints = true;
            appliedAssemblySetting.CorridorAlongCurvesOption = Autodesk.Civil.CorridorAlongCurveOption.Chord;
            appliedAssemblySetting.TargetCurveOption = Autodesk.Civil.CorridorAlongOffsetTargetCurveOption.Curved;
        }

        /// <summary>
        /// Exports the rebuilt corridor's solids into the active drawing's database. For each
        /// exported object, it reads the region name and code name property (each under either
        /// configured name) and attaches a DataToStore record to the object.
        /// </summary>
        private void ExportSolidFromCorridor(Autodesk.AutoCAD.DatabaseServices.ObjectId CorridorId,
            Autodesk.AutoCAD.DatabaseServices.Transaction ta, string networkName)
        {
            Autodesk.Civil.DatabaseServices.Corridor corridor = (Autodesk.Civil.DatabaseServices.Corridor)ta.GetObject(CorridorId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
            Autodesk.Civil.DatabaseServices.ExportCorridorSolidsParams exportCorridorSolidsParams = new Autodesk.Civil.DatabaseServices.ExportCorridorSolidsParams();

            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId solidId in corridor.ExportSolids(exportCorridorSolidsParams, Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database))
            {
                Autodesk.AutoCAD.DatabaseServices.DBObject object1 = ta.GetObject(solidId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                string regionName = Helpers.PsetHelper.GetPropertie(ta, object1, Properties.SettingsCorridor.Default.Prop_RegionName_DE, Properties.SettingsCorridor.Default.Prop_RegionName_EN);
                string assemblyName = Helpers.PsetHelper.GetPropertie(ta, object1, Properties.SettingsCorridor.Default.Prop_CodeName_DE, Properties.SettingsCorridor.Default.Prop_CodeName_EN);

                if (object1 is Autodesk.AutoCAD.DatabaseServices.Solid3d solid3d)
                {
                    // Volume stays 0 when reading the solid's mass properties throws.
                    double volume = 0;
                    try
                    {
                        volume = solid3d.MassProperties.Volume;
                    }
                    catch { }

                    new Helpers.DataToStore(corridor.Name, volume, assemblyName, regionName, networkName).AddToObject(solidId);
                }
                else if (object1 is Autodesk.AutoCAD.DatabaseServices.Body)
                {
                    // Body objects are tagged with a volume of 0.
                    new Helpers.DataToStore(corridor.Name, 0, assemblyName, regionName, networkName).AddToObject(solidId);
                }
            }
        }

        /// <summary>
        /// Runs under a document lock and one transaction. The transactions opened by
        /// PipeRunProfile and PipeInfo nest inside it, so an exception before Commit lets disposal
        /// roll back the solid profile and the corridor as well.
        /// </summary>
        private void Execute()
        {
            using (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
            using (Autodesk.AutoCAD.DatabaseServices.Transaction ta = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
            {
                try
                {
                    var assembly = (Autodesk.Civil.DatabaseServices.Assembly)ta.GetObject(_model.SelectedAssembly, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                    var pipeNetwork = (Autodesk.Civil.DatabaseServices.PressurePipeNetwork)ta.GetObject(_model.SelectedPressurePipeNetwork, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                    Autodesk.Civil.DatabaseServices.PressurePipeRunCollection pipeRuns = pipeNetwork.PipeRuns;
                    // The run is picked by matching its alignment id against the Key of the
                    // selected run.
                    Autodesk.Civil.DatabaseServices.PressurePipeRun run = pipeRuns.FirstOrDefault(p => p.AlignmentId == _model.SelectedPressureRun.Key);

                    var newprofile = new PipeRunProfile(run);

                    Autodesk.AutoCAD.DatabaseServices.ObjectId corridorId = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.CorridorCollection.Add(run.Name);
                    Autodesk.Civil.DatabaseServices.Corridor corridor = ta.GetObject(corridorId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Corridor;

                    // The corridor itself is tagged with volume 0 and empty assembly and region
                    // names.
                    new Helpers.DataToStore(corridor.Name, 0, "", "", pipeNetwork.Name).AddToObject(corridorId);

                    // The lock mode is set before any region is added.
                    corridor.RegionLockMode = Autodesk.Civil.CorridorRegionLockType.ByFrequency;

                    AddBaseLineAndRegions(corridor, run, newprofile, assembly);

                    //Rebuild corridor with setted settings
                    corridor.CodeSetStyleId = _model.SelectedCodeSetStyle;
                    corridor.LayerId = _model.CorridorLayerId;
                    // The rebuild must come after all regions exist and before the export, which
                    // reads the corridor's solids.
                    corridor.Rebuild();

                    ExportSolidFromCorridor(corridorId, ta, pipeNetwork.Name);
                    ta.Commit();
                }
                catch (System.Exception e)
                {
                    // Any failure is reported in a message box; the transaction is then disposed
                    // without Commit.
                    System.Windows.Forms.MessageBox.Show(e.Message);
                }
            }
        }
    }
}
