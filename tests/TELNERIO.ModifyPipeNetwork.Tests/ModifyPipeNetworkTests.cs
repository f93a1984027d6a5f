using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Host;
using TELNERIO.ModifyPipeNetwork;
using TELNERIO.ModifyPipeNetwork.Helpers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TELNERIO.ModifyPipeNetwork.Tests
{
    public class ModifyPipeNetworkTests
    {
        // Network N1: structures S1 (0,0), S2 (50,0), S3 (100,0); pipes P1 S1-S2, P2 S2-S3. Network N2 elsewhere.
        private const string Drawing = @"{""Objects"": [
            {""Type"": ""Network"", ""Handle"": ""30"", ""Name"": ""N1""},
            {""Type"": ""Network"", ""Handle"": ""31"", ""Name"": ""N2""},
            {""Type"": ""Structure"", ""Handle"": ""40"", ""Name"": ""S1"", ""Network"": ""30"", ""Position"": ""0,0,100""},
            {""Type"": ""Structure"", ""Handle"": ""41"", ""Name"": ""S2"", ""Network"": ""30"", ""Position"": ""50,0,99""},
            {""Type"": ""Structure"", ""Handle"": ""42"", ""Name"": ""S3"", ""Network"": ""30"", ""Position"": ""100,0,98""},
            {""Type"": ""Pipe"", ""Handle"": ""50"", ""Name"": ""P1"", ""Network"": ""30"", ""StartStructure"": ""40"", ""EndStructure"": ""41"", ""StartPoint"": ""0,0,100"", ""EndPoint"": ""50,0,99""},
            {""Type"": ""Pipe"", ""Handle"": ""51"", ""Name"": ""P2"", ""Network"": ""30"", ""StartStructure"": ""41"", ""EndStructure"": ""42"", ""StartPoint"": ""50,0,99"", ""EndPoint"": ""100,0,98""}]}";

        private readonly StringWriter output = new StringWriter();
        private readonly PluginHost host = new PluginHost();

        public ModifyPipeNetworkTests()
        {
            var dir = Path.Combine(Path.GetTempPath(), "ModifyPipeNetworkTests", Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            var drawingPath = Path.Combine(dir, "network.dwg");
            File.WriteAllText(drawingPath, Drawing);
            Editor.Output = output;
            // the host's order: the drawing is opened before the plug-in, which is loaded by its path
            host.Open(drawingPath);
            host.Load(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "TELNERIO.ModifyPipeNetwork.dll"));
        }

        private static Database Db => HostApplicationServices.WorkingDatabase;

        private static ObjectId Id(string handle) => Db.GetObjectId(false, new Handle(System.Convert.ToInt64(handle, 16)), 0);

        /// <summary>A solid in model space carrying the add-in's data.</summary>
        private static ObjectId AddSolid(NetworkType type, double volume, string code, string name, string settings)
        {
            using (var ta = Db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(Db), OpenMode.ForWrite);
                var solid = new Solid3d();
                ObjectId id = ms.AppendEntity(solid);
                ta.AddNewlyCreatedDBObject(solid, true);
                ExtensionDataHelper.AddData(id, "K1", type, volume, code, "R", name, "N1", settings);
                ta.Commit();
                return id;
            }
        }

        [Fact]
        public void DeletePipeProfiles_ErasesEverythingOfThePickedSettingsOnly()
        {
            ObjectId a = AddSolid(NetworkType.Pipe, 3, "C1", "P1", "S1-S2");
            ObjectId b = AddSolid(NetworkType.Structure, 2, "", "S1", "S1-S2");
            ObjectId other = AddSolid(NetworkType.Pipe, 5, "C1", "P2", "S2-S3");
            Editor.Input = new StringReader(a.Handle + "\n");
            host.Run("ModifyPipeNetworkDeletePipeProfiles");
            Assert.True(a.IsErased);
            Assert.True(b.IsErased);
            Assert.False(other.IsErased);
        }

        [Fact]
        public void ExtensionData_IsReadBackAndReportedBySettingsName()
        {
            AddSolid(NetworkType.Pipe, 3, "C1", "P1", "S1-S2");
            AddSolid(NetworkType.Pipe, 4, "C2", "P1", "S1-S2");
            AddSolid(NetworkType.Pipe, 7, "C1", "P2", "other");
            var output = new CreateProfilesOutput();
            var data = output.GetReportData("S1-S2");
            Assert.Equal(new[] { 3.0, 4.0 }, data.Select(d => d.Volume));
            Assert.All(data, d => Assert.Equal(NetworkType.Pipe, d.networkType));
            var columns = new[] { "C1", "C2" }.Select((c, i) => new ColumnData { ColumnName = c, ColumnNumber = i + 1 }).ToList();
            var table = (PelsaVel.Reports.Elements.Table)output.ToReport(data, columns, "Haltung", "m³").Single();
            Assert.Equal(new[] { "P1", "3", "4" }, table.Rows[1].Cells.Select(c => c.Text));
            Assert.Equal(new[] { 3.0, 4.0 }, columns.Select(c => c.TotalSum));
        }

        [Fact]
        public void NetworkHelper_ListsPartsAndChecksStructuresAgainstNetworkAndArea()
        {
            Assert.Equal(new[] { "N1", "N2" }, NetworkHelper.GetAllNetworks().Select(n => n.Value));
            Assert.Equal(new[] { "S1", "S2", "S3" }, NetworkHelper.GetListOfStructures(Id("30")).Select(s => s.Value));
            Assert.Equal(new[] { "P1", "P2" }, NetworkHelper.GetListOfPipes(Id("30")).Select(s => s.Value));
            Assert.Equal(new[] { "S2", "S3" }, NetworkHelper.GetListOfStructuresConnectedToPipe(Id("51")).Select(s => s.Value));
            Assert.Empty(NetworkHelper.GetListOfStructures(ObjectId.Null));
            var area = new Polyline();
            area.AddVertexAt(0, new Point2d(-10, -10), 0, 0, 0);
            area.AddVertexAt(1, new Point2d(60, -10), 0, 0, 0);
            area.AddVertexAt(2, new Point2d(60, 10), 0, 0, 0);
            area.AddVertexAt(3, new Point2d(-10, 10), 0, 0, 0);
            area.Closed = true;
            Assert.True(NetworkHelper.IsValidStructure(Id("41"), Id("30"), area));
            Assert.False(NetworkHelper.IsValidStructure(Id("42"), Id("30"), area));
            Assert.True(NetworkHelper.IsValidStructure(Id("42"), Id("30"), null));
            Assert.False(NetworkHelper.IsValidStructure(Id("41"), Id("31"), null));
        }
    }
}
