using System.Collections.Generic;
using System.IO;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using EmbankmentHatches.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace C3D.EmbankmentHatches.Tests
{
    // No command of the part reaches the drawing (its dialog is not in the folder): the tests fill the view model as the
    // dialog would, draw as its callers do, and end a command as the host does after the user edits an edge.
    public class EmbankmentHatchTests
    {
        // Upper edge (0,10)-(100,10), lower edge (0,0)-(100,0).
        private const string Drawing = @"{""Objects"": [
 {""Type"": ""Line"", ""Handle"": ""101"", ""StartPoint"": ""0,10,0"", ""EndPoint"": ""100,10,0""},
 {""Type"": ""Line"", ""Handle"": ""102"", ""StartPoint"": ""0,0,0"", ""EndPoint"": ""100,0,0""}]}";

        /// <summary>
        /// Created and loaded with the add-in once; later calls only open drawings in it.
        /// </summary>
        private static Host.PluginHost host;

        private static Document Open(string path = null)
        {
            // Each call without a path writes the two-line drawing to a new temp file, so edits in
            // one test never reach another. A given path (a saved drawing) is opened as it is.
            if (path == null) File.WriteAllText(path = Path.GetTempFileName(), Drawing);
            if (host == null)
            {
                host = new Host.PluginHost();
                host.Load(typeof(EmbankmentHatchesAddIn).Assembly.Location);
            }
            // Reset on every Open; ShowColorDlg reads what was written after it.
            Editor.Output = new StringWriter();
            return host.Open(path);
        }

        /// <summary>
        /// Handles are hexadecimal text, as in the drawing.
        /// </summary>
        private static ObjectId Id(Document doc, string handle) => doc.Database.GetObjectId(false, new Handle(System.Convert.ToInt64(handle, 16)), 0);

        private static void Draw(Document doc)
        {
            var model = new EditHatchDialogModel(doc) { HatchLayer = doc.Database.LayerZero };
            // the edges as the picks leave them (the picks name WPF's MessageBox, which Mono cannot compile)
            model.Boundary = HatchBoundary.FromUpperAndLowerCurve(new[] { new ObjectId<Curve>(Id(doc, "101")) }, new[] { new ObjectId<Curve>(Id(doc, "102")) });
            // The hatch is given the document's link manager, so later edits of the edges redraw
            // it.
            new EmbankmentHatch(model, DocumentEventHandlers.Get<EmbankmentHatchesLinkManager>(doc)).Draw();
        }

        private static List<T> ModelSpace<T>(Database db) where T : Entity
        {
            using (var ta = db.TransactionManager.StartTransaction())
            {
                var space = (BlockTableRecord)ta.GetObject(db.ModelSpaceId, OpenMode.ForRead);
                // Erased objects are skipped, so a replaced reference is not counted.
                return space.Cast<ObjectId>().Where(id => !id.IsErased).Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<T>().ToList();
            }
        }

        private static List<Line> SlopeLines(BlockReference reference)
        {
            using (var ta = reference.Database.TransactionManager.StartTransaction())
            {
                var block = (BlockTableRecord)ta.GetObject(reference.BlockTableRecord, OpenMode.ForRead);
                return block.Cast<ObjectId>().Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<Line>().ToList();
            }
        }

        /// <summary>
        /// The change is made between the start and the end of a command, as the host does; the
        /// checks are made after the command has ended.
        /// </summary>
        private static void Edit(Document doc, string handle, System.Action<Line> change)
        {
            doc.RaiseCommandWillStart("STRETCH");
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                change((Line)ta.GetObject(Id(doc, handle), OpenMode.ForWrite));
                ta.Commit();
            }
            doc.RaiseCommandEnded("STRETCH");
        }

        [Fact]
        public void Draw_ThenEdgeMoved_HatchBlockRedrawnToTheNewEdge()
        {
            var doc = Open();
            Draw(doc);

            var first = ModelSpace<BlockReference>(doc.Database).Single();
            Assert.StartsWith("EmbankmentHatch", first.Name);
            // Only the two edges are left; the boundary's front and back lines were removed by
            // Draw.
            Assert.Equal(2, ModelSpace<Line>(doc.Database).Count); // the front and back lines of the boundary are gone
            // Every slope line starts on the upper edge at Y = 10.
            Assert.All(SlopeLines(first), l => Assert.Equal(10, l.StartPoint.Y, 9));
            string oldBlock = first.Name;

            Edit(doc, "101", l => l.EndPoint = new Point3d(100, 20, 0));

            var redrawn = ModelSpace<BlockReference>(doc.Database).Single();
            Assert.NotEqual(first.ObjectId, redrawn.ObjectId);
            // The old block definition must go with its reference, not stay in the block table.
            Assert.False(doc.Database.BlockTableId.GetObject(OpenMode.ForRead) is BlockTable table && table.Has(oldBlock)); // erased with its reference
            var lines = SlopeLines(redrawn);
            Assert.Contains(lines, l => l.StartPoint.Y > 15);
            // The upper edge now runs from (0,10) to (100,20), so a line starting at X = 40 starts
            // at Y = 10 + 40 / 10 = 14.
            Assert.All(lines, l => Assert.Equal(10 + l.StartPoint.X / 10, l.StartPoint.Y, 6));
        }

        [Fact]
        public void CutSide_DrawnOnTheCutLayerWithTheSavedSettings_KeptWhenRedrawn()
        {
            var doc = Open();
            // the dialog starts from the saved settings (density 5, short lines 50 %) and the user picks the cut side
            var model = new EditHatchDialogModel(doc) { IsCut = true };
            model.Boundary = HatchBoundary.FromUpperAndLowerCurve(new[] { new ObjectId<Curve>(Id(doc, "101")) }, new[] { new ObjectId<Curve>(Id(doc, "102")) });
            new EmbankmentHatch(model, DocumentEventHandlers.Get<EmbankmentHatchesLinkManager>(doc)).Draw();

            var reference = ModelSpace<BlockReference>(doc.Database).Single();
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                var block = (BlockTableRecord)ta.GetObject(reference.BlockTableRecord, OpenMode.ForRead);
                var hatch = block.Cast<ObjectId>().Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<Hatch>().Single();
                Assert.Equal("C-Einschnitt", hatch.Layer);
                Assert.Equal(System.Drawing.Color.FromArgb(205, 173, 137).ToArgb(), hatch.Color.ColorValue.ToArgb());
            }
            var lines = SlopeLines(reference).OrderBy(l => l.StartPoint.X).ToList();
            Assert.All(lines, l => Assert.Equal("C-Einschnitt", l.Layer));
            Assert.Equal(20, lines.Count);
            // The edges are 10 apart: a full line is 10 long, and a short one at 50 % is 5.
            Assert.Equal(new[] { 10.0, 5.0 }, lines.Take(2).Select(l => System.Math.Round(l.Length, 6)));

            Edit(doc, "101", l => l.EndPoint = new Point3d(100, 20, 0));
            // The redraw keeps the cut side and its layer rather than returning to the defaults.
            Assert.All(SlopeLines(ModelSpace<BlockReference>(doc.Database).Single()), l => Assert.Equal("C-Einschnitt", l.Layer));
        }

        [Fact]
        public void LinksKeptInTheSavedDrawing_EditAfterReopening_Redraws()
        {
            var doc = Open();
            Draw(doc);
            var saved = Path.GetTempFileName();
            doc.Database.SaveAs(saved, DwgVersion.Current);

            // Opened in the same host: the links come only from the saved file.
            var reopened = Open(saved);
            var before = ModelSpace<BlockReference>(reopened.Database).Single().ObjectId;
            // The lower edge now starts at (0,-10), so some slope lines end below -5.
            Edit(reopened, "102", l => l.StartPoint = new Point3d(0, -10, 0));

            var after = ModelSpace<BlockReference>(reopened.Database).Single();
            Assert.NotEqual(before, after.ObjectId);
            Assert.Contains(SlopeLines(after), l => l.EndPoint.Y < -5);
        }

        [Fact]
        public void EdgeErased_NothingRedrawn_HatchStays()
        {
            var doc = Open();
            Draw(doc);
            var hatch = ModelSpace<BlockReference>(doc.Database).Single().ObjectId;

            // After its edge is erased the hatch is not redrawn and keeps its ObjectId.
            Edit(doc, "101", l => l.Erase());

            Assert.Equal(hatch, ModelSpace<BlockReference>(doc.Database).Single().ObjectId);
        }

        [Fact]
        public void EdgeOfTwoLines_SecondDrawnBackwards_PointsFollowTheEdge()
        {
            var doc = Open();
            ObjectId second;
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                // the upper edge continues from (100,10) to (150,10), drawn from its far end
                second = new Line(new Point3d(150, 10, 0), new Point3d(100, 10, 0)).AddToDatabase();
                ta.Commit();
            }
            var chain = new LineChain(new[] { new ObjectId<Curve>(Id(doc, "101")), new ObjectId<Curve>(second) });

            // 110 is 100 along the first line plus 10 along the second from its near end (100,10).
            // That gives X = 110, and the direction follows the chain (+X) although the line
            // itself runs toward -X.
            var (point, direction) = chain.GetPointAndDirectionAtDistance(110);

            Assert.Equal(110, point.X, 6);
            Assert.True(direction.X > 0);
        }

        [Fact]
        public void ShowColorDlg_RunsInTheHostAndPrintsTheChosenColour()
        {
            var doc = Open();
            // A Windows Forms timer ticks on the thread whose message loop runs the modal dialog,
            // so it can close the dialog while Run waits.
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                // the user takes the colour the Windows Forms dialog shows
                timer.Tick += (s, e) =>
                {
                    foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Visible).ToList())
                        form.DialogResult = System.Windows.Forms.DialogResult.OK;
                };
                timer.Start();
                host.Run("showColorDlg");
            }
            // The chosen colour is printed as three numbers joined by "--".
            Assert.Matches(@"\d+--\d+--\d+", Editor.Output.ToString());
        }
    }
}
