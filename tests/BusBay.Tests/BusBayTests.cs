using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using BusBay.Model.Common;
using BusBay.Model.Linking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BusBay.Tests
{
    // The add-in cannot be created under Mono: its constructor calls a static of Settings, the dialogs' view model,
    // whose WPF-typed fields stop the type from loading. The tests run the add-in's static constructor (which
    // registers the link manager), and call what the dialog's OK, its station pick and the Yes of DeleteBusBays hand on to.
    // road.dwg: main alignment "Road" (handle 100) from (0,0) to (300,0), one alignment style and one label set.
    public class BusBayTests
    {
        /// <summary>
        /// The tests expect a bay of this type to reach 3 below the road and to end between X 100
        /// and 104 when picked at station 50.
        /// </summary>
        private static readonly BayDefination Standard = new BayDefination("Standard", 20, 30, 30, 20, 15, 20, 15, 3);
        /// <summary>
        /// Shared by every test; each Open opens road.dwg again in the same host.
        /// </summary>
        private static Host.PluginHost host;

        private static Document Open()
        {
            // A fresh writer per test, so output of one test never shows in another.
            Editor.Output = new StringWriter();
            host = host ?? new Host.PluginHost();
            var doc = host.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "road.dwg"));
            // The runtime runs a static constructor only once per AppDomain, so the link manager
            // is registered once, however many tests call this.
            RuntimeHelpers.RunClassConstructor(typeof(BusBayAddin).TypeHandle);
            return doc;
        }

        private static ObjectId Road(Document doc) => doc.Database.GetObjectId(false, new Handle(0x100), 0);

        /// <summary>
        /// The bay is created, saved to its extension dictionary and linked between the start and
        /// the end of a command, as the add-in does inside CreateBusBay.
        /// </summary>
        private static ObjectId Create(Document doc, Side side = Side.Right, YesNO dynamicLink = YesNO.Yes, Direction direction = Direction.In)
        {
            // as BusBayAddin.CreateBusBay after OK
            var b = new BusBayMain(Standard, side, 50, direction, Road(doc), dynamicLink);
            doc.RaiseCommandWillStart("CreateBusBay");
            var id = b.CreateBusBay("BusBay", doc.Database.LayerZero, "", "");
            ExtensionDictionaryHelper.SaveTo(id, b);
            DocumentEventHandlers.Get<BusBayLinkManager>(doc).Link(Road(doc), id);
            doc.RaiseCommandEnded("CreateBusBay");
            return id;
        }

        private static T Read<T>(ObjectId id, Func<Alignment, T> read)
        {
            using (var ta = id.Database.TransactionManager.StartTransaction())
                return read((Alignment)ta.GetObject(id, OpenMode.ForRead));
        }

        /// <summary>
        /// Samples 41 points at equal lengths, both ends included (i = 0 and i = 40).
        /// </summary>
        private static Point3d[] Points(ObjectId id) => Read(id, a => Enumerable.Range(0, 41).Select(i => a.GetPointAtDist(a.Length * i / 40)).ToArray());

        private static void MoveRoad(Document doc, double dy)
        {
            doc.RaiseCommandWillStart("MOVE");
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                ((Alignment)ta.GetObject(Road(doc), OpenMode.ForWrite)).TransformBy(Matrix3d.Displacement(new Vector3d(0, dy, 0)));
                ta.Commit();
            }
            doc.RaiseCommandEnded("MOVE");
        }

        [Fact]
        public void CreateBusBay_OkOnTheRight_AlignmentFromTheRoadOutToDepthTAndBack()
        {
            var doc = Open();
            var id = Create(doc);
            var points = Points(id);
            Assert.Equal("BusBay", Read(id, a => a.Name));
            Assert.Equal("Standard", Read(id, a => a.StyleName));
            // The road runs along +X from (0,0), so station 50 is the point (50,0).
            Assert.Equal(0, points.First().DistanceTo(new Point3d(50, 0, 0)), 6);
            Assert.Equal(0, points.Last().Y, 6);
            // On the right of a road running in +X, the bay lies at negative Y, down to the depth
            // of 3.
            Assert.All(points, p => Assert.InRange(p.Y, -3 - 1e-6, 1e-6));
            Assert.Equal(-3, points.Min(p => p.Y), 6);
            Assert.InRange(points.Last().X, 100, 104);
            var stored = new BusBayMain(ExtensionDictionary.Get(id, CivilHelper.BusBayKey, OpenMode.ForRead));
            Assert.Equal(Standard, stored.Bay);
            Assert.Equal(50, stored.PickedStation);
            Assert.Equal(Road(doc), (ObjectId)stored.AlignmentID);
        }

        [Fact]
        public void CreateBusBay_RoadStartingAtStation1000_SameBayAtTheSamePlace()
        {
            Open();
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg");
            // Only takes effect if road.dwg holds exactly this text. The road then starts at
            // station 1000, so station 1050 lies 50 along it, at the same place as station 50 in
            // the other tests.
            File.WriteAllText(path, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "road.dwg")).Replace("\"Name\": \"Road\",", "\"Name\": \"Road\", \"StartingStation\": 1000,"));
            var doc = host.Open(path);
            // Not linked and no command events: only the geometry is checked.
            var points = Points(new BusBayMain(Standard, Side.Right, 1050, Direction.In, Road(doc), YesNO.No).CreateBusBay("BusBay", doc.Database.LayerZero, "", ""));
            Assert.Equal(0, points.First().DistanceTo(new Point3d(50, 0, 0)), 6);
            Assert.Equal(-3, points.Min(p => p.Y), 6);
            Assert.InRange(points.Last().X, 100, 104);
        }

        [Fact]
        public void CreatePolyline_LeftSide_BayOnTheLeftAndTheTypeLeftUnflipped()
        {
            var doc = Open();
            var bay = new BayDefination("Asym", 10, 20, 30, 40, 12, 20, 18, 3);
            var id = new BusBayMain(bay, Side.Left, 50, Direction.In, Road(doc), YesNO.No).CreateBusBay("BusBay", doc.Database.LayerZero, "", "");
            Assert.All(Points(id), p => Assert.InRange(p.Y, -1e-6, 3 + 1e-6));
            // The caller's type must not be mirrored in place for the left side.
            Assert.Equal(new BayDefination("Asym", 10, 20, 30, 40, 12, 20, 18, 3), bay);
            // Without a bay type no alignment is made and the result is ObjectId.Null.
            Assert.True(new BusBayMain(null, Side.Left, 50, Direction.In, Road(doc), YesNO.No).CreateBusBay("BusBay", doc.Database.LayerZero, "", "").IsNull);
        }

        [Fact]
        public void PickStation_PointBesideTheRoad_ItsStation()
        {
            var doc = Open();
            var b = new BusBayMain(Standard, Side.Right, 0, Direction.In, Road(doc), YesNO.Yes);
            // A typed point beside the road gives the station of its foot on the road: (120.5,-7)
            // gives 120.5.
            Editor.Input = new StringReader("120.5,-7\n");
            Assert.Equal(120.5, b.GetMouseStation(Road(doc), 0), 6);
            // A cancelled pick returns the station passed in (33).
            Editor.Input = new StringReader("Cancel\n");
            Assert.Equal(33, b.GetMouseStation(Road(doc), 33));
        }

        [Fact]
        public void LinkedBusBay_RoadMoved_RebuiltInPlaceOnlyWithDynamicLink()
        {
            var doc = Open();
            var linked = Create(doc);
            var unlinked = Create(doc, dynamicLink: YesNO.No);
            var before = Points(unlinked);
            MoveRoad(doc, 10);
            // Rebuilt in place: the linked bay keeps its ObjectId.
            Assert.False(linked.IsErased);
            // The road moved up by 10, so the bay's lowest point goes from -3 to 10 - 3 = 7.
            Assert.Equal(10 - 3, Points(linked).Min(p => p.Y), 6);
            Assert.Equal(before, Points(unlinked));
            // The rebuild must leave no alignment named "Dummy..." behind.
            Assert.DoesNotContain(CivilDocumentIds(doc), id => Read(id, a => a.Name).StartsWith("Dummy"));
        }

        [Fact]
        public void LinkedBusBay_OppositeDirection_RebuiltWithItsDirection()
        {
            var doc = Open();
            var id = Create(doc, direction: Direction.OppositeDirection);
            var before = Points(id);
            MoveRoad(doc, 10);
            // Every point moves by exactly (0,10), so the rebuild keeps the opposite direction
            // rather than falling back to In.
            Assert.All(Points(id).Zip(before, (p, q) => p.DistanceTo(q + new Vector3d(0, 10, 0))), d => Assert.Equal(0, d, 6));
        }

        private static ObjectId[] CivilDocumentIds(Document doc)
            => Autodesk.Civil.ApplicationServices.CivilDocument.GetCivilDocument(doc.Database).GetAlignmentIds().Cast<ObjectId>().ToArray();

        [Fact]
        public void DeleteBusBays_Yes_ErasesTheBaysOnly()
        {
            var doc = Open();
            var id = Create(doc);
            CivilHelper.DeleteAllBusBays();
            Assert.True(id.IsErased);
            Assert.False(Road(doc).IsErased);
        }

        [Fact]
        public void BayTypes_AddEditDelete_WrittenToTheFolderCsv()
        {
            // A new random folder per run, so the CSV starts empty and no other test shares it.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            CSV.AddEntity(Standard, folder);
            var edited = new BayDefination("Wide", 20, 30, 30, 20, 15, 40, 15, 3.5);
            CSV.AddEntity(new BayDefination("Short", 10, 10, 10, 10, 5, 10, 5, 2.5), folder);
            // Editing replaces the type at its own place: "Wide" stays first, ahead of "Short".
            CSV.EditEntity(Standard, edited, folder);
            Assert.Equal(new[] { "Wide", "Short" }, CSV.GetBusBays(folder).Select(b => b.Name));
            Assert.Equal(edited, CSV.GetBusBays(folder)[0]);
            CSV.DeleteEntity(edited, folder);
            // Here the overload given a type lists the folder's remaining type followed by
            // Standard.
            Assert.Equal(new[] { "Short", "Standard" }, CSV.GetBusBays(Standard, folder).Select(b => b.Name));
        }
    }
}
