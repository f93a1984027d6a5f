using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using SightDistances;
using SightDistances.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SightDistancesTests
{
    // A straight road of 300 m rising 3 %, its profile view (stations 0 - 300) and the band style of the style drawing.
    private const string Drawing = @"{ ""Objects"": [
  { ""Type"": ""Alignment"", ""Handle"": ""100"", ""Name"": ""Road"", ""Vertices"": [""0,0"", ""300,0""], ""Bulges"": [0] },
  { ""Type"": ""Profile"", ""Handle"": ""101"", ""Name"": ""Design"", ""Alignment"": ""100"",
    ""PVIs"": [ { ""Station"": 0, ""Elevation"": 100 }, { ""Station"": 300, ""Elevation"": 109 } ] },
  { ""Type"": ""ProfileView"", ""Handle"": ""102"", ""Name"": ""PV Road"", ""Alignment"": ""100"",
    ""Location"": ""0,-200,0"", ""StationStart"": 0, ""StationEnd"": 300, ""Height"": 50 },
  { ""Type"": ""ProfileDataBandStyle"", ""Handle"": ""103"", ""Name"": ""Sichtweitenband"", ""Collection"": ""ProfileDataBandStyles"", ""BandHeight"": 40 }
] }";

    private static string SdFile(string direction, params string[] rows)
        => string.Join("\n", new[] { "Sight distance check", "Eye Path: " + direction + " Alignment: Road Profile: Design" }
            .Concat(Enumerable.Repeat("-", 9)).Concat(rows)) + "\n\n";

    private static Host.PluginHost host;

    private static Database Open(out string dir)
    {
        dir = Path.Combine(Path.GetTempPath(), "sd-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Directory.SetCurrentDirectory(dir);
        File.WriteAllText("drawing.dwg", Drawing);
        // The stopping-distance table under its default name: category, speed, gradient, stopping distance.
        File.WriteAllText("DE_Sichtweiten.txt", "Unit,m\nLS I,100,-8,170\nLS I,100,0,150\nLS I,100,8,135\nLS II,80,0,110\n");
        File.WriteAllText("forward.txt", SdFile("right", "0+000.000m 200.0m", "0+100.000m 180.0m", "0+200.000m 160.0m", "0+300.000m 140.0m"));
        File.WriteAllText("backward.txt", SdFile("left", "0+300.000m 190.0m", "0+200.000m 170.0m", "0+100.000m 150.0m", "0+000.000m 130.0m"));
        host = new Host.PluginHost();
        host.Open(Path.Combine(dir, "drawing.dwg"));
        host.Load(typeof(AddinSightDistances).Assembly.Location);
        return Application.DocumentManager.MdiActiveDocument.Database;
    }

    private static ObjectId Id(Database db, long handle) => db.GetObjectId(false, new Handle(handle), 0);

    private static CreateBandsModel FilledModel(Database db)
    {
        // As the dialog: alignment, profile, the profile view's station range and the speed category.
        var model = new CreateBandsModel();
        model.AlignmentId = new ObjectId<Alignment>(Id(db, 0x100));
        model.ProfileId = new ObjectId<Profile>(Id(db, 0x101));
        model.Station = model.Stations.Single();
        model.SpeedCategory = "LS I";
        return model;
    }

    [Fact]
    public void SightDistancesBand_OkDrawsTheBandBlockUnderTheProfileView()
    {
        var db = Open(out _);
        var model = FilledModel(db);
        Assert.Equal("Sichtweitenband - Road 0 - 300", model.NameBand);
        Assert.Equal(new[] { 0d, 100, 200, 300 }, model.SightDistancesForward.Rows.Select(r => r.Station));
        // 3 % uphill forward takes the 8 % row, downhill backward the 0 % row.
        Assert.All(model.SightDistancesForward.Rows, r => Assert.Equal(135, r.StoppingDistance));
        Assert.All(model.SightDistancesBackward.Rows, r => Assert.Equal(150, r.StoppingDistance));

        // The dialog's gap box; OK hands the model on to the band creation.
        model.StyleGap = 10;
        var bands = (SightBands)FormatterServices.GetUninitializedObject(typeof(SightBands));
        typeof(SightBands).GetField("_dialogData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(bands, model);
        typeof(SightBands).GetField("_scale", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(bands, 1d);
        typeof(SightBands).GetMethod("CreateSDBand", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(bands, null);

        using (var ta = db.TransactionManager.StartTransaction())
        {
            var pv = (ProfileView)ta.GetObject(Id(db, 0x102), OpenMode.ForRead);
            var band = pv.Bands.GetBottomBandItems().Single();
            Assert.Equal(Id(db, 0x103), band.BandStyleId);
            Assert.Equal(0.010, band.Gap, 6);
            var bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
            var btr = (BlockTableRecord)ta.GetObject(bt[model.NameBand], OpenMode.ForRead);
            var entities = btr.Cast<ObjectId>().Select(id => ta.GetObject(id, OpenMode.ForRead)).ToList();
            // 3 segments a direction, each a sight and a stopping line.
            Assert.Equal(12, entities.OfType<Line>().Count());
            Assert.Contains(entities.OfType<MText>(), t => t.Contents == "200 m");
            var reference = btr.GetBlockReferenceIds(true, false).Cast<ObjectId>().Select(id => (BlockReference)ta.GetObject(id, OpenMode.ForRead)).Single();
            // Below the view by the band height and its gap.
            Assert.Equal(-200 - 40.010, reference.Position.Y, 6);
        }
    }

    [Fact]
    public void SightDistanceFiles_WithARepeatedStation_KeepTheFirstRowAndTheFolderLookupGoesOn()
    {
        var db = Open(out var dir);
        // A text and a CSV export of another road, each listing station 0+100 twice.
        File.WriteAllText("repeat.txt", SdFile("right", "0+000.000m 90.0m", "0+100.000m 80.0m", "0+100.000m 70.0m").Replace("Road", "Other"));
        File.WriteAllText("repeat-csv.txt", "Alignment,Other,Profile,Design,EyePath right\n-\n-\n-\n0+000.000m,90.0m\n0+100.000m,80.0m\n0+100.000m,70.0m\n\n");

        Assert.Equal(new[] { 0d, 100, 200, 300 }, FilledModel(db).SightDistancesForward.Rows.Select(r => r.Station));
        foreach (var file in new[] { "repeat.txt", "repeat-csv.txt" })
            Assert.Equal(new[] { 90d, 80 }, SightDistances.Model.AvailableSDFile.SDFile.GetSDData(Path.Combine(dir, file), "m").StationSDs.Values);
    }

    [Fact]
    public void RemoveSightTriangles_ErasesTheTriangleBlocksAndTheirReferences()
    {
        var db = Open(out _);
        ObjectId reference;
        using (var ta = db.TransactionManager.StartTransaction())
        {
            var bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForWrite);
            foreach (var name in new[] { "Tree", "SightTriangles_Road_1.5Side_1.5" })
            {
                var btr = new BlockTableRecord { Name = name };
                bt.Add(btr);
                ta.AddNewlyCreatedDBObject(btr, true);
            }
            var ms = (BlockTableRecord)ta.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
            reference = ms.AppendEntity(new BlockReference(new Autodesk.AutoCAD.Geometry.Point3d(5, 5, 0), bt["SightTriangles_Road_1.5Side_1.5"]));
            ta.Commit();
        }
        Editor.Output = new StringWriter();
        host.Run("RemoveSightTriangles");
        using (var ta = db.TransactionManager.StartTransaction())
        {
            var bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
            Assert.False(bt.Has("SightTriangles_Road_1.5Side_1.5"));
            Assert.True(bt.Has("Tree"));
            Assert.True(ta.GetObject(reference, OpenMode.ForRead, true).IsErased);
        }
    }

    [Fact]
    public void CreateBandsModel_RefreshWhenTheSavedAlignmentIsGone_LeavesNoStations()
    {
        var model = FilledModel(Open(out _));
        model.AlignmentName = "Gone";

        model.RefreshFieldsFromSavedData();

        Assert.True(model.AlignmentId.IsNull);
        Assert.Empty(model.Stations);
    }

    [Fact]
    public void StoppingDistanceTable_SavedAndReadUnderACommaDecimalCulture_KeepsItsFractions()
    {
        Open(out var dir);
        var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            var table = new StoppingDistanceModel();
            table.Rows.Add(new StoppingDistanceRow("LS III", 70, 2.5, 62.5));
            Assert.True(table.WriteFile(Path.Combine(dir, "saved.txt")));

            Assert.True(table.ReadFromFile(Path.Combine(dir, "saved.txt")));
            var row = table.Rows.Single(r => r.Category == "LS III");
            Assert.Equal(new[] { 70, 2.5, 62.5 }, new[] { row.Speed, row.Gradient, row.StoppingDistance });
            table.ReadFromFile(Path.Combine(dir, "DE_Sichtweiten.txt"));
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void StoppingDistance_IsTheNextTableRowForTheGradientAndNaNForAnUnknownSpeed()
    {
        Open(out _);
        var table = new StoppingDistanceModel();
        Assert.Equal(150, table.GetStoppingDistance(100, -3));
        Assert.Equal(135, table.GetStoppingDistance(100, 8));
        Assert.Equal(150, table.GetStoppingDistance(100, -8));
        Assert.True(double.IsNaN(table.GetStoppingDistance(100, 9)));
        Assert.True(double.IsNaN(table.GetStoppingDistance(60, 0)));
        Assert.Equal(80, table.GetSpeed("LS II"));
    }
}
