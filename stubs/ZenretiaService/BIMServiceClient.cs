// Stand-in for the ZENRETIA BIM cost web service (DIN BIM Cloud) behind the client's generated service reference
// (BIMServiceClient), run in process: a catalog of DIN SPEC 91350 element types (BIMCatalog.json, embedded)
// with their features and STLB-Bau work items. A BIM key names an element type and the feature values that differ from
// the type's defaults; prices and times of a key's work items are computed from the catalog's unit rates, scaled by the
// key's feature value where the catalog says so. Sign-in to the dbd service is refused here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Authentication;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    public class BIMServiceClient : IDisposable
    {
        private readonly List<CatalogElement> _catalog;

        public BIMServiceClient(Uri address)
        {
            Address = address;
            using var catalog = new StreamReader(typeof(BIMServiceClient).Assembly.GetManifestResourceStream("BIMCatalog.json"));
            _catalog = JsonConvert.DeserializeObject<List<CatalogElement>>(catalog.ReadToEnd());
        }

        public Uri Address { get; }

        /// <summary>Signs in to the dbd service; no licence is held here, so every sign-in is refused.</summary>
        public Task LoginAsync(string username, string password)
            => throw new AuthenticationException($"Anmeldung von \"{username}\" am dbd-Dienst abgelehnt: keine gültige Lizenz.");

        public Task<BIMElementInformation> GetBIMElementAsync(string bimKey)
        {
            var (element, values) = Parse(bimKey);
            var taxonomies = new[] { Taxonomy("DIN276", element.DIN276), Taxonomy("OmniClass", element.OmniClass) };
            return Task.FromResult(new BIMElementInformation
            {
                BIMKey = bimKey,
                ShortDescription = element.Name + string.Concat(element.Features.Where(f => values.ContainsKey(f.Id)).Select(f => $", {f.Name} {values[f.Id]} {f.Unit}")),
                Description = element.Description,
                Taxonomies = taxonomies,
                DetailPricing = new BIMElementDetailPricing
                {
                    Unit = element.Unit,
                    WorkItems = element.WorkItems.Select(item => Price(element, item, values)).ToArray(),
                },
            });
        }

        public Task<DINSPECFeatureSet> GetDINSPECFeaturesAsync(string bimKey)
        {
            var (element, values) = Parse(bimKey);
            return Task.FromResult(new DINSPECFeatureSet
            {
                ElementId = element.ElementId,
                FeatureSets = new[] { element.ElementId },
                FeatureValues = element.Features.Select(f => new DINSPECFeatureValueIdentification
                {
                    FeatureId = f.Id,
                    Value = values.TryGetValue(f.Id, out var v) ? v : f.Default,
                }).ToArray(),
            });
        }

        /// <summary>Returns the BIM key of the element type with the given feature values.</summary>
        public Task<string> SetDINSPECFeaturesAsync(DINSPECFeatureSet featureSet)
        {
            var element = _catalog.SingleOrDefault(e => e.ElementId == featureSet.ElementId)
                ?? throw new KeyNotFoundException($"Unbekannter Elementtyp {featureSet.ElementId}.");
            var values = new SortedDictionary<Guid, string>();
            foreach (var value in featureSet.FeatureValues ?? new DINSPECFeatureValueIdentification[0])
            {
                var feature = element.Features.SingleOrDefault(f => f.Id == value.FeatureId)
                    ?? throw new ArgumentException($"Das Merkmal {value.FeatureId} gehört nicht zu {element.Name}.");
                if (feature.Numeric && !decimal.TryParse(value.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out _))
                    throw new FormatException($"{feature.Name}: \"{value.Value}\" ist keine Zahl.");
                if (value.Value != feature.Default)
                    values[feature.Id] = value.Value;
            }
            return Task.FromResult(element.ElementId.ToString("N") + string.Concat(values.Select(v => $";{v.Key:N}={Uri.EscapeDataString(v.Value)}")));
        }

        /// <summary>The web GUI's page of a BIM key, of a search, or its home page (neither given).</summary>
        public Task<string> PresetGuiAsync(string bimKey, string searchText)
        {
            if (!string.IsNullOrEmpty(bimKey))
            {
                Parse(bimKey);
                return Task.FromResult(new Uri(Address, "gui/element/" + Uri.EscapeDataString(bimKey)).ToString());
            }
            return Task.FromResult(new Uri(Address, searchText == null ? "gui/" : "gui/search?text=" + Uri.EscapeDataString(searchText)).ToString());
        }

        public void Dispose() { }

        private (CatalogElement, Dictionary<Guid, string>) Parse(string bimKey)
        {
            var parts = (bimKey ?? "").Split(';');
            var element = Guid.TryParseExact(parts[0], "N", out var id) ? _catalog.SingleOrDefault(e => e.ElementId == id) : null;
            if (element == null)
                throw new KeyNotFoundException($"Unbekannter BIM-Key \"{bimKey}\".");
            var values = parts.Skip(1).Select(p => p.Split('=')).ToDictionary(p => Guid.ParseExact(p[0], "N"), p => Uri.UnescapeDataString(p[1]));
            return (element, values);
        }

        private static BIMTaxonomy Taxonomy(string system, string key) => new BIMTaxonomy { System = system, Key = key };

        private static BIMElementWorkItemPricing Price(CatalogElement element, CatalogWorkItem item, Dictionary<Guid, string> values)
        {
            var feature = element.Features.SingleOrDefault(f => f.Id == item.ScaleFeature);
            var value = feature == null ? 1m : decimal.Parse(values.TryGetValue(feature.Id, out var v) ? v : feature.Default, CultureInfo.InvariantCulture);
            var factor = feature == null ? 1m : value / decimal.Parse(feature.Default, CultureInfo.InvariantCulture);
            var properties = new List<STLBProperty> { new STLBDomainProperty { Id = "LB" + item.WorkCategory, Idx = 1, ValueId = item.DomainValue } };
            if (feature != null)
                properties.Add(new STLBNumericProperty { Id = feature.Name, Idx = 2, NumericValue = value });
            properties.Add(new STLBComplementProperty { Id = "Text", Idx = 3, EditableText = new object[] { new STLBSpan { Text = item.Caption } } });
            return new BIMElementWorkItemPricing
            {
                CaptionShort = item.Caption + (feature == null ? "" : $" {value.ToString(CultureInfo.InvariantCulture)} {feature.Unit}"),
                Unit = item.Unit,
                PriceParts = new[]
                {
                    new BIMPricePart { Type = BIMPricePartType.Wage, Value = Math.Round(item.Wage * factor, 2) },
                    new BIMPricePart { Type = BIMPricePartType.Material, Value = Math.Round(item.Material * factor, 2) },
                    new BIMPricePart { Type = BIMPricePartType.Equipment, Value = Math.Round(item.Equipment * factor, 2) },
                    new BIMPricePart { Type = BIMPricePartType.Other, Value = Math.Round(item.Other * factor, 2) },
                },
                Taxonomies = new[] { Taxonomy("DIN276", element.DIN276), Taxonomy("STLB", item.WorkCategory) },
                TimeValue = Math.Round(item.Time * factor, 3),
                Group = new STLBGroup { CatalogName = "STLB-Bau", GroupId = item.StlbGroup, Properties = properties.ToArray() },
            };
        }

        private class CatalogElement
        {
            public Guid ElementId { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public string DIN276 { get; set; }
            public string OmniClass { get; set; }
            public string Unit { get; set; }
            public List<CatalogFeature> Features { get; set; } = new List<CatalogFeature>();
            public List<CatalogWorkItem> WorkItems { get; set; } = new List<CatalogWorkItem>();
        }

        private class CatalogFeature
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
            public string Unit { get; set; }
            public string Default { get; set; }
            public bool Numeric { get; set; }
        }

        private class CatalogWorkItem
        {
            public string Caption { get; set; }
            public string WorkCategory { get; set; }
            public string StlbGroup { get; set; }
            public int DomainValue { get; set; }
            public string Unit { get; set; }
            public decimal Wage { get; set; }
            public decimal Material { get; set; }
            public decimal Equipment { get; set; }
            public decimal Other { get; set; }
            public decimal Time { get; set; }
            public Guid? ScaleFeature { get; set; }
        }
    }
}
