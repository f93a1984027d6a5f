// Stand-in for AutoCAD Map 3D (Autodesk.Gis.Map.Platform): the current map, its layers, its selection and the
// service factory, over the map layers kept in the drawing (MapLayer).
using System.Collections.Generic;
using System.Linq;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapMap : MgMapBase
    {
        public static AcMapMap GetCurrentMap() => new AcMapMap();

        public MgLayerCollection GetLayers()
            => new MgLayerCollection(MapLayer.All().Where(l => !string.IsNullOrEmpty(l.Name)).Select(l => (MgLayerBase)new AcMapLayer(l)));
    }

    public class AcMapLayer : MgLayerBase
    {
        internal AcMapLayer(MapLayer layer) : base(layer) { }
    }

    /// <summary>The features selected in the map, per layer.</summary>
    public class AcMapSelection : MgSelectionBase
    {
        public AcMapSelection(AcMapMap map) { }

        public override IEnumerable<int> SelectedIds(MgLayerBase layer) => layer.Record.Features.Where(f => f.Selected).Select(layer.Record.FeatureId);
    }

    public static class AcMapServiceFactory
    {
        public static MgService GetService(int serviceType)
            => serviceType == MgServiceType.FeatureService ? new MgFeatureService() : null;
    }
}
