using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using GuideLineCheck;
using RuleCheck;
using RuleCheck.Model;
using RuleCheck.Model.Checker;
using RuleCheck.Reports;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace C3D.RuleCheck.Tests
{
    // road.dwg: alignment "Achse 1" = line 100, quarter arc R 100 (left), line 200; superelevation at 0 (-1 % / -2.5 %)
    // and 100 (+2 % / -2 %); profile 0..300 at +2 % / -2 % with a 60 m crest curve at 150 (R 1500), shown in a profile
    // view; corridor on both, stations 0, 50, 100, lanes falling 1 % left and 2 % right ("Belag").
    // rules.csv: RAL EKL 3 at 70 (two alignment rules on, one off; crest radius; superelevation; inclination), more
    // categories, speeds and a second guideline.
    // The command GuideLineCheckRoads stops under Mono at its WPF dialog; the tests fill its Settings as the dialog binds
    // them and run what its OK hands on (the HTML report), and the checks the settings run.
    public class RuleCheckTests
    {
        private static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        private readonly Host.PluginHost host = new Host.PluginHost();
        private readonly StringWriter output = new StringWriter();
        private readonly Database db;

        public RuleCheckTests()
        {
            GC.KeepAlive(typeof(Alignment)); // the Civil stand-in is loaded before the drawing opens, as the host does
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(Dir, "road.dwg"), Path.Combine(dir, "road.dwg"));
            db = host.Open(Path.Combine(dir, "road.dwg")).Database;
            Editor.Output = output;
            host.Load(typeof(RuleCheckAddin).Assembly.Location);
        }

        private static Category Category(string guideline = "RAL", string name = "EKL 3", string speed = "70")
            => ReadRules.GetData(new FileInfo(Path.Combine(Dir, "rules.csv"))).Single(r => r.Name == guideline).Categories.Single(c => c.Name == name && c.DesignSpeed == speed);

        private ObjectId Id(string handle) => db.GetObjectId(false, new Handle(Convert.ToInt64(handle, 16)), 0);

        private ObjectId<Alignment> Alignment => Id("100");
        private ObjectId<Profile> Profile => Id("200");
        private ObjectId<Corridor> Corridor => Id("600");

        [Fact]
        public void GuideLineCheckRoads_ChecksAllThreePlansAndWritesTheReport()
        {
            // the command reads the shipped guideline table, then stops at its WPF dialog under Mono
            var e = Assert.ThrowsAny<Exception>(() => host.Run("GuideLineCheckRoads"));
            Assert.Contains("PresentationFramework", e.Message);

            // the dialog's bindings: objects, the "..." button (another table), guideline, category, speed, a limit switched on
            var settings = new Settings(null);
            Assert.Contains("RAL", settings.AllGuidelines.Select(g => g.Name));
            settings.MainAlignment = Alignment;
            settings.ProfileID = Profile;
            settings.Corridor = Corridor;
            settings.InitializeSettings(Path.Combine(Dir, "rules.csv"));
            settings.SelectedGuideline = settings.AllGuidelines.Single(g => g.Name == "RAL");
            settings.CategoryName = "EKL 3";
            settings.DesignSpeed = "70";
            settings.AchseRuleSet.Single(r => r.Name == "MaximumArcRadius").Check = true;
            settings.PerformTest(); // the results page

            // OK: the report of what the dialog chose
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "_report.html");
            settings.ExportPath = path;
            new RuleCheckReport().CreateReport(settings.GetReportContent());

            var html = File.ReadAllText(path);
            foreach (var text in new[] { "<td>Achse 1</td>", "<td>Gradiente 1</td>", "<td>Korridor 1</td>", "<td>ID 1</td><td>0.00</td><td>L= 100m</td>", "<h3>MinimumArcRadius</h3>",
                "<td>R= 100m</td>", "Abweichung: 66.67 %", "<h3>MinimumCrestRadius</h3>", "<td>HK= 1500m</td>", "<h3>MaximumInclination</h3>",
                "<td>ID 0</td><td>0.00</td><td>q=1%</td><td>MainLeft</td>", "<td>ID 2</td><td>100.00</td><td>p= 2.83</td><td>MainRight</td><td>s= 2</td><td>q= -2</td>" })
                Assert.Contains(text, html);
            Assert.Contains("MaximumArcRadius</h3>", html);
        }

        [Fact]
        public void ReportPath_InAFolderNamedAsTheDrawing_SuffixesTheFileNameOnly()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "road");
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(Dir, "road.dwg"), Path.Combine(dir, "road.dwg"));
            host.Open(Path.Combine(dir, "road.dwg"));

            Assert.Equal(Path.Combine(dir, "road_report.dwg"), CivilExplorer.GetFilePath("_report"));
        }

        [Fact]
        public void Rules_GroupedByGuidelineCategoryAndSpeed_UnknownOrSwitchedOffRulesDoNotRun()
        {
            var rulesets = ReadRules.GetData(new FileInfo(Path.Combine(Dir, "rules.csv"))).ToList();
            Assert.Equal(new[] { "RAL", "RASt" }, rulesets.Select(r => r.Name));
            Assert.Equal(new[] { "EKL 3/70", "EKL 3/90", "EKL 4/50" }, rulesets[0].Categories.Select(c => c.Name + "/" + c.DesignSpeed));
            var category = Category();
            Assert.True(category.GetRule("MinimumArcRadius").IsPerformTest());
            Assert.False(category.GetRule("MaximumArcRadius").IsPerformTest());
            Assert.False(category.GetRule("FlachbogenLenth").IsPerformTest());
            Assert.Equal(3, category.Rules.Count(r => r.IsAlignmentTest()));

            var results = new List<Test>();
            PerformTests.AlignmentTest(Alignment, Category(name: "EKL 4", speed: "50"), results);
            var test = results.Single();
            Assert.Equal(("Keine Abweichungen festgestellt", "Green"), (test.Heading2, test.Heading2Colour));
            Assert.Empty(test.Results);
        }

        [Fact]
        public void ProfileOfAnotherAlignment_IsNotChecked()
        {
            ObjectId other;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                other = Autodesk.Civil.DatabaseServices.Alignment.Create(Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument, "Achse 2", "", "0", "", "");
                tr.Commit();
            }
            var results = new List<Test>();
            PerformTests.ProfileTest(Profile, other, Category(), results);
            Assert.Empty(results);
            PerformTests.ProfileTest(Profile, Alignment, null, results);
            Assert.Empty(results);
        }

        [Fact]
        public void DeleteGuideLineCheckLabels_RemovesTheLabelBlocksOnly()
        {
            // the command sets WPF's wait cursor, so under Mono the test calls what it runs: RemoveBlockReferences and
            // RemoveBlocksFromDrawing, on labels placed as the palette's label command does
            var results = new List<Test>();
            PerformTests.AlignmentTest(Alignment, Category(), results);
            var arc = results.Single(t => t.TestName == "MinimumArcRadius").Results.Single();
            Assert.Equal((100, 0, 200, 100), (arc.MinPoint.X, arc.MinPoint.Y, arc.MaxPoint.X, arc.MaxPoint.Y));
            var text = CivilExplorer.GetTemporaryText(arc.GraphicalZoomValue, arc.MinPoint, "red", 5);
            var label = CivilExplorer.CreateBlockReference(new List<Entity> { text, CivilExplorer.GetTemporaryLine(arc.MinPoint, arc.MaxPoint) });
            CivilExplorer.CreateBlockReference(new List<Entity> { CivilExplorer.GetTemporaryLine(arc.MinPoint, arc.MaxPoint) });
            Assert.Equal(200, CivilExplorer.GetGeometricExtents(new ObjectIdCollection { label.ObjectId }).MaxPoint.X, 6);
            var line = CivilExplorer.AddTemporaryLine(Point3d.Origin, new Point3d(1, 1, 0));

            CivilExplorer.RemoveBlockReferences();
            CivilExplorer.RemoveBlocksFromDrawing();

            using (var tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                Assert.DoesNotContain(ms.Cast<ObjectId>(), id => tr.GetObject(id, OpenMode.ForRead) is BlockReference);
                Assert.Contains(line, ms.Cast<ObjectId>());
                var blocks = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                Assert.False(blocks.Has("GuideLineCheckLabel_1") || blocks.Has("GuideLineCheckLabel_2"));
            }
        }

        [Fact]
        public void InclinationLimitThatIsNoNumber_IsNotReportedAsNoDeviation()
        {
            var rule = new Rule { Name = "MaximumInclination", Value = "2.5 %", Unit = "%", Check = true };

            var test = new CrossSectionChecker(Alignment, Corridor, Profile).CheckMaximumInclination(rule);

            Assert.NotEqual("Green", test.Heading2Colour);
        }

        [Fact]
        public void SpiralSpiralBetweenLines_DirectionChangeInGon()
        {
            // line along x, two spirals, line along y: a quarter turn, 100 gon
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dwg");
            File.WriteAllText(file, @"{""Objects"": [{""Type"": ""Alignment"", ""Handle"": ""100"", ""Name"": ""Achse 1"",
                ""Vertices"": [""0,0"", ""100,0"", ""150,20"", ""180,60"", ""180,160""], ""Bulges"": [0, 0, 0, 0],
                ""Spirals"": [{""Segment"": 1, ""Length"": 55, ""RadiusOut"": 60}, {""Segment"": 2, ""Length"": 55, ""RadiusIn"": 60}]}]}");
            var doc = host.Open(file);
            var rule = new Rule { Name = "ScheitelklothoideDirectionalAngle", Value = "95", Unit = "gon", Check = true };

            var test = new AlignmentChecker(doc.Database.GetObjectId(false, new Handle(0x100), 0)).CheckScheitelklothoidDeirectionalAngle(rule);

            Assert.Equal("γ= 100 gon", test.Results.Single().Value);
        }

        [Fact]
        public void HelpAlignmentCheckingTool_WithoutHelpFile_SaysSo()
        {
            host.Run("HelpAlignmentCheckingTool");
            Assert.Contains("Es wurde keine Hilfe gefunden.", output.ToString());
        }
    }
}
