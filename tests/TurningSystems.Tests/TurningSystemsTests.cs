using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using TurningSystems.TSTypes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TurningSystems.Tests
{
    public class TurningSystemsTests
    {
        private static Host.PluginHost host;

        private static Document Open()
        {
            Editor.Output = new StringWriter();
            host = host ?? new Host.PluginHost();
            var doc = host.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "road.dwg"));
            host.Load(typeof(Addin).Assembly.Location);
            return doc;
        }

        [Fact]
        public void Probe()
        {
            Open();
            var m = new TurningSystems.Model.TurningSystemModel();
            var c = new CreateCorridor();
            var a = new CreateAlignment();
            Assert.NotNull(m);
        }
    }
}
