/*
 * Tests for the superelevation label plug-in, built on a CreateWedge whose constructor is bypassed
 * by reflection. Its private fields are set by hand instead. CreateAllLabels plays the dialog's
 * OK: it fills a DialogData, saves the chosen codes in the user settings, then calls the private
 * CreateAll and CreateWedgeToStations in that order. Labels, Attributes and Heights read the block
 * references and definitions back for assertions. The plug-in's settings are reached through
 * reflection and reset whenever a drawing opens. Tests run one at a time because the settings, the
 * editor streams and the active drawing are static.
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
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using TELNERIO.Wedge;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace C3D.SuperelevationLabels.Tests
{
    // road.dwg: alignment "Road" (handle 100) with profile 200; corridor 400 applies assembly 300 from station 10 to 80:
    // Belag -3.5..0 at -2.5 %, 0..3 at -2 %, Gehweg 3..5 at +2 % (code Top on all three).
    // Every command stops under Mono in CreateWedge's constructor, which names WPF's MessageBox (PresentationFramework
    // is absent here). The tests build CreateWedge without it (the alignment given instead of picked) and run what the
    // commands run after their dialogs.
    public class WedgeTests
    {
        // the plug-in's (internal) user settings
        private static readonly System.Configuration.ApplicationSettingsBase Settings =
            (System.Configuration.ApplicationSettingsBase)typeof(Wedge).Assembly.GetType("TELNERIO.Wedge.Properties.Settings").GetProperty("Default").GetValue(null);

        /// <summary>
        /// Resets the settings, then opens a fresh copy of the drawing and loads the plug-in. This
        /// order means every test starts from default settings and an unchanged drawing.
        /// </summary>
        private static Database Open(Host.PluginHost host)
        {
            GC.KeepAlive(typeof(Alignment));
            Settings.Reset();
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "road.dwg"), Path.Combine(dir, "road.dwg"));
            var db = host.Open(Path.Combine(dir, "road.dwg")).Database;
            host.Load(typeof(Wedge).Assembly.Location);
            // A new writer per drawing, so output checks see only this test's messages.
            Editor.Output = new StringWriter();
            return db;
        }

        /// <summary>
        /// Handle text is hexadecimal: "100" resolves to handle 0x100.
        /// </summary>
        private static ObjectId Id(Database db, string handle) => db.GetObjectId(false, new Handle(Convert.ToInt64(handle, 16)), 0);

        private static CreateWedge NewCreateWedge(Database db)
        {
            // No constructor or field initialiser runs. Every field that the later calls read must
            // be set below, and everything else stays null.
            var cw = (CreateWedge)FormatterServices.GetUninitializedObject(typeof(CreateWedge));
            // Looks fields up by their exact names, spelling included. A renamed field makes
            // GetField return null and fails with a NullReferenceException.
            void Set(string field, object value) => typeof(CreateWedge).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(cw, value);
            Set("_activedocumnet_ACAD", Application.DocumentManager.MdiActiveDocument);
            // The three block name prefixes, as the delete test also uses them.
            Set("_blocklist", new List<string> { "Wedge_", "WedgeL_", "WedgeR_" });
            Set("Offsetlist", new List<OffsetData>());
            Set("_civildata", new CorridorHelper());
            // The property is set through reflection. Its StationList is shared with each
            // DialogData built from it.
            typeof(CreateWedge).GetProperty(nameof(CreateWedge.StationDataList)).SetValue(cw, new StationList(null, 0.01));
            // The alignment is given here instead of being picked on screen.
            cw.WedgeAlignment = (ObjectId<Alignment>)Id(db, "100");
            return cw;
        }

        private static void Call(CreateWedge cw, string method) => typeof(CreateWedge).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cw, new object[0]);

        /// <summary>SuperelevationLabels after OK: the dialog's model, the chosen codes saved, CreateAll, CreateWedgeToStations.</summary>
        private static CreateWedge CreateAllLabels(Database db, Action<DialogData> fill = null)
        {
            var cw = NewCreateWedge(db);
            var dialog = new DialogData(cw.StationDataList) { Alignment = (ObjectId<Alignment>)Id(db, "100") };
            // Lets a test change the dialog, for example its station range, before the codes are
            // saved.
            fill?.Invoke(dialog);
            // CreateAll reads its choices from this field.
            typeof(CreateWedge).GetField("_dialogdata", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(cw, dialog);
            // Every selected code is followed by a comma, so Belag and Gehweg are saved as
            // "Belag,Gehweg,", the form MakeCodeslist needs.
            Settings["CodesList"] = string.Concat(dialog.CodesList.Where(c => c.Select).Select(c => c.CodeName + ","));
            // CreateAll must run before CreateWedgeToStations.
            Call(cw, "CreateAll");
            Call(cw, "CreateWedgeToStations");
            return cw;
        }

        /// <summary>The labels in model space: block name and the attributes STATION, TYP, CODE.</summary>
        private static List<string> Labels(Database db)
        {
            // Gives one string per reference: the block name, then its STATION, TYP and CODE
            // texts. The strings are sorted so insertion order does not matter.
            using (var ta = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                return ms.Cast<ObjectId>().Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>()
                    .Select(br => br.Name + " " + string.Join(" ", br.AttributeCollection.Cast<ObjectId>().Select(a => (AttributeReference)ta.GetObject(a, OpenMode.ForRead))
                        .Where(a => a.Tag == "STATION" || a.Tag == "TYP" || a.Tag == "CODE").Select(a => a.TextString)))
                    .OrderBy(s => s).ToList();
            }
        }

        [Fact]
        public void SuperelevationLabels_RangeWithInterval_WedgePerCodeAndStation()
        {
            var host = new Host.PluginHost();
            var db = Open(host);
            // Typed input queued for the command's prompts; the run still stops at the dialog.
            Editor.Input = new StringReader("100\n");
            host.Run("SuperelevationLabels");
            // This command prints the missing-assembly message rather than throwing it.
            Assert.Contains("PresentationFramework", Editor.Output.ToString());

            // the dialog's choices: the range in its two NumberBoxes (double, turned into Station by Station's TypeConverter
            // as WPF does), layer and text style as the combo boxes' SelectedValuePath "Object.Name" reads them off their items
            db.CreateLayer("Keile");
            using (var ta = db.TransactionManager.StartTransaction())
            {
                var styles = (TextStyleTable)ta.GetObject(db.TextStyleTableId, OpenMode.ForWrite);
                var style = new TextStyleTableRecord { Name = "Schrift" };
                styles.Add(style);
                ta.AddNewlyCreatedDBObject(style, true);
                ta.Commit();
            }
            // Converts a double into a Station, as the dialog's binding does.
            var station = System.ComponentModel.TypeDescriptor.GetConverter(typeof(AutoCAD.Extensions.Civil.DatabaseServices.Station));
            // Single fails if the name is not found among the drawing's own objects.
            Settings["Layer"] = db.GetAllLayerIds().Select(id => id.Object.Name).Single(n => n == "Keile");
            Settings["TextStyle"] = db.GetAllTextStyleIds().Select(id => id.Object.Name).Single(n => n == "Schrift");
            CreateAllLabels(db, dialog =>
            {
                dialog.StartStation = (AutoCAD.Extensions.Civil.DatabaseServices.Station)station.ConvertFrom(30.0);
                dialog.EndStation = (AutoCAD.Extensions.Civil.DatabaseServices.Station)station.ConvertFrom(70.0);
            });

            // Each of the stations 30, 50 and 70 gets one Wedge_1 label for Belag and one WedgeR_1
            // label for Gehweg, which lies only right of the centre line.
            Assert.Equal(new[] { "WedgeR_1 50 FIX Gehweg", "WedgeR_1 30 FIX Gehweg", "WedgeR_1 70 FIX Gehweg",
                "Wedge_1 50 FIX Belag", "Wedge_1 30 FIX Belag", "Wedge_1 70 FIX Belag" }.OrderBy(s => s), Labels(db));
            using (var ta = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                var labels = ms.Cast<ObjectId>().Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>().ToList();
                // The layer and text style from the settings reach every label and every
                // attribute.
                Assert.All(labels, br => Assert.Equal("Keile", br.Layer));
                Assert.All(labels.SelectMany(br => br.AttributeCollection.Cast<ObjectId>()), a => Assert.Equal("Schrift", ((AttributeReference)ta.GetObject(a, OpenMode.ForRead)).TextStyleName));
            }
            // one definition per shape: Belag falls 2.5 % left and 2 % right, Gehweg rises 2 % (right only)
            Assert.Equal(new[] { "2.50%", "2.00%" }, Attributes(db, "Wedge_1", "CROSSL", "CROSSR"));
            // Gehweg lies only on the right, so only one of the two slope tags is present in its
            // definition.
            Assert.Equal(new[] { "2.00%" }, Attributes(db, "WedgeR_1", "CROSSL", "CROSSR"));
        }

        /// <summary>Texts of the attribute definitions with the given tags in a block definition.</summary>
        private static string[] Attributes(Database db, string block, params string[] tags)
        {
            // bt[block] throws if no definition has that name.
            using (var ta = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                return ((BlockTableRecord)ta.GetObject(bt[block], OpenMode.ForRead)).Cast<ObjectId>().Select(id => ta.GetObject(id, OpenMode.ForRead))
                    .OfType<AttributeDefinition>().Where(a => tags.Contains(a.Tag)).Select(a => a.TextString).ToArray();
            }
        }

        /// <summary>Heights of the attributes with the given tag on the labels.</summary>
        private static double[] Heights(Database db, string tag)
        {
            using (var ta = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                // Erased attribute ids are skipped. Distinct folds equal heights, so a one-element
                // result means all the labels agree.
                return ms.Cast<ObjectId>().Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>()
                    .SelectMany(br => br.AttributeCollection.Cast<ObjectId>().Where(a => !a.IsErased).Select(a => (AttributeReference)ta.GetObject(a, OpenMode.ForRead)))
                    .Where(a => a.Tag == tag).Select(a => a.Height).Distinct().ToArray();
            }
        }

        [Fact]
        public void SuperelevationLabelsUpdate_RedrawsTheLabelledStations()
        {
            var db = Open(new Host.PluginHost());
            CreateAllLabels(db);
            var before = Labels(db);
            // Changed only after the first build, so just the update sees the exaggeration.
            Settings["Ueberhoehung"] = 4.0;

            // A fresh instance, so the update has only the drawing to work from.
            NewCreateWedge(db).ChangeWedge();

            // the stations and their kinds are read back from the labels; the wedges are drawn again, now 4-fold exaggerated
            Assert.Equal(before, Labels(db));
            // (heights: right 2 % x 3 x 4 = 0.24 at the centre, left 0.24 + 2.5 % x 3.5 x 4 = 0.59, right edge 0.001)
            Assert.Equal(new[] { 0.24, 0.59, 0.001 }, Attributes(db, "Wedge_1", "DH", "DLH", "DRH").Select(t => Math.Round(double.Parse(t, System.Globalization.CultureInfo.InvariantCulture), 3)));
        }

        [Fact]
        public void SuperelevationLabelsDelete_LabelsOfTheAlignmentInARange_ThenAllWithTheirDefinition()
        {
            var db = Open(new Host.PluginHost());
            CreateAllLabels(db);
            using (var ta = db.TransactionManager.StartTransaction())
            {
                var road = (Alignment)ta.GetObject(Id(db, "100"), OpenMode.ForRead);
                // With the range switched on, only labels between 40 and 60 go, which is the
                // Wedge_ label at 50; six labels become five.
                WedgeBlock.Delete_Alignment_BlockReference("Wedge_", road, "ACHSE", ta, true, 40, 60);
                ta.Commit();
            }
            Assert.Equal(5, Labels(db).Count);
            Assert.DoesNotContain("Wedge_1 50 FIX Belag", Labels(db));

            using (var ta = db.TransactionManager.StartTransaction())
            {
                var road = (Alignment)ta.GetObject(Id(db, "100"), OpenMode.ForRead);
                foreach (var prefix in new[] { "Wedge_", "WedgeL_", "WedgeR_" })
                    WedgeBlock.Delete_Alignment_BlockReference(prefix, road, "ACHSE", ta, false, 0, 0);
                ta.Commit();
            }
            Assert.Empty(Labels(db));
            using (var ta = db.TransactionManager.StartTransaction())
                Assert.False(((BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead)).Has("Wedge_1"));
        }

        [Fact]
        public void AllAttributeChange_TextHeightFollowsTheAnnotationScale()
        {
            var host = new Host.PluginHost();
            var db = Open(host);
            CreateAllLabels(db);
            // At annotation scale 1 the BREITE text is 1.5 high.
            Assert.Equal(new[] { 1.5 }, Heights(db, "BREITE"));
            // Scale 0.5 doubles the height: 1.5 / 0.5 = 3. The system variable is restored in
            // finally so later tests start at 1.
            Application.SetSystemVariable("CANNOSCALEVALUE", 0.5);
            try
            {
                host.Run("ALLATTRIBUTECHANGE");
                Assert.Equal(new[] { 3.0 }, Heights(db, "BREITE"));
                Assert.Equal(0.5, (double)Settings["CannoScale"]);
            }
            finally { Application.SetSystemVariable("CANNOSCALEVALUE", 1.0); }
        }

        [Fact]
        public void AllAttributeChange_ALabelOnALockedLayer_IsReportedAndNothingChanges()
        {
            var host = new Host.PluginHost();
            var db = Open(host);
            CreateAllLabels(db);
            db.CreateLayer("Gesperrt");
            using (var ta = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                // One WedgeR_1 label is moved onto a new layer, which is then locked in the same
                // transaction.
                ms.Cast<ObjectId>().Select(id => ta.GetObject(id, OpenMode.ForWrite)).OfType<BlockReference>().First(br => br.Name == "WedgeR_1").Layer = "Gesperrt";
                ((LayerTableRecord)ta.GetObject(((LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForRead))["Gesperrt"], OpenMode.ForWrite)).IsLocked = true;
                ta.Commit();
            }
            Application.SetSystemVariable("CANNOSCALEVALUE", 0.5);
            try
            {
                host.Run("ALLATTRIBUTECHANGE");
                // the Wedge_1 labels come first: their new heights are not committed without the WedgeR_1 ones
                Assert.Contains("Fehler: eOnLockedLayer", Editor.Output.ToString());
                // The heights are still 1.5 on every label, the unlocked ones included.
                Assert.Equal(new[] { 1.5 }, Heights(db, "BREITE"));
            }
            finally { Application.SetSystemVariable("CANNOSCALEVALUE", 1.0); }
        }

        [Fact]
        public void AllAttributeChange_RunTwiceInAPaperLayout_RebuildsTheAttributesEachTime()
        {
            var host = new Host.PluginHost();
            var db = Open(host);
            CreateAllLabels(db);
            // The command is run in a paper layout; model space is restored in finally.
            LayoutManager.Current.CurrentLayout = "Layout1";
            try
            {
                Application.SetSystemVariable("CANNOSCALEVALUE", 0.5);
                host.Run("ALLATTRIBUTECHANGE");
                Application.SetSystemVariable("CANNOSCALEVALUE", 0.25);
                host.Run("ALLATTRIBUTECHANGE");
                Assert.DoesNotContain("Fehler", Editor.Output.ToString());
                // The second run scales from the original: 1.5 / 0.25 = 6, not 3 / 0.25.
                Assert.Equal(new[] { 6.0 }, Heights(db, "BREITE"));
            }
            finally
            {
                LayoutManager.Current.CurrentLayout = "Model";
                Application.SetSystemVariable("CANNOSCALEVALUE", 1.0);
            }
        }

        [Fact]
        public void SuperelevationLabels_AttributeDefinitionsOnTheLayerOfTheSettings()
        {
            var db = Open(new Host.PluginHost());
            db.CreateLayer("Keile");
            // Set as a plain name, without going through the layer objects.
            Settings["Layer"] = "Keile";
            CreateAllLabels(db);
            using (var ta = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                var attdefs = ((BlockTableRecord)ta.GetObject(bt["Wedge_1"], OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<AttributeDefinition>().ToList();
                Assert.NotEmpty(attdefs);
                // Not only the references but also the attribute definitions inside Wedge_1 use
                // the settings' layer.
                Assert.All(attdefs, a => Assert.Equal("Keile", a.Layer));
            }
        }

        [Fact]
        public void RemovePoints_TwoEntriesCoveringOneSegment_RemoveOnlyThatSegment()
        {
            // No fields are needed: RemovePoints works only on its arguments.
            var cw = (CreateWedge)FormatterServices.GetUninitializedObject(typeof(CreateWedge));
            var other = new[] { new Point2d(5, 0), new Point2d(7, 0) };
            var saved = new List<Point2d[]> { new[] { new Point2d(0, 0), new Point2d(2, 0) }, other };
            // The first entry equals a saved segment; the second matches nothing.
            var remove = new List<Point2d[]> { new[] { new Point2d(0, 0), new Point2d(2, 0) }, new[] { new Point2d(0, 1), new Point2d(2, 1) } };

            typeof(CreateWedge).GetMethod("RemovePoints", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cw, new object[] { saved, remove });

            // Only the equal segment is removed; the unmatched entry removes nothing.
            Assert.Equal(new[] { other }, saved);
        }

        [Fact]
        public void CalculatedAssemblyData_LeftSlopeOfAnOuterFirstSegment()
        {
            // no applied assembly: the segments are added as the links would give them (offset, elevation)
            var data = new LocalAssemblyData(null, "", Point3d.Origin, 0, null);
            // Each entry holds start and end as (offset, elevation), plus two unused origin
            // points.
            data.Add(new[] { new Point2d(-3, 0.10), new Point2d(-1, 0.14), Point2d.Origin, Point2d.Origin });
            data.Add(new[] { new Point2d(-1, 0.14), new Point2d(0, 0.16), Point2d.Origin, Point2d.Origin });
            data.Add(new[] { new Point2d(0, 0.16), new Point2d(3, 0.10), Point2d.Origin, Point2d.Origin });

            data.CalculatedAssemblyData(Point3d.Origin);

            // The outermost left segment rises 0.04 over 2 m (from 0.10 at −3 to 0.14 at −1), so
            // its slope is 0.02.
            Assert.Equal(0.02, Math.Tan(data.m_dAngleL), 6);
        }

        [Fact]
        public void SuperelevationLabelsDialog_ModelListsTheCorridorCodesAndRegionRange()
        {
            var db = Open(new Host.PluginHost());
            var cw = NewCreateWedge(db);
            var dialog = new DialogData(cw.StationDataList) { Alignment = (ObjectId<Alignment>)Id(db, "100") };

            // sorted by first letter; selected as the saved selection lists them
            Assert.Equal(new[] { "Belag True", "Gehweg True", "Top False" }, dialog.CodesList.Select(c => c.CodeName + " " + c.Select));
            // The range starts and ends where the corridor region does, at 10 and 80.
            Assert.Equal(10, dialog.StartStation.Value);
            Assert.Equal(80, dialog.EndStation.Value);
        }

        [Fact]
        public void MakeCodeslist_NoSelectionSelectsAll_SelectionNeedsTheTrailingComma()
        {
            // With no saved selection, every code is selected.
            Assert.All(CreateWedge.MakeCodeslist(new List<string> { "Top", "Belag" }, null), c => Assert.True(c.Select));
            // "Rand" has no trailing comma in the saved text, so it stays unselected; the result
            // is sorted by name.
            var codes = CreateWedge.MakeCodeslist(new List<string> { "Top", "Belag", "Rand" }, "Belag,Rand");
            Assert.Equal(new[] { "Belag True", "Rand False", "Top False" }, codes.Select(c => c.CodeName + " " + c.Select));
        }

        [Fact]
        public void CommaDelimiter_WritesStationAndSlopesWithComma()
        {
            var db = Open(new Host.PluginHost());
            // The comma delimiter also changes the decimal sign in the slope texts.
            Settings["Delimiter"] = "Comma";
            CreateAllLabels(db);
            Assert.Equal(new[] { "2,50%", "2,00%" }, Attributes(db, "Wedge_1", "CROSSL", "CROSSR"));
        }
    }
}
