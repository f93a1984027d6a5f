/*
 * Tests the pressure-network plugin against a drawing with one pipe run, a reducer that reaches a
 * pipe outside the run, two TIN surfaces and a trench assembly. Open resets the plugin's saved
 * user settings, writes the drawing to a temp file, opens it and loads the plugin. RenameModel and
 * VolumeModel fill the dialog models as their dialogs would, and the tests call the rename and
 * corridor code behind OK directly. The volume test then passes a solid's handle to the delete
 * command through Editor.Input. A last test checks the name templates and the station lookup on
 * their own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using ModifyPressurePipeNetwork;
using ModifyPressurePipeNetwork.Helpers;
using ModifyPressurePipeNetwork.Model;
using ModifyPressurePipeNetwork.Solid;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ModifyPressurePipeNetwork.Tests
{
    // The rename and volume commands stop under Mono at their WPF dialog (PresentationFramework is absent here); the
    // tests fill the dialog's model as the dialog would and call what OK hands on to. The delete command runs in the host.
    public class PressureNetworkTests
    {
        // Run A along x: pipe P1 (0..50, OD 0.2) - reducer F1 - pipe P3 (50..100, OD 0.3) - appurtenance A1; reducer F2
        // joins P1 to P5, a pipe of the network outside the run named "Pipe-2".
        private const string Drawing = @"{""Objects"": [
 {""Type"": ""Alignment"", ""Handle"": ""100"", ""Name"": ""Run A"", ""Vertices"": [""0,0"", ""100,0""], ""Bulges"": [0]},
 {""Type"": ""Profile"", ""Handle"": ""200"", ""Name"": ""Run A Profile"", ""Alignment"": ""100"",
  ""PVIs"": [{""Station"": 0, ""Elevation"": 100}, {""Station"": 50, ""Elevation"": 99}, {""Station"": 100, ""Elevation"": 99.5}]},
 {""Type"": ""PressurePipeNetwork"", ""Handle"": ""300"", ""Name"": ""Water"",
  ""PipeRuns"": [{""Name"": ""Run A"", ""AlignmentId"": ""100"", ""ProfileId"": ""200"", ""PartIds"": [""306"", ""301"", ""302"", ""303"", ""304""]}]},
 {""Type"": ""PressurePipe"", ""Handle"": ""301"", ""Name"": ""P1"", ""Network"": ""300"", ""StartPoint"": ""0,0,100"", ""EndPoint"": ""50,0,99"", ""OuterDiameter"": 0.2, ""InnerDiameter"": 0.18},
 {""Type"": ""PressureFitting"", ""Handle"": ""302"", ""Name"": ""F1"", ""Network"": ""300"", ""PartType"": ""Reducer"", ""Location"": ""50,0,99"", ""Connections"": [""301"", ""303""]},
 {""Type"": ""PressurePipe"", ""Handle"": ""303"", ""Name"": ""P3"", ""Network"": ""300"", ""StartPoint"": ""50,0,99"", ""EndPoint"": ""100,0,99.5"", ""OuterDiameter"": 0.3, ""InnerDiameter"": 0.28},
 {""Type"": ""PressureAppurtenance"", ""Handle"": ""304"", ""Name"": ""A1"", ""Network"": ""300"", ""PartType"": ""Appurtenance"", ""Location"": ""100,0,99.5""},
 {""Type"": ""PressurePipe"", ""Handle"": ""305"", ""Name"": ""Pipe-2"", ""Network"": ""300"", ""StartPoint"": ""0,0,100"", ""EndPoint"": ""0,20,100"", ""OuterDiameter"": 0.2, ""InnerDiameter"": 0.18},
 {""Type"": ""PressureFitting"", ""Handle"": ""306"", ""Name"": ""F2"", ""Network"": ""300"", ""PartType"": ""Reducer"", ""Location"": ""0,0,100"", ""Connections"": [""301"", ""305""]},
 {""Type"": ""TinSurface"", ""Handle"": ""400"", ""Name"": ""EG"", ""Points"": [""0,-10,101"", ""100,-10,101"", ""100,10,101"", ""0,10,101""]},
 {""Type"": ""TinSurface"", ""Handle"": ""401"", ""Name"": ""FG"", ""Points"": [""0,-10,101.5"", ""100,-10,101.5"", ""100,10,101.5"", ""0,10,101.5""]},
 {""Type"": ""Assembly"", ""Handle"": ""500"", ""Name"": ""Pipe"", ""Location"": ""0,50,0""},
 {""Type"": ""Subassembly"", ""Handle"": ""501"", ""Name"": ""Trench"", ""Assembly"": ""500"", ""GroupName"": ""Main"",
  ""ParamsDouble"": {""DN"": 100, ""WS"": 5}, ""TargetNames"": [""Bestandsgelände"", ""Planungsgelände""], ""Shapes"": {""Rohr"": 0.5}},
 {""Type"": ""CodeSetStyle"", ""Handle"": ""600"", ""Name"": ""Standard"", ""Collection"": ""CodeSetStyles""},
 {""Type"": ""ProfileLabelSetStyle"", ""Handle"": ""601"", ""Name"": ""Standard"", ""Collection"": ""ProfileLabelSetStyles""}]}";

        private static (Host.PluginHost host, Database db) Open()
        {
            GC.KeepAlive(typeof(PressurePipe)); // the Civil stand-in is loaded before the drawing opens, as the host does
            // the user settings start from their defaults (SaveSettings of an earlier test stores them)
            var settings = (System.Configuration.ApplicationSettingsBase)typeof(ModifyPressurePipeNetworkAddin).Assembly.GetType("ModifyPressurePipeNetwork.Properties.Settings").GetProperty("Default").GetValue(null);
            // Reset restores each setting to its default, so the results do not depend on the
            // order the tests run in.
            settings.Reset();
            var path = Path.GetTempFileName();
            File.WriteAllText(path, Drawing);
            var host = new Host.PluginHost();
            var db = host.Open(path).Database;
            host.Load(typeof(ModifyPressurePipeNetworkAddin).Assembly.Location);
            // A fresh writer per test, so the "Fehler" checks only see this test's output.
            Editor.Output = new StringWriter();
            return (host, db);
        }

        /// <summary>
        /// Handles in the drawing text are hexadecimal, as DWG handles are, so 0x301 finds the
        /// object written with Handle "301".
        /// </summary>
        private static ObjectId Id(Database db, long handle) => db.GetObjectId(false, new Handle(handle), 0);

        /// <summary>
        /// Reads a part's name in its own short transaction, so it sees what the rename committed.
        /// </summary>
        private static string Name(Database db, long handle)
        {
            using var ta = db.TransactionManager.StartTransaction();
            return ((PressurePart)ta.GetObject(Id(db, handle), OpenMode.ForRead)).Name;
        }

        /// <summary>
        /// Selecting every listed run mirrors a user who ticks all of them; in this drawing that is
        /// Run A alone.
        /// </summary>
        private static RenamePressureNetworkModel RenameModel(NameConflictOption option)
        {
            var model = new RenamePressureNetworkModel { SelectedConflictOption = option };
            model.SelectedPipeRuns = model.PipeRuns.ToList();
            return model;
        }

        private static SolidPressureNetworkModel VolumeModel(Database db)
        {
            var model = new SolidPressureNetworkModel { SelectedPressurePipeNetwork = Id(db, 0x300), SelectedAssembly = Id(db, 0x500) };
            // PipeRuns is read only after the initializer has set the network, because the runs
            // are listed from the selected network.
            model.SelectedPressureRun = model.PipeRuns.Single();
            // layer and surfaces as the dialog's LayerComboBox / SurfaceComboBox (TinSurface) set them: SelectedItem, an item they list
            db.CreateLayer("Rohrgraben");
            // The layer is created first and then taken from the list of all layers, the same way
            // the combo box offers an existing item.
            model.CorridorLayerId = db.GetAllLayerIds().Single(id => id.Object.Name == "Rohrgraben");
            // Surface ids come from the Civil document, filtered to TIN surfaces; EG becomes the
            // existing surface and FG the planning surface.
            var surfaces = CivilApplication.ActiveDocument.GetSurfaceIds(FlaggedSurfaceType.TinSurface);
            model.ExistingSurface = surfaces.Single(id => id.Object.Name == "EG");
            model.PlanningSurface = surfaces.Single(id => id.Object.Name == "FG");
            return model;
        }

        [Fact]
        public void Rename_RunPartsByTemplate_TakenNumberSkipped_ReducerOffTheRunLeftAlone()
        {
            var (host, db) = Open();
            host.Run("ModifyPressurePipeNetworkRename");
            Assert.Contains("Fehler", Editor.Output.ToString()); // stops at the WPF dialog

            var model = RenameModel(NameConflictOption.Skip);
            // The run lists two pipes (P1, P3), two reducers (F1, F2) and one appurtenance, and
            // PartsInfo counts them before any rename.
            Assert.Equal("Pipes:2 Fittings:2 Appurtenances:1", model.NameChanger.PartsInfo);
            model.NameChanger.RenameParts(model);

            // Pipes are numbered along the run. P1 takes Pipe-1. P3 would take Pipe-2, but that
            // name belongs to the pipe outside the run, so under Skip P3 takes Pipe-3 and the
            // outside pipe keeps its name.
            Assert.Equal(new[] { "Pipe-1", "Pipe-3", "Pipe-2" }, new long[] { 0x301, 0x303, 0x305 }.Select(h => Name(db, h)));
            // F1 becomes the first fitting of network Water; F2, which links the run to the
            // outside pipe, keeps its name although PartsInfo counted it.
            Assert.Equal(new[] { "Fitting-Water-1", "F2" }, new long[] { 0x302, 0x306 }.Select(h => Name(db, h)));
            Assert.Equal("Appurtenances-Water-1", Name(db, 0x304));
        }

        [Fact]
        public void Rename_RunAgainWithSkip_PartsKeepTheirTemplateNames()
        {
            var (_, db) = Open();
            var model = RenameModel(NameConflictOption.Skip);
            model.NameChanger.RenameParts(model);
            // Names after the first pass, in handle order, to compare with the second pass.
            var first = new long[] { 0x301, 0x303, 0x302, 0x304 }.Select(h => Name(db, h)).ToList();

            // A fresh model, as a second OK would build it; parts that already carry their
            // template names must not be pushed to higher numbers.
            model = RenameModel(NameConflictOption.Skip); // the same rename run again
            model.NameChanger.RenameParts(model);

            Assert.Equal(first, new long[] { 0x301, 0x303, 0x302, 0x304 }.Select(h => Name(db, h)));
        }

        [Fact]
        public void Rename_RenameExisting_GivesTheNameToTheRunPart_ExistingPartMovesOn()
        {
            var (_, db) = Open();
            var model = RenameModel(NameConflictOption.RenameExisting);
            // Only pipes are renamed here, which is why F1 keeps its name.
            model.IsRenameFittings = model.IsRenameAppurtenances = false;

            model.NameChanger.RenameParts(model);

            // With RenameExisting, P3 takes Pipe-2, and the outside pipe that held that name moves
            // on to the next free number, Pipe-3.
            Assert.Equal(new[] { "Pipe-1", "Pipe-2", "Pipe-3" }, new long[] { 0x301, 0x303, 0x305 }.Select(h => Name(db, h)));
            Assert.Equal("F1", Name(db, 0x302));
        }

        [Fact]
        public void Volume_CorridorWithARegionPerPipeSize_SolidsTaggedWithVolume_ThenDeleteRemovesThem()
        {
            var (host, db) = Open();
            host.Run("ModifyPressurePipeNetworkVolume");
            Assert.Contains("Fehler", Editor.Output.ToString()); // stops at the WPF dialog

            var model = VolumeModel(db);
            // Constructing NetworkCorridor builds everything the asserts below read; the only
            // other call made before them is SaveSettings.
            new NetworkCorridor(model);
            // Stores the chosen settings, which is why Open resets them for the next test.
            model.SaveSettings();

            using (var ta = db.TransactionManager.StartTransaction())
            {
                // The corridor is looked up by the pipe run's name.
                var corridor = (Corridor)ta.GetObject(CivilApplication.ActiveDocument.CorridorCollection["Run A"], OpenMode.ForRead);
                var regions = corridor.Baselines.Single().BaselineRegions.ToList();
                // One region per pipe: P1 spans stations 0 to 50 and P3 spans 50 to 100, and each
                // region name carries both stations with two decimals.
                Assert.Equal(new[] { "Region_0.00_50.00", "Region_50.00_100.00" }, regions.Select(r => r.Name));
                // Each region gets its own copy of the Pipe assembly; 180 and 280 match the inner
                // diameters 0.18 and 0.28 in millimetres.
                Assert.Equal(new[] { "Pipe_180.00_10.00", "Pipe_280.00_10.00" }, regions.Select(r => ((Assembly)ta.GetObject(r.AssemblyId, OpenMode.ForRead)).Name));
                // Both targets of every region point at EG and then FG, in the order of the
                // subassembly's two target names.
                Assert.All(regions, r => Assert.Equal(new[] { Id(db, 0x400), Id(db, 0x401) }, r.GetTargets().Cast<SubassemblyTargetInfo>().Select(t => t.TargetIds[0])));
                Assert.Equal("Rohrgraben", ((LayerTableRecord)ta.GetObject(corridor.LayerId, OpenMode.ForRead)).Name);
                var copy = (Subassembly)ta.GetObject(((Assembly)ta.GetObject(regions[1].AssemblyId, OpenMode.ForRead)).GetSubassemblyIds()[0], OpenMode.ForRead);
                // The copy made for P3 holds 280 and 10, where the original Trench holds 100 and
                // 5.
                Assert.Equal(new[] { 280.0, 10.0 }, copy.ParamsDouble.Select(p => p.Value));
                var profile = (Profile)ta.GetObject(corridor.Baselines.Single().ProfileId, OpenMode.ForRead);
                // Each PVI lies half the outer diameter below the run profile: 100 - 0.1, 99 - 0.1
                // and 99.5 - 0.15. Station 50 gets P1's 0.1 because FindPipeAtStation picks P1
                // there.
                Assert.Equal(new[] { 99.9, 98.9, 99.35 }, profile.PVIs.Select(p => Math.Round(p.Elevation, 6)));
            }
            var solids = db.GetAllObjectIdsOfType<Solid3d>().Select(s => (ObjectId)s).ToList();
            var data = solids.Select(s => ExtensionDataHelper.GetExtensionData(s)).ToList();
            // A volume of 25 per region matches the Rohr shape area of 0.5 times the 50 units each
            // region is long.
            Assert.Equal(new[] { 25.0, 25.0 }, data.Select(d => d.Volume));
            Assert.Equal(new[] { "Region_0.00_50.00", "Region_50.00_100.00" }, data.Select(d => d.RegionName));
            // Each solid's extension data names its corridor, its shape code and its network.
            Assert.All(data, d => Assert.Equal(("Run A", "Rohr", "Water"), (d.CorridorName, d.CodeName, d.NetworkName)));

            // The delete command's selection prompt reads the first solid's handle from this
            // input.
            Editor.Input = new StringReader(solids[0].Handle + "\n");
            host.Run("ModifyPipeNetworkDeletePressurePipe");

            // Picking one solid removes every solid and also the corridor itself.
            Assert.Empty(db.GetAllObjectIdsOfType<Solid3d>());
            Assert.Equal(0, CivilApplication.ActiveDocument.CorridorCollection.Count);
        }

        [Fact]
        public void Template_RendersTokensAndPaddedCounter_FindPipeAtStation_TakesNearestOutsideThePipes()
        {
            var template = new TemplateData("{NetworkName}-{PipeRun}-{Counter}", 1, 1, NumberStyle.D3);
            // Tokens are replaced by the dictionary's values, but the counter comes from the
            // number argument, so the "x" given for Counter is ignored: 7 with D3 gives 007.
            Assert.Equal("W-R-007", template.Render(new Dictionary<NamingToken, string> { { NamingToken.NetworkName, "W" }, { NamingToken.PipeRun, "R" }, { NamingToken.Counter, "x" } }, 7, NumberStyle.D3));
            // Padding only widens a number: 1234 under D2 keeps all four digits.
            Assert.Equal("1234", new TemplateData("{Counter}", 1, 1, NumberStyle.D2).Render(new Dictionary<NamingToken, string>(), 1234, NumberStyle.D2));

            var (_, db) = Open();
            // Both pipes are measured along the alignment of Run A.
            var pipes = new[] { new PipeInfo(Id(db, 0x301), Id(db, 0x100)), new PipeInfo(Id(db, 0x303), Id(db, 0x100)) }.ToList();
            // Station 50 is where P1 ends and P3 starts, and the first pipe in the list is
            // returned.
            Assert.Same(pipes[0], PipeUtils.FindPipeAtStation(pipes, 50));
            // Station 130 lies past both pipes, so the nearest one, P3 ending at 100, is returned.
            Assert.Same(pipes[1], PipeUtils.FindPipeAtStation(pipes, 130));
            // An empty list gives null rather than an exception.
            Assert.Null(PipeUtils.FindPipeAtStation(new List<PipeInfo>(), 10));
        }
    }
}
