/*
 * Tests a GAEB import plugin end to end inside a plugin host that opens a drawing described as
 * JSON. Open builds that drawing and loads the plugin. Bill and Model build the bill and the
 * dialog's view model with its position numbers. Choose and Assigned stand in for what the dialog
 * does before OK. The remaining helpers read results back: Sets reads property sets, and Labels
 * reads GAEB note labels after a save and reload. Tests run one at a time, because the plugin's
 * calls that take no database work on whatever drawing the host has open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Gaeb.Toolbox;
using GaebImport.Model.Common;
using GaebImport.Model.Helpers;
using GaebImport.Model.ViewModels;
using GaebToolBox330;
using Microsoft.AspNetCore.Html;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GaebImport.Tests
{
    // The GAEB file is read by the toolbox, whose serial check refuses the code's placeholder serial, so the import
    // stops there; its tests begin behind that check with the bill the toolbox would hand over, fill the dialog's
    // model (layer and phase of an item) as the dialog would and call what OK, "Entfernen" and Cancel hand on to.
    // The other commands stop at WPF (wait cursor, message boxes); their tests call what they hand on to.
    public class GaebImportTests
    {
        // The GAEB label style (three text components), two lines, a circle, two COGO points and a pressure fitting, on
        // "Bord" and "0", and a note label of another style.
        private const string Drawing = @"{""Objects"": [
 {""Type"": ""LabelStyleTextComponent"", ""Handle"": ""201""},
 {""Type"": ""LabelStyleTextComponent"", ""Handle"": ""202""},
 {""Type"": ""LabelStyleTextComponent"", ""Handle"": ""203""},
 {""Type"": ""LabelStyle"", ""Handle"": ""200"", ""Name"": ""DE_Label_Gaeb [2021]"", ""Collection"": ""GeneralNoteLabelStyles"", ""Components"": [""201"", ""202"", ""203""]},
 {""Type"": ""LabelStyle"", ""Handle"": ""204"", ""Name"": ""Other"", ""Collection"": ""GeneralNoteLabelStyles"", ""Components"": [""201""]},
 {""Type"": ""NoteLabel"", ""Handle"": ""205"", ""Location"": ""5,5,0"", ""StyleId"": ""204"", ""TextOverride"": ""not ours""},
 {""Type"": ""Line"", ""Handle"": ""101"", ""StartPoint"": ""0,0,0"", ""EndPoint"": ""100,0,0"", ""Layer"": ""Bord""},
 {""Type"": ""Circle"", ""Handle"": ""102"", ""Center"": ""50,50,0"", ""Radius"": 5, ""Layer"": ""Bord""},
 {""Type"": ""Line"", ""Handle"": ""103"", ""StartPoint"": ""0,20,0"", ""EndPoint"": ""40,20,0"", ""Layer"": ""0""},
 {""Type"": ""CogoPoint"", ""Handle"": ""104"", ""Location"": ""10,10,1"", ""PointNumber"": 7, ""RawDescription"": ""BA"", ""Layer"": ""Bord""},
 {""Type"": ""CogoPoint"", ""Handle"": ""105"", ""Location"": ""20,20,2"", ""PointNumber"": 8, ""Layer"": ""0""},
 {""Type"": ""PressurePipeNetwork"", ""Handle"": ""110"", ""Name"": ""Wasser""},
 {""Type"": ""PressureFitting"", ""Handle"": ""111"", ""Location"": ""30,30,0"", ""Network"": ""110"", ""Layer"": ""Bord""}]}";

        /// <summary>
        /// Opens a fresh copy of the JSON drawing in a new host for each call, so every test starts
        /// from the untagged objects. It returns the database after adding the layer "Bord".
        /// </summary>
        private static Database Open()
        {
            GC.KeepAlive(typeof(NoteLabel)); // the Civil stand-in is loaded before the drawing opens, as the host does
            // The JSON text is written under a temporary path with a .dwg extension, and the host
            // opens that path as the drawing.
            var path = Path.ChangeExtension(Path.GetTempFileName(), ".dwg");
            File.WriteAllText(path, Drawing);
            var host = new Host.PluginHost();
            var db = host.Open(path).Database;
            // The plugin is loaded after the drawing is open. AssignProperties, DeleteLabels and
            // the other static calls made later get no database, so they reach this drawing
            // through the host.
            host.Load(typeof(ImportViewModel).Assembly.Location);
            // Editor messages go into a fresh writer for each test and are never checked.
            Editor.Output = new StringWriter();
            using (var ta = db.TransactionManager.StartTransaction())
            {
                // The layer table gets "Bord" in its own committed transaction. Each test builds
                // its model only after Open returns, and Choose later picks an item layer of that
                // name.
                var layer = new LayerTableRecord { Name = "Bord" };
                ((LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForWrite)).Add(layer);
                ta.AddNewlyCreatedDBObject(layer, true);
                ta.Commit();
            }
            return db;
        }

        /// <summary>The bill as the toolbox hands it over: item 0010 in category 01, item 0020 in its sub-category 02.</summary>
        private static GX_GAEB Bill()
        {
            var sub = new GX_BoQCtgy { RNoPart = "02", BoQBody = new GX_BoQBody { Itemlist = new GX_Itemlist() } };
            sub.BoQBody.Itemlist.gNodes.Add(new GX_Item { ID = "I2", RNoPart = "0020", QU = "St" });
            var top = new GX_BoQCtgy { RNoPart = "01", BoQBody = new GX_BoQBody { Itemlist = new GX_Itemlist() } };
            // The sub-category goes into the category body's gNodes, while items go into
            // Itemlist.gNodes; a category therefore holds both its own item 0010 and the
            // sub-category with 0020.
            top.BoQBody.gNodes.Add(sub);
            top.BoQBody.Itemlist.gNodes.Add(new GX_Item { ID = "I1", RNoPart = "0010", QU = "m" });
            var body = new GX_BoQBody();
            body.gNodes.Add(top);
            return new GX_GAEB { PrjInfo = new GX_PrjInfo { NamePrj = "Ortsdurchfahrt" }, Award = new GX_Award { BoQ = new GX_BoQ { Name = "LV", BoQBody = body } } };
        }

        /// <summary>What GaebImport.Execute does after reading: the model, its position numbers.</summary>
        private static ImportViewModel Model()
        {
            // The phase list starts with the empty phase, which the tests use for "no phase".
            // AssignPositions is a private static method, so it is reached by reflection. It gives
            // item 0010, which sits directly in category 01, the position "01. .0010", and item
            // 0020 in sub-category 02 the position "01.02.0020".
            var model = new ImportViewModel(Bill(), new[] { "", "Phase1", "Phase2" });
            typeof(ImportViewModel).Assembly.GetType("GaebImport.UI.GaebImport")
                .GetMethod("AssignPositions", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { model });
            return model;
        }

        /// <summary>
        /// Walks the tree depth-first: each category's own items first, then those of its
        /// sub-categories, recursively.
        /// </summary>
        private static IEnumerable<ItemViewModel> Items(IEnumerable<CategoryViewModel> categories)
            => categories.SelectMany(c => c.ItemViewModels.Concat(Items(c.Categories)));

        /// <summary>Chooses layer and phase of the item as the dialog's combo boxes do.</summary>
        private static ItemViewModel Choose(ImportViewModel model, string position, string layer, string phase)
        {
            // Single throws if no item, or more than one, has the position, so a wrong position
            // string fails here.
            var item = Items(model.Categories).Single(i => i.Position == position);
            item.Layer = item.Layers.Single(l => l.Name == layer);
            item.SelectedPhase = phase;
            return item;
        }

        /// <summary>
        /// Looks up the object by handle without creating it; handles are the hex values from the
        /// JSON, e.g. 0x101 for the first line.
        /// </summary>
        private static ObjectId Id(Database db, long handle) => db.GetObjectId(false, new Handle(handle), 0);

        /// <summary>The object's property sets: definition name and values by property name.</summary>
        private static Dictionary<string, Dictionary<string, object>> Sets(Database db, long handle)
        {
            // The transaction is only read from and is disposed without a commit. An object
            // without property sets gives an empty dictionary, which several tests assert.
            using var ta = db.TransactionManager.StartTransaction();
            var result = new Dictionary<string, Dictionary<string, object>>();
            foreach (ObjectId setId in PropertyDataServices.GetPropertySets(ta.GetObject(Id(db, handle), OpenMode.ForRead)))
            {
                var set = (PropertySet)ta.GetObject(setId, OpenMode.ForRead);
                var definition = (PropertySetDefinition)ta.GetObject(set.PropertySetDefinition, OpenMode.ForRead);
                // Every property of the definition is read by name from the attached set, so the
                // key set equals the definition's property names.
                result[definition.Name] = definition.Definitions.ToDictionary(d => d.Name, d => set.GetAt(set.PropertyNameToId(d.Name)));
            }
            return result;
        }

        /// <summary>The GAEB labels' texts (first text component) by the handle they name, read back from the saved drawing.</summary>
        private static Dictionary<string, string> Labels(Database db)
        {
            // Saving and reading into a second database checks the labels as they survive a round
            // trip, not only in memory.
            var saved = Path.GetTempFileName();
            db.SaveAs(saved, DwgVersion.Current);
            var read = new Database(false, true);
            read.ReadDwgFile(saved, FileShare.Read, true, null);
            using var ta = read.TransactionManager.StartTransaction();
            // Only labels with three text components count, which excludes the note label 0x205 of
            // style "Other" with its one component. The key is the second component's text (the
            // object's handle), the value the first component's text (the label text).
            return read.GetAllObjectIdsOfType<NoteLabel>().Select(id => id.GetObject(ta, OpenMode.ForRead))
                .Where(l => l.GetTextComponentIds().Count == 3)
                .ToDictionary(l => l.GetTextComponentOverride(l.GetTextComponentIds()[1]), l => l.GetTextComponentOverride(l.GetTextComponentIds()[0]));
        }

        /// <summary>
        /// Stands for one OK of the dialog: item 0010 on "Bord" in Phase2 is assigned. Only the
        /// database is returned, so later steps build a second model.
        /// </summary>
        private static Database Assigned()
        {
            var db = Open();
            var model = Model();
            Choose(model, "01. .0010", "Bord", "Phase2");
            GaebExtendedDataProperties.AssignProperties(model);
            return db;
        }

        [Fact]
        public void Read_RefusesThePlaceholderSerial_SoTheImportStops()
        {
            // Sample.X83 must lie next to the test binaries. Exists is asserted first so that a
            // missing file fails here and not as a null result.
            var file = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample.X83"));
            Assert.True(file.Exists);
            Assert.Null(GAEB.Read(file));
        }

        [Fact]
        public void ImportOk_ItemGoesToTheObjectsOnItsLayer_WithPositionPhaseAndLabel()
        {
            var db = Assigned();

            var line = Sets(db, 0x101)["GaebProperties"];
            Assert.Equal("01. .0010", line["ItemPosition"]);
            Assert.Equal("Phase2", line["ConstructionPhase"]);
            Assert.Equal("Ortsdurchfahrt", line["GaebProjectName"]);
            Assert.Equal("m", line["ItemQU"]);
            Assert.False(line.ContainsKey("AssemblyName")); // corridor fields only in corridor sets
            Assert.Contains("GaebProperties", Sets(db, 0x104).Keys);
            Assert.Empty(Sets(db, 0x103));
            Assert.Empty(Sets(db, 0x105)); // a COGO point on another layer

            var labels = Labels(db);
            Assert.Equal(new[] { "257", "258", "260", "273" }, labels.Keys.OrderBy(k => k));
            // Each \P starts a new text line: type and handle, layer, length of the 100 m line,
            // then each position in order.
            Assert.Equal("Linie: 257\\PBord\\P100 m\\P01. .0010", labels["257"]);
            Assert.Equal("Anschlussstüke: 273\\PWasser\\P1 Stück\\P01. .0010", labels["273"]); // a fitting counts one piece
        }

        [Fact]
        public void SecondItemOnTheSameObject_GetsANumberedSet_SameValuesAreNotAttachedTwice()
        {
            var db = Assigned();
            // A second model, as after a second import, assigns item 0020 to the same objects on
            // "Bord".
            var model = Model();
            Choose(model, "01.02.0020", "Bord", "Phase1");
            GaebExtendedDataProperties.AssignProperties(model);
            Assert.EndsWith("\\P01. .0010\\P01.02.0020", Labels(db)["257"]);
            // Assigning the same model again must add nothing, which the two set names below
            // check.
            GaebExtendedDataProperties.AssignProperties(model);

            var sets = Sets(db, 0x101);
            Assert.Equal(new[] { "GaebProperties", "GaebProperties (1)" }, sets.Keys.OrderBy(k => k));
            // In the numbered set the property names carry the matching suffix "-1".
            Assert.Equal("01.02.0020", sets["GaebProperties (1)"]["ItemPosition-1"]);
            Assert.Equal("Phase1", sets["GaebProperties (1)"]["ConstructionPhase-1"]);
        }

        [Fact]
        public void CorridorAssignment_KeepsAssemblyAndSubassemblyApart()
        {
            var db = Open();
            var item = Items(Model().Categories).First();
            // With true the values go into a separate corridor set, mapped as asserted below.
            GaebExtendedDataProperties.AddPropertySetDefination(Id(db, 0x103),
                new GaebProperties(item, "Subassembly", "Assembly A", "Lane-Right", "1A", "1B", "Pave"), true);

            var set = Sets(db, 0x103)["GaebProperties-Corridor"];
            Assert.Equal("Assembly A", set["AssemblyName"]);
            Assert.Equal("Lane-Right", set["SubAssemblyName"]);
            Assert.Equal("1A", set["AssemblyHandle"]);
            Assert.Equal("1B", set["SubAssemblyHandle"]);
            Assert.Equal("Pave", set["ShapeCode"]);
        }

        [Fact]
        public void Entfernen_RemovesOnlyThatPosition_CancelRemovesAllOfTheModel()
        {
            var db = Assigned();
            var model = Model();
            // Item 0020 is assigned with the empty phase, so 0x101 and 0x104 now carry both
            // positions.
            var second = Choose(model, "01.02.0020", "Bord", "");
            GaebExtendedDataProperties.AssignProperties(model);
            // Item 0010 of this model is chosen again with its first layer and phase; that item is
            // what removal is asked for.
            var first = Choose(model, "01. .0010", "Bord", "Phase2");

            // The steps of "Entfernen" (Picker_DeleteClick) on two picked objects: one transaction, committed. The handler
            // itself cannot run here (ImportDialog is a WPF window, its argument a WPF type), so whether it commits is
            // checked by reading it; this test cannot see it.
            using (var ta = db.TransactionManager.StartTransaction())
            {
                // Only the line and the COGO point are treated as picked; the circle and fitting
                // keep both items until DeleteProperties.
                foreach (var id in new[] { Id(db, 0x101), Id(db, 0x104) })
                    GaebExtendedDataProperties.RemoveSepecificItem(ta, id, first);
                ta.Commit();
            }
            // The remaining set may be the numbered one with "ItemPosition-1", hence the prefix
            // match.
            Assert.Equal("01.02.0020", Sets(db, 0x101).Values.Single().First(p => p.Key.StartsWith("ItemPosition")).Value);
            Assert.Equal("01.02.0020", Sets(db, 0x104).Values.Single().First(p => p.Key.StartsWith("ItemPosition")).Value);
            Assert.EndsWith("100 m\\P01.02.0020", Labels(db)["257"]);

            // Cancel removes all of the model's items from every object, so no GAEB label is left
            // on any handle.
            GaebExtendedDataProperties.DeleteProperties(model);
            Assert.Empty(Sets(db, 0x101));
            Assert.Empty(Sets(db, 0x104));
            Assert.Empty(Labels(db));
        }

        [Fact]
        public void DeleteCommand_RemovesGaebLabelsAndSets_KeepsOthers()
        {
            var db = Assigned();
            using (var ta = db.TransactionManager.StartTransaction())
            {
                var definitions = new DictionaryPropertySetDefinitions(db);
                var other = new PropertySetDefinition();
                other.Definitions.Add(new PropertyDefinition { Name = "Material" });
                definitions.AddNewRecord("Other", other);
                ta.AddNewlyCreatedDBObject(other, true);
                PropertyDataServices.AddPropertySet(ta.GetObject(Id(db, 0x101), OpenMode.ForWrite), other.ObjectId);
                ta.Commit();
            }

            // Labels are removed first and property sets after, in the order the command's two
            // steps are called here.
            GaebLabels.DeleteLabels();
            GaebExtendedDataProperties.RemovePropertiesFromAllEntities();

            Assert.Equal(new[] { "Other" }, Sets(db, 0x101).Keys);
            Assert.Empty(Sets(db, 0x104));
            Assert.Empty(Labels(db));
            // The note label 0x205 of style "Other" must survive, so deletion goes by label style.
            Assert.True(Id(db, 0x205).GetObject(OpenMode.ForRead) is NoteLabel { IsErased: false });
        }

        [Fact]
        public void CreateLabelsCommand_LabelsEachTaggedObjectWithItsPositions()
        {
            var db = Assigned();
            // With the labels removed, any label found later can only come from the property sets.
            GaebLabels.DeleteLabels();

            GaebLabels.CreateLabelsForAllEntities();

            var labels = Labels(db);
            Assert.Equal(new[] { "257", "258", "260", "273" }, labels.Keys.OrderBy(k => k));
            // A point label shows raw description "BA" and point number 7 from the drawing in
            // place of layer and length.
            Assert.Equal("Punkt: 260\\PBA\\P7\\P01. .0010", labels["260"]);
        }

        [Fact]
        public void Report_GroupsObjectsByProjectAndPosition_WithTotals()
        {
            var db = Assigned();

            var project = Report.Report.GetProjects(db).Single();
            Assert.Equal("Ortsdurchfahrt", project.Name);
            var position = project.Positions.Single();
            Assert.Equal("01. .0010", position.Properties.ItemPosition);
            Assert.Equal(131.416, position.GetTotalLineLenth(), 3);
            Assert.Equal(1, position.Points.Count);

            // HtmlReporter is not public, so it is built with Activator from the report path and
            // the projects.
            var reporterType = typeof(ImportViewModel).Assembly.GetType("GaebImport.Report.HtmlReporter");
            var reporter = Activator.CreateInstance(reporterType, Report.Report.GetReportPath(db), new[] { project });
            var html = new StringWriter();
            ((IHtmlContent)reporterType.GetMethod("toReport", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(reporter, null)).WriteTo(html, HtmlEncoder.Default);
            Assert.Contains("Gesamtsumme Position:01. .0010[ m ]", html.ToString());
            Assert.Contains(">131.416<", html.ToString());
            Assert.Contains(">" + Path.GetFileName(db.Filename) + "<", html.ToString()); // the header names the drawing
        }

        [Fact]
        public void PhaseFilter_HidesTheObjectsWithoutItemsOfThePhase()
        {
            var db = Assigned();
            // Sorted raw handle values let the results be compared with the hex handles from the
            // JSON.
            long[] Handles(IEnumerable<ObjectId> ids) => ids.Select(id => id.Handle.Value).OrderBy(h => h).ToArray();

            Assert.Equal(new long[] { 0x101, 0x102, 0x104, 0x111 }, Handles(GaebExtendedDataProperties.GetAllEntitiesWithGaebItems("Phase2")));
            Assert.Empty(GaebExtendedDataProperties.GetAllEntitiesWithGaebItems("Phase1"));
            // The empty phase gives the same objects as Phase2, so it selects every tagged object
            // whatever its phase.
            Assert.Equal(new long[] { 0x101, 0x102, 0x104, 0x111 }, Handles(GaebExtendedDataProperties.GetAllEntitiesWithGaebItems("")));

            HasGaebProperties.AddOverrule(true, "Phase2");
            // The overrule is removed in finally so that a failed assertion does not leave it
            // active for the following tests.
            try { Assert.Equal(new long[] { 0x103, 0x105 }, Handles(HasGaebProperties.Instance.IdFilter)); }
            finally { HasGaebProperties.RemoveOverrule(); }
        }
    }
}
