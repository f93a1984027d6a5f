/*
 * Splits road solids at sample lines in two passes. The first pass handles the solids in the
 * chosen corridor and regions, and the second handles the solids on the cut and fill layers.
 * Before each pass the code creates a property set definition and fetches its id, then gives that
 * id to every solid it segments. All passes report through one ProgressMeter, which PerformSlicing
 * creates and disposes. For that reason the public pass methods need PerformSlicing to have run
 * first, or _progressMeter is null.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using NLog;
using RoadSegmentation.Model;
using System.Linq;

namespace RoadSegmentation
{
    public partial class Slicer
    {
        private readonly ILogger _logger;
        private readonly Setting _setting;
        private ProgressMeter _progressMeter;

        public Slicer(ILogger logger, Setting setting)
        {
            _logger = logger;
            _setting = setting;
            // A failed validation is logged and rethrown, so no instance is built on an invalid
            // setting.
            try
            {
                _setting.ValidateSettings();
            }
            catch (System.Exception ex)
            {
                _logger.Log(LogLevel.Fatal, ex);
                throw;
            }
        }

        public void PerformSlicing()
        {
            _progressMeter = new ProgressMeter();
            PerformCorridorSolidSlicing();
            PerformCutAndFillSlicing();
            _progressMeter.Dispose();
        }

        /// <summary>
        /// Corridor solids are passed an empty layer name, while cut and fill solids are passed
        /// their layer's name.
        /// </summary>
        public void PerformCorridorSolidSlicing()
        {
            PSetDefinitionHelper.CreateSegmentedSolidPropertiesInDB(_logger, "CorridorSegmentedSolidProperties", "Property Set For Corridor Segmented Solids");
            var psetDefinitionId = PSetDefinitionHelper.GetPropertySetDefinitionID("CorridorSegmentedSolidProperties");

            _progressMeter.SetLimit(_setting.SolidsInSelectedCorridorAndRegions.Count());
            _progressMeter.Start(string.Format(Properties.Resources.MessageExecutingRoadSegmentation, _setting.SavedCorridorName));

            foreach (var solid in _setting.SolidsInSelectedCorridorAndRegions)
            {
                SegmentSolidAtSampleLines(solid, psetDefinitionId, string.Empty);
                _progressMeter.MeterProgress();
            }

            _progressMeter.Stop();

            // The settings are saved after the loop so UpdateSolids can later read them back for
            // the corridor and replay the slicing.
            LinkCorridorSegmentation.SaveSegmentationSettings(_setting);
        }

        /// <summary>
        /// Cut runs before fill, and a null layer id skips its pass.
        /// </summary>
        public void PerformCutAndFillSlicing()
        {
            if (!_setting.CutLayerId.IsNull)
            {
                SliceSolidOnLayer(_setting.CutLayerId);
            }

            if (!_setting.FillLayerId.IsNull)
            {
                SliceSolidOnLayer(_setting.FillLayerId);
            }
        }

        public void SliceSolidOnLayer(ObjectId<LayerTableRecord> layer)
        {
            PSetDefinitionHelper.CreateSegmentedSolidPropertiesInDB(_logger, "CutAndFillSolidProperties", "Property Set For Corridor Cut And Fill Solid");
            var psetDefinitionId = PSetDefinitionHelper.GetPropertySetDefinitionID("CutAndFillSolidProperties");
            var solids = CivilHelper.GetSolidsOnLayer(layer);

            // With no solids on the layer the meter is never started, although the property set
            // definition has already been created.
            if (solids.Count() == 0)
            {
                return;
            }

            _progressMeter.SetLimit(solids.Count());
            _progressMeter.Start(string.Format(Properties.Resources.MessageExecutingRoadSegmentation, CivilHelper.GetName(layer)));

            foreach (var solid in solids)
            {
                SegmentSolidAtSampleLines(solid, psetDefinitionId, CivilHelper.GetName(layer));
                _progressMeter.MeterProgress();
            }

            _progressMeter.Stop();
        }

    }
}
