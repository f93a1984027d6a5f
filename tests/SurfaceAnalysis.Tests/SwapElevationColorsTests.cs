/*
 * Checks that CivilHelper copies elevation-analysis colours from a main TIN surface to a secondary
 * one. Each test saves a new drawing holding both surfaces, opens it in the plugin host and loads
 * the add-in. A secondary band whose range equals a main band's range takes that band's colour;
 * every other band turns grey, 128,128,128. The main surface can also come from another drawing
 * read through GetSurfaceFromDWG. Bad input is covered too: a null main surface id throws, and a
 * null external surface leaves the secondary bands unchanged.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using SurfaceAnalysis;
using SurfaceAnalysis.Helper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SwapElevationColorsTests
{
    /// <summary>
    /// Colour.ToString yields "r,g,b", so these colours appear in assertions as "255,0,0" and so
    /// on.
    /// </summary>
    static readonly Color Red = Color.FromRgb(255, 0, 0), Blue = Color.FromRgb(0, 0, 255), Green = Color.FromRgb(0, 255, 0);

    // A drawing with the main surface (bands 100-110 red, 110-120 blue) and the secondary surface
    // (bands 100-110, 110-120.01, 120-130, all green).
    static string Drawing(string name = "Main")
    {
        // Builds a default drawing in memory that is not tied to any document; it is only saved to
        // disk for the host to open.
        var db = new Database(true, true);
        using (var ta = db.TransactionManager.StartTransaction())
        {
            Band(db, name, (100, 110, Red), (110, 120, Blue));
            // Only 100-110 matches a main band exactly; 110-120.01 differs from the main 110-120
            // by its maximum, and 120-130 has no counterpart.
            Band(db, "Secondary", (100, 110, Green), (110, 120.01, Green), (120, 130, Green));
            ta.Commit();
        }
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dwg");
        db.SaveAs(path, DwgVersion.Current);
        return path;
    }

    static void Band(Database db, string name, params (double min, double max, Color color)[] bands)
    {
        var surface = (Surface)TinSurface.Create(db, name).GetObject(OpenMode.ForWrite);
        surface.Analysis.SetElevationData(bands.Select(b => new SurfaceAnalysisElevationData(b.min, b.max, b.color)).ToArray());
    }

    static ObjectId Id(string name)
    {
        using var ta = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
        // Finds a surface by name in the active document; First throws if no surface has that
        // name.
        return CivilApplication.ActiveDocument.GetSurfaceIds().Cast<ObjectId>().First(id => ((Surface)ta.GetObject(id, OpenMode.ForRead)).Name == name);
    }

    static string[] Colors(ObjectId id)
    {
        using var ta = id.Database.TransactionManager.StartTransaction();
        return ((Surface)ta.GetObject(id, OpenMode.ForRead)).Analysis.GetElevationData().Select(d => d.Scheme.ToString()).ToArray();
    }

    static Host.PluginHost Start(string drawing)
    {
        // Output is redirected before the host is created, so the host and add-in write into the
        // new writer.
        Editor.Output = new StringWriter();
        var host = new Host.PluginHost();
        host.Open(drawing);
        host.Load(typeof(SurfaceAnalysisAddin).Assembly.Location);
        return host;
    }

    [Fact]
    public void SwapElevationColors_CopiesColoursOfEqualBands_OthersTurnGrey()
    {
        var host = Start(Drawing());
        Assert.Contains("SwapElevationColors", host.Commands);
        // The dialog's OK with the main surface picked in this drawing hands both ids on to SwapColors.
        CivilHelper.SwapColors(Id("Main"), Id("Secondary"));
        var saved = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dwg");
        // The drawing is saved and read back from disk, so the assertions check the colours that
        // were stored, not only the ones held in memory.
        Application.DocumentManager.MdiActiveDocument.Database.SaveAs(saved, DwgVersion.Current);
        var secondary = CivilHelper.GetSurfaceFromDWG(saved).Single(s => s.Name == "Secondary");
        // Worked case: 100-110 takes the main band's red, while 110-120.01 and 120-130 find no
        // equal main band and turn grey.
        Assert.Equal(new[] { "255,0,0", "128,128,128", "128,128,128" }, secondary.surfaceElevationData.Select(d => d.Scheme.ToString()));
        // The bands' order and minimum elevations are unchanged; only their colours differ.
        Assert.Equal(new[] { 100, 110, 120.0 }, secondary.surfaceElevationData.Select(d => d.MinimumElevation));
    }

    [Fact]
    public void SwapElevationColors_FromOtherDrawing_ReadsItsSurfacesAndCopiesTheirColours()
    {
        var other = Drawing("External");
        Start(Drawing());
        var surfaces = CivilHelper.GetSurfaceFromDWG(other);
        // The other drawing holds its surfaces in creation order, so index 0 is the main surface
        // named "External".
        Assert.Equal(new[] { "External", "Secondary" }, surfaces.Select(s => s.Name));
        CivilHelper.SwapColorsExternal(surfaces[0], Id("Secondary"));
        Assert.Equal(new[] { "255,0,0", "128,128,128", "128,128,128" }, Colors(Id("Secondary")));
    }

    [Fact]
    public void SwapErrors_NoMainSurfaceThrows_ExternalFailureLeavesSecondaryUnchanged()
    {
        Start(Drawing());
        Assert.ThrowsAny<Exception>(() => CivilHelper.SwapColors(ObjectId.Null, Id("Secondary")));
        // A null external surface does not throw, and all three secondary bands stay green.
        CivilHelper.SwapColorsExternal(null, Id("Secondary"));
        Assert.Equal(new[] { "0,255,0", "0,255,0", "0,255,0" }, Colors(Id("Secondary")));
    }
}
