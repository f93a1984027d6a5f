/*
 * Tests for the plugin's core services, run against a shared drawing fixture. They cover copying
 * BIM keys between picked objects from a scripted prompt, pricing keyed objects and grouping them
 * by work category, writing a GAEB X82 file, and re-keying an object from a JSON type mapping.
 * They also cover service errors and quantity arithmetic. xUnit makes a new ZenretiaTests for each
 * test, so every test gets its own Drawing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Authentication;
using System.Xml.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Xunit;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.Export.GAEB;
using ZENRETIA.ForAutoCAD.WebApi;
using WebApiSettings = ZENRETIA.ForAutoCAD.WebApi.Properties.Settings;

namespace ZENRETIA.ForAutoCAD.Tests
{
    public class ZenretiaTests
    {
        private readonly Drawing drawing = new Drawing();

        /// <summary>
        /// Gathers every costed element by passing elements.Add as the second ProgressCollection
        /// callback; the first callback is ignored.
        /// </summary>
        private List<BIMElement> DrawingCosts()
        {
            var elements = new List<BIMElement>();
            // Wait blocks until costing ends, so the list is complete on return, and a failure
            // surfaces as an AggregateException.
            new CostsService(Drawing.Service()).GetDrawingCostsAsync(new ProgressCollection<BIMElement>(_ => { }, elements.Add)).Wait();
            return elements;
        }

        [Fact]
        public void MatchBimKey_HandsTheSourceKeyToPickedObjects_AndOverwritesOnlyWhenConfirmed()
        {
            // 21 has no key, so it is asked for again; then 21 takes the key, 22 keeps its own (No).
            Editor.Input = new StringReader("21\n20\n21\n22\nNein\n\n");
            // Editor.Input is set before the command starts because the command reads its picks
            // and answers from it in order.
            new MatchBimKey(Drawing.Service()).ExecuteAsync().Wait();

            // BIM keys are compared under the empty-string entry of the returned key dictionary.
            Assert.Equal(drawing.Id("20").GetBIMKeys()[""], drawing.Id("21").GetBIMKeys()[""]);
            Assert.Equal(Drawing.Wall, drawing.Id("22").GetBIMKeys()[""]);
        }

        [Fact]
        public void DrawingCosts_PriceEachKeyedObjectFromItsQuantity()
        {
            // ToDictionary throws on a repeated handle, so this also checks that each object is
            // costed once.
            var elements = DrawingCosts().ToDictionary(e => e.ObjectId.Handle.ToString());

            // Both sides are sorted, so the order in which elements arrive does not matter.
            Assert.Equal(new[] { "20", "22", drawing.Polyline.Handle.ToString() }.OrderBy(h => h), elements.Keys.OrderBy(h => h));
            var curb = elements["20"];
            Assert.Equal(10m, curb.Quantity.Value);
            // Curb 40 cm: 14.20/9.80/2.10/0.40 per m scaled 40/30, plus the trench 4.50/0/3.20/0.30 per m.
            Assert.Equal(433.30m, curb.ElementPrice.Sum);
            // Time is summed over the curb's work items, not read from a single total.
            Assert.Equal(4.13m, curb.WorkItems.Sum(i => i.ElementTime));
            var asphalt = elements[drawing.Polyline.Handle.ToString()];
            Assert.Equal(50m, asphalt.Quantity.Value);
            Assert.Equal(1160.00m, asphalt.ElementPrice.Sum);

            // Three work categories come out, and category 080 aggregates three work items.
            var groups = CostsService.GroupByStlb(elements.Values).ToDictionary(g => g.WorkCategory);
            Assert.Equal(new[] { "002", "012", "080" }, groups.Keys.OrderBy(k => k));
            Assert.Equal(3, groups["080"].WorkItemsAggregated.Count());
        }

        [Fact]
        public void GaebExport_X82_WritesOneCategoryPerWorkCategory_AndMapsObjectsToItems()
        {
            var file = new FileInfo(Path.Combine(drawing.Directory, "costs.X82"));
            var result = new GaebExportService(new CostsService(Drawing.Service()))
                .Export(Application.DocumentManager.MdiActiveDocument, new GaebExportOptions { Phase = GaebDataExchangePhase.X82, OutputFile = file });

            // The exception text is the failure message, so a failed export shows its cause.
            Assert.True(result.ExportSuccessful, result.Exception?.ToString());
            // Every element of the DA82 3.2 file must be looked up in this namespace.
            XNamespace ns = "http://www.gaeb.de/GAEB_DA_XML/DA82/3.2";
            var doc = XDocument.Load(file.FullName);
            Assert.Equal(3, doc.Descendants(ns + "BoQCtgy").Count());
            // Single fails on zero or several matches, so the trench text must belong to exactly
            // one item.
            var trench = doc.Descendants(ns + "Item").Single(i => i.Descendants(ns + "span").Any(s => s.Value == "Graben für Bordstein ausheben"));
            // The quantity is written with three decimals and the price with two.
            Assert.Equal("10.000", trench.Element(ns + "Qty").Value);
            Assert.Equal("80.00", trench.Element(ns + "IT").Value);
            Assert.Equal(5, result.GaebMappings.Count);
        }

        [Fact]
        public void UpdateBimKey_WithFeatures_TakesTheMappedValuesOfTheObject()
        {
            // The $type entry names the mapping class. The mapping ties AutoCAD Line to a key and
            // its Thickness member to a numeric feature.
            var mapping = @"[{""$type"": ""ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings.MapByType, ZENRETIA.ForAutoCAD"",
                ""MappedTypeName"": ""Autodesk.AutoCAD.DatabaseServices.Line"", ""DinspecKey"": ""5b1f3c2a-0d4e-4f6a-9b7c-1a2b3c4d5e01"",
                ""MappedProperties"": [{""DinspecKey"": ""7c0a1e2f-3b4c-4d5e-8f90-a1b2c3d4e501"", ""MappedMemberName"": ""Thickness"", ""Type"": ""Numeric""}]}]";
            // The mapping file goes in the drawing's directory before the element is built and
            // re-keyed.
            File.WriteAllText(Path.Combine(drawing.Directory, "DinspecMapping.json"), mapping);
            var element = BIMElement.CreateAsync(drawing.Id("21"), Drawing.Service()).Result;
            Assert.False(element.HasBimKey);

            element.UpdateBimKeyAsync(Drawing.Curb, updateDinspecFeatures: true).Wait();

            // Line 21 has no thickness: the curb takes height 0, a key of its own, stored in the xdata.
            Assert.Equal(Drawing.Curb + ";" + Drawing.CurbHeight + "=0", drawing.Id("21").GetBIMKeys()[""]);
            Assert.Equal(45m, element.ElementPrice.Wage);
        }

        [Fact]
        public void Service_RefusesDbdSignIn_AndUnknownKeys()
        {
            // GetAwaiter().GetResult() rethrows the original exception rather than an
            // AggregateException, which Assert.Throws needs for its exact type match.
            Assert.Throws<KeyNotFoundException>(() => BIMInformation.CreateAsync(Drawing.Service(), "0123").GetAwaiter().GetResult());
            // Default settings are shared, so the finally block resets the service type to Local
            // for the tests that follow.
            WebApiSettings.Default.ServiceType = ZENRETIAServiceType.Dbd;
            try
            {
                Assert.Throws<AuthenticationException>(() => Drawing.Service());
            }
            finally
            {
                WebApiSettings.Default.ServiceType = ZENRETIAServiceType.Local;
            }
        }

        [Fact]
        public void Quantities_OfDifferentUnits_DoNotAdd()
        {
            // Adding quantities in different units throws instead of producing a sum.
            Assert.Throws<InvalidOperationException>(() => new Quantity(1, "m") + new Quantity(1, "m2"));
            // Summing an empty sequence of Pricing gives a Pricing whose Sum is 0; it does not
            // throw.
            Assert.Equal(0m, Enumerable.Empty<Pricing>().Sum().Sum);
        }
    }
}
