// Stand-in for the MapGuide platform API of AutoCAD Map 3D (OSGeo.MapGuide): layers, the feature service with its
// query filter ("FeatId IN (1,2)"; empty reads all), the feature reader, and the geometries (AGF is WKT text here)
// with their real area and centroid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Gis.Map.Platform;

namespace OSGeo.MapGuide
{
    public class MgMapBase { }

    public class MgLayerBase
    {
        internal MgLayerBase(MapLayer record) { Record = record; }
        internal MapLayer Record { get; }
        public string Name => Record.Name;
        public string GetName() => Record.Name;
        public string GetFeatureSourceId() => Record.FeatureSource;
        public string GetFeatureClassName() => Record.FeatureClass;
        public string GetFeatureGeometryName() => Record.GeometryProperty;
        public MgClassDefinition GetClassDefinition() => new MgClassDefinition(Record);
    }

    public class MgLayerCollection : IEnumerable<MgLayerBase>
    {
        private readonly List<MgLayerBase> _layers;
        internal MgLayerCollection(IEnumerable<MgLayerBase> layers) { _layers = layers.ToList(); }
        public int Count => _layers.Count;
        public MgLayerBase GetItem(int index) => _layers[index];
        public IEnumerator<MgLayerBase> GetEnumerator() => _layers.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MgClassDefinition
    {
        private readonly MapLayer _record;
        internal MgClassDefinition(MapLayer record) { _record = record; }
        public string Name => _record.FeatureClass;

        /// <summary>The geometry property and every property a feature of the class carries.</summary>
        public MgPropertyDefinitionCollection GetProperties()
            => new MgPropertyDefinitionCollection(new[] { _record.GeometryProperty }
                .Concat(_record.Features.SelectMany(f => f.Properties.Keys)).Distinct().Select(n => new MgPropertyDefinition(n)));
    }

    public class MgPropertyDefinition
    {
        internal MgPropertyDefinition(string name) { Name = name; }
        public string Name { get; }
        public string GetName() => Name;
    }

    public class MgPropertyDefinitionCollection : IEnumerable<MgPropertyDefinition>
    {
        private readonly List<MgPropertyDefinition> _items;
        internal MgPropertyDefinitionCollection(IEnumerable<MgPropertyDefinition> items) { _items = items.ToList(); }
        public int Count => _items.Count;
        public IEnumerator<MgPropertyDefinition> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A selection's features as a feature query filter.</summary>
    public abstract class MgSelectionBase
    {
        public abstract IEnumerable<int> SelectedIds(MgLayerBase layer);

        /// <summary>"FeatId IN (…)" over the layer's selected features; empty (all features) when none is selected.</summary>
        public string GenerateFilter(MgLayerBase layer, string className)
        {
            var ids = SelectedIds(layer).ToList();
            return ids.Count == 0 ? "" : "FeatId IN (" + string.Join(",", ids) + ")";
        }
    }

    public static class MgServiceType
    {
        public const int ResourceService = 0;
        public const int FeatureService = 2;
    }

    public class MgService { }

    public class MgResourceIdentifier
    {
        public MgResourceIdentifier(string resource) { Resource = resource; }
        internal string Resource { get; }
        public override string ToString() => Resource;
    }

    public class MgFeatureQueryOptions
    {
        internal string Filter { get; private set; } = "";
        public void SetFilter(string filter) => Filter = filter ?? "";
    }

    public class MgFeatureService : MgService
    {
        /// <summary>
        /// This stub understands only an empty filter or one of the form FeatId IN (id, …) and
        /// throws ArgumentException for any other, whereas the MapGuide feature service evaluates
        /// full FDO filter expressions.
        /// </summary>
        public MgFeatureReader SelectFeatures(MgResourceIdentifier resource, string className, MgFeatureQueryOptions options)
        {
            var record = MapLayer.Find(resource.ToString(), className)
                ?? throw new ArgumentException("Feature class not found: " + resource + " " + className);
            var filter = options?.Filter ?? "";
            var features = record.Features.ToList();
            if (filter.Length > 0)
            {
                var match = Regex.Match(filter, @"^\s*FeatId\s+IN\s*\(([^)]*)\)\s*$", RegexOptions.IgnoreCase);
                if (!match.Success) throw new ArgumentException("Unsupported filter: " + filter);
                var ids = match.Groups[1].Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s.Trim(), CultureInfo.InvariantCulture)).ToList();
                features = features.Where(f => ids.Contains(record.FeatureId(f))).ToList();
            }
            return new MgFeatureReader(record, features);
        }
    }

    public class MgFeatureReader
    {
        private readonly MapLayer _record;
        private readonly List<MapFeature> _features;
        private int _index = -1;

        internal MgFeatureReader(MapLayer record, List<MapFeature> features) { _record = record; _features = features; }

        private MapFeature Current => _index >= 0 && _index < _features.Count ? _features[_index] : throw new InvalidOperationException("The reader is not on a feature.");

        public bool ReadNext() => ++_index < _features.Count;

        public MgClassDefinition GetClassDefinition() => new MgClassDefinition(_record);

        public bool IsNull(string propertyName)
            => propertyName == _record.GeometryProperty ? Current.Geometry == null : !Current.Properties.TryGetValue(propertyName ?? "", out var v) || v == null;

        public string GetString(string propertyName)
            => Current.Properties.TryGetValue(propertyName ?? "", out var v) && v != null ? v : throw new ArgumentException("Property is null: " + propertyName);

        public int GetInt32(string propertyName) => int.Parse(GetString(propertyName), CultureInfo.InvariantCulture);
        public double GetDouble(string propertyName) => double.Parse(GetString(propertyName), CultureInfo.InvariantCulture);

        public MgByteReader GetGeometry(string propertyName)
            => propertyName == _record.GeometryProperty && Current.Geometry != null ? new MgByteReader(Current.Geometry) : throw new ArgumentException("No geometry: " + propertyName);

        /// <summary>
        /// Does nothing in this stub, whereas in MapGuide Close closes the reader and releases what
        /// it holds.
        /// </summary>
        public void Close() { }
    }

    /// <summary>The geometry's bytes; here its WKT text.</summary>
    public class MgByteReader
    {
        internal MgByteReader(string text) { Text = text; }
        internal string Text { get; }
        public override string ToString() => Text;
    }

    public class MgMeasure { }
}
