/*
 * Tests the pipe-network plug-in on a two-network drawing. Each test instance writes the drawing
 * as network.dwg in its own temporary folder, opens it and loads the plug-in DLL from the test
 * folder. Commands run through host.Run, with answers fed through Editor.Input. The dialogs'
 * models are built without their constructors and then driven through the same calls their OK
 * buttons make. Results are checked after the drawing is saved and read back into a separate
 * Database. The working database and the Editor streams are static, so tests run one at a time.
 */
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using Host;
using TELNERIO.ModifyPipeNetwork;
using TELNERIO.ModifyPipeNetwork.Helpers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TELNERIO.ModifyPipeNetwork.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so the constructor gives every test its own
    /// fresh drawing and host.
    /// </summary>
    public class ModifyPipeNetworkTests
    {
        // Network N1: structures S1 (0,0), S2 (50,0), S3 (100,0); pipes P1 S1-S2, P2 S2-S3; a branch P3 from S2 to S4 (50,30).
        // Network N2 elsewhere. The trench assembly targets the existing and the design ground, two TIN surfaces.
        private const string Drawing = @"{""Objects"": [
            {""Type"": ""Network"", ""Handle"": ""30"", ""Name"": ""N1""},
            {""Type"": ""Network"", ""Handle"": ""31"", ""Name"": ""N2""},
            {""Type"": ""Structure"", ""Handle"": ""40"", ""Name"": ""S1"", ""Network"": ""30"", ""Position"": ""0,0,100""},
            {""Type"": ""Structure"", ""Handle"": ""41"", ""Name"": ""S2"", ""Network"": ""30"", ""Position"": ""50,0,99""},
            {""Type"": ""Structure"", ""Handle"": ""42"", ""Name"": ""S3"", ""Network"": ""30"", ""Position"": ""100,0,98""},
            {""Type"": ""Pipe"", ""Handle"": ""50"", ""Name"": ""P1"", ""Network"": ""30"", ""StartStructure"": ""40"", ""EndStructure"": ""41"", ""StartPoint"": ""0,0,100"", ""EndPoint"": ""50,0,99""},
            {""Type"": ""Pipe"", ""Handle"": ""51"", ""Name"": ""P2"", ""Network"": ""30"", ""StartStructure"": ""41"", ""EndStructure"": ""42"", ""StartPoint"": ""50,0,99"", ""EndPoint"": ""100,0,98""},
            {""Type"": ""Structure"", ""Handle"": ""43"", ""Name"": ""S4"", ""Network"": ""30"", ""Position"": ""50,30,99.5""},
            {""Type"": ""Pipe"", ""Handle"": ""52"", ""Name"": ""P3"", ""Network"": ""30"", ""StartStructure"": ""43"", ""EndStructure"": ""41"", ""StartPoint"": ""50,30,99.5"", ""EndPoint"": ""50,0,99""},
            {""Type"": ""PartsList"", ""Handle"": ""60"", ""Name"": ""Kanal""},
            {""Type"": ""PartFamily"", ""Handle"": ""61"", ""Owner"": ""60"", ""Name"": ""Beton"", ""PartType"": ""Pipe""},
            {""Type"": ""PartSize"", ""Handle"": ""62"", ""Owner"": ""61"", ""Name"": ""DN 500""},
            {""Type"": ""Assembly"", ""Handle"": ""70"", ""Name"": ""Graben"", ""Location"": ""0,50,0""},
            {""Type"": ""Subassembly"", ""Handle"": ""75"", ""Name"": ""Graben"", ""Assembly"": ""70"", ""GroupName"": ""Main"", ""TargetNames"": [""Bestandsgelände"", ""Planungsgelände""]},
            {""Type"": ""TinSurface"", ""Handle"": ""80"", ""Name"": ""Bestand"", ""Points"": [""-10,-10,101"", ""110,-10,101"", ""110,40,101"", ""-10,40,101""]},
            {""Type"": ""TinSurface"", ""Handle"": ""81"", ""Name"": ""Planung"", ""Points"": [""-10,-10,101.5"", ""110,-10,101.5"", ""110,40,101.5"", ""-10,40,101.5""]},
            {""Type"": ""AlignmentStyle"", ""Handle"": ""71"", ""Name"": ""Standard"", ""Collection"": ""AlignmentStyles""},
            {""Type"": ""AlignmentStyle"", ""Handle"": ""72"", ""Name"": ""Kanalachse"", ""Collection"": ""AlignmentStyles""},
            {""Type"": ""ProfileStyle"", ""Handle"": ""73"", ""Name"": ""Standard"", ""Collection"": ""ProfileStyles""},
            {""Type"": ""ProfileStyle"", ""Handle"": ""74"", ""Name"": ""Sohle"", ""Collection"": ""ProfileStyles""}]}";

        private readonly StringWriter output = new StringWriter();
        private readonly PluginHost host = new PluginHost();

        public ModifyPipeNetworkTests()
        {
            // A random folder for each test keeps the drawings and the report workbook from
            // different tests apart, while the file name stays network.dwg; the report test relies
            // on that name.
            var dir = Path.Combine(Path.GetTempPath(), "ModifyPipeNetworkTests", Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            var drawingPath = Path.Combine(dir, "network.dwg");
            File.WriteAllText(drawingPath, Drawing);
            // The output is set before the drawing opens, so messages from opening and loading are
            // captured as well.
            Editor.Output = output;
            // the host's order: the drawing is opened before the plug-in, which is loaded by its path
            host.Open(drawingPath);
            host.Load(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "TELNERIO.ModifyPipeNetwork.dll"));
        }

        /// <summary>
        /// This is whichever drawing the host opened last; the loop test switches it to a second
        /// drawing.
        /// </summary>
        private static Database Db => HostApplicationServices.WorkingDatabase;

        /// <summary>
        /// Handles in the drawings are hexadecimal text, so "30" becomes handle 0x30 in the current
        /// working database.
        /// </summary>
        private static ObjectId Id(string handle) => Db.GetObjectId(false, new Handle(System.Convert.ToInt64(handle, 16)), 0);

        /// <summary>A solid in model space carrying the add-in's data.</summary>
        private static ObjectId AddSolid(NetworkType type, double volume, string code, string name, string settings)
        {
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(Db), OpenMode.ForWrite);
                var solid = new Solid3d();
                ObjectId id = ms.AppendEntity(solid);
                ta.AddNewlyCreatedDBObject(solid, true);
                // The last argument is the settings name that the delete command and the report
                // group solids by; the other fixed arguments are the same for every solid.
                ExtensionDataHelper.AddData(id, "K1", type, volume, code, "R", name, "N1", settings);
                // The solid and its data are committed before the id is returned, so later
                // transactions and commands can see them.
                ta.Commit();
                return id;
            }
        }

        [Fact]
        public void DeletePipeProfiles_ErasesEverythingOfThePickedSettingsOnly()
        {
            // Solids a and b share the settings "S1-S2", while other belongs to "S2-S3".
            ObjectId a = AddSolid(NetworkType.Pipe, 3, "C1", "P1", "S1-S2");
            ObjectId b = AddSolid(NetworkType.Structure, 2, "", "S1", "S1-S2");
            ObjectId other = AddSolid(NetworkType.Pipe, 5, "C1", "P2", "S2-S3");
            // The pick prompt is answered with the handle of a, so the command has to erase every
            // solid of a's settings, including the structure solid b.
            Editor.Input = new StringReader(a.Handle + "\n");
            host.Run("ModifyPipeNetworkDeletePipeProfiles");
            Assert.True(a.IsErased);
            Assert.True(b.IsErased);
            Assert.False(other.IsErased);
        }

        [Fact]
        public void ExtensionData_IsReadBackAndReportedBySettingsName()
        {
            AddSolid(NetworkType.Pipe, 3, "C1", "P1", "S1-S2");
            AddSolid(NetworkType.Pipe, 4, "C2", "P1", "S1-S2");
            AddSolid(NetworkType.Pipe, 7, "C1", "P2", "other");
            var output = new CreateProfilesOutput();
            // Only the two pipe solids of "S1-S2" are returned, in the order they were added; the
            // third belongs to "other".
            var data = output.GetReportData("S1-S2");
            Assert.Equal(new[] { 3.0, 4.0 }, data.Select(d => d.Volume));
            Assert.All(data, d => Assert.Equal(NetworkType.Pipe, d.networkType));
            // Builds one column per code, C1 and C2, numbered from 1.
            var columns = new[] { "C1", "C2" }.Select((c, i) => new ColumnData { ColumnName = c, ColumnNumber = i + 1 }).ToList();
            var table = (PelsaVel.Reports.Elements.Table)output.ToReport(data, columns, "Haltung", "m³").Single();
            // Both solids are named P1, so they merge into one row (index 1, after the header)
            // with 3 under C1 and 4 under C2.
            Assert.Equal(new[] { "P1", "3", "4" }, table.Rows[1].Cells.Select(c => c.Text));
            // ToReport fills TotalSum on the column objects passed in, so each column carries its
            // own sum: 3 and 4.
            Assert.Equal(new[] { 3.0, 4.0 }, columns.Select(c => c.TotalSum));
        }

        [Fact]
        public void NetworkHelper_ListsPartsAndChecksStructuresAgainstNetworkAndArea()
        {
            Assert.Equal(new[] { "N1", "N2" }, NetworkHelper.GetAllNetworks().Select(n => n.Value));
            Assert.Equal(new[] { "S1", "S2", "S3", "S4" }, NetworkHelper.GetListOfStructures(Id("30")).Select(s => s.Value));
            Assert.Equal(new[] { "P1", "P2", "P3" }, NetworkHelper.GetListOfPipes(Id("30")).Select(s => s.Value));
            // Pipe 0x51 is P2, which joins S2 and S3.
            Assert.Equal(new[] { "S2", "S3" }, NetworkHelper.GetListOfStructuresConnectedToPipe(Id("51")).Select(s => s.Value));
            // A null network gives an empty list rather than an error.
            Assert.Empty(NetworkHelper.GetListOfStructures(ObjectId.Null));
            // The closed rectangle from (-10,-10) to (60,10) contains S1 (0,0) and S2 (50,0), but
            // not S3 (100,0).
            var area = new Polyline();
            area.AddVertexAt(0, new Point2d(-10, -10), 0, 0, 0);
            area.AddVertexAt(1, new Point2d(60, -10), 0, 0, 0);
            area.AddVertexAt(2, new Point2d(60, 10), 0, 0, 0);
            area.AddVertexAt(3, new Point2d(-10, 10), 0, 0, 0);
            area.Closed = true;
            Assert.True(NetworkHelper.IsValidStructure(Id("41"), Id("30"), area));
            // S3 belongs to N1 but lies outside the area.
            Assert.False(NetworkHelper.IsValidStructure(Id("42"), Id("30"), area));
            // With no area, only network membership is checked, so S3 passes.
            Assert.True(NetworkHelper.IsValidStructure(Id("42"), Id("30"), null));
            // S2 belongs to N1, so it fails when checked against N2 (0x31).
            Assert.False(NetworkHelper.IsValidStructure(Id("41"), Id("31"), null));
        }
    
        // The dialogs' model as its constructor leaves it (the constructor names WPF's MessageBox, so Mono cannot run
        // it): network N1 chosen, the branch check box as given, the chain S1 to S3 picked as the dialog's start and end.
        private static NetWorkData Model(ModifyDialogType type, bool branches = false)
        {
            // GetUninitializedObject runs neither the constructor nor any field initialisers, so
            // every collection the tested methods use has to be assigned here.
            var data = (NetWorkData)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(NetWorkData));
            data.ModifyDialogType = type;
            data.StructureList = new System.Collections.ObjectModel.ObservableCollection<StructureData>();
            data.Save_StructureList = new System.Collections.ObjectModel.ObservableCollection<StructureData>();
            data.List_Assembly = new System.Collections.ObjectModel.ObservableCollection<string>();
            data.ListAnschlussnetz = new System.Collections.ObjectModel.ObservableCollection<string>();
            data.Schachtanpassen = Properties.Resources.immer;
            data.AllNetworks = NetworkHelper.GetAllNetworks();
            // N1 is the first network, as the list order checked in the helper test shows.
            data.SelectedNetworkId = data.AllNetworks[0];
            data.AlleDatenGesammelt = true;
            // The branch flag is set before the ends are chosen, so the chain that the end setters
            // read can include P3.
            data.Abzweigeeinbeziehen = branches;
            // The height dialog works from a picked pipe instead of a start and end structure.
            if (type != ModifyDialogType.Hoehe)
            {
                // Structures 0 and 2 are S1 and S3 in the first drawing (L1 and L3 in the loop
                // drawing). The tests read StructureList rows right after this, so these setters
                // fill it.
                data.StartStructureId = data.AllStructures[0];
                data.EndStructureId = data.AllStructures[2];
            }
            return data;
        }

        private static Database SaveAndReopen()
        {
            var saved = Path.GetTempFileName();
            // Reading the file into a new Database shows what was actually written to disk, not
            // what is held in memory.
            Db.SaveAs(saved, DwgVersion.Current);
            // The arguments ask for no default drawing content and no document, so the file's own
            // objects are the only content.
            var back = new Database(false, true);
            back.ReadDwgFile(saved, FileShare.Read, false, null);
            return back;
        }

        private static T Read<T>(Database db, string handle) where T : DBObject
        {
            using var ta = db.TransactionManager.StartTransaction();
            return (T)ta.GetObject(db.GetObjectId(false, new Handle(System.Convert.ToInt64(handle, 16)), 0), OpenMode.ForRead);
        }

        // ChangePipeSlopeDialog's OK, branches ticked: 1 % for every pipe of the chain, each over its 50 m.
        [Fact]
        public void Slope_Ok_GivesEveryPipeOfTheChainTheSlope()
        {
            var data = Model(ModifyDialogType.Gefaelle, branches: true);
            data.AlleAendern = true;
            foreach (var row in data.StructureList) row.Slopeunit = "%";
            // Only row 1 gets the 1 % value; AlleAendern (set above) has to carry it to every pipe
            // of the chain.
            data.StructureList[1].Slope = 1;

            data.SetActSlope();
            // SetActSlope computes the new elevations and SaveProperties then writes them, in the
            // same order as the dialog's OK.
            data.SaveProperties();

            var back = SaveAndReopen();
            Pipe p1 = Read<Pipe>(back, "50"), p2 = Read<Pipe>(back, "51");
            // 1 % over a 50 m horizontal run is a 0.5 m drop; before the change P1 dropped 1 m
            // (100 to 99) and P2 dropped 1 m (99 to 98).
            Assert.Equal(0.5, p2.StartPoint.Z - p2.EndPoint.Z, 6);
            Assert.Equal(0.5, p1.StartPoint.Z - p1.EndPoint.Z, 6);
            // the branch P3 is listed (branches ticked) but keeps its slope
            Assert.Contains(data.StructureList, r => r.PipeName == "P3" && r.IsAbzweig);
            Pipe p3 = Read<Pipe>(back, "52");
            // P3 still runs from 99.5 down to 99.0, as in the drawing.
            Assert.Equal(new[] { 99.5, 99.0 }, new[] { p3.StartPoint.Z, p3.EndPoint.Z });
        }
    
        // ChangeMaterialDialog's OK, branches ticked: family and size chosen in the rows of the pipes, the branch's too.
        [Fact]
        public void Material_Ok_SwapsThePipesToTheChosenSize()
        {
            var data = Model(ModifyDialogType.Material, branches: true);
            // The rows that have a previous pipe are the pipe rows; the row of the starting
            // structure has none.
            foreach (var row in data.StructureList.Where(r => !r.PrevPipeId.IsNull))
                (row.ChangeSlope, row.Katalog, row.Material, row.Dimension) = (true, "Kanal", "Beton", "DN 500");

            data.ExecuteChangeMaterial();
            data.SaveProperties();

            var back = SaveAndReopen();
            Assert.Equal("DN 500", Read<Pipe>(back, "50").PartSizeName);
            Assert.Equal("DN 500", Read<Pipe>(back, "51").PartSizeName);
            // P3 is the branch pipe, and it is swapped too because branches were ticked.
            Assert.Equal("DN 500", Read<Pipe>(back, "52").PartSizeName);
        }

        // Network R1: L2, L3 and L4 form a closed loop of pipes that L1 joins at L2; L5 is joined to none of them.
        private const string LoopDrawing = @"{""Objects"": [
            {""Type"": ""Network"", ""Handle"": ""90"", ""Name"": ""R1""},
            {""Type"": ""Structure"", ""Handle"": ""91"", ""Name"": ""L1"", ""Network"": ""90"", ""Position"": ""0,0,100""},
            {""Type"": ""Structure"", ""Handle"": ""92"", ""Name"": ""L2"", ""Network"": ""90"", ""Position"": ""50,0,99""},
            {""Type"": ""Structure"", ""Handle"": ""93"", ""Name"": ""L3"", ""Network"": ""90"", ""Position"": ""100,0,98""},
            {""Type"": ""Structure"", ""Handle"": ""94"", ""Name"": ""L4"", ""Network"": ""90"", ""Position"": ""75,40,98.5""},
            {""Type"": ""Structure"", ""Handle"": ""95"", ""Name"": ""L5"", ""Network"": ""90"", ""Position"": ""0,100,97""},
            {""Type"": ""Pipe"", ""Handle"": ""96"", ""Name"": ""Q1"", ""Network"": ""90"", ""StartStructure"": ""91"", ""EndStructure"": ""92"", ""StartPoint"": ""0,0,100"", ""EndPoint"": ""50,0,99""},
            {""Type"": ""Pipe"", ""Handle"": ""97"", ""Name"": ""Q2"", ""Network"": ""90"", ""StartStructure"": ""92"", ""EndStructure"": ""93"", ""StartPoint"": ""50,0,99"", ""EndPoint"": ""100,0,98""},
            {""Type"": ""Pipe"", ""Handle"": ""98"", ""Name"": ""Q3"", ""Network"": ""90"", ""StartStructure"": ""93"", ""EndStructure"": ""94"", ""StartPoint"": ""100,0,98"", ""EndPoint"": ""75,40,98.5""},
            {""Type"": ""Pipe"", ""Handle"": ""99"", ""Name"": ""Q4"", ""Network"": ""90"", ""StartStructure"": ""94"", ""EndStructure"": ""92"", ""StartPoint"": ""75,40,98.5"", ""EndPoint"": ""50,0,99""}]}";

        // The copied trench assembly is placed right of the drawing's extents, which leave texts out.
        [Fact]
        public void AssemblyCopyPlacement_LeavesOutSingleLineTexts()
        {
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(Db), OpenMode.ForWrite);
                // The text lies at (500,400), far beyond every network object, so counting it
                // would raise both maxima past the limits checked below.
                var text = new DBText { Position = new Point3d(500, 400, 0), TextString = "S2", Height = 2 };
                ms.AppendEntity(text);
                ta.AddNewlyCreatedDBObject(text, true);
                ta.Commit();
            }
            // GetMaxPoint is called on an object without constructor state, so it must only use
            // the working database.
            var modifier = (AssemblyModifer)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(AssemblyModifer));
            double xmax = 0, ymax = 0;
            modifier.GetMaxPoint(ref xmax, ref ymax);
            Assert.True(xmax < 500 && ymax < 400, $"{xmax},{ymax}");
        }

        // Picking two structures that no pipe joins, in a network with a loop: the chain is refused, not searched forever.
        [Fact]
        public void ReadChain_NetworkWithALoop_UnjoinedEndIsRefused()
        {
            var path = Path.Combine(Path.GetTempPath(), "ModifyPipeNetworkTests", Path.GetRandomFileName() + ".dwg");
            File.WriteAllText(path, LoopDrawing);
            // Opening the loop drawing makes it the working database, so Id and Model now resolve
            // against R1.
            host.Open(path);
            var data = Model(ModifyDialogType.Gefaelle);

            // L1 reaches L3 through Q1 and Q2.
            Assert.True(data.ReadAllStructuresBetweenStartAndEnd(Id("91"), Id("93")));
            // No pipe reaches L5, so the search has to return false even though Q2, Q3 and Q4 form
            // a loop.
            Assert.False(data.ReadAllStructuresBetweenStartAndEnd(Id("91"), Id("95")));
        }

        // ChangeHeightDialog: pipe P1 picked near S1; OK writes the height entered for the pipe's far end.
        [Fact]
        public void Height_Ok_WritesTheEnteredPipeHeight()
        {
            var data = Model(ModifyDialogType.Hoehe);
            data.SelectedPipeId = data.AllPipes.First(p => p.Value == "P1");
            using (var ta = Db.TransactionManager.StartTransaction())
                data.SetNearestStructure((Pipe)ta.GetObject(Id("50"), OpenMode.ForRead), new Point3d(1, 0, 0));
            data.StructureList.First(r => !r.PrevPipeId.IsNull).PrePipeH = 98.5;

            data.SetActHeight();
            data.SaveProperties();

            var p1 = Read<Pipe>(SaveAndReopen(), "50");
            // The start at S1 stays at 100 and the end at S2 becomes the entered 98.5.
            Assert.Equal(new[] { 100.0, 98.5 }, new[] { p1.StartPoint.Z, p1.EndPoint.Z });
        }

        // ChangeCoverDialog's OK, branches ticked: the covers of the chain and of its branch turned to 90°.
        [Fact]
        public void Cover_Ok_TurnsTheChangedCovers()
        {
            var data = Model(ModifyDialogType.Deckel, branches: true);
            // Every row is flagged for change with a 90° rotation, including S4 from the branch.
            foreach (var row in data.StructureList) (row.Change_Schacht, row.Newrotation) = (true, 90);

            data.SetRotateCover();
            data.SaveProperties();

            var back = SaveAndReopen();
            // Rotation is stored in radians, so 90° has to read back as π/2 on all four
            // structures.
            Assert.All(new[] { "40", "41", "42", "43" }, h => Assert.Equal(System.Math.PI / 2, Read<Structure>(back, h).Rotation, 6));
        }
    
        // CreateProfilesDialog's OK (SaveProperties, GenerateProfiles): layer, styles and working space chosen from the model's
        // lists, the two grounds from the TIN surfaces the SurfaceComboBoxes offer; the alignment and profile of each pipe
        // carry them, the structures' solids lie on the chosen solid layer, each trench corridor targets the chosen grounds.
        [Fact]
        public void Profiles_Ok_BuildsEachPipesAlignmentAndProfileWithTheChosenLayerAndStyles()
        {
            // the target names to match are settings; Mono may have saved them empty
            ((System.Configuration.ApplicationSettingsBase)typeof(NetWorkData).Assembly.GetType("TELNERIO.ModifyPipeNetwork.Properties.Settings").GetProperty("Default").GetValue(null)).Reset();
            // The drawing has no such layers, so they are added for GetListForProfile to offer.
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                var layers = (LayerTable)ta.GetObject(Db.LayerTableId, OpenMode.ForWrite);
                foreach (var name in new[] { "Kanal", "Graben" })
                {
                    var layer = new LayerTableRecord { Name = name };
                    layers.Add(layer);
                    ta.AddNewlyCreatedDBObject(layer, true);
                }
                ta.Commit();
            }
            var data = Model(ModifyDialogType.Profiles);
            // Fills the layer and style lists from the drawing; each Single below fails unless
            // exactly one entry has the wanted name.
            data.GetListForProfile();
            data.Layer = data.List_Layer.Single(l => l == "Kanal");
            data.SolidLayer = data.List_Layer.Single(l => l == "Graben");
            data.AlignmentStyle = data.List_AlignmentStyles.Single(s => s == "Kanalachse");
            data.ProfileStyle = data.List_ProfileStyles.Single(s => s == "Sohle");
            (data.Arbeitsraumbreite, data.Arbeitsraumhoehe, data.Intervalle_Tangente, data.Intervalle_Bogen) = (0.5, 0.3, 5, 2);
            // Each row uses the assembly "Graben", whose subassembly targets the two ground names.
            foreach (var row in data.StructureList) row.Name_Querschnitt = "Graben";
            // Bestand (0x80) comes first and Planung (0x81) second, matching the order of the pair
            // assigned next.
            var tins = CivilApplication.ActiveDocument.GetSurfaceIds(FlaggedSurfaceType.TinSurface); // the combos' items: Bestand, Planung
            (data.DGM_BestandID, data.DGM_PlanungID) = (tins[0], tins[1]);
            // The profile job is built without its constructor; DialogData is the only state it
            // gets.
            var job = (CreateProfilesPipe)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(CreateProfilesPipe));
            job.DialogData = data;

            // The model's properties are saved first and the profiles generated after, in the same
            // order as the dialog's OK.
            data.SaveProperties();
            job.GenerateProfiles();

            var back = SaveAndReopen();
            using var ta2 = back.TransactionManager.StartTransaction();
            var modelSpace = (BlockTableRecord)ta2.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(back), OpenMode.ForRead);
            var made = modelSpace.Cast<ObjectId>().Select(id => ta2.GetObject(id, OpenMode.ForRead)).ToList();
            var alignments = made.OfType<Alignment>().ToList();
            var profiles = made.OfType<Profile>().ToList();
            // The chain S1–S3 has the two pipes P1 and P2 and no branch is included, so there is
            // one alignment and one profile per pipe.
            Assert.Equal(2, alignments.Count);
            Assert.All(alignments, a => Assert.Equal(("Kanal", "Kanalachse"), (a.Layer, a.StyleName)));
            Assert.Equal(2, profiles.Count);
            Assert.All(profiles, p => Assert.Equal(("Kanal", "Sohle"), (p.Layer, ((Autodesk.Civil.DatabaseServices.Styles.StyleBase)ta2.GetObject(p.StyleId, OpenMode.ForRead)).Name)));
            Assert.Contains(made.OfType<Solid3d>(), s => s.Layer == "Graben");
            var regions = made.OfType<Corridor>().SelectMany(c => c.Baselines.SelectMany(b => b.BaselineRegions)).ToList();
            Assert.Equal(2, regions.Count);
            // Every region maps each of the subassembly's target names to the chosen surface: the
            // existing ground to 0x80 and the design ground to 0x81.
            Assert.All(regions, r => Assert.Equal(new[] { ("Bestandsgelände", "80"), ("Planungsgelände", "81") },
                r.GetTargets().Select(t => (t.DisplayName, t.TargetIds.Cast<ObjectId>().Single().Handle.ToString()))));
        }

        // ProfilesOutput through the host: a solid of the settings "S1-S2" picked; the volumes of its pipes and structures
        // go to one workbook beside the drawing, a sheet per part kind.
        [Fact]
        public void ProfilesOutput_WritesTheVolumesOfThePickedSettingsBesideTheDrawing()
        {
            ObjectId picked = AddSolid(NetworkType.Pipe, 3, "C1", "P1", "S1-S2");
            AddSolid(NetworkType.Pipe, 4, "C1", "P2", "S1-S2");
            AddSolid(NetworkType.Structure, 2, "", "S2", "S1-S2");
            // This solid belongs to "other" with volume 9, so it must not show up in the workbook.
            AddSolid(NetworkType.Pipe, 9, "C1", "P1", "other");
            Editor.Input = new StringReader(picked.Handle + "\n");
            host.Run("ModifyPipeNetworkProfilesOutput");

            // The workbook goes into the folder of the active drawing, and its name joins the
            // drawing name, "_Report Volumen" and the settings name.
            var dir = Path.GetDirectoryName(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name);
            using var book = new ClosedXML.Excel.XLWorkbook(Path.Combine(dir, "network_Report VolumenS1-S2.xlsx"));
            Assert.Equal(new[] { "Schacht", "Pipe" }, book.Worksheets.Select(w => w.Name));
            // The structure sheet holds S2's volume of 2 in its first data row.
            Assert.Equal("2", book.Worksheet("Schacht").Cell(2, 2).GetString());
            var pipes = book.Worksheet("Pipe");
            // The pipe rows hold P1 = 3 and P2 = 4, and the total row holds 3 + 4 = 7.
            Assert.Equal(new[] { "P1", "3", "P2", "4", "Total (m³)", "7" }, new[] { "A2", "B2", "A3", "B3", "A5", "B5" }.Select(a => pipes.Cell(a).GetString()));
        }
    }
}
