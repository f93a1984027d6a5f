using System;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;
using SuperelevationBand.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SuperelevationBand.Tests
{
    // road.dwg: main alignment "Road" (0,0)-(100,0) at 1 %, edges 3.5 to the left (from x = 10 on) and right; the left
    // edge turns from -2.5 % to +2.5 %, the right one stays at -2.5 %; sample lines at 100, 0, 50.
    // RoCBuilder stops under Mono at its WPF view model and dialog (PresentationCore is absent here); the tests do what
    // the dialog's Ok hands on: CreateCSV with the chosen ids and the group's stations (Settings.SampleLines).
    public class SuperElevationTests
    {
        private static (Host.PluginHost host, Database db, string dir) Open()
        {
            GC.KeepAlive(typeof(Alignment)); // the Civil stand-in is loaded before the drawing opens, as the host does
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            File.Copy("road.dwg", Path.Combine(dir, "road.dwg"));
            var host = new Host.PluginHost();
            var db = host.Open(Path.Combine(dir, "road.dwg")).Database;
            host.Load(typeof(SuperElevation).Assembly.Location);
            Editor.Output = new StringWriter();
            return (host, db, dir);
        }

        private static ObjectId Id(Database db, string handle) => db.GetObjectId(false, new Handle(Convert.ToInt64(handle, 16)), 0);

        private static string[] Export(Database db, ObjectId left, ObjectId right, ObjectId leftProfile, bool isWithInterval)
        {
            var stations = CivilExplorer.GetSortedSampleLinesStations(Id(db, "100"), "SL");
            using (var ta = db.TransactionManager.StartTransaction())
            {
                SuperElevation.CreateCSV(ta, Id(db, "100"), left, right, Id(db, "200"), leftProfile, Id(db, "202"), isWithInterval, stations);
                ta.Commit();
            }
            return File.ReadAllLines(Path.Combine(Path.GetDirectoryName(db.Filename), "Road.csv"));
        }

        [Fact]
        public void RoCBuilder_SampleLineStations_CrossSlopesToCsv()
        {
            var (host, db, _) = Open();
            Assert.Contains("RoCBuilder", host.Commands);
            Assert.Equal(new[] { "SL" }, CivilExplorer.GetSampleLineNames(Id(db, "100")));

            var rows = Export(db, Id(db, "101"), Id(db, "102"), Id(db, "201"), false);

            // station 0 lies before the left edge's start: its cell stays empty
            Assert.Equal(new[] { "Station;Cross slope left [%];Cross slope right [%]", "0;;-2.5", "50;0;-2.5", "100;2.5;-2.5" }, rows);
        }

        [Fact]
        public void Interval_EveryTenUnits_SideWithoutAlignmentOrProfileEmpty()
        {
            var (_, db, _) = Open();

            var rows = Export(db, Id(db, "101"), ObjectId.Null, ObjectId.Null, true);

            Assert.Equal(12, rows.Length);
            Assert.Equal("0;;", rows[1]);
            Assert.Equal("30;;", rows[4]);
            Assert.Equal("100;;", rows[11]);
        }
    }
}
