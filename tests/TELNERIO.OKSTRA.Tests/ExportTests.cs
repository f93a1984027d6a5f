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
        private static Host.PluginHost host;

        static ExportTests() => SettingsDataBaseTests.ClearSavedSettings();

        private static Document OpenDrawing()
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, @"{""Objects"": []}");
            if (host == null)
            {
                host = new Host.PluginHost();
                host.Load(typeof(global::TELNERIO.OKSTRA.UI.OkstraAddin).Assembly.Location);
            }
            Editor.Output = new StringWriter();
            var doc = host.Open(path);
            var db = doc.Database;
            using (var ta = db.TransactionManager.StartTransaction())
            {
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
                var text = new MText { Contents = "Hauptstraße", Location = new Point3d(2, 2, 0), TextHeight = 1.5, Layer = "Texte", TextStyleId = db.Textstyle };
                ms.AppendEntity(text);
                ta.AddNewlyCreatedDBObject(text, true);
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
            var state = model.SelectedState;
            model.PointsToExport = PointsHelper.GetPointIds(state);
            model.LinesToExport = LinesHelper.GetLinesIds(state);
            model.TextsToExport = TextHelper.GetTextIds(state);
            model.HatchesToExport = new List<ExportableHatch>();
            model.DGMToExport = new List<ExportableDGM>();
            model.AlignmentToExport = new List<ExportableAlignment>();
            model.CorridorToExport = new List<ExportableCorridor>();
            model.SEToExport = new List<ExportableSuperelevation>();
            model.EmbankmentToExport = new List<ExportableEmbankment>();
            model._progressMeter = new Autodesk.AutoCAD.Runtime.ProgressMeter();

            // ... and as the dialog lists the objects and the user picks the meanings and checks the rows.
            foreach (var point in model.PointsToExport.Where(p => !model.PointsObjects.Any(o => o.Name == p.CodeName)))
                model.PointsObjects.Add(new ExportableObject(state.PointData, point.Fachbedeutung) { Name = point.CodeName, IsWithSymbol = true, IsChecked = true });
            foreach (var line in model.LinesToExport.Where(l => !model.LinesObjects.Any(o => o.Name == l.LayerName)))
                model.LinesObjects.Add(new ExportableObject(state.LineData, line.Fachbedeutung) { Name = line.LayerName, IsChecked = true });
            foreach (var text in model.TextsToExport.Where(t => !model.TextsObjects.Any(o => o.Name == t.LayerName)))
                model.TextsObjects.Add(new ExportableObject(state.TextData, text.Fachbedeutung) { Name = text.LayerName, IsChecked = true });
            model.LinesObjects.Single().SelectedFachbedeutung = state.LineData.Single(d => d.Description == "Bordstein");
            model.PointsObjects.Single().SelectedFachbedeutung = state.PointData.Single(d => d.Description == "Vermessungspunkt");
            return model;
        }

        [Fact]
        public void Export_WritesPointsLinesAndTexts_WithTheirMeaningsAndLayers()
        {
            OpenDrawing();
            var file = Path.Combine(SettingsDataBaseTests.NewFolder(), "export_okstra.xml");
            var model = FillModel(file);

            // What CreateFile does: the database for the state's catalogue, its AddData, the write.
            var db = new Oklabi.NET.Wrapper.Database(OkstraVersion.Parse("2.022"), Oklabi_NET.FblVersion.Erzeuge((short)model.SelectedState.VersionHigh, (short)model.SelectedState.VersionLow, model.SelectedState.StateName));
            typeof(CreateFile).GetMethod("AddData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(FormatterServices.GetUninitializedObject(typeof(CreateFile)), new object[] { db, model });
            new ExportService(db.Datenbestand).Write(new FileInfo(model.ExportPath), new Dictionary<Oklabi_NET.eMetadaten, string> { { Oklabi_NET.eMetadaten.ANWENDUNGSPROGRAMM, "test" } });

            var service = new ImportService();
            var objects = service.Read(new FileInfo(file), "2.017", "2.022");
            Assert.Equal("Bayern", service.BundesLand);

            var lines = objects.OfType<allgemeines_Linienobjekt>().ToList();
            Assert.Equal(2, lines.Count);
            Assert.All(lines, l => Assert.Equal("2001", l.fachliche_Bedeutung));
            Assert.Contains(lines, l => l.Liniengeometrie.GibAnfangsPunkt().Y() == 5 && l.Liniengeometrie.GibEndPunkt().X() == 10);
            var layerInfo = objects.OfType<Kommunikationsobjekt>().Where(k => k.Beschreibung == OkstraCommunication.LayerPropertyName).ToList();
            Assert.Contains(layerInfo, k => k.Status == "Bordstein" && k.zu_OKSTRA_Objekt.Single() is allgemeines_Linienobjekt);

            var point = objects.OfType<allgemeines_Punktobjekt>().Single();
            Assert.Equal("1001", point.fachliche_Bedeutung);
            Assert.Equal(5, point.Punktgeometrie.Z());
            Assert.Single(point.hat_Symbol);

            var text = objects.OfType<Beschriftung>().Single();
            Assert.Contains("Hauptstra", text.Text);
            Assert.Equal(1.5, text.Textausgestaltung.Schrifthoehe);
            Assert.Contains(layerInfo, k => k.Status == "Texte" && k.zu_OKSTRA_Objekt.Single() == text);
        }
    }
}
