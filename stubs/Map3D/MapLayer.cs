// Stand-in for AutoCAD Map 3D: the map's layers and feature classes as objects of the drawing (the stand-in's own
// drawing format). A layer names its feature source and class; its features carry their properties as text and their
// geometry as WKT (POLYGON, MULTIPOLYGON). A record without a Name is a feature class of the source that the map does
// not show (e.g. the ALKIS owner tables). Features marked "Selected" are the map's current selection.
//   {"Type": "MapLayer", "Handle": "300", "Name": "AX_FLURSTUECK", "FeatureSource": "Library://ALKIS.FeatureSource",
//    "FeatureClass": "ALKIS:AX_Flurstueck", "Features": [{"Id": 1, "Selected": true,
//    "Geometry": "POLYGON((0 0, 50 0, 50 40, 0 40, 0 0))", "Properties": {"FLURSTUECKSKENNZEICHEN": "0912340010001230004"}}]}
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Gis.Map.Platform
{
    public class MapLayer : DBObject
    {
        private string _name;
        private string _featureSource;
        private string _featureClass;
        private string _geometryProperty = "Geometry";
        private List<MapFeature> _features = new List<MapFeature>();

        public string Name => _name;
        public string FeatureSource => _featureSource ?? "Library://" + _featureClass + ".FeatureSource";
        public string FeatureClass => _featureClass ?? _name;
        public string GeometryProperty => _geometryProperty;
        public IList<MapFeature> Features => _features;

        /// <summary>A feature's id; a hand-written feature without one is numbered by its place (from 1).</summary>
        public int FeatureId(MapFeature feature) => feature.Id != 0 ? feature.Id : _features.IndexOf(feature) + 1;

        /// <summary>The map layers and feature classes of the active drawing.</summary>
        internal static List<MapLayer> All()
        {
            var db = Application.DocumentManager.MdiActiveDocument?.Database;
            var result = new List<MapLayer>();
            if (db == null) return result;
            for (long h = 1; h < db.Handseed.Value; h++)
                if (db.TryGetObjectId(new Handle(h), out var id) && !id.IsErased && id.GetObject(OpenMode.ForRead) is MapLayer layer)
                    result.Add(layer);
            return result;
        }

        internal static MapLayer Find(string featureSource, string featureClass)
            => All().FirstOrDefault(l => l.FeatureSource == featureSource && l.FeatureClass == featureClass);
    }

    public class MapFeature
    {
        private int _id;
        private bool _selected;
        private string _geometry;
        private Dictionary<string, string> _properties = new Dictionary<string, string>();

        public int Id => _id;
        public bool Selected => _selected;
        public string Geometry => _geometry;
        public IDictionary<string, string> Properties => _properties;
    }
}
