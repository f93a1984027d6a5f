/*
 * Checks the viewport grid labeling against one viewport in a new paper-space drawing. Open
 * creates an empty drawing in a temp file, loads the add-in, switches TileMode off and adds the
 * viewport. Fill and the reflection helper Call build Settings and Labeling without their
 * constructors and invoke their private steps directly. GridLines lays out the 50-unit paper grid
 * that those steps consume. Checks cover the paper-to-model matrix, the placement of offset lines,
 * the block and groups with their ticks and texts, the settings stored with a group, and handle
 * lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;
using ViewPortLabeling.Helpers;
using ViewPortLabeling.Linking;
using ViewPortLabeling.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ViewPortLabeling.Tests
{
    // The command stops under Mono where Settings and Labeling reach code that names WPF's MessageBox (PresentationFramework
    // is absent here); the tests fill the settings as the command would and run the WPF-free steps of the grid.
    public class ViewPortLabelingTests
    {
        // A 220 x 150 viewport centred at (150,100) on paper, showing model space round (1000,2000) at 1:2.
        private static (Host.PluginHost host, Database db, ObjectId vpId) Open(double twist = 0)
        {
            // Each call writes a new temp file with an empty object list, so every test and the
            // twisted viewport get a separate drawing.
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "{\"Objects\": []}");
            var host = new Host.PluginHost();
            var db = host.Open(path).Database;
            host.Load(typeof(Runtime.ViewPortLabelingApp).Assembly.Location);
            Editor.Output = new StringWriter();
            // With TileMode off, CurrentSpaceId is the paper-space block, which is where the
            // viewport is appended.
            db.TileMode = false;
            using var tr = db.TransactionManager.StartTransaction();
            var paper = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
            // Paper edges run from x 40 to 260 and from y 25 to 175. At CustomScale 0.5, one paper
            // unit shows two model units.
            var vp = new Viewport { CenterPoint = new Point3d(150, 100, 0), Width = 220, Height = 150, ViewCenter = new Point2d(1000, 2000), CustomScale = 0.5, TwistAngle = twist };
            var vpId = paper.AppendEntity(vp);
            tr.AddNewlyCreatedDBObject(vp, true);
            tr.Commit();
            return (host, db, vpId);
        }

        // What the command's Settings(viewport) holds with 100 m spacing and the start point (800,1900) it works out.
        private static Settings Fill(ObjectId vpId)
        {
            // The constructor is skipped, so none of its code runs; every field the grid steps
            // read has to be set by hand below.
            var s = (Settings)FormatterServices.GetUninitializedObject(typeof(Settings));
            s.AllLayers = CivilHelper.GetLayerIDS();
            s.TextStyles = CivilHelper.GetTextStyles();
            // The first layer and the first text style are used; the restore check at the end
            // expects them to be layer "0" and style "Standard".
            s.Layer = (ObjectId<LayerTableRecord>)s.AllLayers.Keys.First();
            s.TextStyle = s.TextStyles.Keys.First();
            s.ViewPortID = vpId;
            s.GridID = "g1";
            // A spacing of 100 model units is 50 paper units at 1:2, matching the spacing
            // GridLines uses.
            s.DistanceInX = s.DistanceInY = 100;
            // (800,1900) is the model point under paper (50,50): (50-150)*2+1000 = 800 and
            // (50-100)*2+2000 = 1900.
            s.StartX = 800; s.StartY = 1900;
            s.ScaleLength = 3; s.TextHeight = 2.5; s.GridLength = 2;
            // Only the left side (ticks outside) and the right side (ticks inside) carry ticks,
            // and only the top-right corner gets an edge text.
            s.scaleLocationLeft = ScaleLocation.Outside; s.scaleLocationRight = ScaleLocation.Inside;
            s.scaleLocationTop = ScaleLocation.None; s.scaleLocationButtom = ScaleLocation.None;
            s.YesNoTopRight = YesNo.Yes; s.YesNoTopLeft = s.YesNoButtomLeft = s.YesNoButtomRight = YesNo.No;
            return s;
        }

        /// <summary>
        /// Starting at paper (50,50), lines are offset every 50 units up to the boundary. Vertical
        /// lines come out at x 50 to 250 and run to the top edge at 175. Horizontal lines come out
        /// at y 50 to 150 and run to the right edge at 260.
        /// </summary>
        private static (List<Line> vertical, List<Line> horizontal) GridLines(ViewPortGeometry g, Transaction tr, BlockTableRecord paper)
        {
            var start = new Point3d(50, 50, 0);
            return (CivilHelper.GetOffsetLinesNew(50, new Line(start, start + Vector3d.YAxis * 50), g.Boundary, true, tr, paper, g.MaximumXPS),
                    CivilHelper.GetOffsetLinesNew(50, new Line(start, start + Vector3d.XAxis * 50), g.Boundary, false, tr, paper, g.MaximumYPS));
        }

        /// <summary>
        /// Finds a non-public instance method by name and invokes it; the result comes back boxed
        /// as object, or null for a void method.
        /// </summary>
        private static object Call(object target, string name, params object[] args) =>
            target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);

        [Fact]
        public void ViewPortGrid_PicksTheViewport_StopsAtTheWpfMessageBox_CancelDoesNothing()
        {
            var (host, db, vpId) = Open();
            // The viewport's handle answers the pick prompt; the run then throws once the command
            // reaches code that needs PresentationFramework.
            Editor.Input = new StringReader(vpId.Handle + "\n");
            var e = Assert.ThrowsAny<Exception>(() => host.Run("ViewPortGrid"));
            Assert.Contains("PresentationFramework", e.Message);
            Assert.Contains("Pick a viewport", Editor.Output.ToString());

            // Answering "Cancel" instead adds nothing, so paper space still holds only the
            // viewport.
            Editor.Input = new StringReader("Cancel\n");
            host.Run("ViewPortGrid");
            using var tr = db.TransactionManager.StartTransaction();
            Assert.Single((BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead));
        }

        [Fact]
        public void Transformation_MapsPaperToModel_ByScaleCentreAndTwist()
        {
            var (_, db, vpId) = Open();
            var vp = (Viewport)vpId.Open(OpenMode.ForRead);
            var m = Transformation.GetMatrixFromPaperSpaceToModelSpace(vp);
            // Paper (50,50) lies 100 left and 50 below the centre, which doubles to (-200,-100)
            // around model (1000,2000), giving (800,1900).
            Assert.True(new Point3d(50, 50, 0).TransformBy(m).IsEqualTo(new Point3d(800, 1900, 0)));
            Assert.Equal(50, Transformation.GetLengthInPaperSpaceFromModelSpace(vp, 100), 9);
            Assert.Equal(200, Transformation.GetLengthInModelSpaceFromPaperSpace(vp, 100), 9);

            var (_, _, twistedId) = Open(Math.PI / 2);
            var twisted = (Viewport)twistedId.Open(OpenMode.ForRead);
            // A twist of 90° shows model +X pointing up on paper.
            var toModel = Transformation.GetMatrixFromPaperSpaceToModelSpace(twisted);
            // Ten units up on paper become 20 units along model X: the 1:2 scale combined with the
            // 90° twist.
            var step = new Point3d(150, 110, 0).TransformBy(toModel) - new Point3d(150, 100, 0).TransformBy(toModel);
            Assert.True(step.IsEqualTo(new Vector3d(20, 0, 0)), step.ToString());
        }

        [Fact]
        public void OffsetLines_StartInfoReachesTheLowerLeftGridPoint_GridLinesRunFromStartToTheFarEdges()
        {
            var (_, db, vpId) = Open();
            var g = new ViewPortGeometry(vpId);
            // Stepping 50 from the middle lines at y 100 and x 150, the last line still inside the
            // boundary lies at 50, since 0 falls outside both 25 and 40.
            Assert.Equal(50, CivilHelper.OffsetLinesWithoutTrim(g.MiddleHLineTwisted, 50, g.Boundary, false).Last().StartPoint.Y, 9);
            Assert.Equal(50, CivilHelper.OffsetLinesWithoutTrim(g.MiddleVLineTwisted, 50, g.Boundary, true).Last().StartPoint.X, 9);

            using var tr = db.TransactionManager.StartTransaction();
            var (vertical, horizontal) = GridLines(g, tr, (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite));
            // A sixth vertical line at 300 would pass the right edge at 260, and a fourth
            // horizontal line at 200 would pass the top edge at 175.
            Assert.Equal(new double[] { 50, 100, 150, 200, 250 }, vertical.Select(l => Math.Round(l.StartPoint.X, 6)));
            Assert.All(vertical, l => Assert.Equal(175, l.EndPoint.Y, 9));
            Assert.Equal(new double[] { 50, 100, 150 }, horizontal.Select(l => Math.Round(l.StartPoint.Y, 6)));
            Assert.All(horizontal, l => Assert.Equal(260, l.EndPoint.X, 9));
        }

        [Fact]
        public void Labeling_TicksAndLabelsEdges_GroupsKeepTheSettings_EditRestoresThem()
        {
            var (_, db, vpId) = Open();
            var settings = Fill(vpId);
            // Labeling is also built without its constructor; the fields behind its _Settings and
            // vpgeometry properties are set by reflection.
            var labeling = (Labeling)FormatterServices.GetUninitializedObject(typeof(Labeling));
            foreach (var (field, value) in new (string, object)[] { ("_Settings", settings), ("vpgeometry", new ViewPortGeometry(vpId)) })
                typeof(Labeling).GetField($"<{field}>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(labeling, value);
            var blockId = (ObjectId)Call(labeling, "CreateGridBlock");
            // A second call returns the same block id instead of creating another block.
            Assert.Equal(blockId, Call(labeling, "CreateGridBlock"));

            using (var tr = db.TransactionManager.StartTransaction())
            {
                var paper = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                var (vertical, horizontal) = GridLines(new ViewPortGeometry(vpId), tr, paper);
                var psToMs = Transformation.GetMatrixFromPaperSpaceToModelSpace((Viewport)tr.GetObject(vpId, OpenMode.ForRead));
                // Both labeling steps write into paper space within this one transaction, which is
                // committed only after both have run.
                Call(labeling, "AddScaleAndText", db, horizontal, vertical, paper, tr, psToMs);
                Call(labeling, "AddEdgeText", db, paper, tr, psToMs);
                tr.Commit();
            }

            using var ta = db.TransactionManager.StartTransaction();
            var block = (BlockTableRecord)ta.GetObject(blockId, OpenMode.ForRead);
            Assert.Equal(2, block.Cast<ObjectId>().Count(id => ta.GetObject(id, OpenMode.ForRead) is Line));
            var groups = (DBDictionary)ta.GetObject(db.GroupDictionaryId, OpenMode.ForRead);
            var scale = (Group)ta.GetObject(groups.GetAt("ViewPort Scale g1"), OpenMode.ForRead);
            var texts = scale.GetAllEntityIds().Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<MText>().ToList();
            // Only left (outside) and right (inside) carry ticks: one per horizontal line on each.
            Assert.Equal(new[] { "HW= 1900", "HW= 1900", "HW= 2000", "HW= 2000", "HW= 2100", "HW= 2100" }, texts.Select(t => t.Contents).OrderBy(c => c));
            var ticks = scale.GetAllEntityIds().Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<Line>().ToList();
            // Ticks are 3 long (ScaleLength): the left ticks point out from x 40 to 37, and the
            // right ticks point in from 260 to 257.
            Assert.Equal(3, ticks.Count(l => l.EndPoint.X == 37));
            Assert.Equal(3, ticks.Count(l => l.EndPoint.X == 257));
            var edges = (Group)ta.GetObject(groups.GetAt("ViewPort Edges g1"), OpenMode.ForRead);
            // The top-right corner, paper (260,175), maps to model x (260-150)*2+1000 = 1220 and y
            // (175-100)*2+2000 = 2150; \P is the MText paragraph break.
            Assert.Contains(edges.GetAllEntityIds().Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<MText>(), t => t.Contents == @"RW= 1220\PHW= 2150");
            Assert.True(LabelingHelper.IsGridGroup(scale));

            // The settings read back from the scale group match what Fill set, with layer and
            // style given by name and "Edit" as the button text.
            var restored = ExtensionDictionaryHelper.GetSettings(scale.ObjectId);
            Assert.Equal((vpId, "g1", 1900.0, ScaleLocation.Inside, "0", "Standard", "Edit"),
                (restored.ViewPortID, restored.GridID, restored.StartY, restored.scaleLocationRight, restored.LayerName, restored.TextStyleName, restored.OkButtonText));
        }

        [Fact]
        public void GetObjectIdFromHandle_OnlyViewportsAreFound()
        {
            var (_, db, vpId) = Open();
            Assert.Equal(vpId, CivilHelper.GetObjectIdFromHandle(vpId.Handle.ToString()));
            // Layer zero has a valid handle but is not a viewport, so the result is a null id.
            Assert.True(CivilHelper.GetObjectIdFromHandle(db.LayerZero.Handle.ToString()).IsNull);
            // Text that cannot be parsed as a handle also gives a null id instead of an exception.
            Assert.True(CivilHelper.GetObjectIdFromHandle("not a handle").IsNull);
        }
    }
}
