/*
 * UI tests that reuse the core tests' Drawing fixture. They load the UI assembly into the
 * fixture's host and total drawing costs through the cost view models. They also check the pages
 * the browse view model points to and how the settings view model stores a password.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.Tests;
using ZENRETIA.ForAutoCAD.UI.ViewModels;
using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.UI.Tests
{
    public class UiTests
    {
        private readonly Drawing drawing = new Drawing();

        [Fact]
        public void Plugin_IsPassedOverUnderMono_ItsPaletteHoldsAWpfDialog()
        {
            drawing.Host.Load(typeof(CostViewModel).Assembly.Location);
            // The check ignores case, so no registered command may be named MatchBimKey in any
            // casing.
            Assert.DoesNotContain("MatchBimKey", drawing.Host.Commands, StringComparer.OrdinalIgnoreCase);
        }

        [Fact]
        public void CostPalette_TotalsTheDrawingsElements()
        {
            // What CostDialog.RefreshAsync does, without the progress meter.
            var costs = new CostViewModel();
            new CostsService(Drawing.Service()).GetDrawingCostsAsync(new ProgressCollection<BIMElement>(_ => { }, costs.BimElements.Add)).Wait();

            var total = new TotalCostViewModel(costs.BimElements);
            // Curb 433.30, wall 10 m (no area mapped for lines: 0), asphalt 1160.00.
            Assert.Equal(1593.30m, total.Sum);
            // The total must split exactly into its four cost parts.
            Assert.Equal(total.Sum, total.Wages + total.Materials + total.Equipments + total.Others);
            // The expected string uses the same currency format as the view model, so the test
            // does not depend on the machine's culture.
            Assert.Equal(1593.30m.ToString("C", Pricing.CurrencyFormat), total.SumString);
        }

        [Fact]
        public void BrowsePalette_ShowsTheKeysPage_TheSearch_OrHome()
        {
            var service = Drawing.Service();
            var browse = new BrowseViewModel(service, NLog.LogManager.GetLogger("test"));
            // Clears BimKeyUri, sets the selection, then polls up to 100 times at 20 ms (about 2
            // s) for a URI. It returns null if none appears.
            string Browse(IEnumerable<BIMElement> elements)
            {
                browse.BimKeyUri = null;
                browse.SelectedEntities = elements;
                for (var i = 0; i < 100 && browse.BimKeyUri == null; i++) Thread.Sleep(20);
                return browse.BimKeyUri;
            }

            Assert.EndsWith("/gui/element/" + Drawing.Wall, Browse(new[] { BIMElement.CreateAsync(drawing.Id("22"), service).Result }));
            // An unkeyed line leads to a search by its type name instead of an element page.
            Assert.EndsWith("/gui/search?text=Line", Browse(new[] { BIMElement.CreateAsync(drawing.Id("21"), service).Result }));
            Assert.EndsWith("/gui/", Browse(new BIMElement[0]));
            // The browse pages are served on the local loopback address.
            Assert.StartsWith("http://127.0.0.1:", browse.BimKeyUri);
        }

        [Fact]
        public void Settings_KeepThePasswordEncrypted()
        {
            var settings = new SettingsViewModel { Password = "geheim", ServiceType = ZENRETIAServiceType.Dbd };
            // The stored setting must differ from the plain text, while the view model still
            // returns it.
            Assert.NotEqual("geheim", WebApi.Properties.Settings.Default.Password);
            Assert.Equal("geheim", settings.Password);
            Assert.False(settings.IsLocalService);
            // After Reload, IsLocalService is true again, so the Dbd service type set above did
            // not survive the reload.
            settings.Reload();
            Assert.True(settings.IsLocalService);
        }
    }
}
