/*
 * Runs the superelevation band plugin against a private copy of band.dwg. Each test opens the copy
 * in a plugin host, loads the plugin assembly and sends editor output to a string writer. The
 * tests check that the command is registered, the errors and help text it prints, which band
 * styles are found and with which road type, the profile views and offset alignments of an
 * alignment, how slopes are read per road type and side, label visibility on a band style, and the
 * conversion of a face to a closed polyline. Editor.Output is one static writer shared by all
 * tests, so the assembly attribute runs them one at a time.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using SBCommon;
using SuperelevationBand.Helpers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SuperelevationBand.Band.Tests
{
    // band.dwg: alignment "Road" (0,0)-(100,0) with critical stations 20 (-2.5 % / -2.5 %) and 60 (+2.5 % / -3 %), offset
    // alignments "Road left"/"Road right" at 3.5, profile view 300 with a bottom band of style 400; two of the six RE2012
    // band styles (400 single, 401 against the direction) and one other band style.
    // SBModel has a WPF Visibility field (PresentationCore is absent under Mono), so the command stops there and
    // BandEditor/BandInfo/LabelInfo (which take an SBModel) cannot run; the tests run what the model and bands rest on.
    public class BandTests
    {
        /// <summary>
        /// Builds a fresh host and drawing for each test and returns both, so no test sees objects
        /// or output left by another.
        /// </summary>
        private static (Host.PluginHost host, Database db) Open()
        {
            GC.KeepAlive(typeof(Alignment)); // the Civil stand-in is loaded before the drawing opens, as the host does
            // A new GUID folder per call means writes to the drawing never reach the band.dwg
            // shipped next to the test assembly.
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, "band.dwg");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "band.dwg"), file);
            var host = new Host.PluginHost();
            var db = host.Open(file).Database;
            // The plugin is loaded only after the drawing is open; its commands then show up in
            // host.Commands.
            host.Load(typeof(SuperelevationBand).Assembly.Location);
            // Output is replaced after loading, so anything printed while loading is dropped and
            // assertions see only what the test itself causes.
            Editor.Output = new StringWriter();
            return (host, db);
        }

        /// <summary>
        /// Parses the handle as hexadecimal text and looks it up without creating it. For example,
        /// "400" becomes 0x400 = 1024, the handle of the single-road band style.
        /// </summary>
        private static ObjectId Id(Database db, string handle) => db.GetObjectId(false, new Handle(Convert.ToInt64(handle, 16)), 0);

        [Fact]
        public void SuperelevationBandRE2012_StopsAtModelUnderMono_HelpReportsNoFile()
        {
            var (host, _) = Open();
            Assert.Contains("SuperelevationBandRE2012", host.Commands);

            // The command runs before its help command, and both write to the same captured output
            // checked below.
            host.Run("SuperelevationBandRE2012");
            host.Run("SuperelevationBandRE2012Help");

            var output = Editor.Output.ToString();
            Assert.Contains("Fehler: Could not load type of field 'SuperelevationBand.Model.SBModel:_isVisible'", output);
            Assert.Contains("Es wurde keine Hilfe gefunden.", output);
        }

        [Fact]
        public void BandTypes_OnlyStylesInDrawingFound_WithRoadType()
        {
            var (_, db) = Open();

            // The list always holds the six known band types, whether or not their styles exist in
            // this drawing.
            var bands = BandType.GetAllBandTypesToRead();

            Assert.Equal(6, bands.Count);
            var found = bands.Where(b => b.IsInDrawing).ToList();
            // Only styles 400 and 401 exist in band.dwg, in that order; the third band style in
            // the drawing is not one of the six and is not matched.
            Assert.Equal(new[] { Id(db, "400"), Id(db, "401") }, found.Select(b => b.BandStyleId));
            // Style 401 runs against the direction, which maps to RoadType.DoubleO.
            Assert.Equal(new[] { RoadType.Single, RoadType.DoubleO }, found.Select(b => b.RoadType).ToArray());
            // Entries whose style is absent keep a null style id, so callers must check
            // IsInDrawing before opening the style.
            Assert.True(bands.Where(b => !b.IsInDrawing).All(b => b.BandStyleId.IsNull));
        }

        [Fact]
        public void CivilHelper_ProfileViewsAndOffsetAlignments()
        {
            var (_, db) = Open();

            Assert.Equal(new[] { Id(db, "300") }, CivilHelper.GetProfileViewIds(Id(db, "100")));
            // A null alignment id yields an empty result rather than an exception; the same holds
            // for the offset lookup below.
            Assert.Empty(CivilHelper.GetProfileViewIds(ObjectId.Null));
            var offsets = CivilHelper.GetOffsetAlignments(Id(db, "100"));
            // The result pairs each offset alignment's id with its name; it is sorted here so the
            // assertion does not depend on enumeration order.
            Assert.Equal(new[] { "Road left", "Road right" }, offsets.OrderBy(o => o.Value).Select(o => o.Value));
            Assert.Equal(Id(db, "101"), offsets.Single(o => o.Value == "Road left").Key);
            // Alignment 101 is itself an offset alignment and has no offsets of its own.
            Assert.Empty(CivilHelper.GetOffsetAlignments(Id(db, "101")));
            Assert.Empty(CivilHelper.GetOffsetAlignments(ObjectId.Null));
        }

        [Fact]
        public void RoadTypes_SlopesInPercent_LabelVisibilityOfStyle()
        {
            var (_, db) = Open();
            // Slopes are stored as fractions, and GetSlopeAtStation returns percent: 0.025 becomes
            // 2.5 and -0.03 becomes -3.
            var station = new SuperelevationCriticalStation { Station = 60, Left = 0.025, Right = -0.03 };

            Assert.Equal(2.5, RoadBase.GetRoadInfo(RoadType.Single, Id(db, "300")).GetSlopeAtStation(station, Side.left));
            Assert.Equal(-3, RoadBase.GetRoadInfo(RoadType.Single, Id(db, "300")).GetSlopeAtStation(station, Side.right));
            // dual road in direction: the left side reads the right inside lane
            Assert.Equal(-3, RoadBase.GetRoadInfo(RoadType.DoubleI, Id(db, "300")).GetSlopeAtStation(station, Side.left));
            // DoubleO swaps the sides as well: its right side returns the stored left slope, 2.5.
            Assert.Equal(2.5, RoadBase.GetRoadInfo(RoadType.DoubleO, Id(db, "300")).GetSlopeAtStation(station, Side.right));
            // A RoadType value outside the defined members returns null instead of a road object.
            Assert.Null(RoadBase.GetRoadInfo((RoadType)7, Id(db, "300")));

            // With the arguments (true, false), left labels are switched on and right labels off
            // on style 400; a new transaction reads the result back.
            RoadBase.GetRoadInfo(RoadType.Single, Id(db, "300")).LabelVisibiltyControl(Id(db, "400"), true, false);

            using (var ta = db.TransactionManager.StartTransaction())
            {
                var style = (SuperelevationDataBandStyle)ta.GetObject(Id(db, "400"), OpenMode.ForRead);
                Assert.True(style.GetDisplayStylePlan(SuperelevationDataDisplayStyleType.LeftLabels).Visible);
                Assert.False(style.GetDisplayStylePlan(SuperelevationDataDisplayStyleType.RightLabels).Visible);
            }
        }

        [Fact]
        public void FaceAsPolyline_PointInside()
        {
            // The face is a 10 by 4 rectangle at elevation 5, with all four edges visible.
            var face = new Face(new Autodesk.AutoCAD.Geometry.Point3d(0, 0, 5), new Autodesk.AutoCAD.Geometry.Point3d(10, 0, 5),
                new Autodesk.AutoCAD.Geometry.Point3d(10, 4, 5), new Autodesk.AutoCAD.Geometry.Point3d(0, 4, 5), true, true, true, true);

            var box = CivilHelper.ConvertFaceToPolyline(face, null);

            Assert.True(box.Closed);
            // The probe point lies at z = 0 while the face is at z = 5, so the inside test does
            // not depend on elevation.
            Assert.True(box.IsPointInside(new Autodesk.AutoCAD.Geometry.Point3d(5, 2, 0)));
            // x = 12 lies beyond the rectangle's right edge at x = 10.
            Assert.False(box.IsPointInside(new Autodesk.AutoCAD.Geometry.Point3d(12, 2, 0)));
        }
    }
}
