using System.IO;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Host;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.Properties;
using ZENRETIA.ForAutoCAD.WebApi;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ZENRETIA.ForAutoCAD.Tests
{
    /// <summary>
    /// A drawing with three 10 m lines (20 a curb with key, 21 without key, 22 a wall with key), a closed 10 x 5
    /// polyline (asphalt, key) and its mapping files (lines: length; polylines: length and area).
    /// </summary>
    public class Drawing
    {
        public const string Curb = "5b1f3c2a0d4e4f6a9b7c1a2b3c4d5e01";
        public const string Asphalt = "5b1f3c2a0d4e4f6a9b7c1a2b3c4d5e02";
        public const string Wall = "5b1f3c2a0d4e4f6a9b7c1a2b3c4d5e03";
        public const string CurbHeight = "7c0a1e2f3b4c4d5e8f90a1b2c3d4e501";

        /// <summary>
        /// The editor writes here once the constructor has run, so tests can check the printed
        /// text.
        /// </summary>
        public readonly StringWriter Output = new StringWriter();
        public readonly PluginHost Host = new PluginHost();
        public readonly string Directory;
        public readonly ObjectId Polyline;

        public Drawing(string dinspecMapping = "[]")
        {
            Directory = Path.Combine(Path.GetTempPath(), "ZenretiaTests", Path.GetRandomFileName());
            System.IO.Directory.CreateDirectory(Directory);
            var drawing = Path.Combine(Directory, "costs.dwg");
            File.WriteAllText(drawing, @"{""Objects"": [
                {""Type"": ""Line"", ""Handle"": ""20"", ""StartPoint"": ""0,0,0"", ""EndPoint"": ""10,0,0"", ""Thickness"": 40},
                {""Type"": ""Line"", ""Handle"": ""21"", ""StartPoint"": ""0,5,0"", ""EndPoint"": ""10,5,0""},
                {""Type"": ""Line"", ""Handle"": ""22"", ""StartPoint"": ""0,9,0"", ""EndPoint"": ""0,19,0""}]}");
            // The mapping text is written unchanged; the default "[]" gives a file with no
            // mappings.
            File.WriteAllText(Path.Combine(Directory, "DinspecMapping.json"), dinspecMapping);
            File.WriteAllText(Path.Combine(Directory, "QuantityMapping.json"), @"[
                {""MappedTypeName"": ""Autodesk.AutoCAD.DatabaseServices.Line"", ""LengthProperty"": ""Length""},
                {""MappedTypeName"": ""Autodesk.AutoCAD.DatabaseServices.Polyline"", ""LengthProperty"": ""Length"", ""AreaProperty"": ""Area""}]");
            // The setting names the DinspecMapping.json in this folder, and QuantityMapping.json
            // sits beside it.
            Settings.Default.UserMappingFilePath = Path.Combine(Directory, "DinspecMapping.json");
            Editor.Output = Output;
            Host.Open(drawing);

            var pline = new Polyline();
            // The corners (20,0), (30,0), (30,5), (20,5) form a closed 10 x 5 rectangle with
            // perimeter 30 and area 50.
            foreach (var (p, i) in new[] { new Point2d(20, 0), new Point2d(30, 0), new Point2d(30, 5), new Point2d(20, 5) }.Select((p, i) => (p, i)))
                pline.AddVertexAt(i, p, 0, 0, 0);
            pline.Closed = true;
            Polyline = pline.AddToDatabase(Database);
            Id("20").SetBIMKeys(Keys(Curb + ";" + CurbHeight + "=40"));
            Id("22").SetBIMKeys(Keys(Wall));
            Polyline.SetBIMKeys(Keys(Asphalt));
        }

        public Database Database => Application.DocumentManager.MdiActiveDocument.Database;

        /// <summary>
        /// Handles are read as hexadecimal text, so "20" resolves to handle 0x20, which is 32.
        /// </summary>
        public ObjectId Id(string handle) => Database.GetObjectId(false, new Handle(System.Convert.ToInt64(handle, 16)), 0);

        /// <summary>
        /// Wraps a single key string in a dictionary of exactly one entry.
        /// </summary>
        public static BIMKeyDictionary Keys(string key) => new BIMKeyDictionary(new[] { (string.Empty, key) });

        /// <summary>
        /// The second result of GetInstance is discarded.
        /// </summary>
        public static ZENRETIAService Service() => ZENRETIAService.GetInstance(NLog.LogManager.GetLogger("test"), out _);
    }
}
