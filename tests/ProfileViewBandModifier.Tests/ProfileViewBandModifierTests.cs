using System;
using System.IO;
using System.Linq;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using ProfileViewBandModifier;
using ProfileViewBandModifier.Helper;
using ProfileViewBandModifier.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// bands.dwg: alignment "Road" (100) with the sample line groups "Every 20" (200: stations 0..100 every 20) and
// "Pavement" (201: lines 220, 221, 222 at 0, 50, 100; 230 labels 221); sample line styles 310/311 and label styles
// 312/313 ("Standard", "_keine Darstellung"); profile view 400 (stations 0..100 from x = 1000) with the bottom bands
// "Elevations" (profile data), "Sections" (321, border hidden) and "Pavement band" (322, red border), both on group 200,
// and the top band "Top sections" (323) on group 201; 500 labels the bottom "Pavement band", 501 the top band.
// Both commands stop at WPF under Mono (ApplyPropertyDialog; BandModifierModel holds a WPF Visibility), so the tests
// fill the model as the dialog does and call what OK hands on to.
public class ProfileViewBandModifierTests
{
    private static Host.PluginHost host;

    private static Database Open(string drawing = null)
    {
        Editor.Output = new StringWriter();
        host = host ?? new Host.PluginHost();
        host.Open(drawing ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bands.dwg"));
        host.Load(typeof(ProfileViewBandModifierAddin).Assembly.Location);
        return Application.DocumentManager.MdiActiveDocument.Database;
    }

    private static ObjectId Id(Database db, long handle) => db.GetObjectId(false, new Handle(handle), 0);

    private static string SaveAndReopen(Database db)
    {
        var saved = Path.Combine(Path.GetTempPath(), "pvbands-out.dwg");
        db.SaveAs(saved, DwgVersion.Current);
        return saved;
    }

    private static T Read<T>(Database db, Func<Transaction, T> read)
    {
        using (var ta = db.TransactionManager.StartTransaction())
            return read(ta);
    }

    [Fact]
    public void AssignPropertiesToSampleLines_StoresTheChangedTextsOnTheSampleLines()
    {
        var db = Open();
        var model = new ApplyPropertiesModel { MainAlignment = Id(db, 0x100) };
        Assert.Equal(new[] { "Every 20", "Pavement" }, model.SampleLineGroupIds.Values);
        model.SampleLineGroupId = Id(db, 0x201);
        Assert.Equal(new[] { 0.0, 50, 100 }, model.SampleLines.Select(s => s.StartStation));
        model.SampleLines[0].NewProperty = "Asphalt";
        model.SampleLines[1].NewProperty = "Gravel";

        model.ApplyProperties();

        var back = Open(SaveAndReopen(db));
        Assert.Equal(new[] { "Asphalt", "Gravel", "" }, new SampleLineGroupData(Id(back, 0x201)).SampleLineData.Select(s => s.AttachedProperty));
        // an unchanged line gets no property set
        Assert.Empty(Read(back, ta => PropertyDataServices.GetPropertySets(ta.GetObject(Id(back, 0x222), OpenMode.ForRead))).Cast<ObjectId>());
    }

    [Fact]
    public void AddPropertiesToProfileView_LabelsOfThePickedBandShowThePropertyOfTheirSpan()
    {
        var db = Open();
        var properties = new ExtendedPropertyHelper();
        properties.AddPropertyToSampleLine(Id(db, 0x220), "Asphalt");
        properties.AddPropertyToSampleLine(Id(db, 0x221), "Gravel");

        // as ModifyLabels on OK, with "Pavement" chosen, "Change Style" ticked and "_keine Darstellung" preselected
        CivilHelper.ModifyBandLabels(Id(db, 0x500), new SampleLineGroupData(Id(db, 0x201)), true, Id(db, 0x311), Id(db, 0x313));

        var back = new Database(false, true);
        back.ReadDwgFile(SaveAndReopen(db), FileShare.Read, false, null);
        Read(back, ta =>
        {
            var labels = ((SectionalDataBandLabelGroup)ta.GetObject(Id(back, 0x500), OpenMode.ForRead)).SubEntities;
            // labels at stations 0, 20, ..., 100; none at a sample line's own station or beyond the last one
            Assert.Equal(new[] { "", "Asphalt", "Asphalt", "Gravel", "Gravel", "" }, labels.Select(l => l.TextOverride));
            Assert.All(new[] { 0x220, 0x221, 0x222 }, h => Assert.Equal(Id(back, 0x311), ((SampleLine)ta.GetObject(Id(back, h), OpenMode.ForRead)).StyleId));
            Assert.True(((SampleLine)ta.GetObject(Id(back, 0x211), OpenMode.ForRead)).StyleId.IsNull);
            Assert.Equal(Id(back, 0x313), ((SampleLineLabelGroup)ta.GetObject(Id(back, 0x230), OpenMode.ForRead)).StyleId);
            Assert.Null(((SectionalDataBandLabelGroup)ta.GetObject(Id(back, 0x501), OpenMode.ForRead)).SubEntities.First().TextOverride);
            return 0;
        });
    }

    [Fact]
    public void BandStyleFinder_FindsTheBandHoldingTheLabelGroup_BottomFirst_AndRestoresTheBorders()
    {
        var db = Open();
        var pv = Id(db, 0x400);

        var bottom = new BandStyleFinder(Id(db, 0x500), pv);
        var top = new BandStyleFinder(Id(db, 0x501), pv);

        Assert.Equal(("Pavement band", Id(db, 0x322), true), (bottom.BandStyleName, bottom.bandStyleId, bottom.IsFoundInBottom));
        Assert.Equal(("Top sections", Id(db, 0x323), false), (top.BandStyleName, top.bandStyleId, top.IsFoundInBottom));
        Read(db, ta =>
        {
            var hidden = ((SectionalDataBandStyle)ta.GetObject(Id(db, 0x321), OpenMode.ForRead)).GetDisplayStylePlan(SectionalDataDisplayStyleType.BandWindowBorder);
            var red = ((SectionalDataBandStyle)ta.GetObject(Id(db, 0x322), OpenMode.ForRead)).GetDisplayStylePlan(SectionalDataDisplayStyleType.BandWindowBorder);
            Assert.False(hidden.Visible);
            Assert.Equal(Color.FromColorIndex(ColorMethod.ByAci, 1), red.Color);
            return 0;
        });
    }

    [Fact]
    public void SelectSampleLineGroup_TakesTheGroupOfAPickedLineOrLineLabel_ElseNothing()
    {
        var db = Open();
        Editor.Input = new StringReader("221\n230\n400\nCancel\n");

        Assert.Equal(Id(db, 0x201), CivilHelper.SelectSampleLineGroup(Id(db, 0x100)));
        Assert.Equal(Id(db, 0x201), CivilHelper.SelectSampleLineGroup(Id(db, 0x100)));
        Assert.True(CivilHelper.SelectSampleLineGroup(Id(db, 0x100)).IsNull);
        Assert.True(CivilHelper.SelectSampleLineGroup(Id(db, 0x100)).IsNull);
    }
}
