using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using NLog;
using RoadSegmentation;
using RoadSegmentation.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RoadSegmentation.Tests
{
    // road.dwg: alignment "Road" (100) along X from 0 to 100, profile "Road FG" (200), corridor "C1" (400) with region
    // "R1" from 10 to 90; sample line group "SL" (500) at stations 50, 30, 0; an extracted corridor solid (700) from
    // x 10 to 90, 6 wide, 0.5 high (volume 240), with its property set (701).
    // The three commands name WPF types (the dialog, Mouse, MessageBox), which do not load under Mono: they stop there.
    // The tests fill the setting as the dialog does and call what its OK hands on to.
    public class RoadSegmentationTests
    {
        private static readonly ILogger Logger = LogManager.CreateNullLogger();

        private static Database Open(Host.PluginHost host)
        {
            GC.KeepAlive(typeof(Alignment));
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "road.dwg"), Path.Combine(dir, "road.dwg"));
            var db = host.Open(Path.Combine(dir, "road.dwg")).Database;
            host.Load(typeof(RoadSegmentationAddin).Assembly.Location);
            Editor.Output = new StringWriter();
            return db;
        }

        private static ObjectId Id(Database db, string handle) => db.GetObjectId(false, new Handle(Convert.ToInt64(handle, 16)), 0);

        /// <summary>The dialog's choices (its bindings reach the setter's fields; the setters themselves name WPF's MessageBox).</summary>
        private static Setting Chosen(Database db)
        {
            var setting = new Setting(CivilHelper.GetAllExtractedCorridorSolids(SegmentedSolidProperties.SegmentSolidStr));
            void Set(string field, object value) => typeof(Setting).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(setting, value);
            Set("_alignmentId", (ObjectId<Alignment>)Id(db, "100"));
            Set("_profileID", (ObjectId<Profile>)Id(db, "200"));
            Set("_corridorId", (ObjectId<Corridor>)Id(db, "400"));
            Set("_selectedSampleLinesGroupName", "SL");
            setting.SavedAlignmentName = "Road";
            setting.SavedProfileName = "Road FG";
            setting.SavedCorridorName = "C1";
            setting.SavedSampleLinesGroupName = "SL";
            setting.SavedRegionsNames = "R1";
            setting.SelectedRegionsNamesList = new[] { "R1" };
            setting.SolidsInSelectedCorridorAndRegions = setting.AllCorridorSolids.Where(s => s.CorridorName == "C1" && s.RegionName == "R1");
            return setting;
        }

        /// <summary>The segments in the drawing: their property values by name.</summary>
        private static List<Dictionary<string, object>> Segments(Database db)
        {
            using (var ta = db.TransactionManager.StartTransaction())
            {
                return db.GetAllObjectIdsOfType<Solid3d>().Select(id => ta.GetObject(id, OpenMode.ForRead))
                    .SelectMany(s => PropertyDataServices.GetPropertySets(s).Cast<ObjectId>().Select(ps => (PropertySet)ta.GetObject(ps, OpenMode.ForRead)))
                    .Where(ps => ((PropertySetDefinition)ta.GetObject(ps.PropertySetDefinition, OpenMode.ForRead)).Name == SegmentedSolidProperties.CorridorSegmentPropertyName)
                    .Select(ps => ((PropertySetDefinition)ta.GetObject(ps.PropertySetDefinition, OpenMode.ForRead)).Definitions
                        .ToDictionary(d => d.Name, d => ps.GetAt(ps.PropertyNameToId(d.Name))))
                    .OrderBy(p => p["cpiLength"]).ThenBy(p => double.Parse((string)p["cpiStartStation"])).ToList();
            }
        }

        [Fact]
        public void CorridorSegmentation_CutsTheSolidAtTheSampleLinesInside()
        {
            var host = new Host.PluginHost();
            var db = Open(host);
            Assert.Contains("PresentationFramework", Assert.ThrowsAny<Exception>(() => host.Run("CorridorSegmentation")).Message);

            new Slicer(Logger, Chosen(db)).PerformSlicing();

            // stations 10-30-50-90: the sample line at 0 lies outside the solid
            var segments = Segments(db);
            Assert.Equal(new[] { "10 30 60 3", "30 50 60 3", "50 90 120 3" },
                segments.Select(p => $"{p["cpiStartStation"]} {p["cpiEndStation"]} {p["cpiVolume"]} {p["cpiArea"]}").OrderBy(s => s));
            Assert.All(segments, p => Assert.Equal("C1 -Segmented- R1", p["CorridorName"]));
            Assert.All(segments, p => Assert.Equal(0.5, p["cpiThickness"]));
            Assert.Contains(segments, p => (double)p["cpiStartCoordinateX"] == 30 && (double)p["cpiStartCoordinateZ"] == 100.3);
            Assert.Contains("Segmentation of Corridor Body with Name C1 in progress", Editor.Output.ToString());
            // the choices are kept on the corridor for the update
            var saved = LinkCorridorSegmentation.GetSegmentationSettings((ObjectId<Corridor>)Id(db, "400"), Chosen(db)).Single();
            Assert.Equal(new[] { "C1", "Road", "SL", "R1" }, new[] { saved.SavedCorridorName, saved.SavedAlignmentName, saved.SavedSampleLinesGroupName, saved.SavedRegionsNames });
            // segments are not offered again
            Assert.Single(CivilHelper.GetAllExtractedCorridorSolids(SegmentedSolidProperties.SegmentSolidStr));
        }

        [Fact]
        public void DeleteSegmentedSolids_ErasesTheSegmentsAndTheirDefinitions()
        {
            var host = new Host.PluginHost();
            var db = Open(host);
            new Slicer(Logger, Chosen(db)).PerformSlicing();
            Assert.Contains("PresentationCore", Assert.ThrowsAny<Exception>(() => host.Run("DeleteSegmentedSolids")).Message);

            new UpdateSolids(Logger, Chosen(db)).DeleteSegmentedSolids();

            Assert.Equal(new[] { Id(db, "700") }, db.GetAllObjectIdsOfType<Solid3d>().Select(id => (ObjectId)id));
            Assert.True(PSetDefinitionHelper.GetPropertySetDefinitionID(SegmentedSolidProperties.CorridorSegmentPropertyName).IsNull);
        }

        [Fact]
        public void UpdateCorridorSegmentation_DeletesTheOldSegments_ThenStopsAtTheSavedSettingsMessageBox()
        {
            var db = Open(new Host.PluginHost());
            new Slicer(Logger, Chosen(db)).PerformSlicing();

            // rebuilding the saved setting runs its setters, which name WPF's MessageBox
            Assert.Contains("PresentationFramework", Assert.ThrowsAny<Exception>(() => new UpdateSolids(Logger, Chosen(db)).PerformUpdate()).Message);
            Assert.Empty(Segments(db));
        }

        [Fact]
        public void Slicer_StopsOnASettingWithoutRegions()
        {
            var db = Open(new Host.PluginHost());
            var setting = Chosen(db);
            setting.SelectedRegionsNamesList = new string[0];
            // the region check's message box names WPF, so under Mono it ends here before its own exception
            Assert.ThrowsAny<Exception>(() => new Slicer(Logger, setting));
        }

        [Fact]
        public void CorridorSolid_WithoutAssemblyStations_KeepsItsStations()
        {
            Open(new Host.PluginHost());
            var solid = new CorridorSolid { AssemblyEndStation = "90.00m" };
            solid.SetStationNames();
            Assert.Equal(new[] { 0.0, 90.0 }, new[] { solid.StartStation, solid.EndStation });
        }

        [Fact]
        public void CorridorDepth_WhereNoAssemblyIsApplied_IsNotANumber()
        {
            Open(new Host.PluginHost());
            var solid = CivilHelper.GetAllExtractedCorridorSolids(SegmentedSolidProperties.SegmentSolidStr).Single();
            Assert.Equal(0.5, CivilHelper.GetCorridorDepth(solid, 90));
            Assert.True(double.IsNaN(CivilHelper.GetCorridorDepth(solid, 95)));
        }

        [Fact]
        public void VolumeFile_WithNumberedPositions_IsRead()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".VOL");
            File.WriteAllLines(file, new[] { "Position Station Flaeche Masse Radius Ys K-FAKTOR K-MASSE GesamtMasse", "1 10 2 0 0 0 1 0 0" });
            var element = VolumeFileElement.ReadFromFile(file).Single();
            Assert.Equal(new object[] { "1", 10.0, 2.0 }, new object[] { element.Position, element.Station, element.Flaeche });
        }

        [Fact]
        public void Solids_WithoutCorridorNameOrAlreadySegmented_AreNotCorridorSolids()
        {
            var db = Open(new Host.PluginHost());
            var solid = CivilHelper.GetAllExtractedCorridorSolids(SegmentedSolidProperties.SegmentSolidStr).Single();
            // German property names are matched through AlternateName; the station text loses its unit
            Assert.Equal(new object[] { "R1", "BL 1", 10.0, 90.0 }, new object[] { solid.RegionName, solid.BaselineName, solid.StartStation, solid.EndStation });
            Assert.Null(CivilHelper.GetAllExtractedCorridorSolids(""));
        }
    }
}
