/*
 * Tests the structure-sketch plug-in on a three-structure sewer network. Each test instance writes
 * the drawing into its own temporary folder, resets every plug-in setting to its declared default,
 * names the network, opens the drawing and loads the plug-in. SketchS2 rebuilds on a
 * constructor-less CreateStructureSketch the private fields that Create would set, by reflection,
 * and then calls the drawing steps in Create's order. The command tests then move attributes of
 * that sketch with typed points. The other tests call the AutoCADFunctions, Civil3DFunctions and
 * dialog helpers directly. The settings object is static and shared, so tests run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Host;
using TELNERIO.StructureSketch;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TELNERIO.StructureSketch.Tests
{
    // Network "Kanal": S1 (0,0) -P1-> S2 (50,0) -P2-> S3 (100,0), falling; S2 is a cylinder (outer 1.2, inner 1.0, cover
    // 0.625). The sheet blocks come from the part's block-definition drawing (Data/StructureDetails/Deutschland).
    // StructureDetails stops under Mono at its dialog, and what OK runs (Create) names WPF's Mouse, DrawStructure and
    // CreateDrawing WPF's MessageBox: the tests set up what Create sets for one structure and run the part's drawing
    // steps for it, as Create calls them.
    public class StructureSketchTests
    {
        /// <summary>
        /// P1 ends at 99.15 while P2 starts at 99, so P1's slope works out to 0.85 over 50 m. S2
        /// alone carries the frame, rim, sump and size values that the header shows.
        /// </summary>
        private const string Drawing = @"{""Objects"": [
            {""Type"": ""PipeStyle"", ""Handle"": ""20"", ""Name"": ""Standard""},
            {""Type"": ""Network"", ""Handle"": ""30"", ""Name"": ""Kanal""},
            {""Type"": ""Structure"", ""Handle"": ""40"", ""Name"": ""S1"", ""Network"": ""30"", ""Position"": ""0,0,100"", ""DiameterOrWidth"": 1.2, ""InnerDiameterOrWidth"": 1.0},
            {""Type"": ""Structure"", ""Handle"": ""41"", ""Name"": ""S2"", ""Network"": ""30"", ""Position"": ""50,0,99"", ""DiameterOrWidth"": 1.2, ""InnerDiameterOrWidth"": 1.0, ""FrameDiameter"": 0.625, ""RimElevation"": 101.5, ""SumpElevation"": 98.8, ""PartSizeName"": ""Schacht DN1000""},
            {""Type"": ""Structure"", ""Handle"": ""42"", ""Name"": ""S3"", ""Network"": ""30"", ""Position"": ""100,0,98"", ""DiameterOrWidth"": 1.2, ""InnerDiameterOrWidth"": 1.0},
            {""Type"": ""Pipe"", ""Handle"": ""50"", ""Name"": ""P1"", ""Network"": ""30"", ""Style"": ""20"", ""StartStructure"": ""40"", ""EndStructure"": ""41"", ""StartPoint"": ""0,0,100"", ""EndPoint"": ""50,0,99.15"", ""InnerDiameterOrWidth"": 0.3, ""PartData"": {""Fields"": [{""Context"": ""Material"", ""Value"": ""PVC""}, {""Context"": ""PipeInnerDiameter"", ""Value"": 300}]}},
            {""Type"": ""Pipe"", ""Handle"": ""51"", ""Name"": ""P2"", ""Network"": ""30"", ""Style"": ""20"", ""StartStructure"": ""41"", ""EndStructure"": ""42"", ""StartPoint"": ""50,0,99"", ""EndPoint"": ""100,0,98"", ""InnerDiameterOrWidth"": 0.3, ""PartData"": {""Fields"": [{""Context"": ""Material"", ""Value"": ""PVC""}, {""Context"": ""PipeInnerDiameter"", ""Value"": 300}]}}]}";

        /// <summary>
        /// This is the plug-in's own settings instance, reached through its Default property, so
        /// values set here are the ones the plug-in reads.
        /// </summary>
        private static readonly System.Configuration.ApplicationSettingsBase Settings =
            (System.Configuration.ApplicationSettingsBase)typeof(StructureSketch).Assembly.GetType("TELNERIO.StructureSketch.Properties.Settings").GetProperty("Default").GetValue(null);

        private readonly StringWriter output = new StringWriter();
        private readonly PluginHost host = new PluginHost();
        /// <summary>
        /// A random folder for each test instance keeps the drawings, and the profile folders under
        /// them, apart.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "StructureSketchTests", Path.GetRandomFileName());

        public StructureSketchTests()
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "network.dwg"), Drawing);
            // the settings' defaults (Mono's Reset empties string settings)
            foreach (System.Configuration.SettingsProperty p in Settings.Properties)
                Settings[p.Name] = System.ComponentModel.TypeDescriptor.GetConverter(p.PropertyType).ConvertFromInvariantString((string)p.DefaultValue);
            // The name matches the network in the drawing.
            Settings["NetWorkHead"] = "Kanal";
            Editor.Output = output;
            host.Open(Path.Combine(dir, "network.dwg"));
            // The plug-in is loaded after the drawing is open.
            host.Load(typeof(StructureSketch).Assembly.Location);
        }

        private static Database Db => HostApplicationServices.WorkingDatabase;

        private static string BlockDrawing => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "StructureDetails", "Deutschland", "Civil.App_BlockDefinition.dwg");

        /// <summary>
        /// These helpers search only the runtime type, so private members declared on a base class
        /// are not found.
        /// </summary>
        private static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o);
        private static void Set(object o, string field, object value) => o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).SetValue(o, value);
        private static object Call(object o, string method, params object[] args) => o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(o, args);

        /// <summary>
        /// Returns the first structure or pipe of the network with that name and throws if there is
        /// none.
        /// </summary>
        private static T Open<T>(Transaction ta, string name) where T : Autodesk.Civil.DatabaseServices.Entity
            => CivilApplicationIds().Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<T>().First(e => e.Name == name);

        private static IEnumerable<ObjectId> CivilApplicationIds()
        {
            // Uses the first pipe network; the ids are copied into a list before the transaction
            // ends.
            var net = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetPipeNetworkIds()[0];
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                var n = (Network)ta.GetObject(net, OpenMode.ForRead);
                var ids = n.GetStructureIds().Cast<ObjectId>().Concat(n.GetPipeIds().Cast<ObjectId>()).ToList();
                ta.Commit();
                return ids;
            }
        }

        /// <summary>
        /// The sketch of S2 on an A4 sheet, as Create draws it after the dialog's OK: the networks found, the sheet
        /// blocks imported, a new sheet block, the structure (header, walls, cover), its pipes turned so the outlet P2
        /// points down, the net attributes, then the sheet inserted into model space.
        /// </summary>
        private static void SketchS2(Point3d at)
        {
            var cs = (CreateStructureSketch)FormatterServices.GetUninitializedObject(typeof(CreateStructureSketch));
            cs.ListCountryNames = new List<string>();
            cs.CountryName = "";
            // An A4 portrait sheet measuring 210 by 297.
            cs.Attributname_A4h = "A4 hoch"; cs.Attribut_A4h_H = 210; cs.Attribut_A4h_V = 297;
            Set(cs, "sBlock", BlockDrawing);
            // The steps up to the imports repeat what the constructor does before the dialog
            // opens.
            cs.SetSettingsUnit();                                // what the constructor does before the dialog
            CreateStructureSketch.SetSettings(false);
            // SearchDialogData is private, so it is called by reflection.
            Call(cs, "SearchDialogData");
            AutoCADFunctions.ImportBlocks("Arrow", BlockDrawing);  // the constructor's imports, before the dialog
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                // the drawing's own arrow block and line type
                var pfeil = AddBlock(ta, "Pfeil");
                // The arrow block gets a single line, and the Strichlinie line type is added, so
                // the dialog lists offer both names.
                var stroke = new Line(Point3d.Origin, new Point3d(1, 0, 0));
                pfeil.AppendEntity(stroke);
                ta.AddNewlyCreatedDBObject(stroke, true);
                var strich = new LinetypeTableRecord { Name = "Strichlinie" };
                ((LinetypeTable)ta.GetObject(Db.LinetypeTableId, OpenMode.ForWrite)).Add(strich);
                ta.AddNewlyCreatedDBObject(strich, true);
                ta.Commit();
            }
            var dialog = new DialogData(cs);                    // the dialog's model as it opens, and the user's choices from its lists
            // Single fails unless exactly one block and one line type carry the wanted name; the
            // choices go into the settings, as the dialog stores them.
            Settings["ArrowName"] = dialog.AllBlockDefinitions.Single(n => n == "Pfeil");
            Settings["BoundLineType"] = dialog.AllLineTypes.Single(n => n == "Strichlinie");
            Set(cs, "m_oDialogData", dialog);
            PipeTextDefinition.SetSettings(dialog);              // what OK saves
            StructureTextDefinition.SetSettings(dialog);
            // SetNetWork has to find the network named in NetWorkHead.
            Assert.True((bool)Call(cs, "SetNetWork"));
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                Set(cs, "_db", Db);
                Set(cs, "_acttransaction", ta);
                Set(cs, "_listreference", new List<string>());
                Set(cs, "m_lOuterEntityList", new List<Autodesk.AutoCAD.DatabaseServices.Entity>());
                // The structure scale is 0.05 × 100 = 5.
                Set(cs, "_structurescale", 0.05 * 100);
                Set(cs, "_drawingScale", 1.0);
                Set(cs, "m_iCountRow", 1); Set(cs, "m_iCountColumn", 2);   // two cells a row: DrawStructure borders the cell
                // Each cell of the sheet grid measures 180 by 250.
                Set(cs, "m_oRasterHorizontalStructure", 180.0); Set(cs, "m_oRasterVerticalStructure", 250.0);
                Set(cs, "m_oPositionDWG", at);
                // Create's choice of the reference outlet: P2 flows out of S2 towards S3 (angle 0), the sketch turns by 1.5π.
                Structure s2 = Open<Structure>(ta, "S2");
                Pipe p2 = Open<Pipe>(ta, "P2");
                Set(cs, "m_StructurePosition", s2.Position);
                Set(cs, "m_oPipeOutDef", p2);
                // 1.5π is 270°, which turns P2's outlet direction of 0 to point down.
                Set(cs, "m_dAngleRotation", Math.PI * 1.5);
                Set(cs, "m_dAngleOut", Math.PI * 1.5);
                // The diameters are scaled by 5, giving 6 and 5; the circles drawn later have half
                // of these as radii, 3.0 and 2.5.
                Set(cs, "m_OuterDiameter", 1.2 * 5); Set(cs, "m_InnerDiameter", 1.0 * 5);
                // The outlet arrow is 3 + 0.5 + 0.5 = 4 long.
                Set(cs, "m_dOutLenghtArrow", 3 + 0.5 + 0.5);
                // CreateNewBlock without its CreateDrawing (which names MessageBox): the next free sheet block.
                string name = AutoCADFunctions.GetNextName(Settings["PreTextStructure"].ToString());
                var bt = (BlockTable)ta.GetObject(Db.BlockTableId, OpenMode.ForWrite);
                var btr = new BlockTableRecord { Name = name };
                bt.Add(btr);
                ta.AddNewlyCreatedDBObject(btr, true);
                Set(cs, "_blocktable", bt); Set(cs, "_blocktablerecord", btr);
                ((List<string>)Get<List<string>>(cs, "_listreference")).Add(name);
                Call(cs, "SetNetAttributs", "NetName", "Kanal");
                // DrawStructure for a cylinder (it names MessageBox): header, then the walls below it.
                var rPos = new Point3d(20, -5, 0);
                // The header is written at (20,-5) in a 180-wide cell and returns its height
                // dHeadL, which the centre below depends on.
                double dHeadL = StructureTextDefinition.WriteStructureAttribut(s2, rPos, 180, dialog, "Standard", btr, ta, 0);
                Call(cs, "CreateBoundSketch", new Point3d(2.25, -0.75, 0), new Point3d(2.25, -25.25, 0));   // the cell border's left side
                // X is (20 + 90) / 10 = 11. Y depends on the header height: if dHeadL were 0, it
                // would be (-5 - 125) / 10 = -13.
                Set(cs, "m_oCenter", new Point3d((rPos.X + 90) / 10, (rPos.Y - dHeadL / 10 - (250 + dHeadL) / 2) / 10, 0));
                // The flag true draws the outer wall with radius 3.0, and false draws the inner
                // wall with 2.5.
                Call(cs, "CreateStructureCircle", true, s2, 3.0);
                Call(cs, "CreateStructureCircle", false, s2, 2.5);
                Call(cs, "SetNetAttributs", "Structure_Name", "S2");
                string[] pipes = s2.GetConnectedPipeNames();
                // Each connected pipe is drawn with the flow-out flag found at its own index in
                // S2's connection list.
                for (int k = 0; k < pipes.Length; k++)
                    Call(cs, "DrawPipe", Open<Pipe>(ta, pipes[k]), s2.IsConnectedPipeFlowingOut(k), s2, dHeadL, null);
                // The flag is cleared before CloseStructure, which inserts the sheet block at
                // m_oPositionDWG.
                Set(cs, "bIsNewBlock", false);
                Call(cs, "CloseStructure");
                ta.Commit();
            }
        }

        /// <summary>A new, empty block definition of that name in the drawing.</summary>
        private static BlockTableRecord AddBlock(Transaction ta, string name)
        {
            var btr = new BlockTableRecord { Name = name };
            ((BlockTable)ta.GetObject(Db.BlockTableId, OpenMode.ForWrite)).Add(btr);
            ta.AddNewlyCreatedDBObject(btr, true);
            return btr;
        }

        /// <summary>
        /// The block table indexer throws if no block has that name.
        /// </summary>
        private static List<T> InBlock<T>(Transaction ta, string block) where T : DBObject
            => ((BlockTableRecord)ta.GetObject(((BlockTable)ta.GetObject(Db.BlockTableId, OpenMode.ForRead))[block], OpenMode.ForRead))
                .Cast<ObjectId>().Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<T>().ToList();

        /// <summary>
        /// Finds the sheet reference in model space; Single fails if there are none or several.
        /// </summary>
        private static BlockReference Sheet(Transaction ta)
            => ((BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(Db), OpenMode.ForRead)).Cast<ObjectId>()
                .Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>().Single(b => b.Name.StartsWith("Structure_"));

        /// <summary>A reference's attribute texts by tag (a pipe's label and value share their tag).</summary>
        private static Dictionary<string, string> Attributes(Transaction ta, BlockReference br)
            => br.AttributeCollection.Cast<ObjectId>().Select(id => (AttributeReference)ta.GetObject(id, OpenMode.ForRead))
                .GroupBy(a => a.Tag).ToDictionary(g => g.Key, g => string.Join("", g.Select(a => a.TextString)));

        [Fact]
        public void StructureDetails_DrawsTheStructureWithItsPipesOnASheetBlock()
        {
            // The sheet is placed at (1000,500), which the command tests' pick points are based
            // on.
            SketchS2(new Point3d(1000, 500, 0));
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                BlockReference sheet = Sheet(ta);
                Assert.Equal("Structure_1", sheet.Name);
                Assert.Equal(new Point3d(1000, 500, 0), sheet.Position);
                var att = Attributes(ta, sheet);
                Assert.Equal("Kanal", att["NetName"]);
                Assert.Equal("S2", att["Structure_Name"]);
                Assert.Equal("Schacht: S2", att["Structure_&&S_S2_&&N_Name"]);
                // The rim elevation of 101.5 is written with three decimals.
                Assert.Equal("Deckelhöhe: 101.500", att["Structure_&&S_S2_&&N_RimElevation"]);
                Assert.Equal("Haltung: P1", att["Property_&&S_S2_&&P_P1_&&N_Name"]);
                Assert.Equal("von: S1", att["Property_&&S_S2_&&P_P1_&&N_Target"]);
                Assert.Equal("Gefälle: 1.70%", att["Property_&&S_S2_&&P_P1_&&N_Gefaelle"]);   // 0.85 over 50
                Assert.Equal("nach: S3", att["Property_&&S_S2_&&P_P2_&&N_Target"]);
                var circles = InBlock<Circle>(ta, "Structure_1");
                Assert.Equal(new[] { 2.5, 3.0 }, circles.Select(c => c.Radius).OrderBy(r => r));
                // one angle, from the outlet P2 (down) to the inlet P1 (turned to point up)
                var dim = InBlock<Point3AngularDimension>(ta, "Structure_1").Single();
                // P1 arrives from S1 in the west at angle π, and turned by 1.5π it points up (2.5π
                // ≡ π/2). The outlet P2 at angle 0 turned by 1.5π points down. The angle between
                // them is therefore π.
                Assert.Equal(Math.PI, dim.Measurement, 6);
                Assert.Equal(2, InBlock<BlockReference>(ta, "Structure_1").Count(b => b.Name == "Pfeil"));   // the chosen arrow block
                Assert.Single(InBlock<Line>(ta, "Structure_1"), l => l.Linetype == "Strichlinie");          // the border in the chosen line type
                ta.Commit();
            }
        }

        [Fact]
        public void CreateBlockReference_PlacesTheReferenceInModelSpace()
        {
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                var pfeil = AddBlock(ta, "Pfeil");
                // Inserts the arrow block at (5,5) with rotation 0 and scale 2.
                BlockReference br = AutoCADFunctions.CreateBlockReference("Pfeil", new Point3d(5, 5, 0), ta, 0, 2);
                Assert.False(br.IsDisposed);
                Assert.Equal(2, br.ScaleFactors.X);
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(Db), OpenMode.ForRead);
                Assert.Single(ms.Cast<ObjectId>().Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>(), b => b.Name == "Pfeil");
                // The reference goes into model space while the block definition itself stays
                // empty.
                Assert.Empty(pfeil.Cast<ObjectId>());
                ta.Commit();
            }
        }

        [Fact]
        public void ExistBlock_HandsBackTheFoundRecordUndisposed()
        {
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                AddBlock(ta, "Pfeil");
                ta.Commit();
            }
            BlockTableRecord found = null;
            // The record is handed back through the ref argument and must still be usable after
            // the call.
            ObjectId id = AutoCADFunctions.ExistBlock("Pfeil", ref found);
            Assert.False(found.IsDisposed);
            Assert.Equal(id, found.ObjectId);
        }

        [Fact]
        public void IsLeftPoint_PointLeftOfTheBaselineIsLeft()
        {
            // The alignment runs along +X from (10,0) to (110,0), and the corridor's only baseline
            // follows it. Opening this drawing makes it the working database.
            File.WriteAllText(Path.Combine(dir, "road.dwg"), @"{""Objects"": [
                {""Type"": ""Alignment"", ""Handle"": ""100"", ""Name"": ""Road"", ""Vertices"": [""10,0"", ""110,0""], ""Bulges"": [0]},
                {""Type"": ""Corridor"", ""Handle"": ""400"", ""Name"": ""Road"", ""Baselines"": [{""Name"": ""BL 1"", ""AlignmentId"": ""100""}]}]}");
            host.Open(Path.Combine(dir, "road.dwg"));
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                var alignment = (Alignment)ta.GetObject(Db.GetObjectId(false, new Handle(0x100), 0), OpenMode.ForRead);
                var baseline = ((Corridor)ta.GetObject(Db.GetObjectId(false, new Handle(0x400), 0), OpenMode.ForRead)).Baselines[0];
                // (50,5) lies left of the direction of travel and (50,-5) lies right of it.
                Assert.True(Civil3DFunctions.IsLeftPoint(alignment, baseline, new Point3d(50, 5, 0)));    // left of the run along +X
                Assert.False(Civil3DFunctions.IsLeftPoint(alignment, baseline, new Point3d(50, -5, 0)));
                ta.Commit();
            }
        }

        [Fact]
        public void GetMaxPoint_LeavesOutTexts()
        {
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(Db), OpenMode.ForWrite);
                // The line's end at (300,200) sets the maximum; the text at (500,400) must be left
                // out.
                foreach (Autodesk.AutoCAD.DatabaseServices.Entity e in new Autodesk.AutoCAD.DatabaseServices.Entity[] { new Line(Point3d.Origin, new Point3d(300, 200, 0)), new DBText { Position = new Point3d(500, 400, 0), TextString = "S2", Height = 2 } })
                {
                    ms.AppendEntity(e);
                    ta.AddNewlyCreatedDBObject(e, true);
                }
                ta.Commit();
            }
            double xmax = 0, ymax = 0;
            AutoCADFunctions.GetMaxPoint(ref xmax, ref ymax);
            Assert.Equal(300, xmax);
            Assert.Equal(200, ymax);
        }

        [Fact]
        public void ImportBlocks_ImportsOnlyTheMissingNames()
        {
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                AddBlock(ta, "A4h");
                ta.Commit();
            }
            // A4h already exists in the drawing, so only Nordpfeil may be taken from the block
            // drawing.
            AutoCADFunctions.ImportBlocks(new List<string> { "A4h", "Nordpfeil" }, BlockDrawing);
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                // The drawing's own empty A4h stays unchanged instead of being overwritten.
                Assert.Empty(InBlock<DBObject>(ta, "A4h"));           // the drawing's own definition stays
                Assert.NotEmpty(InBlock<DBObject>(ta, "Nordpfeil"));
                ta.Commit();
            }
        }

        [Fact]
        public void EeditBlockDefinition_ExplodesTheReferenceOntoLayer0ByBlock()
        {
            ObjectId id;
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                var block = AddBlock(ta, "B");
                // The line is red (colour index 1) and runs from 0 to 10 inside block B, and its
                // reference is placed at (5,5).
                var line = new Line(Point3d.Origin, new Point3d(10, 0, 0)) { ColorIndex = 1 };
                block.AppendEntity(line);
                ta.AddNewlyCreatedDBObject(line, true);
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(Db), OpenMode.ForWrite);
                var br = new BlockReference(new Point3d(5, 5, 0), block.ObjectId);
                id = ms.AppendEntity(br);
                ta.AddNewlyCreatedDBObject(br, true);
                ta.Commit();
            }
            AutoCADFunctions.EeditBlockDefinition(new List<ObjectId> { id });
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                Assert.Empty(InBlock<BlockReference>(ta, BlockTableRecord.ModelSpace));
                var piece = Assert.Single(InBlock<Line>(ta, BlockTableRecord.ModelSpace));
                // After exploding, the line lies in model space, shifted by the insertion point:
                // its end moves from (10,0) to (15,5).
                Assert.Equal(new Point3d(15, 5, 0), piece.EndPoint);
                Assert.Equal("0", piece.Layer);
                Assert.True(piece.Color.IsByBlock);
                ta.Commit();
            }
        }

        /// <summary>The model-space positions of the sheet's attributes, by tag and text.</summary>
        private static Dictionary<string, Point3d> Positions()
        {
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                // The key joins tag and text, because a pipe's label and its value share one tag.
                var result = Sheet(ta).AttributeCollection.Cast<ObjectId>().Select(id => (AttributeReference)ta.GetObject(id, OpenMode.ForRead))
                    .ToDictionary(a => a.Tag + "|" + a.TextString, a => a.Position);
                ta.Commit();
                return result;
            }
        }

        private void Run(string command, params string[] answers)
        {
            // The answers are joined with newlines, and a final newline ends the last answer.
            Editor.Input = new StringReader(string.Join("\n", answers) + "\n");
            host.Run(command);
        }

        [Fact]
        public void StructureDetailsMoveLabel_MovesThePickedPipesLabelsOnly()
        {
            SketchS2(new Point3d(1000, 500, 0));
            var before = Positions();
            // P1's name label lies at (1011, 491.5); picked near it, moved 8.9 to the right
            Run("StructureDetailsMoveLabel", "1011.1,491.6", "1020,491.6");
            var after = Positions();
            foreach (var key in before.Keys)
            {
                // Only the attributes of pipe P1 may move; every other attribute must stay where
                // it was.
                var shift = key.StartsWith("Property_&&S_S2_&&P_P1_") ? new Vector3d(8.9, 0, 0) : new Vector3d(0, 0, 0);
                Assert.True(after[key].IsEqualTo(before[key] + shift, new Tolerance(1e-9, 1e-9)), key);
            }
        }

        [Fact]
        public void AllAttributeMove_CancelledAtTheTarget_MovesNothingAndLeavesNoHelperLines()
        {
            SketchS2(new Point3d(1000, 500, 0));
            var before = Positions();
            // A point is picked first, then the target prompt is answered with Cancel.
            Run("ALLATTRIBUTEMOVE", "1011,478.3", "Cancel");
            Assert.Equal(before, Positions());
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(Db), OpenMode.ForRead);
                // Model space contains no lines in this drawing, so any line here would be a
                // helper line left behind by the command.
                Assert.Empty(ms.Cast<ObjectId>().Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<Line>());
                ta.Commit();
            }
        }
    
        [Fact]
        public void Dialog_CountryFolderGivesItsSheetFormatsAndKeepsTheSavedOne()
        {
            // the profile's data folder (under the user's application data) holding the shipped country folder
            var config = Path.Combine(dir, "config");
            // The profile's data folder is placed under the test folder, and the country folder
            // shipped with the tests is copied into it.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            var data = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "StructureDetails", "Deutschland"));
            var target = Directory.CreateDirectory(Path.Combine(AutoCAD.Extensions.UI.Runtime.Profile.Current.DataDir.FullName, "StructureDetails", "Deutschland"));
            foreach (var f in data.GetFiles()) f.CopyTo(Path.Combine(target.FullName, f.Name));
            // A3 is the saved sheet format, which the dialog has to keep selected.
            Settings["SheetFormat"] = "A3";
            var cs = (CreateStructureSketch)FormatterServices.GetUninitializedObject(typeof(CreateStructureSketch));
            cs.ListCountryNames = new List<string> { "Deutschland" };
            cs.CountryName = "Deutschland";
            Call(cs, "SearchDialogData");
            var dialog = new DialogData(cs);
            Assert.Equal(new[] { "A4 hoch", "A3", "A2", "A1", "A0" }, dialog.ListDefiniertesFormat);
            Assert.Equal("A3", dialog.DefiniertesFormat);
            // Reading the country folder stores its name as the resource directory setting.
            Assert.Equal("Deutschland", Settings["RessourcenDirectory"]);
            // The structure list contains all three structures of the network.
            Assert.Equal(new[] { "S1", "S2", "S3" }, dialog.StructureList.Select(sd => sd.StructureDataName));
        }

        [Fact]
        public void Dialog_CountryFolderWithoutAttributeNames_KeepsTheDefaultSheetFormats()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, "config"));
            // The Leer country folder is empty, so the sheet format list has to come from the five
            // attribute names set on the object below.
            Directory.CreateDirectory(Path.Combine(AutoCAD.Extensions.UI.Runtime.Profile.Current.DataDir.FullName, "StructureDetails", "Leer"));
            var cs = (CreateStructureSketch)FormatterServices.GetUninitializedObject(typeof(CreateStructureSketch));
            cs.ListCountryNames = new List<string> { "Leer" };
            cs.CountryName = "Leer";
            cs.Attributname_A4h = "A4 hoch"; cs.Attributname_A3 = "A3"; cs.Attributname_A2 = "A2"; cs.Attributname_A1 = "A1"; cs.Attributname_A0 = "A0";
            Call(cs, "SearchDialogData");
            var dialog = new DialogData(cs);
            Assert.Equal(new[] { "A4 hoch", "A3", "A2", "A1", "A0" }, dialog.ListDefiniertesFormat);
            // With no saved choice, the first format, A4 hoch, is selected.
            Assert.Equal("A4 hoch", dialog.DefiniertesFormat);
        }

        [Fact]
        public void ConvertToDouble_CommaDecimalUnderACommaCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Under de-DE the comma is the decimal separator, so "12,5" must read as 12.5.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            // The culture is restored in finally, so later tests on the same thread are not
            // affected.
            try { Assert.Equal(12.5, CreateStructureSketch.ConvertToDouble("12,5")); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }
    }
}
