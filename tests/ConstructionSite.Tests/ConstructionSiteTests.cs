using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using ConstructionSite.BlocksHelpers;
using ConstructionSite.ExtendedData;
using ConstructionSite.Helpers;
using ConstructionSite.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ConstructionSite.Tests
{
    // The window's view model holds a WPF Visibility, which Mono cannot load: the tests do what the window's Insert
    // hands on and pick as Edit does; refresh and 3D run as commands through the host.
    public class ConstructionSiteTests
    {
        // A road line (0,0)-(100,0) and a second line (0,10)-(50,10).
        private const string Drawing = @"{""Objects"": [
 {""Type"": ""Line"", ""Handle"": ""101"", ""StartPoint"": ""0,0,0"", ""EndPoint"": ""100,0,0""},
 {""Type"": ""Line"", ""Handle"": ""102"", ""StartPoint"": ""0,10,0"", ""EndPoint"": ""50,10,0""}]}";

        private static Host.PluginHost host;

        private static Document Open()
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, Drawing);
            if (host == null)
            {
                host = new Host.PluginHost();
                host.Load(typeof(ConstructionSiteAddin).Assembly.Location);
            }
            Editor.Output = new StringWriter();
            return host.Open(path);
        }

        private static ObjectId Id(Document doc, string handle) => doc.Database.GetObjectId(false, new Handle(System.Convert.ToInt64(handle, 16)), 0);

        // Insert: one "Leitbake" every 25 units, 2 units left of the road, grouped into block "Baustelle"; the road
        // gets its unique ID. The range is the window's CurveH: the whole road, or what its start / end picks set.
        private static ObjectId Insert(Document doc, ObjectId road, CurveHelper range = null)
        {
            var placed = new BlocksOnEntity().AddBlocksOnEntity(range ?? new CurveHelper(road), 25, 0, 2, false, true, 0, "Leitbake", ReferencePointType.BottomMiddle, 0, 0, 0, 0, "Baustelle", ObjectId.Null, false, false);
            ExtensionDataHelper.AddDataToCurve(road);
            return placed;
        }

        // The site record Insert's AddData writes would need the view model (WPF, absent under Mono): its key alone
        // marks the set.
        private static void MarkSite(Document doc, ObjectId placed)
        {
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                var site = ta.GetObject(placed, OpenMode.ForWrite);
                site.CreateExtensionDictionary();
                var dictionary = (DBDictionary)ta.GetObject(site.ExtensionDictionary, OpenMode.ForWrite);
                var record = new Xrecord { Data = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataAsciiString, "Leitbake")) };
                dictionary.SetAt("ConstructionSite", record);
                ta.AddNewlyCreatedDBObject(record, true);
                ta.Commit();
            }
        }

        [Fact]
        public void InsertPlacesSignsAlongTheCurveInOneBlock()
        {
            var doc = Open();
            var placed = Insert(doc, Id(doc, "101"));
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                var site = (BlockReference)ta.GetObject(placed, OpenMode.ForRead);
                Assert.Equal("Baustelle", site.Name);
                var signs = ((BlockTableRecord)ta.GetObject(site.BlockTableRecord, OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => (BlockReference)ta.GetObject(id, OpenMode.ForRead)).ToList();
                Assert.All(signs, s => Assert.Equal("Leitbake", s.Name));
                Assert.Equal(new[] { 0.0, 25, 50, 75, 100 }, signs.Select(s => System.Math.Round(s.Position.X, 6)));
                Assert.All(signs, s => Assert.Equal(2, s.Position.Y, 6));
                // The sign definition came from the bundled drawing.
                Assert.True(((BlockTable)ta.GetObject(doc.Database.BlockTableId, OpenMode.ForRead)).Has("Leitbake"));
            }
            Assert.NotNull(Id(doc, "101").GetUniqueID());
        }

        // "Complete length" off: the window's "Select Start Point" / "Select End Point" picks set the range, snapped
        // onto the road; an end before the start is refused.
        [Fact]
        public void InsertPlacesSignsOnThePickedRange()
        {
            var doc = Open();
            var road = Id(doc, "101");
            var range = new CurveHelper(road);
            Editor.Input = new StringReader("10,3\n5,-1\n60,-1\n");
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                range.PickStartPoint(ta, doc.Editor);
                range.PickEndPoint(ta, doc.Editor);
                Assert.Equal(100, range.EndDistance, 6);
                range.PickEndPoint(ta, doc.Editor);
            }
            Assert.Equal(new Point3d(10, 0, 0), range.StartPoint);
            Assert.Equal(60, range.EndDistance, 6);
            var placed = Insert(doc, road, range);
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                var site = (BlockReference)ta.GetObject(placed, OpenMode.ForRead);
                var signs = ((BlockTableRecord)ta.GetObject(site.BlockTableRecord, OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => ((BlockReference)ta.GetObject(id, OpenMode.ForRead)).Position.X);
                Assert.Equal(new[] { 10.0, 35, 60 }, signs.Select(x => System.Math.Round(x, 6)));
            }
        }

        [Fact]
        public void EditPicksOnlyAConstructionSite()
        {
            var doc = Open();
            var placed = Insert(doc, Id(doc, "101"));
            Editor.Input = new StringReader(placed.Handle + "\n");
            Assert.True(BlockReader.SelectConstructionSite().IsNull);
            MarkSite(doc, placed);
            Editor.Input = new StringReader(placed.Handle + "\n");
            Assert.Equal(placed, BlockReader.SelectConstructionSite());
            Assert.Contains("Select Construction Site", Editor.Output.ToString());
        }

        [Fact]
        public void To3DTurnsEachSignOfThePickedSetIntoSolids()
        {
            var doc = Open();
            var placed = Insert(doc, Id(doc, "101"));
            MarkSite(doc, placed);
            Editor.Input = new StringReader(placed.Handle + "\n");
            host.Run("ConstructionSite3D");
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                var blocks = ((BlockTableRecord)ta.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => ta.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>().Where(b => b.Name.StartsWith("Leitbake-3D")).ToList();
                // One 3D block at each sign, 2 left of the road.
                Assert.Equal(new[] { 0.0, 25, 50, 75, 100 }, blocks.Select(b => System.Math.Round(b.Position.X, 6)));
                Assert.All(blocks, b => Assert.Equal(2, b.Position.Y, 6));
                // The beacon's two fills (red panel, white band), each a solid 0.05 deep.
                var solids = ((BlockTableRecord)ta.GetObject(blocks[0].BlockTableRecord, OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => ta.GetObject(id, OpenMode.ForRead)).ToList();
                Assert.Equal(2, solids.Count);
                Assert.All(solids, o => Assert.IsType<Solid3d>(o));
                Assert.Equal(0.25 * 0.2 * 0.05, ((Solid3d)solids[1]).MassProperties.Volume, 9);
                Assert.Equal(new Autodesk.AutoCAD.Colors.Color[] { Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 1), Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 7) }, solids.Cast<Entity>().Select(v => v.Color));
            }
        }

        // Refresh rewrites the curves' records: a curve keeps its ID, so the sets stay linked to it.
        [Fact]
        public void RefreshKeepsTheCurvesUniqueId()
        {
            var doc = Open();
            var road = Id(doc, "101");
            var id = ExtensionDataHelper.AddDataToCurve(road);
            host.Run("ConstructionSiteRefresh");
            Assert.Equal(id, road.GetUniqueID());
        }

        [Fact]
        public void SitesFindTheirCurveByItsUniqueId()
        {
            var doc = Open();
            ObjectId road = Id(doc, "101"), other = Id(doc, "102");
            var first = ExtensionDataHelper.AddDataToCurve(road);
            // A curve keeps its ID.
            Assert.Equal(first, ExtensionDataHelper.AddDataToCurve(road));
            Assert.Equal(road, CurveHelper.GetValidCurveOlD(road, first.Value));
            // A stored handle that now names another curve leads to the curve carrying the ID.
            Assert.Equal(road, CurveHelper.GetValidCurveOlD(other, first.Value));
            ExtensionDataHelper.RemoveExtension(road);
            Assert.True(CurveHelper.GetValidCurveOlD(road, first.Value).IsNull);
        }

        [Fact]
        public void IntervalsAreTrimmedAndThinned()
        {
            Assert.Equal(new[] { 0.0, 20, 40, 60, 80, 100 }, new IntervalHelper(0, 100, 20, 0, 0, 0, 0).GetIntervals());
            Assert.Equal(new[] { 20.0, 40, 60, 80 }, new IntervalHelper(0, 100, 20, 0, 0, 1, 1).GetIntervals());
            Assert.Equal(new[] { 0.0, 20, 60, 80 }, new IntervalHelper(0, 100, 20, 2, 0, 0, 0).GetIntervals());
            Assert.Equal(new[] { 0.0, 60 }, new IntervalHelper(0, 100, 20, 0, 2, 0, 0).GetIntervals());
            // A skip count beyond the list is ignored.
            Assert.Equal(3, new IntervalHelper(0, 10, 5, 0, 0, 9, 0).GetIntervals().Count);
        }

        [Fact]
        public void CurveRangeIsClampedToTheCurve()
        {
            var doc = Open();
            var range = new CurveHelper(Id(doc, "101"), 30, 500);
            Assert.Equal(30, range.StartDistance, 6);
            Assert.Equal(100, range.EndDistance, 6);
            Assert.Equal("Line-0", range.Name);
            var whole = new CurveHelper(Id(doc, "101"), 30, 60, true);
            Assert.Equal(0, whole.StartDistance, 6);
            Assert.Equal(100, whole.EndDistance, 6);
        }

        [Fact]
        public void SignsAreShiftedOntoTheirReferencePoint()
        {
            var doc = Open();
            var road = Id(doc, "101");
            // Top middle of the beacon (1 above its base) on the road; without curve direction the X offset (3) is world X.
            var placed = new BlocksOnEntity().AddBlocksOnEntity(new CurveHelper(road, 0, 10), 10, 3, 0, false, false, 0, "Leitbake", ReferencePointType.TopMiddle, 0, 0, 0, 0, "Top", ObjectId.Null, false, false);
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                var site = (BlockReference)ta.GetObject(placed, OpenMode.ForRead);
                var signs = ((BlockTableRecord)ta.GetObject(site.BlockTableRecord, OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => ((BlockReference)ta.GetObject(id, OpenMode.ForRead)).Position).ToList();
                Assert.Equal(new[] { new Point3d(3, -1, 0), new Point3d(13, -1, 0) }, signs.Select(p => new Point3d(System.Math.Round(p.X, 6), System.Math.Round(p.Y, 6), 0)));
            }
        }
    }
}
