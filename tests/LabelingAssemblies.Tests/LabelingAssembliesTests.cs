/*
 * Tests the assembly-labeling plugin by opening a small drawing through the plugin host, filling
 * the labeling dialog's model in code and calling the static LabelHandler methods that its OK and
 * Yes buttons lead to. Open builds a fresh drawing for each test, with two assemblies, one label
 * style and one note label the handler did not make. Generate always deletes before it generates.
 * Labels saves the drawing and reads it back, so the assertions only see what reached the file.
 * Tests run one at a time because the host and Editor.Output are shared static state.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using LabelingAssemblies;
using LabelingAssemblies.Model;
using System.Xml.Serialization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LabelingAssemblies.Tests
{
    // Both commands stop under Mono at their WPF dialog / MessageBox (PresentationFramework is absent here); the tests
    // fill the dialog's model as the dialog would and call what OK / Yes hands on to: LabelHandler.
    public class LabelingAssembliesTests
    {
        /// <summary>
        /// The two assemblies at x 10 and x 50 give two labels to check; the note label with
        /// TextOverride "not ours" was not made by the handler, and the tests expect it to survive
        /// every delete.
        /// </summary>
        private const string Drawing = @"{""Objects"": [
 {""Type"": ""LabelStyleTextComponent"", ""Handle"": ""100""},
 {""Type"": ""LabelStyle"", ""Handle"": ""101"", ""Name"": ""Standard"", ""Collection"": ""GeneralNoteLabelStyles"", ""Components"": [""100""]},
 {""Type"": ""Assembly"", ""Handle"": ""102"", ""Name"": ""Lane A"", ""Location"": ""10,20,0""},
 {""Type"": ""Assembly"", ""Handle"": ""103"", ""Name"": ""Lane B"", ""Location"": ""50,20,0""},
 {""Type"": ""NoteLabel"", ""Handle"": ""104"", ""Location"": ""0,0,0"", ""TextOverride"": ""not ours""}]}";

        /// <summary>
        /// Each call writes the drawing text to a new temp file and opens it, so no test sees
        /// labels left by another; the plugin is loaded only after the drawing is open.
        /// </summary>
        private static (Host.PluginHost host, Database db) Open()
        {
            GC.KeepAlive(typeof(NoteLabel)); // the Civil stand-in is loaded before the drawing opens, as the host does
            var path = Path.GetTempFileName();
            File.WriteAllText(path, Drawing);
            var host = new Host.PluginHost();
            var db = host.Open(path).Database;
            host.Load(typeof(LabelingAssembliesAddin).Assembly.Location);
            // A fresh writer per test, so the message assertions only match output written during
            // this test.
            Editor.Output = new StringWriter();
            return (host, db);
        }

        /// <summary>
        /// Looks LabelHandler up by name and invokes the method statically with no instance;
        /// GetMethod without binding flags finds only public methods and throws if the name is
        /// overloaded, so each name passed must be one public static method.
        /// </summary>
        private static void Handler(string method, params object[] args)
            => typeof(LabelingAssembliesAddin).Assembly.GetType("LabelingAssemblies.LabelHandler").GetMethod(method).Invoke(null, args);

        /// <summary>
        /// Saves to a temp DWG and reads it into a separate database that has no document, so only
        /// labels that were written to the file are counted.
        /// </summary>
        private static NoteLabel[] Labels(Database db)
        {
            var saved = Path.GetTempFileName();
            db.SaveAs(saved, DwgVersion.Current);
            var read = new Database(false, true);
            read.ReadDwgFile(saved, FileShare.Read, true, null);
            using var ta = read.TransactionManager.StartTransaction();
            return read.GetAllObjectIdsOfType<NoteLabel>().Select(id => id.GetObject(ta, OpenMode.ForRead)).ToArray();
        }

        /// <summary>
        /// Deleting first makes a second Generate replace the earlier labels instead of adding to
        /// them; the style id, layer name and both offsets are passed on exactly as the model holds
        /// them.
        /// </summary>
        private static void Generate(GenerateAssemblyLabelsModel model)
        {
            Handler("DeleteLabels");
            Handler("GenerateLabels", model.SelectedStyleId, model.SelectedLayerName, model.XOffset, model.YOffset);
        }

        [Fact]
        public void GenerateAssemblyLabels_OneLabelPerAssemblyAtItsPointPlusOffset_RunTwiceReplaces()
        {
            var (host, db) = Open();
            Assert.Contains("GenerateAssemblyLabels", host.Commands);
            using (var ta = db.TransactionManager.StartTransaction())
            {
                // The target layer must exist before generating, because the model carries only
                // its name.
                var layer = new LayerTableRecord { Name = "Labels" };
                ((LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForWrite)).Add(layer);
                ta.AddNewlyCreatedDBObject(layer, true);
                ta.Commit();
            }
            // Offset trace: Lane A at (10,20) plus (1.5,-2) gives (11.5,18); Lane B at (50,20)
            // gives (51.5,18).
            var model = new GenerateAssemblyLabelsModel { SelectedLayerName = "Labels", XOffset = 1.5, YOffset = -2 };
            // No style was chosen, yet the model already holds Standard, the only general note
            // label style in the drawing.
            Assert.Equal("Standard", model.SelectedStyleName);

            Generate(model);
            // If the first run's labels were kept, four labels would remain and the name list
            // below would not match.
            Generate(model);

            // The foreign label is filtered out, and ordering by X puts Lane A first.
            var labels = Labels(db).Where(l => l.TextOverride != "not ours").OrderBy(l => l.LabelLocation.X).ToArray();
            Assert.Equal(new[] { "Lane A", "Lane B" }, labels.Select(l => l.TextOverride));
            Assert.Equal(new[] { new Point3d(11.5, 18, 0), new Point3d(51.5, 18, 0) }, labels.Select(l => l.LabelLocation));
            Assert.All(labels, l => Assert.Equal("Labels", l.Layer));
            Assert.Contains("2 assembly label(s) generated.", Editor.Output.ToString());
        }

        [Fact]
        public void DeleteAssemblyLabels_ErasesTaggedLabelsOnly()
        {
            var (host, db) = Open();
            Assert.Contains("DeleteAssemblyLabels", host.Commands);
            // A default model is enough here; it only has to make the two labels that the delete
            // under test removes.
            Generate(new GenerateAssemblyLabelsModel());

            Handler("DeleteLabels");

            // Only the foreign label is left, so the delete matched the two generated labels and
            // nothing else.
            Assert.Equal("not ours", Labels(db).Single().TextOverride);
            Assert.Contains("2 assembly label(s) deleted.", Editor.Output.ToString());
        }

        [Fact]
        public void Model_UnknownStyleName_KeepsDefault_SavedNamesRestored()
        {
            Open();
            // An unknown name leaves the selection at Standard instead of clearing it; Open must
            // run first because the name is looked up in the drawing.
            Assert.Equal("Standard", new GenerateAssemblyLabelsModel { SelectedStyleName = "Missing" }.SelectedStyleName);

            // The dialog's form file holds names only; they are looked up again when read.
            var serializer = new XmlSerializer(typeof(GenerateAssemblyLabelsModel));
            var xml = new StringWriter();
            serializer.Serialize(xml, new GenerateAssemblyLabelsModel { XOffset = 3 });
            var restored = (GenerateAssemblyLabelsModel)serializer.Deserialize(new StringReader(xml.ToString()));

            // Layer name "0" comes back although it was never set, alongside the XOffset of 3 that
            // was.
            Assert.Equal(("Standard", "0", 3.0), (restored.SelectedStyleName, restored.SelectedLayerName, restored.XOffset));
        }
    }
}
