/*
 * Runs the Grunderwerb plugin's labeling, list, OKSTRA export and label-block commands against a
 * copy of grunderwerb.dwg. The constructor copies the drawing into a temp folder of its own and
 * opens it, so each test starts from the untouched file and writes its exports there. NewSettings
 * answers the main-alignment prompt with handle 100. Grunderwerb then runs AreaLabels and, when
 * chosen, the HTML report, and the tests read the resulting label blocks through Labels.
 * RemoveParts and MoveLabel edit the drawing between runs to show how a rerun updates, replaces or
 * erases labels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Gis.Map.Platform;
using Grunderwerb.Geospatial.Data;
using Grunderwerb.Reports;
using Xunit;
using Settings = OkstraGrunderwerb.Data.Settings;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OkstraGrunderwerb.Tests
{
    // grunderwerb.dwg: main alignment "Achse 1" (handle 100, stations 1000 to 1300 along y = 20) and Map 3D layers:
    // parcels 123/4, 124, 125 (selected) and 126 (not selected) in AX_FLURSTUECK; the acquisition parts in
    // AX_FLURSTUECK_Verschneiden (123: E 1000 m², V 500 m²; 124: B 1000 m², RE 750 m²; 126: E); land uses and the
    // ALKIS owner tables. The grunderwerb command's dialog is WPF: the tests build its Settings as the command does
    // (the main alignment picked on the command line), and run what OK hands on to.
    public class GrunderwerbTests
    {
        /// <summary>
        /// Kept for the whole test, so Run returns all output written since the constructor, not
        /// just the last command's.
        /// </summary>
        private readonly StringWriter output = new StringWriter();
        private readonly Host.PluginHost host = new Host.PluginHost();
        private readonly Document doc;
        private readonly Assembly plugin;
        private readonly string dir;

        public GrunderwerbTests()
        {
            // A random folder per test instance; xUnit makes a new instance for each test, so no
            // test sees edits made by another.
            dir = Path.Combine(Path.GetTempPath(), "GrunderwerbTests", Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "grunderwerb.dwg"), Path.Combine(dir, "grunderwerb.dwg"));
            // Set before opening, so messages written while opening and loading are captured as
            // well.
            Editor.Output = output;
            doc = host.Open(Path.Combine(dir, "grunderwerb.dwg"));
            // The loaded plugin assembly, used to reach plugin types by name through reflection.
            plugin = host.Load(typeof(OkstraGrunderwerbAddin).Assembly.Location);
        }

        private string Run(string command, string answers = "")
        {
            // Each line of answers feeds one command-line prompt of the command.
            Editor.Input = new StringReader(answers);
            host.Run(command);
            return output.ToString();
        }

        private Settings NewSettings()
        {
            // The Settings constructor asks for the main alignment, and 100 is the handle of Achse
            // 1.
            Editor.Input = new StringReader("100\n");
            return new Settings();
        }

        /// <summary>What CreateGrunderwerb runs after OK: the labels, then the list.</summary>
        private IEnumerable<Parcel> Grunderwerb(Settings settings)
        {
            // Passing true allows a non-public constructor to be used.
            var labels = Activator.CreateInstance(plugin.GetType("OkstraGrunderwerb.AreaLabels"), true);
            labels.GetType().GetMethod("CreateLabels").Invoke(labels, new object[] { settings });
            // The parcels read while labeling are what the report, and later the OKSTRA export,
            // work from.
            var parcels = (IEnumerable<Parcel>)labels.GetType().GetProperty("ParcelsFromDrawing").GetValue(labels);
            if (settings.ExportLists)
                new GrunderwerbReport().CreateReport(settings.ExportPathList, parcels, settings.Beschreibung1, settings.Beschreibung2, settings.BlattNr);
            return parcels;
        }

        private List<(string Name, Point3d Position, Dictionary<string, string> Attributes)> Labels()
        {
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
                // Each label is taken as its block name, insertion point and attributes by tag;
                // sorting on the parcel id puts 123/4 before 124, so every block reference in
                // model space must carry AX_FLURSTUECK_FID when this runs.
                return ms.Cast<ObjectId>().Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>()
                    .Select(b => (b.Name, b.Position, b.AttributeCollection.Cast<ObjectId>().Select(a => (AttributeReference)ta.GetObject(a, OpenMode.ForRead)).ToDictionary(a => a.Tag, a => a.TextString)))
                    .OrderBy(l => l.Item3["AX_FLURSTUECK_FID"]).ToList();
            }
        }

        [Fact]
        public void Grunderwerb_LabelsTheSelectedParcelsAreasAndWritesTheList()
        {
            var settings = NewSettings();
            // These defaults are found in the drawing without any dialog choice: the parcel layer,
            // its intersection layer and the state; the list path lies next to the drawing.
            Assert.Equal("AX_FLURSTUECK", settings.SelectedFlurstueckLayerName);
            Assert.Equal("AX_FLURSTUECK_Verschneiden", settings.SelectedIntersectedLayer.Name);
            Assert.False(settings.IsSAGis);
            Assert.Equal("Bayern 2.3", settings.SelectedState.ToString());
            Assert.Equal(Path.Combine(dir, "grunderwerb_list.html"), settings.ExportPathList);
            settings.ExportLists = true;
            settings.Beschreibung1 = "B 15 Ortsumgehung";
            settings.BlattNr = "7";

            Grunderwerb(settings);

            var labels = Labels();
            // 123/4 has E and V parts and 124 has B and RE; 125 has no part and gets no label, and
            // 126 is not selected.
            Assert.Equal(new[] { "DE_GEW_EV", "DE_GEW_EB" }, labels.Select(l => l.Name));
            var first = labels[0].Attributes;
            // The district number 1 and the parcel area 4000 come from the parcel layer.
            Assert.Equal(("1", "123/4", "4000"), (first["GEW_FLUR"], first["GEW_FLURSTK"], first["GEW_FLURSTKFLAECHE"]));
            // Numbers are parcel index followed by part index: the first parcel's E is 1.1.1 and
            // its V is 1.1.2.
            Assert.Equal(("1.1.1", "1000", "1.1.2", "500"), (first["GEW_E_NR"], first["GEW_E_FL"], first["GEW_V_NR"], first["GEW_V_FL"]));
            Assert.Equal(new Point3d(50, 20, 0), labels[0].Position);
            var second = labels[1].Attributes;
            Assert.Equal(("0", "124"), (second["GEW_FLUR"], second["GEW_FLURSTK"]));
            // 124's RE part fills the E slot as 1.2.1 with 750, ahead of B as 1.2.2 with 1000.
            Assert.Equal(("1.2.1", "750", "1.2.2", "1000"), (second["GEW_E_NR"], second["GEW_E_FL"], second["GEW_B_NR"], second["GEW_B_FL"]));

            var html = File.ReadAllText(settings.ExportPathList);
            Assert.Contains("B 15 Ortsumgehung", html);
            Assert.Contains("Max Mustermann, Hauptstrasse 1, 12345 Musterdorf", html);
            Assert.Contains("Gemeinde Musterdorf", html);
            Assert.Contains("<td>Ackerland</td>", html);
            // The station 1000 is written as 1+000.00.
            Assert.Contains("<td class=\"n\">1+000.00</td><td class=\"n\">1+100.00</td>", html);
            Assert.Contains("<td class=\"n\">1750</td>", html); // sum of E (1000 + 750)
            // Neither the unlabelled parcel 125 nor the unselected parcel 126 appears in the list.
            Assert.DoesNotContain("091234001000125", html);
            Assert.DoesNotContain("091234001000126", html);
        }

        private void RemoveParts(params string[] fids)
        {
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                // The object with handle 301 is the layer whose features carry the FID property;
                // the features that match are removed.
                var layer = (MapLayer)ta.GetObject(doc.Database.GetObjectId(false, new Handle(0x301), 0), OpenMode.ForWrite);
                // ToList copies the matches first, because removing items while enumerating
                // Features would change the collection being walked.
                foreach (var part in layer.Features.Where(f => fids.Contains(f.Properties["FID"])).ToList())
                    layer.Features.Remove(part);
                ta.Commit();
            }
        }

        private void MoveLabel(string parcel, Vector3d by)
        {
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
                // Any block reference with an attribute text equal to the parcel id is shifted, as
                // a user would drag the label.
                foreach (ObjectId id in ms)
                    if (ta.GetObject(id, OpenMode.ForWrite) is BlockReference b
                        && b.AttributeCollection.Cast<ObjectId>().Any(a => ((AttributeReference)ta.GetObject(a, OpenMode.ForRead)).TextString == parcel))
                        b.TransformBy(Matrix3d.Displacement(by));
                ta.Commit();
            }
        }

        [Fact]
        public void Rerun_UpdatesLabels_ReplacesOneWhoseKindsChangedInPlace_AndErasesOneWithoutParts()
        {
            Grunderwerb(NewSettings());
            // The label of 123 moves from (50,20) to (60,25).
            MoveLabel("091234001000123", new Vector3d(10, 5, 0));
            // Without T2, parcel 123 keeps only its E part, so the kind of its block changes.
            RemoveParts("T2");
            Grunderwerb(NewSettings());

            var labels = Labels();
            // EV became E, and the new block sits at the moved point (60,25), not at the computed
            // one; 124's label keeps its kind.
            Assert.Equal(new[] { "DE_GEW_E", "DE_GEW_EB" }, labels.Select(l => l.Name));
            Assert.Equal(new Point3d(60, 25, 0), labels[0].Position);
            Assert.Equal(("1.1.1", "1000"), (labels[0].Attributes["GEW_E_NR"], labels[0].Attributes["GEW_E_FL"]));
            // updated in place: numbers drawn again, the empty district number still "0"
            Assert.Equal(("0", "1.2.1", "1.2.2"), (labels[1].Attributes["GEW_FLUR"], labels[1].Attributes["GEW_E_NR"], labels[1].Attributes["GEW_B_NR"]));

            // After T3 and T4 are gone only 123's label remains, so a parcel left without parts
            // loses its label.
            RemoveParts("T3", "T4");
            Grunderwerb(NewSettings());
            Assert.Equal(new[] { "DE_GEW_E" }, Labels().Select(l => l.Name));
        }

        [Fact]
        public void DeleteGEWBlocks_ErasesTheLabelsOnly()
        {
            Grunderwerb(NewSettings());
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)ta.GetObject(doc.Database.BlockTableId, OpenMode.ForWrite);
                // A block not made by the plugin, to show that the delete is limited to the
                // labels.
                var tree = new BlockTableRecord { Name = "Baum" };
                bt.Add(tree);
                ta.AddNewlyCreatedDBObject(tree, true);
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
                var reference = new BlockReference(new Point3d(5, 5, 0), tree.ObjectId);
                ms.AppendEntity(reference);
                ta.AddNewlyCreatedDBObject(reference, true);
                ta.Commit();
            }

            // what the Yes of grunderwerbblockdelete's message box hands on to
            plugin.GetType("OkstraGrunderwerb.Helpers").GetMethod("DeleteGEWBlocks").Invoke(null, null);

            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
                // Only the Baum reference is left in model space.
                Assert.Equal(new[] { "Baum" }, ms.Cast<ObjectId>().Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>().Select(b => b.Name));
            }
        }

        [Fact]
        public void GrunderwerbBlockRefresh_ErasesTheLabelsAndReloadsEveryLabelBlock()
        {
            Grunderwerb(NewSettings());
            // This command runs in the host itself, since it opens no dialog.
            Run("grunderwerbblockrefresh");
            Assert.Empty(Labels());
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)ta.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                // All seven DE_GEW_ blocks, one per combination of E, V and B, must be in the
                // block table afterwards.
                Assert.All(new[] { "E", "V", "B", "EV", "EB", "VB", "EVB" }, n => Assert.True(bt.Has("DE_GEW_" + n)));
            }
        }

        [Fact]
        public void GrunderwerbHelp_WithoutHelpFile_SaysSo()
        {
            Assert.Contains("Es wurde keine Hilfe gefunden.", Run("grunderwerbhelp"));
        }

        [Fact]
        public void Grunderwerb_OkstraExport_WritesEachPartWithItsKindParcelAndLabelNumber()
        {
            var settings = NewSettings();
            settings.ExportOkstra = true;
            var parcels = Grunderwerb(settings);
            // what CreateGrunderwerb runs when the OKSTRA export is chosen
            new OkstraExport.Create(settings.SelectedState, new FileInfo(settings.ExportPath), parcels, settings.SelectedFlurstueckLayer, settings.IsSAGis);

            var service = new Oklabi.NET.Wrapper.ImportService();
            // The export is read back with the wrapper, accepting schema 2.022 only.
            var objects = service.Read(new FileInfo(Path.Combine(dir, "grunderwerb_okstra.xml")), "2.022");
            service.DisposeOkstraService();
            Assert.Equal("Bayern", service.BundesLand);
            var areas = objects.OfType<Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte.allgemeines_Flaechenobjekt>().ToList();
            // Only parts of selected, labelled parcels appear: 123's E and V and 124's B and RE,
            // while 126's E is left out.
            Assert.Equal(new[] { "B", "E", "RE", "V" }, areas.Select(a => a.fachliche_Bedeutung).OrderBy(k => k));
            // Finds the communication object that refers to the given area and has the given
            // description, and returns its Status text.
            string Info(Oklabi.NET.Wrapper.OkstraObject o, string name)
                => objects.OfType<Oklabi.NET.Wrapper.Kommunikationsobjekt>().Single(k => k.zu_OKSTRA_Objekt.Contains(o) && k.Beschreibung == name).Status;
            var v = areas.Single(a => a.fachliche_Bedeutung == "V");
            // The V part carries its parcel's layer and id, its label number 1.1.2 and its area
            // 500, all as text.
            Assert.Equal(("AX_FLURSTUECK (ALKIS): 091234001000123", "1.1.2", "500"), (Info(v, "Flurstueck"), Info(v, "Grunderwerbsnummer"), Info(v, "Flaeche")));
            Assert.Equal(5, v.Flaechengeometrie.GibKomponenten().OfType<Oklabi_NET.GeoLinie>().Single().GibPunkte().Count);
        }

        [Fact]
        public void SaGisParcelLayer_IsNoAlkisLayer_SoNoOwnersAreRead()
        {
            var path = Path.Combine(dir, "sagis.dwg");
            // The drawing file is text, so renaming the feature source inside it makes Settings
            // report IsSAGis.
            File.WriteAllText(path, File.ReadAllText(Path.Combine(dir, "grunderwerb.dwg")).Replace("ALKIS:AX_Flurstueck", "ALKIS:Flurstueck_SAGIS"));
            // Opened second, this is the drawing that the following settings and labels work on,
            // as IsSAGis shows.
            host.Open(path);
            var settings = NewSettings();
            Assert.True(settings.IsSAGis);

            var parcels = Grunderwerb(settings).ToList();
            // The three selected parcels are still read, none of them with owners, and two of them
            // have parts.
            Assert.Equal(3, parcels.Count);
            Assert.All(parcels, p => Assert.Empty(p.Owners));
            Assert.Equal(2, parcels.Count(p => p.LaParts.Count > 0));
        }
    }
}
