using System.IO;
using Autodesk.AutoCAD.EditorInput;
using Host;
using Xunit;

namespace RoadWidening.Tests
{
    public class RoadWideningTests
    {
        [Fact]
        public void C3DOffsetAlignmentHelp_WithoutHelpFile_SaysSo()
        {
            var drawing = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg");
            File.WriteAllText(drawing, "{}");
            var output = new StringWriter();
            Editor.Output = output;
            var host = new PluginHost();
            host.Open(drawing);
            host.Load(typeof(RoadWideningAddin).Assembly.Location);

            host.Run("C3DOffsetAlignmentHelp");

            Assert.Contains("Es wurde keine Hilfe gefunden.", output.ToString());
        }
    }
}
