/*
 * Tests the surface-offset and surface-label add-ins against a single-surface drawing. Each test
 * writes the JSON drawing to a temporary file, opens it in the host and then loads the add-in. It
 * drives the add-in's steps either with scripted answers through the Editor streams or by
 * reflection on private members. These streams and the working database are static and shared, so
 * the assembly turns off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SurfaceOffset.Tests
{
    // The commands themselves stop under Mono where the code sets WPF's Mouse.OverrideCursor (PresentationCore is
    // absent here); the tests run the WPF-free steps that the commands hand on to.
    public class SurfaceTests
    {
        // A plane z = 10 + y over a 10 x 10 square with its centre: four triangles round the centre.
        private const string Drawing = @"{""Objects"": [
 {""Type"": ""TinSurface"", ""Handle"": ""100"", ""Name"": ""EG"", ""Points"": [""0,0,10"", ""10,0,10"", ""10,10,20"", ""0,10,20"", ""5,5,15""]},
 {""Type"": ""LabelStyle"", ""Handle"": ""201"", ""Name"": ""Standard"", ""Collection"": ""SurfaceElevationLabelStyles""}]}";

        private static readonly ObjectId[] NoIds = new ObjectId[0];

        /// <summary>
        /// Opens the drawing before loading the add-in, starts a fresh Editor output, and returns
        /// the id of the drawing's first surface (EG, the only one in the drawing).
        /// </summary>
        private static (Host.PluginHost host, Database db, ObjectId surfaceId) Open(Type addin)
        {
            GC.KeepAlive(typeof(TinSurface)); // the Civil stand-in is loaded before the drawing opens, as the host does
            var path = Path.GetTempFileName();
            File.WriteAllText(path, Drawing);
            var host = new Host.PluginHost();
            var db = host.Open(path).Database;
            host.Load(addin.Assembly.Location);
            // A new writer for each test keeps prompts from earlier tests out of this test's
            // output.
            Editor.Output = new StringWriter();
            return (host, db, CivilDocument.GetCivilDocument(db).GetSurfaceIds()[0]);
        }

        [Fact]
        public void SurfaceOffset_EnterTakesDefault_NewSurfaceLiesTheValueAlongTheNormal()
        {
            var (host, db, id) = Open(typeof(SurfaceOffsetAddin));
            Assert.Contains("SurfaceOffset", host.Commands);
            Editor.Input = new StringReader("\n");

            double value = Helpers.CivilHelper.GetOffsetValueFromUser();
            GeometryModification.ExecuteAlgorithm(id, value);

            Assert.Equal(2, value);
            // The new surface is found by the name built from the source name and the value;
            // Single fails if there are none or several.
            var offset = (TinSurface)CivilDocument.GetCivilDocument(db).GetSurfaceIds().Cast<ObjectId>().Select(s => s.GetObject(OpenMode.ForRead)).Single(s => ((TinSurface)s).Name == "EG Offset 2");
            // The plane z = 10 + y has the upward normal (0, -1, 1), which normalised is about (0,
            // -0.707, 0.707); times 2 this moves each vertex by about (0, -1.414, 1.414).
            var shift = new Vector3d(0, -1, 1).GetNormal() * 2;
            var expected = new[] { "0,0,10", "10,0,10", "10,10,20", "0,10,20", "5,5,15" }.Select(p => Parse(p) + shift);
            // Zip pairs the vertices by position, so the test relies on the offset surface keeping
            // the source vertex order.
            Assert.All(offset.Vertices.Zip(expected, (v, e) => v.Location.DistanceTo(e)), d => Assert.True(d < 1e-9));
        }

        [Fact]
        public void SurfaceOffset_EscapeAtTheOffset_GivesNoValueAndKeepsTheDefault()
        {
            Open(typeof(SurfaceOffsetAddin));
            // The first prompt reads "Cancel" and gives NaN; the second reads an empty line and
            // gives 2, which shows that cancelling leaves the default as it was.
            Editor.Input = new StringReader("Cancel\n\n");

            Assert.True(double.IsNaN(Helpers.CivilHelper.GetOffsetValueFromUser()));
            Assert.Equal(2, Helpers.CivilHelper.GetOffsetValueFromUser());
        }

        [Fact]
        public void SurfaceOffset_NothingSelected_NoSurfaceMade()
        {
            var (_, db, _) = Open(typeof(SurfaceOffsetAddin));
            GeometryModification.ExecuteAlgorithm(ObjectId.Null, 2);
            // With a null id, no surface may be added, so EG must still be the only surface.
            Assert.Single(CivilDocument.GetCivilDocument(db).GetSurfaceIds().Cast<ObjectId>());
        }

        [Fact]
        public void SurfaceLabels_OnlyMaxSlope_LabelsEdgesUpToIt_ElevationBand_LabelsVerticesInside()
        {
            var (host, db, id) = Open(typeof(SurfaceLabels.SurfaceLabelsAddin));
            Assert.Contains("SurfaceLabels", host.Commands);
            // Keeps edges up to 50 % slope and vertices with elevations between 12 and 18.
            var settings = new SurfaceLabels.Settings { SurfaceID = id, IsSlopeLessThan = true, SlopeLessThan = 50, IsElevationGreaterThan = true, ElevationGreaterThan = 12, IsElevationLessThan = true, ElevationLessThan = 18 };
            // The label methods read their filter from this private static property, so the test
            // sets it directly.
            typeof(SurfaceLabels.SurfaceLables).GetProperty("_Settings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, settings);
            var labels = new SurfaceLabels.SurfaceLables();
            var surface = (TinSurface)id.GetObject(OpenMode.ForRead);

            int expected = 0;
            foreach (var t in surface.Triangles)
            {
                typeof(SurfaceLabels.SurfaceLables).GetMethod("AddSlopeLabels", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(labels, new object[] { t, id });
                foreach (var e in new[] { t.Edge1, t.Edge2, t.Edge3 })
                {
                    Point3d a = e.Vertex1.Location, b = e.Vertex2.Location;
                    // Counts the edges the same way the add-in should filter them: rise over
                    // horizontal run times 100, taken from Vertex1 to Vertex2, so downhill edges
                    // count too. For example, (0,0,10) to (10,0,10) gives 0 % and is counted,
                    // while (0,0,10) to (5,5,15) gives 5 / 7.07 × 100 ≈ 70.7 % and is not. An edge
                    // shared by two triangles is counted once for each triangle.
                    if ((b.Z - a.Z) / Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y)) * 100 <= 50) expected++;
                }
            }
            typeof(SurfaceLabels.SurfaceLables).GetMethod("AddVertexLabels", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(labels, new object[] { surface.Vertices, id });

            // Four triangles have 12 edges in all, so this range shows the filter both kept and
            // dropped some edges.
            Assert.InRange(expected, 1, 11);
            Assert.Equal(expected, SurfaceSlopeLabel.GetAvailableSurfaceSlopeLabelIds(id).Length);
            var elevation = SurfaceElevationLabel.GetAvailableSurfaceElevationLabelIds(id).Select(l => ((SurfaceElevationLabel)l.GetObject(OpenMode.ForRead)).LabelLocation).ToArray();
            // The corners lie at 10 and 20 and fall outside the 12–18 band, so only the centre
            // (5,5,15) gets a label, and its location has Z 0.
            Assert.Equal(new[] { new Point3d(5, 5, 0) }, elevation);
        }

        [Fact]
        public void SurfaceLabels_DocumentDeactivated_DrawingLeftUnlocked()
        {
            var (host, _, _) = Open(typeof(SurfaceLabels.SurfaceLabelsAddin));
            var doc = Application.DocumentManager.MdiActiveDocument;
            // The handler is registered while the first drawing is active; opening a second
            // drawing then deactivates the first.
            new SurfaceLabels.SurfaceLables().AddEventHandler(null, ObjectId.Null);
            var other = Path.GetTempFileName();
            File.WriteAllText(other, Drawing);
            host.Open(other);

            // The first document's lock must have been released once it stopped being active.
            Assert.Equal(DocumentLockMode.NotLocked, doc.LockMode());
        }

        private static Point3d Parse(string p)
        {
            var c = p.Split(',').Select(double.Parse).ToArray();
            return new Point3d(c[0], c[1], c[2]);
        }
    }
}
