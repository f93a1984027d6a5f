/*
 * Runs the OKSTRA export from the drawing through to the written file without its dialog.
 * OpenDrawing writes a JSON drawing description, opens it in one shared plugin host, and adds two
 * layers, two lines, an MText and a COGO point. FillModel builds the ExportModel the way the
 * command and dialog would. ExportAndRead then fills an OKSTRA wrapper database through
 * CreateFile's private AddData, writes the file and reads it back. The tests check meanings, layer
 * links, geometry, point symbols, text, DGM point numbers, and an alignment with its elements and
 * gradient. Saved settings are cleared once, before the first test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Oklabi.NET.Wrapper;
using Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Export;
using OKSTRA.Model.Exporter;
using Xunit;

namespace TELNERIO.OKSTRA.Tests
{
    // OkstraExport opens a WPF dialog, and CreateFile (what OK hands on to) sets WPF's wait cursor, so neither can run
    // under Mono: the test fills the model as the command and the dialog do, lets CreateFile's own AddData fill the
    // OKSTRA database and writes it as CreateFile does, then reads the file back through the wrapper.
    public class ExportTests
    {
        /// <summary>
        /// Shared by every test in the class: the add-in is loaded once, and each later call only
        /// opens another drawing in the same host.
        /// </summary>
        private static Host.PluginHost host;

        /// <summary>
        /// Runs once before the class is first used, so the settings are cleared a single time and
        /// not between tests.
        /// </summary>
        static ExportTests() => SettingsDataBaseTests.ClearSavedSettings();

        private static Document OpenDrawing(string objects = "")
        {
            // The objects text is spliced into the Objects array, so callers pass comma-separated
            // JSON object literals; an empty string gives an empty drawing.
            var path = Path.GetTempFileName();
            File.WriteAllText(path, @"{""Objects"": [" + objects + "]}");
            // The host is created lazily on the first call, and later calls reuse it.
            if (host == null)
            {
                host = new Host.PluginHost();
                host.Load(typeof(global::TELNERIO.OKSTRA.UI.OkstraAddin).Assembly.Location);
            }
            // Output is reset for each drawing, so messages from an earlier test are dropped.
            Editor.Output = new StringWriter();
            var doc = host.Open(path);
            var db = doc.Database;
            using (var ta = db.TransactionManager.StartTransaction())
            {
                // The layers are created before the entities below refer to them by name.
                var layers = (LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForWrite);
                foreach (var name in new[] { "Bordstein", "Texte" })
                {
                    var layer = new LayerTableRecord { Name = name };
                    layers.Add(layer);
                    ta.AddNewlyCreatedDBObject(layer, true);
                }
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                foreach (var line in new[] { new Line(new Point3d(0, 0, 1), new Point3d(10, 0, 1)), new Line(new Point3d(0, 5, 1), new Point3d(10, 5, 1)) })
                {
                    line.Layer = "Bordstein";
                    ms.AppendEntity(line);
                    ta.AddNewlyCreatedDBObject(line, true);
                }
                // The text height of 1.5 and the "Texte" layer are checked after export; the style
                // is set to the drawing's current text style.
                var text = new MText { Contents = "Hauptstraße", Location = new Point3d(2, 2, 0), TextHeight = 1.5, Layer = "Texte", TextStyleId = db.Textstyle };
                ms.AppendEntity(text);
                ta.AddNewlyCreatedDBObject(text, true);
                // The COGO point at z = 5 carries raw description "VP"; its elevation is asserted
                // on the exported point.
                var pointId = CivilApplication.ActiveDocument.CogoPoints.Add(new Point3d(3, 4, 5), false);
                ((CogoPoint)ta.GetObject(pointId, OpenMode.ForWrite)).RawDescription = "VP";
                ta.Commit();
            }
            return doc;
        }

        private static ExportModel FillModel(string exportPath)
        {
            // As the command makes the model (its constructor, less the wait cursor) ...
            var model = (ExportModel)FormatterServices.GetUninitializedObject(typeof(ExportModel));
            // GetUninitializedObject skips the constructor, so every collection is null until it
            // is assigned here; each one the export reads must be set.
            model.PointsObjects = new List<ExportableObject>();
            model.LinesObjects = new List<ExportableObject>();
            model.HatchesObjects = new List<ExportableObject>();
            model.TextsObjects = new List<ExportableObject>();
            model.DGMObjects = new List<ExportableObject>();
            model.AlignmentObjects = new List<ExportableObject>();
            model.CorridorObjects = new List<ExportableObject>();
            model.SEObjects = new List<ExportableObject>();
            model.EmbankmentObjects = new List<ExportableObject>();
            model.DBdirectory = SettingsDataBaseTests.NewFolder();
            model.PointSymbol = new OkstraSymbol(0.5, 0.5, 0.5, 0.5);
            model.ExportPath = exportPath;
            // The selected state supplies the meaning catalogues (PointData, LineData, TextData)
            // and the version used to create the wrapper database.
            var state = model.SelectedState;
            model.PointsToExport = PointsHelper.GetPointIds(state);
            model.LinesToExport = LinesHelper.GetLinesIds(state);
            model.TextsToExport = TextHelper.GetTextIds(state);
            // The remaining object kinds get empty lists, so only points, lines and texts are
            // exported unless a test adds more.
            model.HatchesToExport = new List<ExportableHatch>();
            model.DGMToExport = new List<ExportableDGM>();
            model.AlignmentToExport = new List<ExportableAlignment>();
            model.CorridorToExport = new List<ExportableCorridor>();
            model.SEToExport = new List<ExportableSuperelevation>();
            model.EmbankmentToExport = new List<ExportableEmbankment>();
            model._progressMeter = new Autodesk.AutoCAD.Runtime.ProgressMeter();
            model.SelectedOkstraVersion = OkstraVersion.Parse("2.022");
            // Key tables are looked up by name for the chosen OKSTRA version, 2.022.
            model.OkstraAlignmentTypes = Schluesseltabelle.GetTable("Art_Achse", model.SelectedOkstraVersion);
            model.OkstraProfileTypes = Schluesseltabelle.GetTable("Art_Gradiente", model.SelectedOkstraVersion);
            model.OkstraNetzTypes = Schluesseltabelle.GetTable("Netzfunktion_Achse", model.SelectedOkstraVersion);
            model.OkstraStreetCatgry = Schluesseltabelle.GetTable("Strassenkategorie_RAS_N_RIN", model.SelectedOkstraVersion);

            // ... and as the dialog lists the objects and the user picks the meanings and checks the rows.
            foreach (var point in model.PointsToExport.Where(p => !model.PointsObjects.Any(o => o.Name == p.CodeName)))
                model.PointsObjects.Add(new ExportableObject(state.PointData, point.Fachbedeutung) { Name = point.CodeName, IsWithSymbol = true, IsChecked = true });
            // One row per distinct layer name: both lines sit on "Bordstein", so a single row is
            // added, which is why Single below succeeds.
            foreach (var line in model.LinesToExport.Where(l => !model.LinesObjects.Any(o => o.Name == l.LayerName)))
                model.LinesObjects.Add(new ExportableObject(state.LineData, line.Fachbedeutung) { Name = line.LayerName, IsChecked = true });
            foreach (var text in model.TextsToExport.Where(t => !model.TextsObjects.Any(o => o.Name == t.LayerName)))
                model.TextsObjects.Add(new ExportableObject(state.TextData, text.Fachbedeutung) { Name = text.LayerName, IsChecked = true });
            model.LinesObjects.Single().SelectedFachbedeutung = state.LineData.Single(d => d.Description == "Bordstein");
            model.PointsObjects.Single().SelectedFachbedeutung = state.PointData.Single(d => d.Description == "Vermessungspunkt");
            // These symbol sizes replace the 0.5 defaults set above and are asserted on the
            // exported symbol in the first test.
            model.PointSymbol.WidthLeft = 1.5; model.PointSymbol.WidthRight = 1.25;     // the point symbol's inputs
            model.PointSymbol.HeightAbove = 0.75; model.PointSymbol.HeightDown = 0.25;
            return model;
        }

        /// <summary>What CreateFile does: the database for the state's catalogue, its AddData, the write; then the file read back.</summary>
        private static HashSet<OkstraObject> ExportAndRead(ExportModel model, out ImportService service)
        {
            // The wrapper database uses OKSTRA 2.022 and a catalogue version built from the
            // state's high and low version numbers and its name.
            var db = new Oklabi.NET.Wrapper.Database(OkstraVersion.Parse("2.022"), Oklabi_NET.FblVersion.Erzeuge((short)model.SelectedState.VersionHigh, (short)model.SelectedState.VersionLow, model.SelectedState.StateName));
            // AddData is a private instance method, so it is called by reflection on a CreateFile
            // made without running its constructor.
            typeof(CreateFile).GetMethod("AddData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(FormatterServices.GetUninitializedObject(typeof(CreateFile)), new object[] { db, model });
            new ExportService(db.Datenbestand).Write(new FileInfo(model.ExportPath), new Dictionary<Oklabi_NET.eMetadaten, string> { { Oklabi_NET.eMetadaten.ANWENDUNGSPROGRAMM, "test" } });
            service = new ImportService();
            // Reads the file back, accepting versions 2.017 to 2.022; the service is returned so
            // callers can read properties such as BundesLand.
            return service.Read(new FileInfo(model.ExportPath), "2.017", "2.022");
        }

        [Fact]
        public void Export_WritesPointsLinesAndTexts_WithTheirMeaningsAndLayers()
        {
            OpenDrawing();
            var model = FillModel(Path.Combine(SettingsDataBaseTests.NewFolder(), "export_okstra.xml"));
            var objects = ExportAndRead(model, out var service);
            // The state read back from the file is Bayern.
            Assert.Equal("Bayern", service.BundesLand);

            var lines = objects.OfType<allgemeines_Linienobjekt>().ToList();
            Assert.Equal(2, lines.Count);
            // Both lines take meaning 2001, the key of the "Bordstein" entry chosen for their
            // layer row.
            Assert.All(lines, l => Assert.Equal("2001", l.fachliche_Bedeutung));
            Assert.Contains(lines, l => l.Liniengeometrie.GibAnfangsPunkt().Y() == 5 && l.Liniengeometrie.GibEndPunkt().X() == 10);
            // Layer names are exported as communication objects: Beschreibung holds the layer
            // property name and Status holds the layer, linked to exactly one object.
            var layerInfo = objects.OfType<Kommunikationsobjekt>().Where(k => k.Beschreibung == OkstraCommunication.LayerPropertyName).ToList();
            Assert.Contains(layerInfo, k => k.Status == "Bordstein" && k.zu_OKSTRA_Objekt.Single() is allgemeines_Linienobjekt);

            var point = objects.OfType<allgemeines_Punktobjekt>().Single();
            Assert.Equal("1001", point.fachliche_Bedeutung);
            // The point keeps the COGO point's elevation of 5.
            Assert.Equal(5, point.Punktgeometrie.Z());
            var symbol = Assert.Single(point.hat_Symbol);
            Assert.Equal(new[] { 1.5, 1.25, 0.75, 0.25 }, new[] { symbol.Breite_links, symbol.Breite_rechts, symbol.Hoehe_oben, symbol.Hoehe_unten });

            var text = objects.OfType<Beschriftung>().Single();
            Assert.Contains("Hauptstra", text.Text);
            Assert.Equal(1.5, text.Textausgestaltung.Schrifthoehe);
            Assert.Contains(layerInfo, k => k.Status == "Texte" && k.zu_OKSTRA_Objekt.Single() == text);
        }

        [Fact]
        public void Export_MText_KeepsTextBeforeFormatBlock_AndWritesBoxHeight()
        {
            var doc = OpenDrawing();
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
                // Replaces the MText contents with a colour format block inside the text.
                ms.Cast<ObjectId>().Select(id => ta.GetObject(id, OpenMode.ForWrite)).OfType<MText>().Single().Contents = "Haupt{\\C1;strasse}";
                ta.Commit();
            }
            var model = FillModel(Path.Combine(SettingsDataBaseTests.NewFolder(), "export_okstra.xml"));

            var text = ExportAndRead(model, out _).OfType<Beschriftung>().Single();
            // The format codes are dropped, the text inside the block is kept, and the result is
            // wrapped in <br> tags.
            Assert.Equal("<br>Hauptstrasse</br>", text.Text);
            Assert.Equal(1.5, text.Textausgestaltung.Hoehe, 6);
        }

        [Fact]
        public void Export_DGM_GivesEachExtraBreakLinePointItsOwnNumber()
        {
            OpenDrawing();
            var model = FillModel(Path.Combine(SettingsDataBaseTests.NewFolder(), "export_okstra.xml"));
            // FillModel does not load the DGM key table, so this test adds it before building the
            // DGM row.
            model.OkstraDGMTypes = Schluesseltabelle.GetTable("Art_DGM", model.SelectedOkstraVersion);
            Point3d a = new Point3d(0, 0, 1), b = new Point3d(10, 0, 1), c = new Point3d(0, 10, 1);
            var breakLines = new GeometryInfo();
            // The break line starts at a, a triangle vertex, and adds two points, (2,2,1) and
            // (3,3,1), that are not among AllPoints.
            breakLines.vertices.Add(new Point3dCollection(new[] { a, new Point3d(2, 2, 1), new Point3d(3, 3, 1) }));
            model.DGMToExport.Add(new ExportableDGM(default) { Name = "Gelaende", AllPoints = new List<Point3d> { a, b, c }, geometryInfo = new GeometryInfo { Triangles = { new Triangle(a, b, c) } }, BreakLines = breakLines });
            var state = model.SelectedState;
            model.DGMObjects.Add(new ExportableObject(state.PointData, state.PointData.First(), state.PointData, state.PointData.First()) { Name = "Gelaende", SelectedOkstraType = model.OkstraDGMTypes.Select(t => $"{t.Value};{t.Key}").First(), IsChecked = true });

            var numbers = ExportAndRead(model, out _).OfType<allgemeines_Punktobjekt>().Select(p => p.Punktnummer).Where(n => n != null && n.StartsWith("Gelaende-")).ToList();
            // Three triangle points plus the two extra break-line points give 5 numbered points; a
            // is not numbered twice, and all 5 numbers differ.
            Assert.Equal(5, numbers.Count);
            Assert.Equal(5, numbers.Distinct().Count());
        }

        [Fact]
        public void Export_WritesAlignmentWithElementsAndGradient()
        {
            // The alignment starts at station 1000. It runs straight from (0,0) to (100,0), then
            // follows an arc to (200,100) with bulge 0.41421356, which is tan(π/8) for a quarter
            // circle. The chord of 141.42 gives a radius of 100 and an arc length of 157.08, so
            // the alignment ends at 1257.08, the last PVI station.
            OpenDrawing(@"{""Type"": ""Alignment"", ""Handle"": ""201"", ""Name"": ""Achse 1"", ""StartingStation"": 1000, ""Vertices"": [""0,0"", ""100,0"", ""200,100""], ""Bulges"": [0, 0.41421356]},
 {""Type"": ""Profile"", ""Handle"": ""202"", ""Name"": ""Gradiente 1"", ""Alignment"": ""201"", ""PVIs"": [{""Station"": 1000, ""Elevation"": 50}, {""Station"": 1100, ""Elevation"": 52}, {""Station"": 1257.08, ""Elevation"": 50}]}");
            var model = FillModel(Path.Combine(SettingsDataBaseTests.NewFolder(), "export_okstra.xml"));
            // Alignments and their profiles are read from the active civil document built from the
            // JSON above.
            model.AlignmentToExport = AlignmentHelper.GetAlignments(CivilApplication.ActiveDocument);
            // the dialog's rows: a root per alignment type, the alignment with its types, its profiles with theirs
            var root = new ExportableObject { Name = "Mittellinienachsen" };
            var alignment = model.AlignmentToExport.Single();
            // Selected types are "name;key" strings; the key of "AS I;11" comes back as
            // Strassenkategorie "11".
            var row = new ExportableObject(root) { Name = alignment.Name, SelectedOkstraType = "Mittellinienachse;1", SelectedOkstraType1 = "Hauptachse;1", SelectedOkstraType2 = "AS I;11" };
            foreach (var profile in alignment.Profiles)
                row.ChildObjects.Add(new ExportableObject(row) { Name = profile.Name, SelectedOkstraType = "Gradiente;1" });
            root.ChildObjects.Add(row);
            model.AlignmentObjects.Add(root);
            // The root is checked only after its rows and profile children have been added.
            root.IsChecked = true;

            var objects = ExportAndRead(model, out _);

            var achse = objects.OfType<Achse>().Single();
            Assert.Equal("Achse 1", achse.Bezeichnung);
            Assert.Equal("11", achse.Strassenkategorie);
            // The elements are sorted by start station, so index 0 is the straight and index 1 is
            // the arc.
            var elements = achse.hat_Achselement.OrderBy(e => e.Anfangsstation_rechnerisch).ToList();
            Assert.Equal(2, elements.Count);
            Assert.Equal(1000, elements[0].Anfangsstation_rechnerisch, 3);
            Assert.Equal(100, elements[0].Laenge, 3);
            // The absolute value is compared because the radius sign depends on the direction of
            // the turn; the magnitude is 100, as worked out above.
            Assert.Equal(100, Math.Abs(elements[1].Radius_zu_Beginn), 3);
            var gradiente = Assert.Single(achse.hat_Gradiente);
            // The gradient keeps the three PVI elevations in station order.
            Assert.Equal(new[] { 50.0, 52, 50 }, gradiente.hat_Grad_Koor.OrderBy(k => k.Station).Select(k => k.Hoehe));
        }
    }
}
